/*
 * Data access for Tiposolicitacaoseguidor rows. Single-record reads, saves and removal forward to
 * inherited AbstractDAO helpers. The two list methods build their own SQL against
 * TIPOSOLICITACAOSEGUIDOR, filtered by IDTIPOSOLICITACAO, and share the same query text in sync
 * and async forms.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao {

    public class TipoSolicitacaoSeguidorDAO : AbstractDAO<Tiposolicitacaoseguidor> {

        public TipoSolicitacaoSeguidorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) {

        }

        public Tiposolicitacaoseguidor Get(long IDTipoSolicitacaoSeguidor) {
            return GetGeneric(IDTipoSolicitacaoSeguidor);
        }

        public async Task<Tiposolicitacaoseguidor> GetAsync(long IDTipoSolicitacaoSeguidor) {
            return await GetGenericAsync(IDTipoSolicitacaoSeguidor);
        }

        /// <summary>
        /// Returns every row whose IDTIPOSOLICITACAO equals the given id. The query object is
        /// created on this DAO's TransactionDB, and the using block disposes it after Open returns
        /// the list.
        /// </summary>
        public List<Tiposolicitacaoseguidor> GetListByIDTipoSolicitacao(long IDTipoSolicitacao) {

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                // The column list is produced by the inherited GetStringPersistableAttributes. The
                // id is bound through @IDTIPOSOLICITACAO rather than interpolated into the text.
                oSQL.SQL = $@"SELECT {
                        GetStringPersistableAttributes()
                    }
                                FROM TIPOSOLICITACAOSEGUIDOR
                                WHERE IDTIPOSOLICITACAO = @IDTIPOSOLICITACAO";

                oSQL.ParamByName["IDTIPOSOLICITACAO"] = IDTipoSolicitacao;

                return oSQL.Open<Tiposolicitacaoseguidor>();

            }
        }

        public async Task<List<Tiposolicitacaoseguidor>> GetListByIDTipoSolicitacaoAsync(long IDTipoSolicitacao) {

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                oSQL.SQL = $@"SELECT {
                        GetStringPersistableAttributes()
                    }
                                FROM TIPOSOLICITACAOSEGUIDOR
                                WHERE IDTIPOSOLICITACAO = @IDTIPOSOLICITACAO";

                oSQL.ParamByName["IDTIPOSOLICITACAO"] = IDTipoSolicitacao;

                // Runs the same query as GetListByIDTipoSolicitacao, passing false straight to
                // OpenAsync. Awaiting inside the using block keeps oSQL undisposed until the query
                // completes.
                return await oSQL.OpenAsync<Tiposolicitacaoseguidor>(false);

            }
        }

        public void Salvar(Tiposolicitacaoseguidor TipoSolicitacaoSeguidor) {
            SaveChanges(TipoSolicitacaoSeguidor);
        }

        public async Task SalvarAsync(Tiposolicitacaoseguidor TipoSolicitacaoSeguidor) {
            await SaveChangesAsync(TipoSolicitacaoSeguidor);
        }

        public void Remover(long IDTipoSolicitacaoSeguidor) {
            Remove(IDTipoSolicitacaoSeguidor);
        }
    }
}
