/*
 * Reads and writes Dor rows through AbstractDAO. Lookups share PreparaSQLGet, which builds SELECT
 * * with optional filters and always ends with ORDER BY DESCRICAO. A batch lookup by a list of IDs
 * has its own query builder.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace CRM.DAO.dao
{
    public class DorDAO : AbstractDAO<Dor>
    {
        public DorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { } 

        public List<Dor> GetListDor()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB, true))
            {
                // Always lists inactive rows too; GetListDorAsync is the variant that can limit
                // the list to active ones.
                PreparaSQLGet(oSQL, apenasAtivos: false);
                return oSQL.Open<Dor>();
            }           
        }
        public async Task<List<Dor>> GetListDorAsync(bool apenasAtivos = false)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, apenasAtivos: apenasAtivos);
                return  await oSQL.OpenAsync<Dor>();
            }
        }
        public Dor GetDorPorId(Int64 IdDor)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdDor);
                return oSQL.Open<Dor>().FirstOrDefault();
            }
        }

        public List<Dor> GetListByListIDDor(List<long> ListIDDor)
        {
            // An empty list returns at once, which also avoids the SQL syntax error an empty IN()
            // would cause. A null list throws here.
            if (ListIDDor.Count == 0)
                return new List<Dor>();
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB, true))
            {
                // The IDs are written into the SQL text, not bound as parameters.
                PreparaSQLGetListByListIDDor(oSQL, ListIDDor);
                return oSQL.Open<Dor>();
            }
        }

        public async Task<Dor> GetDorPorIdAsync(Int64 IdDor)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdDor);
                // The result is copied with ToList before FirstOrDefault; this returns the
                // matching Dor or null.
                return  (await oSQL.OpenAsync<Dor>()).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// True when a Dor other than IdDor has a description matching Descricao, compared with
        /// ILIKE, which ignores case. The record being edited is not counted as its own duplicate.
        /// </summary>
        public bool PossuiDorDescricao(Int64 IdDor, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdDor, Descricao);
                int num = oSQL.Open<Dor>().Count();
                return num > 0;
            }
        }

        public void Salvar(Dor Dor)
        {
            SaveChanges(Dor);
        }
        public async Task SalvarAsync(Dor Dor)
        {
            await SaveChangesAsync(Dor);
        }
        public void Excluir(Int64 IdDor)
        {
            Remove(IdDor);
        }

        /// <summary>
        /// Filters are appended after WHERE 1 = 1 and before the closing ORDER BY, so any new
        /// filter must also go before that line. A Descricao with no IdDor adds no filter.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IdDor = null, String Descricao = null, bool apenasAtivos = false)
        {
            oSQL.SQL = $@"SELECT *
                            FROM DOR
                           WHERE 1 = 1 ";
            if (IdDor.HasValue && Descricao == null)
            {
                oSQL.SQL += " AND IDDOR = @IDDOR ";
                oSQL.ParamByName["IDDOR"] = IdDor;
            }
            if (IdDor.HasValue && Descricao != null)
            {
                oSQL.SQL += " AND IDDOR <> @IDDOR AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDDOR"] = IdDor;
            }
            // This can combine with either ID filter. For example, apenasAtivos true with no ID
            // gives all active rows sorted by description.
            if (apenasAtivos)
            {
                oSQL.SQL += " AND ATIVO = 1";
            }

            // Appended last on every path, so results always come sorted by description.
            oSQL.SQL += " ORDER BY DESCRICAO";
        }

        private void PreparaSQLGetListByListIDDor(ISQLQuery oSQL, List<long> ListIDDor)
        {
            // The long values are joined with commas, so [3, 7] becomes IN(3,7). The columns come
            // from GetStringPersistableAttributes instead of *.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM DOR
                            WHERE IDDOR IN({String.Join(",", ListIDDor)})
                            ORDER BY DESCRICAO";
        }
    }
}
