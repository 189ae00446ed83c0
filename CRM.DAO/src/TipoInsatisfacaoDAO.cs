/*
 * Gives data access to TipoInsatisfacao rows: a full list, lookup by id, a duplicate-description
 * check, save and delete. Every query method builds a new ISQLQuery on TransactionDB and fills it
 * through the shared PreparaSQLGet before Open or OpenAsync maps the result. The using blocks
 * dispose each query after its rows are read. Persistence goes through the base class's
 * SaveChanges and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TipoInsatisfacaoDAO : AbstractDAO<TipoInsatisfacao>
    {
        public TipoInsatisfacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// PreparaSQLGet with no id adds only WHERE 1 = 1, so all rows come back.
        /// </summary>
        public List<TipoInsatisfacao> GetListTipoInsatisfacao()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<TipoInsatisfacao>();
            }
        }

        public async Task<List<TipoInsatisfacao>> GetListTipoInsatisfacaoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<TipoInsatisfacao>();
            }
        }

        public TipoInsatisfacao GetTipoInsatisfacaoPorId(long IdTipoInsatisfacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoInsatisfacao);
                return oSQL.Open<TipoInsatisfacao>().FirstOrDefault();
            }
        }

        public async Task<TipoInsatisfacao> GetTipoInsatisfacaoPorIdAsync(long IdTipoInsatisfacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoInsatisfacao);
                // The awaited list is copied with ToList before FirstOrDefault; the result is null
                // when the id matches no row.
                return (await oSQL.OpenAsync<TipoInsatisfacao>()).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// True when at least one row whose id differs from IdTipoInstaisfacao has a DESCRICAO
        /// matching Descricao by case-insensitive ILIKE. The row with the given id is never
        /// counted, so a record can keep its own description.
        /// </summary>
        public bool PossuiTipoInsatisfacaoDescricao(long IdTipoInstaisfacao, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoInstaisfacao, Descricao);
                return oSQL.Open<TipoInsatisfacao>().Count() > 0;
            }
        }

        public void Salvar(TipoInsatisfacao TipoInsatisfacao)
        {
            SaveChanges(TipoInsatisfacao);
        }

        public async Task SalvarAsync(TipoInsatisfacao TipoInsatisfacao)
        {
            await SaveChangesAsync(TipoInsatisfacao);
        }

        public void Excluir(long IdTipoInsatisfacao)
        {
            // Deletion by key is delegated to the base Remove.
            Remove(IdTipoInsatisfacao);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IdTipoInsatisfacao = null, string Descricao = null)
        {
            oSQL.SQL = @"SELECT *
                            FROM TipoInsatisfacao
                           WHERE 1 = 1 ";

            // The two conditions cannot both hold, so at most one filter is added; a Descricao
            // passed without an id is ignored.
            if (IdTipoInsatisfacao != null && Descricao == null)
            {
                oSQL.SQL += " AND IDTIPOINSATISFACAO = @IDTIPOINSATISFACAO ";
                oSQL.ParamByName["IDTIPOINSATISFACAO"] = IdTipoInsatisfacao;
            }
            if (IdTipoInsatisfacao != null && Descricao != null)
            {
                oSQL.SQL += " AND IDTIPOINSATISFACAO <> @IDTIPOINSATISFACAO AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDTIPOINSATISFACAO"] = IdTipoInsatisfacao;
            }
        }
    }
}
