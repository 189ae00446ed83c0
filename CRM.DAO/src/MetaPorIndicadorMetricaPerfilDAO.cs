/*
 * Handles the profile rows under a target metric, the level between a metric and its definitions
 * in the chain that VerificaMetaKPI joins. It loads one by ID, lists those of a metric, saves with
 * registration stamps and deletes by ID.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MetaPorIndicadorMetricaPerfilDAO : AbstractDAO<MetaPorIndicadorMetricaPerfil>
    {
        public MetaPorIndicadorMetricaPerfilDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public async Task<MetaPorIndicadorMetricaPerfil> GetAsync(long ID)
        {
            return await GetGenericAsync(ID, null, null);
        }

        /// <summary>
        /// Keyed by the metric row's ID (IDMETAPORINDICADORMETRICA), not the target's. Results come
        /// back newest registration first.
        /// </summary>
        public async Task<List<MetaPorIndicadorMetricaPerfil>> GetListByMetaPorIndicadorPerfilAsync(long iDMetaPorIndicadorMetrica)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                     $@"SELECT 
                             {GetStringPersistableAttributes("MIMP")}
                            FROM METAPORINDICADORMETRICAPERFIL MIMP
                            WHERE MIMP.IDMETAPORINDICADORMETRICA = @IDMETAPORINDICADORMETRICA
                            ORDER BY MIMP.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDMETAPORINDICADORMETRICA"] = iDMetaPorIndicadorMetrica;
                return await oSQL.OpenAsync< MetaPorIndicadorMetricaPerfil>(false);
            }
        }
        /// <summary>
        /// Registration date and user are set only when GetGenericExists returns false; then the
        /// entity goes to SaveChanges.
        /// </summary>
        public void Salvar(MetaPorIndicadorMetricaPerfil metaPorIndicadorMetricaPerfil)
        {
            if (!GetGenericExists(metaPorIndicadorMetricaPerfil))
            {
                metaPorIndicadorMetricaPerfil.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                metaPorIndicadorMetricaPerfil.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(metaPorIndicadorMetricaPerfil);
        }

        public void Excluir(long iDMetaPorIndicadorMetricaPerfil)
        {
            Remove(iDMetaPorIndicadorMetricaPerfil);
        }
    }
}
