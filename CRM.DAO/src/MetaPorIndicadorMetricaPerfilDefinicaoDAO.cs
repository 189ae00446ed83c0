/*
 * Persists the definitions attached to a metric profile; this table supplies the FORMATO and
 * DADOSDAMETA columns that VerificaMetaKPI reads. Records are read by ID or by parent profile,
 * saved with registration stamps and removed by ID.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MetaPorIndicadorMetricaPerfilDefinicaoDAO : AbstractDAO<MetaPorIndicadorMetricaPerfilDefinicao>
    {
        public MetaPorIndicadorMetricaPerfilDefinicaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public async Task<MetaPorIndicadorMetricaPerfilDefinicao> GetAsync(long ID)
        {
            return await GetGenericAsync(ID, null, null);
        }

        /// <summary>
        /// Filters on IDMETAPORINDICADORMETRICAPERFIL, so the argument is a profile ID. The method
        /// returns definitions, newest registration first.
        /// </summary>
        public async Task<List<MetaPorIndicadorMetricaPerfilDefinicao>> GetListByMetaPorIndicadorPerfilAsync(long iDMetaPorIndicadorMetricaPerfil)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                     $@"SELECT 
                             {GetStringPersistableAttributes("MIMPD")}
                            FROM METAPORINDICADORMETRICAPERFILDEFINICAO MIMPD
                            WHERE MIMPD.IDMETAPORINDICADORMETRICAPERFIL = @IDMETAPORINDICADORMETRICAPERFIL
                            ORDER BY MIMPD.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDMETAPORINDICADORMETRICAPERFIL"] = iDMetaPorIndicadorMetricaPerfil;
                return await oSQL.OpenAsync<MetaPorIndicadorMetricaPerfilDefinicao>(false);
            }
        }
        /// <summary>
        /// Only on the branch where GetGenericExists returns false are the date and user stamped
        /// from the session. Otherwise the existing values pass to SaveChanges as they are.
        /// </summary>
        public void Salvar(MetaPorIndicadorMetricaPerfilDefinicao metaPorIndicadorMetricaPerfilDefinicao)
        {
            if (!GetGenericExists(metaPorIndicadorMetricaPerfilDefinicao))
            {
                metaPorIndicadorMetricaPerfilDefinicao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                metaPorIndicadorMetricaPerfilDefinicao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(metaPorIndicadorMetricaPerfilDefinicao);
        }

        public void Excluir(long iDMetaPorIndicadorMetricaPerfilDefinicao)
        {
            Remove(iDMetaPorIndicadorMetricaPerfilDefinicao);
        }
    }
}
