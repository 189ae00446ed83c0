/*
 * Reads and writes the business-area rows attached to a price table through the shared generic
 * data-access base. Saving stamps the creation time and user only on rows the base reports as not
 * yet existing, then hands the entity to the base's save. Reading builds one SELECT filtered by
 * the price table's ID and runs it asynchronously on a query object that is disposed when the read
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class PVTabelaPrecoAreaNegocioDAO : AbstractDAO<PVTabelaPrecoAreaNegocio>
    {
        public PVTabelaPrecoAreaNegocioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(PVTabelaPrecoAreaNegocio PVTabelaPrecoAreaNegocio)
        {
            // The creation stamp is set only when the row is new, so later saves keep the original
            // time and user.
            if (!this.GetGenericExists(PVTabelaPrecoAreaNegocio))
            {
                PVTabelaPrecoAreaNegocio.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoAreaNegocio.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            this.SaveChanges(PVTabelaPrecoAreaNegocio);
        }

        public async Task<List<PVTabelaPrecoAreaNegocio>> GetListByPVTabelaPrecoAsync(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoAreaNegocio>();
            }
        }

        void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOAREANEGOCIO P 
                               WHERE P.IDPVTABELAPRECO = @IDPVTABELAPRECO
                              ORDER BY P.IDPVTABELAPRECOAREANEGOCIO";
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
        }

        public void Excluir(long IDPVTabelaPrecoAreaNegocio)
        {
            this.Remove(IDPVTabelaPrecoAreaNegocio);
        }
    }
}
