/*
 * Reads and writes USUARIOPRODUTO rows, which link a user to a product or product class at a
 * branch. Get and GetList share PreparaSQLGet. Salvar assigns a new ID from the controller only
 * when the row is not found before saving, and Remover deletes by ID through the base class.
 * GetFirstPorUsuarioFilial looks for a link in force today at a branch, and
 * GetPorIdUsuarioParaCopia fetches the columns needed to copy either class links or product links.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Permission = CRM.Entidades.enums.Permission;

namespace CRM.DAO.dao
{
    public class UsuarioProdutoDAO : AbstractDAO<UsuarioProduto>
    {
        public UsuarioProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// With a null ID no filter is appended after WHERE 1 = 1, so the query covers the whole
        /// table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDUsuarioProduto = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM USUARIOPRODUTO
                           WHERE 1 = 1 ";

            if (IDUsuarioProduto != null)
            {
                oSQL.SQL += " AND IDUSUARIOPRODUTO = @IDUSUARIOPRODUTO ";
                oSQL.ParamByName["IDUSUARIOPRODUTO"] = IDUsuarioProduto;
            }
        }

        public UsuarioProduto Get(long? IDUsuarioProduto = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDUsuarioProduto);

                return oSQL.OpenFirstOrDefault<UsuarioProduto>();
            }
        }

        public List<UsuarioProduto> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<UsuarioProduto>();
            }
        }

        /// <summary>
        /// GetGenericExists decides between insert and update. A new row gets its ID from
        /// Controller.GetNextID for USUARIOPRODUTO within the same TransactionDB before SaveChanges
        /// persists it, while an existing row keeps its ID.
        /// </summary>
        public void Salvar(UsuarioProduto usuarioProduto)
        {
            if (!GetGenericExists(usuarioProduto))
            {
                usuarioProduto.IDUsuarioProduto = Controller.GetNextID("USUARIOPRODUTO", "", null, TransactionDB);
            }

            SaveChanges(usuarioProduto);
        }

        public void Remover(long IDUsuarioProduto)
        {
            Remove(IDUsuarioProduto);
        }

        /// <summary>
        /// Only IDUSUARIOPRODUTO is selected, so the returned object carries just that ID.
        /// </summary>
        public UsuarioProduto GetFirstPorUsuarioFilial(long IDUsuario, long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Product and class use LEFT JOINs, so a link with no product row gets a null
                // P.ATIVO, which COALESCE treats as active. The link must start on or before today
                // and end today or later, with a null end date meaning open-ended.
                oSQL.SQL = @"SELECT DISTINCT UP.IDUSUARIOPRODUTO	                                        
                                        FROM
	                                        USUARIOPRODUTO UP
                                        LEFT JOIN PRODUTO P ON P.IDPRODUTO = UP.IDPRODUTO
                                        INNER JOIN FILIAL F ON	F.IDFILIAL = UP.IDFILIAL
                                        INNER JOIN LOCAL L ON	L.IDLOCAL = F.IDLOCAL
                                        LEFT JOIN PRODUTOCLASSE PC ON	PC.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO
                                        LEFT JOIN CLASSEDEPRODUTO CDP ON	CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                        WHERE
	                                        UP.IDUSUARIO = @IDUSUARIO
	                                        AND F.IDFILIAL = @IDFILIAL
	                                        AND COALESCE( P.ATIVO,	1 ) = 1
	                                        AND COALESCE( L.ATIVO,	1 ) = 1
	                                        AND COALESCE( L.ELIMINADO,	0 ) = 0
	                                        AND UP.DATAINICIOVIGENCIA <= CURRENT_DATE 
	                                        AND (UP.DATAFIMVIGENCIA >= CURRENT_DATE OR UP.DATAFIMVIGENCIA IS NULL)";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;

                return oSQL.OpenFirstOrDefault<UsuarioProduto>();
            }
        }

        /// <summary>
        /// When ClasseDeProduto is true, only rows with a class are returned; when false, only rows
        /// with a product. A row with both set would appear in either call.
        /// </summary>
        public List<UsuarioProduto> GetPorIdUsuarioParaCopia(long IDUsuario, bool ClasseDeProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var sWhereClasseOuProduto = ClasseDeProduto ? " AND IDCLASSEDEPRODUTO IS NOT NULL" : " AND IDPRODUTO IS NOT NULL";
                oSQL.SQL = @"SELECT IDCLASSEDEPRODUTO, IDPRODUTO, IDFILIAL, COMISSAO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA
                            FROM USUARIOPRODUTO
                           WHERE IDUSUARIO = @IDUSUARIO ";

                // Appended after the user filter, so both conditions apply together.
                oSQL.SQL += sWhereClasseOuProduto;

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<UsuarioProduto>();
            }
        }
    }
}
