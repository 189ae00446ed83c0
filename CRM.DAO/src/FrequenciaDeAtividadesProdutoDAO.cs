/*
 * Reads and writes FrequenciaDeAtividadesProduto rows, adding the abbreviation of the product's
 * sales unit. PreparaSQLGet builds a single SELECT that joins each row to its PRODUTO, to that
 * product's UNIDADEDEMEDIDA and to its parent FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO row.
 * It then appends an AND clause for each of five optional filters. Every reader fills a different
 * subset of those filters by position and opens the result either as a list or as a first row.
 * Saving and removal are delegated to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FrequenciaDeAtividadesProdutoDAO : AbstractDAO<FrequenciaDeAtividadesProduto>
    {
        public FrequenciaDeAtividadesProdutoDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null,
               DralaTraController Controller = null)
               : base(TransactionDB, Controller)
        { }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDFrequenciaDeAtividadesProduto = null, long? IDFrequenciaDeAtividades = null, long? IDFrequenciaDeAtividadesLocalFaturamentoProduto = null, long? IDLocalFaturamento = null, long? IDProduto = null)
        {
            // The extra column UM.SIGLA is exposed as UNIDADEDEMEDIDAVENDA, taken from the unit
            // referenced by the product's IDUNIDADEDEMEDIDAVENDA. Because all three joins are
            // INNER, rows whose product, unit or parent row is missing are left out of every
            // result.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @", 
                                   UM.SIGLA UNIDADEDEMEDIDAVENDA
                            FROM FREQUENCIADEATIVIDADESPRODUTO
                           INNER JOIN PRODUTO P ON FREQUENCIADEATIVIDADESPRODUTO.IDPRODUTO = P.IDPRODUTO
                           INNER JOIN UNIDADEDEMEDIDA UM ON P.IDUNIDADEDEMEDIDAVENDA = UM.IDUNIDADEDEMEDIDA 
                           INNER JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO FREL ON FREQUENCIADEATIVIDADESPRODUTO.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FREL.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
                        WHERE 1 = 1 ";
            // Filters name FREQUENCIADEATIVIDADESPRODUTO, P or FREL explicitly because columns
            // such as IDPRODUTO and IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO exist in more
            // than one joined table.
            if (IDFrequenciaDeAtividadesProduto != null)
            {
                oSQL.SQL += string.Format(" AND FREQUENCIADEATIVIDADESPRODUTO.IDFREQUENCIADEATIVIDADESPRODUTO = {0} ", IDFrequenciaDeAtividadesProduto);
            }
            if (IDFrequenciaDeAtividades != null)
            {
                oSQL.SQL += string.Format(" AND FREQUENCIADEATIVIDADESPRODUTO.IDFREQUENCIADEATIVIDADES = {0} ", IDFrequenciaDeAtividades);
            }
            if (IDFrequenciaDeAtividadesLocalFaturamentoProduto != null)
            {
                oSQL.SQL += string.Format(" AND FREQUENCIADEATIVIDADESPRODUTO.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = {0} ", IDFrequenciaDeAtividadesLocalFaturamentoProduto);
            }
            if (IDProduto != null)
            {
                oSQL.SQL += string.Format(" AND P.IDPRODUTO = {0}", IDProduto);
            }
            if (IDLocalFaturamento != null)
            {
                // IDLocalFaturamento is matched against the parent row's IDLOCAL, not against a
                // column of FREQUENCIADEATIVIDADESPRODUTO itself.
                oSQL.SQL += string.Format(" AND FREL.IDLOCAL = {0}", IDLocalFaturamento);
            }
        }

        public async Task<List<FrequenciaDeAtividadesProduto>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No filters are passed, so this returns every row that survives the joins.
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<FrequenciaDeAtividadesProduto>(false);
            }
        }

        /// <summary>
        /// Cria e atualiza o objeto FrequenciaDeAtividadesProduto.
        /// </summary>
        /// <param name="FrequenciaDeAtividadesProduto"></param>
        public void Salvar(FrequenciaDeAtividadesProduto FrequenciaDeAtividadesProduto)
        {
            SaveChanges(FrequenciaDeAtividadesProduto);
        }

        /// <summary>
        /// Método utilizado para remover um FrequenciaDeAtividadesProduto
        /// </summary>
        /// <param name="IDFrequenciaDeAtividadesProduto"></param>
        /// <returns></returns>
        public void Excluir(long IDFrequenciaDeAtividadesProduto)
        {
            Remove(IDFrequenciaDeAtividadesProduto);
        }

        /// <summary>
        /// Busca no DAO os valores da lista segundo o IDFrequenciaDeAtividades passado
        /// </summary>
        /// <param name="IDFrequenciaDeAtividades"></param>
        /// <returns></returns>
        public List<FrequenciaDeAtividadesProduto> GetListPorFrequenciaDeAtividades(long IDFrequenciaDeAtividades)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Arguments are positional: null for the own key, then IDFrequenciaDeAtividades in
                // the second slot.
                PreparaSQLGet(oSQL, null, IDFrequenciaDeAtividades);
                return oSQL.Open<FrequenciaDeAtividadesProduto>();
            }
        }

        public List<FrequenciaDeAtividadesProduto> GetListPorFrequenciaDeAtividadesLocalFaturamentoProduto(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The third slot is IDFrequenciaDeAtividadesLocalFaturamentoProduto; the first two
                // filters stay null.
                PreparaSQLGet(oSQL, null, null, IDFrequenciaDeAtividadesLocalFaturamentoProduto);
                return oSQL.Open<FrequenciaDeAtividadesProduto>();
            }
        }
        public List<FrequenciaDeAtividadesProduto> GetListProdtoList(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Builds exactly the same query as
                // GetListPorFrequenciaDeAtividadesLocalFaturamentoProduto, so both methods return
                // the same rows.
                PreparaSQLGet(oSQL, null, null, IDFrequenciaDeAtividadesLocalFaturamentoProduto);
                return oSQL.Open<FrequenciaDeAtividadesProduto>();
            }
        }

        /// <summary>
        /// Busca os dados do produto segundo o IDLocalFaturamento e o IDProduto passados
        /// </summary>
        /// <param name="IDLocalFaturamento"></param>
        /// <param name="IDProduto"></param>
        /// <returns></returns>
        public FrequenciaDeAtividadesProduto GetDadosProduto( long IDLocalFaturamento, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDLocalFaturamento goes to FREL.IDLOCAL and IDProduto to P.IDPRODUTO. For
                // example, (10, 42) appends " AND P.IDPRODUTO = 42 AND FREL.IDLOCAL = 10", and
                // only the first matching row is returned.
                PreparaSQLGet(oSQL, null, null,null,IDLocalFaturamento, IDProduto);
                return oSQL.OpenFirstOrDefault<FrequenciaDeAtividadesProduto>();
            }
        }
    }
}
