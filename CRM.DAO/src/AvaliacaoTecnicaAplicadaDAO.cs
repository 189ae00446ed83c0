/*
 * Reads and saves AvaliacaoTecnicaAplicada rows in the AVALIACAOTECNICAAPLICADA table. GetList,
 * Get and GetAsync share PreparaSQLGet and differ only in the filter value and whether they call
 * Open or OpenFirstOrDefault. Salvar hands the entity straight to SaveChanges. GetExists wraps a
 * bare ID for the asynchronous existence check.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class AvaliacaoTecnicaAplicadaDAO : AbstractDAO<AvaliacaoTecnicaAplicada>
    {
        public AvaliacaoTecnicaAplicadaDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null
            ) :
            base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Passing null leaves only WHERE 1 = 1, so every row is selected; no ORDER BY is added, so
        /// this query does not set the row order.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL,
            long? IDAvaliacaoMaquinaAplicada)
        {

            oSQL.SQL =
            $@"SELECT {GetStringPersistableAttributes()} 
                            FROM AVALIACAOTECNICAAPLICADA 
                           WHERE 1 = 1 ";

            if (IDAvaliacaoMaquinaAplicada.HasValue)
            {
                oSQL.SQL += " AND IDAVALIACAOMAQUINAAPLICADA = @IDAVALIACAOMAQUINAAPLICADA";
                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = IDAvaliacaoMaquinaAplicada;
            }
        }

        public List<AvaliacaoTecnicaAplicada> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, null);
                return oSQL.Open<AvaliacaoTecnicaAplicada>();
            }
        }

        public AvaliacaoTecnicaAplicada Get(long IDAvaliacaoMaquinaAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDAvaliacaoMaquinaAplicada);
                return oSQL.OpenFirstOrDefault<AvaliacaoTecnicaAplicada>();
            }
        }

        public async Task<AvaliacaoTecnicaAplicada> GetAsync(long IDAvaliacaoMaquinaAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDAvaliacaoMaquinaAplicada);
                return await oSQL.OpenFirstOrDefaultAsync<AvaliacaoTecnicaAplicada>();
            }
        }

        public void Salvar(AvaliacaoTecnicaAplicada avaliacaoTecnicaAplicada)
        {
            // Unlike Salvar in the other DAOs, this one runs no existence check and assigns no ID
            // or creation stamp; the entity is saved with the values it carries.
            SaveChanges(avaliacaoTecnicaAplicada);
        }

        public async Task<bool> GetExists(long IDAvaliacaoTecnicaAplicada)
        {
            // The probe entity has only IDAvaliacaoTecnicaAplicada set; despite the name lacking
            // Async, callers must await the returned task.
            return await GetGenericExistsAsync(new AvaliacaoTecnicaAplicada { IDAvaliacaoTecnicaAplicada = IDAvaliacaoTecnicaAplicada });
        }
    }
}
