/*
 * Loads TipoNegociacao records in three ways: by key through the AbstractDAO generic getters, by a
 * description search, or as the active set for the current company group with an optional CFOP
 * rule. The list methods build their SQL in PreparaSQLGet or inline and run it on a fresh
 * ISQLQuery bound to TransactionDB. Each query is disposed after its rows are mapped.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TipoNegociacaoDAO : AbstractDAO<TipoNegociacao>
    {
        public TipoNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }



        /// <summary>
        /// Reading by key goes through the base GetGeneric, not PreparaSQLGet.
        /// </summary>
        public TipoNegociacao Get(long IDTipoNegociacao)
        {
            return GetGeneric(IDTipoNegociacao);
        }

        public async Task<TipoNegociacao> GetAsync(long IDTipoNegociacao)
        {
            return await GetGenericAsync(IDTipoNegociacao);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDTipoNegociacao = null, string q = "")
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() +
                        @"
                            FROM TipoNegociacao
                           WHERE 1 = 1 
                                AND UPPER(DESCRICAO) LIKE @Q ";
            // q is upper-cased and wrapped in % for a case-insensitive contains match. With the
            // default empty q the pattern is %%, which matches any non-null DESCRICAO but leaves
            // out rows whose DESCRICAO is NULL. A null q throws on ToUpper.
            oSQL.ParamByName["Q"] = "%" + q.ToUpper() + "%";

            if (IDTipoNegociacao != null)
            {
                oSQL.SQL += " AND IDTABELADEPRECO = @IDTABELADEPRECO ";
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTipoNegociacao;
            }
        }
        public List<TipoNegociacao> GetList(string q = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, q: q);

                return oSQL.Open<TipoNegociacao>();
            }
        }

        /// <summary>
        /// Unlike GetList it takes no search text, so PreparaSQLGet uses the empty q and returns
        /// every row that has a description.
        /// </summary>
        public async Task<List<TipoNegociacao>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<TipoNegociacao>();
            }
        }

        /// <summary>
        /// Traz os tipos de negociação conforme as configurações definidas
        /// </summary>
        public List<TipoNegociacao> findTipoNegociacao()
        {
            // A missing configuration falls back to "0". Only the exact value "1" turns on the
            // clause that drops rows with an empty or NULL CFOP.
            var configTipoNeg = new ConfiguracoesDAO().GetConfiguracao(DAO.utils.DCConfiguracao.PEDIDO_TIPONEGOCIACAO_VALIDACFOP)?.Valor ?? "0";
            var comConfig = configTipoNeg == "1";

            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT IDTIPONEGOCIACAO,
                                     DESCRICAO,
                                     CODIGO,
                                     OBRIGAROBSERVACAO       
                                FROM TIPONEGOCIACAO
                               WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                     " +
                                   (comConfig ? " AND (COALESCE(TIPONEGOCIACAO.CFOP, '') <> '') " : "")
                                   +
                                 @" 
                                 AND COALESCE(ATIVO, 1) = 1";

                // Rows are limited to the current context's company group; through COALESCE, a
                // NULL ATIVO counts as active.
                SQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return SQL.Open<TipoNegociacao>();
            }
        }
    }
}
