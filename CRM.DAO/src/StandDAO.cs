/*
 * Reads and writes Stand rows. One private builder starts with WHERE 1 = 1, so each optional
 * filter can be appended as " AND ..." along with its named parameter. Get and GetAsync filter by
 * id, and GetList can filter by the current business group from Contexto. Save and delete delegate
 * to the base SaveChanges, SaveChangesAsync and Remove.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class StandDAO : AbstractDAO<Stand>
    {
        public StandDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// A null filter is skipped. With both null, every stand is selected.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IDStand = null, Int64? IDGrupoEmpresarial = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM STAND
                           WHERE 1 = 1 ";


            if (IDStand != null)
            {
                oSQL.SQL += $" AND IDSTAND = @IDSTAND ";
                oSQL.ParamByName["IDSTAND"] = IDStand;
            }

            if (IDGrupoEmpresarial != null)
            {
                oSQL.SQL += $" AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
            } 

        }

        /// <summary>
        /// With IDStand left null no filter is added, so the first row of all stands is returned.
        /// </summary>
        public Stand Get(Int64? IDStand = null)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {  
                PreparaSQLGet(oSQL, IDStand);
                return oSQL.OpenFirstOrDefault<Stand>();
            }
        }

        public async Task<Stand> GetAsync(Int64 IDStand)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDStand);
                return await oSQL.OpenFirstOrDefaultAsync<Stand>();
            }
        }

        /// <summary>
        /// Only when filtrarGrupoEmpresarial is true does it restrict to
        /// Contexto.Instance.IDGrupoEmpresarial. GetListAsync never applies this filter.
        /// </summary>
        public List<Stand> GetList(bool filtrarGrupoEmpresarial = false)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                if (filtrarGrupoEmpresarial)
                {
                    PreparaSQLGet(oSQL, IDGrupoEmpresarial: Contexto.Instance.IDGrupoEmpresarial);
                }
                else
                {
                    PreparaSQLGet(oSQL);
                }
                
                return oSQL.Open<Stand>();
            }
        }

        public async Task<List<Stand>> GetListAsync()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<Stand>();
            }
        }

        public async Task SalvarAsync(Stand Stand)
        {
            await SaveChangesAsync(Stand);
        }

        public void Salvar(Stand Stand)
        {
            SaveChanges(Stand);
        }

        public void Excluir(Int64 IDStand)
        {
            // Deletes by id through the base Remove.
            Remove(IDStand);
        }
    }
}
