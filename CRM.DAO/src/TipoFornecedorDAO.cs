using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO for TIPOFORNECEDOR. Ids are typed as long (Int64), and Codigo is
    /// numeric here.
    /// </summary>
    public class TipoFornecedorDAO : AbstractDAO<TipoFornecedor>
    {
        #region Construtores
        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name="TransactionDB">Transação a ser utilizada no DAO</param>
        /// <param name="Controller">Controlador de sequencias para uso no DAO</param>
        public TipoFornecedorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        #endregion

        #region Métodos Privados
        /// <summary>
        /// Prepara a SQL de acordo com os parâmetros informados
        /// </summary>
        /// <param name="oSQL">SQL para ser preparada</param>
        /// <param name="IDTipoFornecedor">Identificador do Tipo de Fornecedor</param>
        /// <param name="SomenteAtivos">Identificador que informa se o SomenteAtivos está ativo ou não</param>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDTipoFornecedor = null, bool? SomenteAtivos = false)
        {
            // "WHERE 1 = 1" lets the optional filters below start with AND.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM TIPOFORNECEDOR 
                           WHERE 1 = 1 ";
            if (IDTipoFornecedor != null)
            {
                oSQL.SQL += " AND IDTIPOFORNECEDOR = @IDTIPOFORNECEDOR ";
                oSQL.ParamByName["IDTIPOFORNECEDOR"] = IDTipoFornecedor;
            }
            // SomenteAtivos is a nullable bool: both null and false skip the filter. With the
            // filter on, a NULL ATIVO counts as inactive.
            if (SomenteAtivos == true)
            {
                oSQL.SQL += " AND ATIVO = 1 ";
            }
        }
        #endregion

        #region Métodos Publicos
        /// <summary>
        /// Buscar o Tipo de Fornecedor pelo Identificador
        /// </summary>
        /// <param name="IDTipoFornecedor">Identificador de Tipo de Fornecedor</param>
        /// <returns>Retorna o Tipo de Fornecedor</returns>
        public TipoFornecedor Get(long? IDTipoFornecedor = null)
        {

            // With the default null id no filter is added, so the first row of the unfiltered
            // query is returned.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDTipoFornecedor);
                return oSQL.OpenFirstOrDefault<TipoFornecedor>();
            }
        }

        /// <summary>
        /// Buscar o Tipo de Fornecedor pelo Identificador
        /// </summary>
        /// <param name="IDTipoFornecedor">Identificador de Tipo de Fornecedor</param>
        /// <returns>Retorna o Tipo de Fornecedor</returns>
        public async Task<TipoFornecedor> GetAsync(long? IDTipoFornecedor = null)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDTipoFornecedor);
                return await oSQL.OpenFirstOrDefaultAsync<TipoFornecedor>();
            }
        }

        /// <summary>
        /// Carrega a lista de todos os Tipos de Fornecedor cadastrados
        /// </summary>
        /// <returns>Retorna lista de Tipo de Fornecedor</returns>
        public List<TipoFornecedor> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<TipoFornecedor>();
            }
        }

        /// <summary>
        /// Carrega a lista de todos os Tipos de Fornecedor cadastrados Ativos
        /// </summary>
        /// <returns>Retorna lista de Tipo de Fornecedor ativos</returns>
        public List<TipoFornecedor> GetListAtivos() { 
           using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
           // Passing true for SomenteAtivos keeps only rows with ATIVO = 1.
           PreparaSQLGet(oSQL, null, true);
            return oSQL.Open<TipoFornecedor>();
        }

        /// <summary>
        /// Salva o Tipo de Fornecedor
        /// </summary>
        /// <param name="TipoFornecedor">Objeto a ser salvo</param>
        public void Salvar(TipoFornecedor TipoFornecedor)
        {
            // Only a record that does not exist yet gets a new id from the sequence, the next
            // CODIGO and the creation time and user. All of these are set before SaveChanges.
            // Updates keep their original values.
            if (!GetGenericExists(TipoFornecedor))
            {
                TipoFornecedor.IDTipoFornecedor = Controller.GetNextID("TIPOFORNECEDOR", "", null, TransactionDB);
                // GetProxCodigo's result is cast to long to fit Codigo.
                TipoFornecedor.Codigo = (long)Controller.GetProxCodigo("TIPOFORNECEDOR", "CODIGO");
                TipoFornecedor.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                TipoFornecedor.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }

            SaveChanges(TipoFornecedor);
        }

        /// <summary>
        ///  Remove o Tipo de Fornecedor
        /// </summary>
        /// <param name="IDTipoFornecedor">Identificador de Tipo de Fornecedor</param>
        public void Remover(long IDTipoFornecedor)
        {
            Remove(IDTipoFornecedor);
        }

        /// <summary>
        /// Buscar lista de Tipo de Fornecedor
        /// </summary>
        /// <param name="IDsTipoFornecedor">Lista de Identificadores de Tipo de Fornecedor</param>
        /// <returns>Retorna lista de Tipo de Fornecedor</returns>
        public List<TipoFornecedor> GetListPorTipoFornecedor(long[] IDsTipoFornecedor)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are longs, so only digits, minus signs and separators enter the SQL
                // text. For example, {3, 7} produces "IN (3, 7)".
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM TIPOFORNECEDOR
                               WHERE IDTIPOFORNECEDOR IN (" + string.Join(", ", IDsTipoFornecedor) + ")";
                return oSQL.Open<TipoFornecedor>();
            }
        }

        /// <summary>
        /// Busca todos os tipos de fornecedores
        /// </summary>
        /// <returns>Retorna a lista de tipos de fornecedores</returns>
        public List<TipoFornecedor> GetAll()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" FROM TIPOFORNECEDOR";
                return oSQL.Open<TipoFornecedor>();
            }
        }

        #endregion

    }
}
