/*
 * Saves RegraEtapaModalidadeFaixa rows and lists those linked to one IDREGRAETAPA. The two list
 * methods differ only in using Open or OpenAsync. Both take their SQL from the same private
 * preparer, so they always query identically, and each disposes its own query object when done.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraEtapaModalidadeFaixaDAO : AbstractDAO<RegraEtapaModalidadeFaixa>
    {

        public RegraEtapaModalidadeFaixaDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null
        ) : base(TransactionDB, Controller) { }
        public void Salvar(RegraEtapaModalidadeFaixa RegraEtapaModalidadeFaixa)
        {
            SaveChanges(RegraEtapaModalidadeFaixa);
        }
        
        public List<RegraEtapaModalidadeFaixa> GetListRegraEtapaModalidadeFaixa(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListModalidadeFaixa(IDRegraEtapa, oSQL);

                return oSQL.Open<RegraEtapaModalidadeFaixa>();
            }
        }


        public async Task<List<RegraEtapaModalidadeFaixa>> GetListRegraEtapaModalidadeFaixaAsync(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListModalidadeFaixa(IDRegraEtapa, oSQL);

                return await oSQL.OpenAsync<RegraEtapaModalidadeFaixa>();
            }
        }


        private void PreparaSQLGetListModalidadeFaixa(long IDRegraEtapa, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT
                                {this.GetStringPersistableAttributes("REMF")}
                             FROM 
                                REGRAETAPAMODALIDADEFAIXA REMF
                             WHERE 
                                REMF.IDREGRAETAPA = @IDREGRAETAPA";
            oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
        }
        
        
    }
}
