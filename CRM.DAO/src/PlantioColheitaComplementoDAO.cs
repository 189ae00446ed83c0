/*
 * Reads and writes PLANTIOCOLHEITACOMPLEMENTO rows in sync and async forms. Every read goes
 * through PreparaSQLGet, which builds one SELECT from the base class's persisted column list and
 * adds a filter for each key it is given. Callers then take either the first match or the whole
 * list. Saves and deletes are handed to the base class's SaveChanges and Remove.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PlantioColheitaComplementoDAO : AbstractDAO<PlantioColheitaComplemento>
    {
        #region "Construtores"
        public PlantioColheitaComplementoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }
        #endregion "Construtores"

        /// <summary>
        /// WHERE 1 = 1 lets each optional filter start with AND, whichever filters are present. A
        /// null argument adds neither a condition nor a parameter. With both arguments null the
        /// whole table is selected, and with both set, both conditions must hold.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPlantioColheitaComplemento = null, long? IDPlantioColheita = null)
        {
            oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @"
                            FROM PLANTIOCOLHEITACOMPLEMENTO
                           WHERE 1 = 1 ";

            if (IDPlantioColheitaComplemento != null)
            {
                oSQL.SQL += " AND IDPLANTIOCOLHEITACOMPLEMENTO = @IDPLANTIOCOLHEITACOMPLEMENTO ";
                oSQL.ParamByName["IDPLANTIOCOLHEITACOMPLEMENTO"] = IDPlantioColheitaComplemento;
            }

            if (IDPlantioColheita != null)
            {
                oSQL.SQL += " AND IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA ";
                oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;
            }
        }

        /// <summary>
        /// With the default null id no filter is added, so this returns the first row of the whole
        /// table, or the default when the table is empty.
        /// </summary>
        public PlantioColheitaComplemento Get(long? IDPlantioColheitaComplemento = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPlantioColheitaComplemento);
                return oSQL.OpenFirstOrDefault<PlantioColheitaComplemento>();
            }
        }

        /// <summary>
        /// Unlike Get, the id here cannot be null, so the key filter is always applied.
        /// </summary>
        public async Task<PlantioColheitaComplemento> GetAsync(long IDPlantioColheitaComplemento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPlantioColheitaComplemento);
                return  await oSQL.OpenFirstOrDefaultAsync<PlantioColheitaComplemento>();
            }
        }

        /// <summary>
        /// With no keys passed, only WHERE 1 = 1 remains, so every row is returned.
        /// </summary>
        public List<PlantioColheitaComplemento> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<PlantioColheitaComplemento>();
            }
        }

        public async Task<List<PlantioColheitaComplemento>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<PlantioColheitaComplemento>();
            }
        }

        public async Task SalvarAsync(PlantioColheitaComplemento PlantioColheitaComplemento)
        {
            await base.SaveChangesAsync(PlantioColheitaComplemento);
        }


        public void Salvar(PlantioColheitaComplemento PlantioColheitaComplemento)
        {
            SaveChanges(PlantioColheitaComplemento);
        }

        public void Excluir(long IDPlantioColheitaComplemento)
        {
            this.Remove(IDPlantioColheitaComplemento);
        }

        /// <summary>
        /// The named argument skips the complement id filter. If several rows share the harvest id,
        /// only the first one returned by the database is kept.
        /// </summary>
        public PlantioColheitaComplemento GetPorColheita(long IDPlantioColheita)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPlantioColheita: IDPlantioColheita);
                return oSQL.OpenFirstOrDefault<PlantioColheitaComplemento>();
            }
        }
    }
}
