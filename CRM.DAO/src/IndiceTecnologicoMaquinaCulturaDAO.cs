/*
 * Loads and stores IndiceTecnologicoMaquinaCultura entities from the
 * INDICETECNOLOGICOMAQUINACULTURA table, building on AbstractDAO. PreparaSQLGet builds the shared
 * SELECT, whose id filters are optional, while GetListByIDCultura writes its own query with a
 * bound parameter. Every read creates a query on the DAO's TransactionDB inside a using block, so
 * the query is disposed after its rows are returned. Salvar and Excluir only forward to the base
 * SaveChanges and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class IndiceTecnologicoMaquinaCulturaDAO : AbstractDAO<IndiceTecnologicoMaquinaCultura>
    {
        public IndiceTecnologicoMaquinaCulturaDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null,
            int LimitResultados = 0
            ) : base(TransactionDB, Controller) { }
        /// <summary>
        /// Each non-null id adds one AND clause after WHERE 1 = 1, so the filters combine and all
        /// of them must match. For example, IdIndiceTecnologicoMaquinaCultura = 3 with
        /// IdIndiceTecnologicoMaquina = 7 yields "... WHERE 1 = 1  AND
        /// IDINDICETECNOLOGICOMAQUINACULTURA = 3  AND IDINDICETECNOLOGICOMAQUINA = 7".
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL,
                                   long? IdIndiceTecnologicoMaquinaCultura = null,
                                   long? IdIndiceTecnologicoMaquina = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM INDICETECNOLOGICOMAQUINACULTURA
                           WHERE 1 = 1 ";

            if (IdIndiceTecnologicoMaquinaCultura.HasValue)
                oSQL.SQL += $@" AND IDINDICETECNOLOGICOMAQUINACULTURA = {IdIndiceTecnologicoMaquinaCultura} ";

            if (IdIndiceTecnologicoMaquina.HasValue)
                oSQL.SQL += $@" AND IDINDICETECNOLOGICOMAQUINA = {IdIndiceTecnologicoMaquina} ";
        }

        public async Task<List<IndiceTecnologicoMaquinaCultura>> GetListAsync()
        {
            // The using block keeps the query alive until the awaited OpenAsync completes, and
            // only then disposes it.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<IndiceTecnologicoMaquinaCultura>();
            }
        }

        public List<IndiceTecnologicoMaquinaCultura> GetListByIDCultura(long IdIndiceTecnologicoMaquina)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Returns the same rows as GetListPorIndiceTecnologico, filtered on
                // IDINDICETECNOLOGICOMAQUINA, with the id bound as a named parameter instead of
                // being written into the SQL text.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM INDICETECNOLOGICOMAQUINACULTURA
                                WHERE IDINDICETECNOLOGICOMAQUINA = @IDINDICETECNOLOGICOMAQUINA";
                oSQL.ParamByName["IDINDICETECNOLOGICOMAQUINA"] = IdIndiceTecnologicoMaquina;
                return oSQL.Open<IndiceTecnologicoMaquinaCultura>();
            }
        }
        public void Salvar(IndiceTecnologicoMaquinaCultura IndiceTecnologicoMaquinaCultura)
        {
            SaveChanges(IndiceTecnologicoMaquinaCultura);
        }

        public void Excluir(long IdIndiceTecnologicoMaquina)
        {
            Remove(IdIndiceTecnologicoMaquina);
        }

        public List<IndiceTecnologicoMaquinaCultura> GetListPorIndiceTecnologico(long IdIndiceTecnologicoMaquina)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdIndiceTecnologicoMaquina: IdIndiceTecnologicoMaquina);
                return oSQL.Open<IndiceTecnologicoMaquinaCultura>();
            }
        }
    }
}
