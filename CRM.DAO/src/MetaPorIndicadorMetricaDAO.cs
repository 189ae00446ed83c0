/*
 * Persists the metric rows of a target. It fetches one by ID, lists those of a target, saves them
 * with registration stamps and deletes by ID, all on the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MetaPorIndicadorMetricaDAO : AbstractDAO<MetaPorIndicadorMetrica>
    {
        public MetaPorIndicadorMetricaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public async Task<MetaPorIndicadorMetrica> GetAsync(long ID)
        {
            return await GetGenericAsync(ID, null, null);
        }

        public void Excluir(long iDMetaPorIndicadorMetrica)
        {
            Remove(iDMetaPorIndicadorMetrica);
        }

        /// <summary>
        /// Returns every metric row whose IDMETAPORINDICADOR equals the argument. They are ordered
        /// by DATAHORACADASTRO descending, so the newest comes first.
        /// </summary>
        public async Task<List<MetaPorIndicadorMetrica>> GetListByMetaPorIndicadorAsync(long iDMetaPorIndicador)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                     $@"SELECT 
                             {GetStringPersistableAttributes("MIM")}
                            FROM METAPORINDICADORMETRICA MIM
                            WHERE MIM.IDMETAPORINDICADOR = @IDMETAPORINDICADOR
                            ORDER BY MIM.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDMETAPORINDICADOR"] = iDMetaPorIndicador;
                return await oSQL.OpenAsync<MetaPorIndicadorMetrica>(false);
            }
        }
        /// <summary>
        /// Date and user are filled from Contexto.Instance only on the branch where
        /// GetGenericExists returns false. The save itself is the synchronous SaveChanges.
        /// </summary>
        public void Salvar(MetaPorIndicadorMetrica metaPorIndicadorMetrica)
        {
            if (!GetGenericExists(metaPorIndicadorMetrica))
            {
                metaPorIndicadorMetrica.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                metaPorIndicadorMetrica.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(metaPorIndicadorMetrica);
        }
    }
}
