/*
 * Reads and writes activity-frequency records. A shared preparer builds the select over the base's
 * persistable columns, with an optional key filter, and is reused by the single-record and list
 * reads, sync or async. Two further queries look the record up by partner. Saves and deletes pass
 * straight to the generic base.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FrequenciaDeAtividadesDAO : AbstractDAO<FrequenciaDeAtividades>
    {
        public FrequenciaDeAtividadesDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Null or -1 means no key filter, so the query covers the whole table; any other value
        /// restricts it to that key.
        /// </summary>
        void PreparaSQLGet(ISQLQuery oSQL, long? IDFrequenciaDeAtividades = null)
        {
            oSQL.SQL = @" SELECT " + base.GetStringPersistableAttributes() + @"
                            FROM FREQUENCIADEATIVIDADES
                           WHERE 1 = 1 ";

            if (IDFrequenciaDeAtividades.HasValue && IDFrequenciaDeAtividades.Value != -1)
            {
                oSQL.SQL += " AND IDFREQUENCIADEATIVIDADES = @IDFREQUENCIADEATIVIDADES";
                oSQL.ParamByName["IDFREQUENCIADEATIVIDADES"] = IDFrequenciaDeAtividades;
            }
        }

        /// <summary>
        /// With no argument, or -1, this returns the first row of the unfiltered table in database
        /// order, not a particular record.
        /// </summary>
        public FrequenciaDeAtividades Get(long? IDFrequenciaDeAtividades = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDFrequenciaDeAtividades);
                return oSQL.OpenFirstOrDefault<FrequenciaDeAtividades>();
            }
        }

        /// <summary>
        /// Same read as Get, but the key is required and awaited through OpenFirstOrDefaultAsync.
        /// </summary>
        public async Task<FrequenciaDeAtividades> GetAsync(long IDFrequenciaDeAtividades)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDFrequenciaDeAtividades);
                return await oSQL.OpenFirstOrDefaultAsync<FrequenciaDeAtividades>();
            }
        }

        /// <summary>
        /// The async save despite its name; SalvarFrequenciaMov below is the synchronous save.
        /// </summary>
        public async Task Salvar(FrequenciaDeAtividades FrequenciaDeAtividades) => await base.SaveChangesAsync(FrequenciaDeAtividades);

        public void SalvarFrequenciaMov(FrequenciaDeAtividades FrequenciaDeAtividades) => base.SaveChanges(FrequenciaDeAtividades);

        /// <summary>
        /// Despite the list return, a real key yields only rows with that key, while -1 returns the
        /// whole table.
        /// </summary>
        public async Task<List<FrequenciaDeAtividades>> GetListPorFrequenciaDeAtividadesAsync(long IDFrequenciaDeAtividades)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDFrequenciaDeAtividades);
                return await oSQL.OpenAsync<FrequenciaDeAtividades>();
            }
        }

        public void Remover(long IDFrequenciaDeAtividades) => base.Remove(IDFrequenciaDeAtividades);

        /// <summary>
        /// Hands back the partner id read from the first matching row, so a result equal to the
        /// argument shows the partner has a record; with no row the default for long comes back.
        /// </summary>
        public long GetIDParceiro(long iDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @" SELECT IDPARCEIRO
                               FROM FREQUENCIADEATIVIDADES
                              WHERE IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = iDParceiro;
                return oSQL.OpenFirstOrDefault<long>();
            }
        }

        /// <summary>
        /// The partner id goes into the SQL text through string.Format rather than a parameter;
        /// being a long, it formats as plain digits. Only the first matching record is returned.
        /// </summary>
        public FrequenciaDeAtividades GetPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@" SELECT {0}
                               FROM FREQUENCIADEATIVIDADES WHERE IDPARCEIRO = {1}", base.GetStringPersistableAttributes(), IDParceiro);
                return oSQL.OpenFirstOrDefault<FrequenciaDeAtividades>();
            }
        }
    }
}
