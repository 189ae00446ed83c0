/*
 * Reads and writes RegraEtapaEmailAcompanhamento rows for one RegraEtapa. Getting, saving and
 * deleting a single row are passed straight to the inherited generic helpers. The two list methods
 * run the same parameterised SELECT filtered by IDREGRAETAPA, one blocking and one awaitable. Each
 * list call opens its own query object on the inherited TransactionDB and disposes it when the
 * call ends.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraEtapaEmailAcompanhamentoDAO : AbstractDAO<RegraEtapaEmailAcompanhamento> {

        public RegraEtapaEmailAcompanhamentoDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null
        ) : base(TransactionDB, Controller) { }
        public RegraEtapaEmailAcompanhamento Get(long IDRegraEtapaEmailAcompanhamento)
        {
            return GetGeneric(IDRegraEtapaEmailAcompanhamento);
        }

        public void Salvar(RegraEtapaEmailAcompanhamento RegraEtapaEmailAcompanhamento) {
            SaveChanges(RegraEtapaEmailAcompanhamento);
        }

        public void Excluir(long IDRegraEtapaEmailAcompanhamento) {
            Remove(IDRegraEtapaEmailAcompanhamento);
        }


        /// <summary>
        /// The column list comes from GetStringPersistableAttributes with alias EA, which must
        /// match the alias declared in FROM. The async variant below repeats this SQL text, so any
        /// change here must be made in both places.
        /// </summary>
        public List<RegraEtapaEmailAcompanhamento> GetListRegraEtapaEmailAcompanhamento(long IDRegraEtapa) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("EA")}
                               FROM REGRAETAPAEMAILACOMPANHAMENTO EA
                               WHERE EA.IDREGRAETAPA = @IDREGRAETAPA";
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

                return oSQL.Open<RegraEtapaEmailAcompanhamento>();
            }
        }

        public async Task<List<RegraEtapaEmailAcompanhamento>> GetListRegraEtapaEmailAcompanhamentoAsync(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("EA")}
                               FROM REGRAETAPAEMAILACOMPANHAMENTO EA
                               WHERE EA.IDREGRAETAPA = @IDREGRAETAPA";
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

                // The await sits inside the using block, so the query object is disposed only
                // after OpenAsync has finished.
                return await oSQL.OpenAsync<RegraEtapaEmailAcompanhamento>();
            }
        }

    }
}
