/*
 * Reads and writes rows of the INDICETECNOLOGICOMAQUINACLASSEPRODUTO table as
 * IndiceTecnologicoMaquinaClasseProduto entities, building on AbstractDAO. Reads either go through
 * PreparaSQLGet, which builds a SELECT with optional id filters, or set their own SQL with a bound
 * parameter. Each read opens a new query on the DAO's TransactionDB and disposes it once the
 * result has been returned. Saves and deletes are passed directly to the base class's SaveChanges
 * and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class IndiceTecnologicoMaquinaClasseDeProdutoDAO : AbstractDAO<IndiceTecnologicoMaquinaClasseProduto>
    {
        public IndiceTecnologicoMaquinaClasseDeProdutoDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null,
            int LimitResultados = 0
            ) : base(TransactionDB, Controller) { }

        /// <summary>
        /// The WHERE 1 = 1 base lets each optional filter be appended as AND without checking
        /// whether it is the first. When both ids are null, the query returns every row. For
        /// example, passing only IdIndiceTecnologicoMaquina = 5 produces "... WHERE 1 = 1  AND
        /// IDINDICETECNOLOGICOMAQUINA = 5".
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL,
                                   long? IdIndiceTecnologicoMaquinaClasseProduto = null,
                                   long? IdIndiceTecnologicoMaquina = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM INDICETECNOLOGICOMAQUINACLASSEPRODUTO
                           WHERE 1 = 1 ";

            if (IdIndiceTecnologicoMaquinaClasseProduto.HasValue)
                oSQL.SQL += $@" AND IDINDICETECNOLOGICOMAQUINACLASSEPRODUTO = {IdIndiceTecnologicoMaquinaClasseProduto} ";

            if (IdIndiceTecnologicoMaquina.HasValue)
                oSQL.SQL += $@" AND IDINDICETECNOLOGICOMAQUINA = {IdIndiceTecnologicoMaquina} ";
        }

        public async Task<List<IndiceTecnologicoMaquinaClasseProduto>> GetListAsync()
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true);
            // No filters are passed, so every row of the table is returned.
            this.PreparaSQLGet(oSQL);

            return await oSQL.OpenAsync<IndiceTecnologicoMaquinaClasseProduto>();
        }

        public List<IndiceTecnologicoMaquinaClasseProduto> GetListByIDClasseDeProduto(long IdIndiceTecnologicoMaquina)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true);
            // Selects the same rows as GetListPorIndiceTecnologico, filtering on
            // IDINDICETECNOLOGICOMAQUINA, but supplies the id through ParamByName as
            // @IDINDICETECNOLOGICOMAQUINA rather than placing it in the SQL text.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM INDICETECNOLOGICOMAQUINACLASSEPRODUTO 
                                WHERE IDINDICETECNOLOGICOMAQUINA = @IDINDICETECNOLOGICOMAQUINA";
            oSQL.ParamByName["IDINDICETECNOLOGICOMAQUINA"] = IdIndiceTecnologicoMaquina;
            return oSQL.Open<IndiceTecnologicoMaquinaClasseProduto>();
        }
        public void Salvar(IndiceTecnologicoMaquinaClasseProduto IndiceTecnologicoMaquinaClasseProduto)
        {
            SaveChanges(IndiceTecnologicoMaquinaClasseProduto);
        }

        public void Excluir(long IdIndiceTecnologicoMaquina)
        {
            // The id is handed to the base Remove exactly as received.
            Remove(IdIndiceTecnologicoMaquina);
        }

        public List<IndiceTecnologicoMaquinaClasseProduto> GetListPorIndiceTecnologico(long IdIndiceTecnologicoMaquina)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdIndiceTecnologicoMaquina: IdIndiceTecnologicoMaquina);
                return oSQL.Open<IndiceTecnologicoMaquinaClasseProduto>();
            }
        }
    }
}
