/*
 * Reads, checks, saves and deletes TipoIndeferimentoCredito rows. Each read method opens its own
 * ISQLQuery from Contexto.Util on the DAO's TransactionDB and lets PreparaSQLGet write the SQL and
 * parameters. It then maps the rows with Open or OpenAsync, and the query is disposed when the
 * using block ends. Saving and deleting are handed to the AbstractDAO base through SaveChanges,
 * SaveChangesAsync and Remove.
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
    public class TipoIndeferimentoCreditoDAO : AbstractDAO<TipoIndeferimentoCredito>
    {
        public TipoIndeferimentoCreditoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// With no arguments PreparaSQLGet adds no filter, so every row of the table is returned.
        /// </summary>
        public List<TipoIndeferimentoCredito> GetListTipoIndeferimentoCredito()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<TipoIndeferimentoCredito>();
            }
        }

        public async Task<List<TipoIndeferimentoCredito>> GetListTipoIndeferimentoCreditoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<TipoIndeferimentoCredito>();
            }
        }

        public TipoIndeferimentoCredito GetTipoIndeferimentoCreditoPorId(long IdTipoIndeferimentoCredito)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoIndeferimentoCredito);
                // The id filter selects the row with that key; FirstOrDefault gives null when no
                // row has that id.
                return oSQL.Open<TipoIndeferimentoCredito>().FirstOrDefault();
            }
        }

        public async Task<TipoIndeferimentoCredito> GetTipoIndeferimentoCreditoPorIdAsync(long IdTipoIndeferimentoCredito)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoIndeferimentoCredito);
                return (await oSQL.OpenAsync<TipoIndeferimentoCredito>()).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns true when some row other than IdTipoIndeferimento has a description matching
        /// Descricao without regard to case. For example, id 5 and "renda" gives true if row 7
        /// holds "Renda", and false if only row 5 does.
        /// </summary>
        public bool PossuiTipoIndeferimentoCreditoDescricao(long IdTipoIndeferimento, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoIndeferimento, Descricao);
                return oSQL.Open<TipoIndeferimentoCredito>().Count() > 0;
            }
        }

        public void Salvar(TipoIndeferimentoCredito TipoIndeferimentoCredito)
        {
            SaveChanges(TipoIndeferimentoCredito);
        }

        public async Task SalvarAsync(TipoIndeferimentoCredito TipoIndeferimentoCredito)
        {
            await SaveChangesAsync(TipoIndeferimentoCredito);
        }

        public void Excluir(long IdTipoIndeferimentoCredito)
        {
            Remove(IdTipoIndeferimentoCredito);
        }

        /// <summary>
        /// The arguments pick one of three queries: with no id it is unfiltered, even if a
        /// description is passed; with an id alone it selects that row; with an id and a
        /// description it excludes that row and matches DESCRICAO with ILIKE. WHERE 1 = 1 lets each
        /// branch append a clause that starts with AND.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IdTipoIndeferimentoCredito = null, string Descricao = null)
        {
            oSQL.SQL = @"SELECT *
                            FROM TipoIndeferimentoCredito
                           WHERE 1 = 1 ";

            if (IdTipoIndeferimentoCredito != null && Descricao == null)
            {
                oSQL.SQL += " AND IDTIPOINDEFERIMENTOCREDITO = @IDTIPOINDEFERIMENTOCREDITO ";
                oSQL.ParamByName["IDTIPOINDEFERIMENTOCREDITO"] = IdTipoIndeferimentoCredito;
            }
            if (IdTipoIndeferimentoCredito != null && Descricao != null)
            {
                oSQL.SQL += " AND IDTIPOINDEFERIMENTOCREDITO <> @IDTIPOINDEFERIMENTOCREDITO AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDTIPOINDEFERIMENTOCREDITO"] = IdTipoIndeferimentoCredito;
            }
        }
    }
}
