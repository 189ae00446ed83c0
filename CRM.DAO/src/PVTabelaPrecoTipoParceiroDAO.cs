/*
 * Stores partner-type rows of a price table and reads them back by that price table's ID, using
 * the generic base DAO. Salvar sets the registration timestamp from the shared Contexto only when
 * the base existence check returns false, and then passes the entity to SaveChanges. The sync and
 * async list readers build their SQL in one private method, so both run the same query. Each
 * reader opens its own ISQLQuery on the DAO's TransactionDB and disposes it.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVTabelaPrecoTipoParceiroDAO : AbstractDAO<PVTabelaPrecoTipoParceiro>
    {
        public PVTabelaPrecoTipoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(PVTabelaPrecoTipoParceiro PVTabelaPrecoTipoParceiro)
        {
            // Only an entity that the check reports as absent gets a new DataHoraCadastro, so
            // saving one that is found keeps whatever timestamp it already carries.
            if (!GetGenericExists(PVTabelaPrecoTipoParceiro))
            {
                PVTabelaPrecoTipoParceiro.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(PVTabelaPrecoTipoParceiro);
        }

        public void Excluir(long IDPVTabelaPrecoTipoParceiro)
        {
            Remove(IDPVTabelaPrecoTipoParceiro);
        }

        public async Task<List<PVTabelaPrecoTipoParceiro>> GetListByPVTabelaPrecoAsync(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoTipoParceiro>();
            }
        }

        public List<PVTabelaPrecoTipoParceiro> GetListByPVTabelaPreco(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPrecoTipoParceiro>();
            }
        }

        private void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVTABELAPRECOTIPOPARCEIRO P 
                               WHERE P.IDPVTABELAPRECO = @IDPVTABELAPRECO";
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
        }
    }
}
