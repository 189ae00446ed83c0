/*
 * Reads and writes FrequenciaDeAtividadesDoParceiro rows on top of AbstractDAO, which supplies the
 * column list, saving and removal. Every read goes through PreparaSQLGet, which builds one SELECT
 * and appends an AND clause for each filter it is given. The public readers differ only in which
 * filter they pass and whether they open the query synchronously or asynchronously. Each reader
 * creates its query from TransactionDB inside a using block, so the query is disposed once its
 * rows have been read.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FrequenciaDeAtividadesDoParceiroDAO : AbstractDAO<FrequenciaDeAtividadesDoParceiro>
    {
        public FrequenciaDeAtividadesDoParceiroDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null,
               DralaTraController Controller = null)
               : base(TransactionDB, Controller)
        { }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDFrequenciaDeAtividadesDoParceiro = null, long? IDFrequenciaDeAtividades = null)
        {
            // The WHERE 1 = 1 seed lets each optional filter be appended as " AND ..." without
            // tracking whether it is the first condition. With both filters null, the query
            // returns every row in the table.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM FREQUENCIADEATIVIDADESDOPARCEIRO
                           WHERE 1 = 1 ";
            if (IDFrequenciaDeAtividadesDoParceiro != null)
            {
                oSQL.SQL += string.Format(" AND IDFREQUENCIADEATIVIDADESDOPARCEIRO = {0}", IDFrequenciaDeAtividadesDoParceiro);
            }
            if (IDFrequenciaDeAtividades != null)
            {
                // Filter values are written into the SQL text as numbers. For example,
                // IDFrequenciaDeAtividades = 7 appends " AND IDFREQUENCIADEATIVIDADES = 7 ", and
                // with both filters set both conditions must hold.
                oSQL.SQL += string.Format(" AND IDFREQUENCIADEATIVIDADES = {0} ", IDFrequenciaDeAtividades);
            }
        }

        public async Task<List<FrequenciaDeAtividadesDoParceiro>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No filters are passed, so this returns all rows of the table.
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<FrequenciaDeAtividadesDoParceiro>(false);
            }
        }

        /// <summary>
        /// Cria e atualiza o objeto FrequenciaDeAtividadesDoParceiro.
        /// </summary>
        /// <param name="FrequenciaDeAtividadesDoParceiro"></param>
        public async Task Salvar(FrequenciaDeAtividadesDoParceiro FrequenciaDeAtividadesDoParceiro)
        {
            // Whether the object is inserted or updated is decided inside SaveChangesAsync in
            // AbstractDAO; this wrapper only awaits it.
            await SaveChangesAsync(FrequenciaDeAtividadesDoParceiro);
        }

        /// <summary>
        /// Salva ou atualiza o Objeto FrequenciaDeAtividadesDoParceiro no banco de dados
        /// </summary>
        /// <param name="FrequenciaDeAtividadesDoParceiro"></param>
        public void SalvarFrequenciaDeAtividadesDoParceiro(FrequenciaDeAtividadesDoParceiro FrequenciaDeAtividadesDoParceiro)
        {
            SaveChanges(FrequenciaDeAtividadesDoParceiro);
        }

        /// <summary>
        /// Remove FrequenciaDeAtividadesDoParceiro
        /// </summary>
        /// <param name="IDFluxoDeAtividadeEtapa"></param>
        public void Excluir(long IDFluxoDeAtividadeEtapa)
        {
            // Whatever its parameter name, the value is handed to Remove as the key of the row to
            // delete.
            Remove(IDFluxoDeAtividadeEtapa);
        }

        /// <summary>
        /// Busca no DAO os valores da lista segundo o IDFrequenciaDeAtividades passado
        /// </summary>
        /// <param name="IDFrequenciaDeAtividades"></param>
        /// <returns></returns>
        public List<FrequenciaDeAtividadesDoParceiro> GetListPorFrequenciaDeAtividades(long IDFrequenciaDeAtividades)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The first slot, the row's own key, is left null, so only the
                // IDFrequenciaDeAtividades filter is applied and all rows for that value are
                // returned.
                PreparaSQLGet(oSQL, null, IDFrequenciaDeAtividades);
                return oSQL.Open<FrequenciaDeAtividadesDoParceiro>();
            }
        }

        /// <summary>
        /// Método para trazer lista de FrequenciaDeAtividadesDoParceiro do banco por IDFrequenciaDeAtividades
        /// </summary>
        /// <param name="IDFrequenciaDeAtividades"></param>
        /// <returns></returns>
        public async Task<List<FrequenciaDeAtividadesDoParceiro>> GetPorListFrequenciaDeAtividadesAsync(long IDFrequenciaDeAtividades)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, null, IDFrequenciaDeAtividades);
                return await oSQL.OpenAsync<FrequenciaDeAtividadesDoParceiro>(false);
            }
        }
    }
}
