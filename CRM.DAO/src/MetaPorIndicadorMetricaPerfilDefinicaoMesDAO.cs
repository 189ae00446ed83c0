/*
 * Persists the monthly entries under a profile definition, the deepest level these DAOs handle. It
 * reads one by ID or all of a definition, saves asynchronously with registration stamps and
 * deletes by ID, all on the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MetaPorIndicadorMetricaPerfilDefinicaoMesDAO : AbstractDAO<MetaPorIndicadorMetricaPerfilDefinicaoMes>
    {
        public MetaPorIndicadorMetricaPerfilDefinicaoMesDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public async Task<MetaPorIndicadorMetricaPerfilDefinicaoMes> GetAsync(long ID)
        {
            return await GetGenericAsync(ID, null, null);
        }

        /// <summary>
        /// Takes a definition ID, matches it against IDMETAPORINDICADORMETRICAPERFILDEFINICAO and
        /// returns the month rows newest registration first.
        /// </summary>
        public async Task<List<MetaPorIndicadorMetricaPerfilDefinicaoMes>> GetListByMetaPorIndicadorPerfilDefinicaoMesAsync(long iDMetaPorIndicadorMetricaPerfilDefinicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                     $@"SELECT 
                             {GetStringPersistableAttributes("MIMPDM")}
                            FROM METAPORINDICADORMETRICAPERFILDEFINICAOMES MIMPDM
                            WHERE MIMPDM.IDMETAPORINDICADORMETRICAPERFILDEFINICAO = @IDMETAPORINDICADORMETRICAPERFILDEFINICAO
                            ORDER BY MIMPDM.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDMETAPORINDICADORMETRICAPERFILDEFINICAO"] = iDMetaPorIndicadorMetricaPerfilDefinicao;
                return await oSQL.OpenAsync<MetaPorIndicadorMetricaPerfilDefinicaoMes>(false);
            }
        }
        /// <summary>
        /// Apart from the target's own save, this is the only one here that awaits SaveChangesAsync
        /// instead of calling SaveChanges. Date and user are stamped only when GetGenericExists
        /// returns false, and no group is set.
        /// </summary>
        public async Task SalvarAsync(MetaPorIndicadorMetricaPerfilDefinicaoMes MetaPorIndicadorMetricaPerfilDefinicaoMes)
        {
            if (!GetGenericExists(MetaPorIndicadorMetricaPerfilDefinicaoMes))
            {
                MetaPorIndicadorMetricaPerfilDefinicaoMes.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                MetaPorIndicadorMetricaPerfilDefinicaoMes.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            await SaveChangesAsync(MetaPorIndicadorMetricaPerfilDefinicaoMes);
        }

        public void Excluir(long iDMetaPorIndicadorMetricaPerfilDefinicaoMes)
        {
            Remove(iDMetaPorIndicadorMetricaPerfilDefinicaoMes);
        }
    }
}
