/*
 * Reads and saves occurrence types (TIPODEOCORRENCIA) for the current business group taken from
 * Contexto.Instance. Key lookups use the base class's generic getters. The lists go through
 * PreparaSQLGet, which always filters by IDGRUPOEMPRESARIAL and sorts only list queries. Saving
 * hands the entity to the base class's SaveChanges.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Linq;
using System;

namespace CRM.DAO.dao
{
    public class TipoDeOcorrenciaDAO: AbstractDAO<Tipodeocorrencia>
    {
        public TipoDeOcorrenciaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public Tipodeocorrencia Get(long IDTipoDeOcorrencia)
        {
            return this.GetGeneric(IDTipoDeOcorrencia);
        }

        public async Task<Tipodeocorrencia> GetAsync(long IDTipoDeOcorrencia)
        {
            return await this.GetGenericAsync(IDTipoDeOcorrencia);
        }

        /// <summary>
        /// With no ID the statement lists all of the group's types ordered by DESCRICAO; with an ID
        /// it adds an equality filter and drops the ORDER BY, since one row needs no sorting.
        /// GetList and GetListAsync call it without an ID.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDTipoDeOcorrencia = null)
        {
            bool responderPesquisa = true;

            string SQLBusca = @"SELECT " + this.GetStringPersistableAttributes() + @"
                              FROM TIPODEOCORRENCIA 
                             WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";

            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

            if (IDTipoDeOcorrencia != null)
            {
                SQLBusca += " AND IDTIPODEOCORRENCIA = @IDTIPODEOCORRENCIA";
                oSQL.ParamByName["IDTIPODEOCORRENCIA"] = IDTipoDeOcorrencia;
                responderPesquisa = false;
            }

            if (responderPesquisa == true)
            {
                SQLBusca += " ORDER BY DESCRICAO ";
            }

            oSQL.SQL = SQLBusca;
        }

        /// <summary>
        /// The IDs are joined with ", " into the IN list, so {3, 7} gives IN (3, 7); matches are
        /// still limited to the current business group.
        /// </summary>
        public async Task<List<Tipodeocorrencia>> GetListByListIDTipoDeOcorrenciaAsync(long?[] idsTipoDeOcorrencia)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);
            
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("") + @"
                                FROM TIPODEOCORRENCIA 
                               WHERE IDTIPODEOCORRENCIA IN (" + string.Join(", ", idsTipoDeOcorrencia) + @")
                                 AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
            return await oSQL.OpenAsync<Tipodeocorrencia>();
        }

        public List<Tipodeocorrencia> GetList()
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);
            
            PreparaSQLGet(oSQL);

            return oSQL.Open<Tipodeocorrencia>();
        }

        public async Task<List<Tipodeocorrencia>> GetListAsync()
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            PreparaSQLGet(oSQL);

            return await oSQL.OpenAsync<Tipodeocorrencia>();
        }

        /// <summary>
        /// Saving goes straight to the base class's SaveChanges; no group or field checks are made
        /// here.
        /// </summary>
        public void Salvar(Tipodeocorrencia TipoDeOcorrencia)
        {
            this.SaveChanges(TipoDeOcorrencia);
        }

        public async Task SalvarAsync(Tipodeocorrencia TipoDeOcorrencia)
        {
            await this.SaveChangesAsync(TipoDeOcorrencia);
        }
    }
}
