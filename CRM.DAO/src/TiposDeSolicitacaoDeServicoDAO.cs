/*
 * Reads and writes TiposDeSolicitacaoDeServico rows. Get and GetAsync share PreparaSQLGet, which
 * writes a SELECT over the persistable columns and appends an id filter only when an id is
 * supplied. GetByList runs its own case-insensitive description search, restricted to
 * Contexto.Instance.IDFilial and to rows with ATIVO = 1, ordered by DESCRICAO. Saving exists only
 * in async form, and removal forwards to the inherited Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao {

    public class TiposDeSolicitacaoDeServicoDAO: AbstractDAO<TiposDeSolicitacaoDeServico> {

        public TiposDeSolicitacaoDeServicoDAO(ITransactionDB TransactionDB = null,
            DralaTraController Controller = null) : base(TransactionDB, Controller) {

        }

        /// <summary>
        /// WHERE 1 = 1 lets each optional condition start with AND. With a null id, no filter is
        /// added and the statement selects every row of the table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDTiposDeSolicitacaoDeServico = null) {

            oSQL.SQL = $@"SELECT {
                GetStringPersistableAttributes()
            }
                            FROM TIPOSDESOLICITACAODESERVICO
                           WHERE 1 = 1 ";

            if (IDTiposDeSolicitacaoDeServico.HasValue) {

                oSQL.SQL += " AND IDTIPOSDESOLICITACAODESERVICO = @IDTIPOSDESOLICITACAODESERVICO";

                oSQL.ParamByName["IDTIPOSDESOLICITACAODESERVICO"] = IDTiposDeSolicitacaoDeServico;
            }

        }

        public TiposDeSolicitacaoDeServico Get(long IDTiposDeSolicitacaoDeServico) {

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                PreparaSQLGet(oSQL, IDTiposDeSolicitacaoDeServico);

                // OpenFirstOrDefault yields the first matching row, or the default when the id
                // matches nothing.
                return oSQL.OpenFirstOrDefault<TiposDeSolicitacaoDeServico>();
            }
        }

        public List<TiposDeSolicitacaoDeServico> GetByList(string ilike = "") {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                FROM TIPOSDESOLICITACAODESERVICO
                           WHERE 1 = 1 AND UPPER(TIPOSDESOLICITACAODESERVICO.DESCRICAO) LIKE @DESCRICAO
                            AND IDFILIAL = {Contexto.Instance.IDFilial}
                            AND ATIVO = 1
                            ORDER BY DESCRICAO";

                // Example: ilike "abc" is bound as "%ABC%". Because DESCRICAO is also passed
                // through UPPER, the match ignores case and may fall anywhere in the description.
                // IDFilial is written into the SQL text from Contexto.Instance at call time, not
                // bound as a parameter.
                oSQL.ParamByName["DESCRICAO"] = $"%{ilike.ToUpper()}%";

                return oSQL.Open<TiposDeSolicitacaoDeServico>();
            }
        }

        public async Task<TiposDeSolicitacaoDeServico> GetAsync(long IDTiposDeSolicitacaoDeServico) {

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                PreparaSQLGet(oSQL, IDTiposDeSolicitacaoDeServico);

                return await oSQL.OpenFirstOrDefaultAsync<TiposDeSolicitacaoDeServico>(false);
            }

        }

        /// <summary>
        /// Although the name lacks the Async suffix, Salvar returns a Task, so callers must await
        /// it for the save to complete.
        /// </summary>
        public async Task Salvar(TiposDeSolicitacaoDeServico TiposDeSolicitacaoDeServico) {
            await SaveChangesAsync(TiposDeSolicitacaoDeServico);
        }

        public void Remover(long IDTiposDeSolicitacaoDeServico) {
            Remove(IDTiposDeSolicitacaoDeServico);
        }
    }
}
