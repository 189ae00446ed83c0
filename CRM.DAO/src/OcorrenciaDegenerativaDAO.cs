/*
 * Reads and writes degenerative occurrences in OCORRENCIADEGENERATIVA. Get and GetAsync fetch one
 * row by id through the base's generic lookup. GetList and GetListAsync return the rows of the
 * business group held in Contexto.Instance. GetPorChaveIntegracaoAsync matches on CHAVEINTEGRACAO.
 * Saving and deleting are delegated to SaveChangesAsync and Remove of the base; deleting here
 * affects only the occurrence row, not its category or crop rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class OcorrenciaDegenerativaDAO : AbstractDAO<Ocorrenciadegenerativa>
    {
        public OcorrenciaDegenerativaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public async Task<Ocorrenciadegenerativa> GetAsync(long IDOcorrenciaDegenerativa)
        {
            return await GetGenericAsync(IDOcorrenciaDegenerativa);
        }
        public Ocorrenciadegenerativa Get(long IDOcorrenciaDegenerativa)
        {
            return GetGeneric(IDOcorrenciaDegenerativa);
        }

        public List<Ocorrenciadegenerativa> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The filter uses the IDGrupoEmpresarial of the current Contexto.Instance, so the
                // result depends on which business group that context holds when the call runs.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM OCORRENCIADEGENERATIVA
                               WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Ocorrenciadegenerativa>();
            }
        }

        public async Task<List<Ocorrenciadegenerativa>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM OCORRENCIADEGENERATIVA
                               WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return await oSQL.OpenAsync<Ocorrenciadegenerativa>();
            }
        }

        public async Task SalvarAsync(Ocorrenciadegenerativa OcorrenciaDegenerativa)
        {
            await SaveChangesAsync(OcorrenciaDegenerativa);
        }

        public void Excluir(long IDOcorrenciaDegenerativa)
        {
            // Only the row with this id is removed; rows in the category-map and crop tables that
            // reference it are not touched here.
            Remove(IDOcorrenciaDegenerativa);
        }
    
        /// <summary>
        /// The degenerative occurrence with the given integration key (the key the map
        /// incidences carry); null when none has it.
        /// </summary>
        public async Task<Ocorrenciadegenerativa> GetPorChaveIntegracaoAsync(string ChaveIntegracao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // This lookup is not restricted to the current business group.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM OCORRENCIADEGENERATIVA WHERE CHAVEINTEGRACAO = @CHAVEINTEGRACAO";
                oSQL.ParamByName["CHAVEINTEGRACAO"] = ChaveIntegracao;
                // When more than one row has the same key, only the first row read is returned.
                return await oSQL.OpenFirstOrDefaultAsync<Ocorrenciadegenerativa>();
            }
        }
    }
}
