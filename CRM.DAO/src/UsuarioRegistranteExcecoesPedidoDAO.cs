/*
 * Reads and deletes a user's registrant exception rows in table USUARIOREGISTRANTEEXCECOESPEDIDO
 * through AbstractDAO. Each public read opens a new query from Contexto.Util on the DAO's
 * TransactionDB and passes it to a private Prepara method, which sets the SQL text and its named
 * parameters. The read then runs the query, and the using block disposes it afterwards. Sync and
 * async variants share one Prepara method, so their SQL stays identical.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UsuarioRegistranteExcecoesPedidoDAO : AbstractDAO<UsuarioRegistranteExcecoesPedido>
    {
        public UsuarioRegistranteExcecoesPedidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        public List<UsuarioRegistranteExcecoesPedido> GetListPorUsuario(long idusuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListPorUsuario(idusuario, oSQL);
                return oSQL.Open<UsuarioRegistranteExcecoesPedido>();
            }
        }

        public async Task<List<UsuarioRegistranteExcecoesPedido>> GetListPorUsuarioAsync(long idusuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListPorUsuario(idusuario, oSQL);
                return await oSQL.OpenAsync<UsuarioRegistranteExcecoesPedido>();
            }
        }

        public List<UsuarioRegistranteExcecoesPedido> GetListPorRegistrante(long idRegistrante)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListPorRegistrante(idRegistrante, oSQL);
                return oSQL.Open<UsuarioRegistranteExcecoesPedido>();
            }
        }

        private void PreparaSQLGetListPorUsuario(long idusuario, ISQLQuery oSQL)
        {
            // GetStringPersistableAttributes(null) gives the column list with no alias, matching
            // the unaliased FROM. The id is bound as @IDUSUARIO rather than spliced into the text.
            string sSQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM USUARIOREGISTRANTEEXCECOESPEDIDO
                           WHERE IDUSUARIO = @IDUSUARIO";
            oSQL.SQL = sSQL;
            oSQL.ParamByName["IDUSUARIO"] = idusuario;
        }

        private void PreparaSQLGetListPorRegistrante(long idRegistrante, ISQLQuery oSQL)
        {
            string sSQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM USUARIOREGISTRANTEEXCECOESPEDIDO
                           WHERE IDREGISTRANTE = @IDREGISTRANTE";
            oSQL.SQL = sSQL;
            oSQL.ParamByName["IDREGISTRANTE"] = idRegistrante;
        }

        /// <summary>
        /// True when the user has an exception row for the registrant that owns the product.
        /// Example: if product 40 has IDREGISTRANTE 7, the result is true only when the user has a
        /// row with IDREGISTRANTE 7. An unknown product id empties the join and gives false.
        /// </summary>
        public bool GetExistByIDUsuarioParaOProduto(long IDUsuario, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetExistByIDUsuarioParaOProduto(IDUsuario, IDProduto, oSQL);
                return oSQL.OpenFirstOrDefault<UsuarioRegistranteExcecoesPedido>() != null;
            }
        }

        public async Task<bool> GetExistByIDUsuarioParaOProdutoAsync(long IDUsuario, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetExistByIDUsuarioParaOProduto(IDUsuario, IDProduto, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<UsuarioRegistranteExcecoesPedido>() != null;
            }
        }

        private void PreparaSQLGetExistByIDUsuarioParaOProduto(long IDUsuario, long IDProduto, ISQLQuery oSQL)
        {
            // UERP is passed because it is the alias the FROM clause gives the table. The product
            // filter sits in the join condition, so the inner join keeps only rows whose
            // registrant equals that one product's registrant.
            string sSQL = $@"SELECT {GetStringPersistableAttributes("UERP")}
                            FROM USUARIOREGISTRANTEEXCECOESPEDIDO UERP
                            INNER JOIN PRODUTO P ON P.IDREGISTRANTE = UERP.IDREGISTRANTE AND P.IDPRODUTO = @IDPRODUTO
                           WHERE UERP.IDUSUARIO = @IDUSUARIO";

            oSQL.SQL = sSQL;
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
        }

        /// <summary>
        /// Deletes by primary key through the base Remove. No existence check is made here.
        /// </summary>
        public void Remover(long IDUsuarioRegistranteExcecoesPedido)
        {
            Remove(IDUsuarioRegistranteExcecoesPedido);
        }
    }
}
