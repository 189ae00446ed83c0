/*
 * Reads and writes FrequenciaDeAtividadesLocalFaturamentoProduto rows and offers one joined lookup
 * by IDLocal. Most readers share PreparaSQLGet, which builds a SELECT with optional filters on the
 * row's own key and on IDFrequenciaDeAtividadesDoParceiro. Get and GetAsync fetch the first row
 * for a key, while the list methods fetch every row for a parent, each in a synchronous and an
 * asynchronous form. VerificarDuplicidadeDoLocal writes its own joined SQL instead of using
 * PreparaSQLGet. Saving and removal are delegated to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FrequenciaDeAtividadesLocalFaturamentoProdutoDAO : AbstractDAO<FrequenciaDeAtividadesLocalFaturamentoProduto>
    {
        public FrequenciaDeAtividadesLocalFaturamentoProdutoDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null,
               DralaTraController Controller = null)
               : base(TransactionDB, Controller)
        { }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDFrequenciaDeAtividadesLocalFaturamentoProduto = null, long? IDFrequenciaDeAtividadesDoParceiro = null)
        {
            // As in the other readers, WHERE 1 = 1 lets each filter start with AND; passing
            // neither key returns the whole table.
            oSQL.SQL = @" SELECT " + GetStringPersistableAttributes() + @"
                            FROM FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
                           WHERE 1 = 1 ";
            if (IDFrequenciaDeAtividadesLocalFaturamentoProduto != null)
            {
                oSQL.SQL += string.Format(" AND IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = {0} ", IDFrequenciaDeAtividadesLocalFaturamentoProduto);
            }
            if (IDFrequenciaDeAtividadesDoParceiro != null)
            {
                // Both filters may apply together. For example, keys 3 and 9 append " AND
                // IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = 3  AND
                // IDFREQUENCIADEATIVIDADESDOPARCEIRO = 9 ", which matches row 3 only if its parent
                // is 9.
                oSQL.SQL += string.Format(" AND IDFREQUENCIADEATIVIDADESDOPARCEIRO = {0} ", IDFrequenciaDeAtividadesDoParceiro);
            }
        }

        public async Task<List<FrequenciaDeAtividadesLocalFaturamentoProduto>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // With no filters this returns all rows.
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<FrequenciaDeAtividadesLocalFaturamentoProduto>(false);
            }
        }

        /// <summary>
        /// Salva ou atualiza o Objeto FrequenciaDeAtividadesLocalFaturamentoProduto no banco de dados
        /// </summary>
        /// <param name="FrequenciaDeAtividadesLocalFaturamentoProduto"></param>
        public void Salvar(FrequenciaDeAtividadesLocalFaturamentoProduto FrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            // SaveChanges in AbstractDAO decides whether the object is inserted or updated.
            SaveChanges(FrequenciaDeAtividadesLocalFaturamentoProduto);
        }

        /// <summary>
        /// Método utilizado para remover um FrequenciaDeAtividadesLocalFaturamentoProduto
        /// </summary>
        /// <param name="IDFrequenciaDeAtividadesLocalFaturamentoProduto"></param>
        public void Excluir(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            Remove(IDFrequenciaDeAtividadesLocalFaturamentoProduto);
        }

        /// <summary>
        /// Busca no DAO os valores da lista segundo o IDFrequenciaDeAtividadesDoParceiro passado
        /// </summary>
        /// <param name="IDFrequenciaDeAtividadesDoParceiro"></param>
        /// <returns></returns>
        public List<FrequenciaDeAtividadesLocalFaturamentoProduto> GetListPorFrequenciaDeAtividadesDoParceiro(long IDFrequenciaDeAtividadesDoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The null first argument skips the own-key filter, so every row of the given
                // parent is returned.
                PreparaSQLGet(oSQL, null, IDFrequenciaDeAtividadesDoParceiro);
                return oSQL.Open<FrequenciaDeAtividadesLocalFaturamentoProduto>();
            }
        }

        /// <summary>
        /// Método para trazer lista de FrequenciaDeAtividadesLocalFaturamentoProduto do banco por IDFrequenciaDeAtividadesDoParceiro
        /// </summary>
        /// <param name="IDFrequenciaDeAtividadesDoParceiro"></param>
        /// <returns></returns>
        public async Task<List<FrequenciaDeAtividadesLocalFaturamentoProduto>> GetListPorFrequenciaDeAtividadesLocalFaturamentoProdutoAsync(long IDFrequenciaDeAtividadesDoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Despite the method name, the argument is used as the
                // IDFrequenciaDeAtividadesDoParceiro filter. This makes the method the
                // asynchronous form of GetListPorFrequenciaDeAtividadesDoParceiro.
                PreparaSQLGet(oSQL, null, IDFrequenciaDeAtividadesDoParceiro);
                return await oSQL.OpenAsync<FrequenciaDeAtividadesLocalFaturamentoProduto>(false);
            }
        }
        /// <summary>
        /// Busca FrequenciaDeAtividadesLocalFaturamentoProduto
        /// </summary>
        /// <param name="IDFrequenciaDeAtividadesLocalFaturamentoProduto"></param>
        /// <returns></returns>
        public async Task<FrequenciaDeAtividadesLocalFaturamentoProduto> GetAsync(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The named argument fills only the own-key filter; the parent filter stays null.
                PreparaSQLGet(oSQL,IDFrequenciaDeAtividadesLocalFaturamentoProduto: IDFrequenciaDeAtividadesLocalFaturamentoProduto);
                // Only the first row of the result is returned, not a list.
                return await oSQL.OpenFirstOrDefaultAsync<FrequenciaDeAtividadesLocalFaturamentoProduto>(false);
            }
        }

        /// <summary>
        /// Busca FrequenciaDeAtividadesLocalFaturamentoProduto
        /// </summary>
        /// <param name="IDFrequenciaDeAtividadesLocalFaturamentoProduto"></param>
        /// <returns></returns>
        public FrequenciaDeAtividadesLocalFaturamentoProduto Get(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDFrequenciaDeAtividadesLocalFaturamentoProduto: IDFrequenciaDeAtividadesLocalFaturamentoProduto);
                return oSQL.OpenFirstOrDefault<FrequenciaDeAtividadesLocalFaturamentoProduto>();
            }
        }


        /// <summary>
        /// Busca no DAO os valores da lista segundo o IDLocal passado por parametro
        /// </summary>
        /// <param name="IDLocal"></param>
        /// <returns></returns>
        public FrequenciaDeAtividadesDoParceiro VerificarDuplicidadeDoLocal(long IDLocal)
        {
            // The query starts from the parent table and joins down to LOCAL and PARCEIRO. A match
            // therefore needs a child row for the IDLocal whose local exists and whose IDPARCEIRO
            // has a PARCEIRO row.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only IDLOCAL, ATIVIDADE and MODULO are selected, so those are the only columns
                // available to fill the returned FrequenciaDeAtividadesDoParceiro; IDLOCAL comes
                // from the child table.
                oSQL.SQL = string.Format(@"SELECT  LFATP.IDLOCAL,
                                FPAR.ATIVIDADE,
                                FPAR.MODULO
                                FROM FREQUENCIADEATIVIDADESDOPARCEIRO FPAR
                                JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO LFATP ON FPAR.IDFREQUENCIADEATIVIDADESDOPARCEIRO= LFATP.IDFREQUENCIADEATIVIDADESDOPARCEIRO
                                JOIN LOCAL LC ON  LC.IDLOCAL = LFATP.IDLOCAL
                                JOIN PARCEIRO PAR ON  PAR.IDPARCEIRO = LC.IDPARCEIRO
                                WHERE  LFATP.IDLOCAL = {0}", IDLocal);
                oSQL.ParamByName["IDLOCAL"] = IDLocal;

                // Returns the first joined row; if several parent rows use the local, the others
                // are not returned.
                return oSQL.OpenFirstOrDefault<FrequenciaDeAtividadesDoParceiro>();
            }
        }

    }
}
