/*
 * Reads and saves AvaliacaoMaquinaItem rows in the AVALIACAOMAQUINAITEM table. Each read opens its
 * own query from Contexto.Util inside a using block. PreparaSQLGet then fills in the SQL and the
 * parameter, and Open or OpenAsync maps the rows; the sync and async pairs differ only in that
 * last call. Salvar stamps a new ID, creating user and time only when GetGenericExists does not
 * find the record, then always calls SaveChanges.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoMaquinaItemDAO : AbstractDAO<AvaliacaoMaquinaItem>
    {
        public AvaliacaoMaquinaItemDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null
            ) : 
            base(TransactionDB, Controller)
        {
            
        }

        /// <summary>
        /// Builds the one SELECT that every read here uses; a null IDAvaliacaoMaquina leaves the
        /// filter out, so all rows come back.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, 
            long? IDAvaliacaoMaquina = null)
        {

            // WHERE 1 = 1 lets the optional filter begin with AND without checking whether it is
            // the first condition.
            oSQL.SQL =
            $@"SELECT {GetStringPersistableAttributes()}
                            FROM AVALIACAOMAQUINAITEM
                           WHERE 1 = 1 ";

            if (IDAvaliacaoMaquina.HasValue)
            {
                oSQL.SQL += " AND IDAVALIACAOMAQUINA = @IDAVALIACAOMAQUINA ";
                oSQL.ParamByName["IDAVALIACAOMAQUINA"] = IDAvaliacaoMaquina;
            }
            // ORDER BY must be appended after any AND filter, or the SQL would be invalid.
            oSQL.SQL += " ORDER BY ORDEM ASC";
        }

        public List<AvaliacaoMaquinaItem> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL);
                return oSQL.Open<AvaliacaoMaquinaItem>();
            }
        }

        public async Task<List<AvaliacaoMaquinaItem>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL);
                // Awaiting inside the using keeps the query alive until OpenAsync finishes.
                return await oSQL.OpenAsync<AvaliacaoMaquinaItem>();
            }
        }

        public List<AvaliacaoMaquinaItem> GetListPorAvaliacaoMaquina(long IDAvaliacaoMaquina)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDAvaliacaoMaquina);
                return oSQL.Open<AvaliacaoMaquinaItem>();
            }
        }

        public async Task<List<AvaliacaoMaquinaItem>> GetListPorAvaliacaoMaquinaAsync(long IDAvaliacaoMaquina)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDAvaliacaoMaquina);
                return await oSQL.OpenAsync<AvaliacaoMaquinaItem>();
            }
        }

        public void Salvar(AvaliacaoMaquinaItem AvaliacaoMaquinaItem)
        {
            // Only a record the check does not find gets a new ID and creation stamp; an existing
            // one keeps the values it already carries.
            if (!GetGenericExists(AvaliacaoMaquinaItem))
            {
                AvaliacaoMaquinaItem.IDAvaliacaoMaquinaItem = Controller.GetNextID("AVALIACAOMAQUINAITEM", "");
    			AvaliacaoMaquinaItem.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
				AvaliacaoMaquinaItem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            SaveChanges(AvaliacaoMaquinaItem);
        }
    }
}
