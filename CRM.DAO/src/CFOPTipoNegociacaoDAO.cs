/*
 * Reads and saves CFOPTipoNegociacao records. Lookups by id and saves go to the generic base
 * class, while list queries select from CFOPTIPONEGOCIACAO filtered by IDTIPONEGOCIACAO. Each
 * operation has a synchronous and an async form with the same SQL and parameter.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CFOPTipoNegociacaoDAO : AbstractDAO<CFOPTipoNegociacao>
    {
        /// <summary>
        /// Both arguments default to null and go to the base class unchanged.
        /// </summary>
        public CFOPTipoNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public CFOPTipoNegociacao Get(long IDCFOPTipoNegociacao)
        {
            return GetGeneric(IDCFOPTipoNegociacao);
        }

        public async Task<CFOPTipoNegociacao> GetAsync(long IDCFOPTipoNegociacao)
        {
            return await GetGenericAsync(IDCFOPTipoNegociacao);
        }

        public System.Collections.Generic.List<CFOPTipoNegociacao> GetList(long IDTipoNegociacao)
        {
            // The query runs on this DAO's TransactionDB and is disposed when the block ends,
            // after its results have been read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The column list comes from GetStringPersistableAttributes. The id is bound as a
                // parameter rather than joined into the text.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CFOPTIPONEGOCIACAO
                           WHERE IDTIPONEGOCIACAO = @IDTIPONEGOCIACAO";
                oSQL.ParamByName["IDTIPONEGOCIACAO"] = IDTipoNegociacao;
                return oSQL.Open<CFOPTipoNegociacao>();
            }
        }

        public async Task<System.Collections.Generic.List<CFOPTipoNegociacao>> GetListAsync(long IDTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CFOPTIPONEGOCIACAO
                           WHERE IDTIPONEGOCIACAO = @IDTIPONEGOCIACAO";
                oSQL.ParamByName["IDTIPONEGOCIACAO"] = IDTipoNegociacao;
                // Awaiting inside the using block keeps the query open until the rows are read.
                return await oSQL.OpenAsync<CFOPTipoNegociacao>();
            }
        }

        public void Salvar(CFOPTipoNegociacao CFOPTipoNegociacao)
        {
            SaveChanges(CFOPTipoNegociacao);
        }

        public async Task SalvarAsync(CFOPTipoNegociacao CFOPTipoNegociacao)
        {
            await SaveChangesAsync(CFOPTipoNegociacao);
        }
    }
}
