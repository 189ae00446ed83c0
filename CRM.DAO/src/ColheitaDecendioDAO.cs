/*
 * Reads and writes COLHEITADECENDIO rows for the ColheitaDecendio entity through the AbstractDAO
 * base. Each read method gets its own query object from Util.SQLQueryNewInstance on the shared
 * TransactionDB, sets the SQL text and named parameters, and disposes the query when the method
 * returns. The plain lookups share PreparaSQLGet, while the lookups by planting harvest, season,
 * property and configurator write their own joins. Saving and deleting are handed straight to the
 * base class's SaveChanges and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ColheitaDecendioDAO : AbstractDAO<ColheitaDecendio>
    {

        public ColheitaDecendioDAO(ITransactionDB TransactionDB = null,
                              DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Builds the single-table SELECT used by Get, GetAsync, GetList and GetListAsync, with a
        /// null alias because no other table is joined. WHERE 1 = 1 lets the optional ID filter be
        /// appended with a leading AND. With no ID every row is selected, and with an ID the query
        /// narrows to that primary key.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL,
                                   long? IDColheitaDecendio = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM COLHEITADECENDIO
                           WHERE 1 = 1 ";

            if (IDColheitaDecendio.HasValue)
            {
                oSQL.SQL += @" AND IDCOLHEITADECENDIO = @IDCOLHEITADECENDIO ";
                oSQL.ParamByName["IDCOLHEITADECENDIO"] = IDColheitaDecendio;
            }
        }

        /// <summary>
        /// Called with no argument, no filter is added, so OpenFirstOrDefault returns the first row
        /// of the whole table in database order, or null when the table is empty.
        /// </summary>
        public ColheitaDecendio Get(long? IDColheitaDecendio = null)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            PreparaSQLGet(oSQL, IDColheitaDecendio);
            return oSQL.OpenFirstOrDefault<ColheitaDecendio>();
        }

        /// <summary>
        /// The ID is not nullable here, so this always filters by primary key and returns null when
        /// no row has that ID.
        /// </summary>
        public async Task<ColheitaDecendio> GetAsync(long IDColheitaDecendio)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            PreparaSQLGet(oSQL, IDColheitaDecendio);
            return await oSQL.OpenFirstOrDefaultAsync<ColheitaDecendio>();
        }

        public List<ColheitaDecendio> GetList()
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            PreparaSQLGet(oSQL);
            return oSQL.Open<ColheitaDecendio>();
        }

        public async Task<List<ColheitaDecendio>> GetListAsync()
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            PreparaSQLGet(oSQL);
            return await oSQL.OpenAsync<ColheitaDecendio>();
        }

        public void Salvar(ColheitaDecendio ColheitaDecendio)
        {
            SaveChanges(ColheitaDecendio);
        }

        public async Task SalvarAsync(ColheitaDecendio ColheitaDecendio)
        {
            await SaveChangesAsync(ColheitaDecendio);
        }

        public void Excluir(long IDColheitaDecendio)
        {
            Remove(IDColheitaDecendio);
        }
        /// <summary>
        /// Orders one planting harvest's decêndios by the configurator's DIAFINALIZACAO, and the
        /// CONFIGURADORCOLHEITADECENDIO join is there only to reach that column. A decêndio whose
        /// configurator row is missing is dropped by the inner join.
        /// </summary>
        public List<ColheitaDecendio> GetListaDecendiosPorPlantioColheita(long? IDPlantioColheita)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL =
            $@"SELECT {GetStringPersistableAttributes("CD")}
                 FROM COLHEITADECENDIO CD
                INNER JOIN PLANTIOCOLHEITA ON PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = CD.IDPLANTIOCOLHEITA
                INNER JOIN CONFIGURADORCOLHEITADECENDIO CCD ON CCD.IDCONFIGURADORCOLHEITADECENDIO = CD.IDCONFIGURADORCOLHEITADECENDIO
                WHERE PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
	            ORDER BY CCD.DIAFINALIZACAO ";
            // If a null IDPlantioColheita reaches the database as SQL NULL, the equality matches
            // no rows and the list is empty.
            oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

            return oSQL.Open<ColheitaDecendio>();
        }

        /// <summary>
        /// Uses the same filter as the synchronous version but has no configurator join and no
        /// ORDER BY, so the rows come back in database order.
        /// </summary>
        public async Task<List<ColheitaDecendio>> GetListaDecendiosPorPlantioColheitaAsync(long? IDPlantioColheita)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL =
            $@"SELECT {GetStringPersistableAttributes("CD")}
                 FROM COLHEITADECENDIO CD
                 INNER JOIN PLANTIOCOLHEITA ON PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = CD.IDPLANTIOCOLHEITA
                WHERE PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA";
            oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

            return await oSQL.OpenAsync<ColheitaDecendio>();
        }

        /// <summary>
        /// Matches the property through VINCULOIMOBILIARIO rather than PLANTIOCOLHEITA. The column
        /// list is written by hand and adds planting and link columns to the decêndio ones, and the
        /// newest ID comes first.
        /// </summary>
        public List<ColheitaDecendio> GetListDecendiosVinculados(long IDSafra, long IDPropriedade, long IDConfiguradorColheitaDecendio)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL =
            $@"SELECT CD.IDCOLHEITADECENDIO, CD.IDPLANTIOCOLHEITA, CD.IDCONFIGURADORCOLHEITADECENDIO, CD.VALORDECENDIO, 
                      PC.IDSAFRA, PC.IDPROPRIEDADE, PC.PRODUTIVIDADEPREVISTA, PC.IDVINCULOIMOBILIARIO, PC.PREVISAOCOLHEITA, 
                      PC.PRODUTIVIDADECOLHEITA, VI.IDPROPRIEDADE
                 FROM COLHEITADECENDIO CD
                INNER JOIN PLANTIOCOLHEITA PC ON PC.IDPLANTIOCOLHEITA = CD.IDPLANTIOCOLHEITA
                INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PC.IDVINCULOIMOBILIARIO
                WHERE IDSAFRA = @IDSAFRA
                  AND VI.IDPROPRIEDADE = @IDPROPRIEDADE 
                  AND IDCONFIGURADORCOLHEITADECENDIO = @IDCONFIGURADORCOLHEITADECENDIO
                 ORDER BY IDCOLHEITADECENDIO DESC";
            oSQL.ParamByName["IDSAFRA"] = IDSafra;
            oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
            oSQL.ParamByName["IDCONFIGURADORCOLHEITADECENDIO"] = IDConfiguradorColheitaDecendio;

            return oSQL.Open<ColheitaDecendio>();
        }

        /// <summary>
        /// The descending ID order plus OpenFirstOrDefault means that when several rows share a
        /// planting and configurator, the one with the highest ID is returned.
        /// </summary>
        public ColheitaDecendio GetByIDPlantioColheitaAndIDConfiguradorColheitaDecendio(long IDPlantioColheita, long IDConfiguradorColheitaDecendio)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL =
            $@"SELECT {GetStringPersistableAttributes("CD")}
                FROM COLHEITADECENDIO CD
               INNER JOIN PLANTIOCOLHEITA PC ON PC.IDPLANTIOCOLHEITA = CD.IDPLANTIOCOLHEITA
               WHERE PC.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
                 AND CD.IDCONFIGURADORCOLHEITADECENDIO = @IDCONFIGURADORCOLHEITADECENDIO
                 ORDER BY IDCOLHEITADECENDIO DESC";
            oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;
            oSQL.ParamByName["IDCONFIGURADORCOLHEITADECENDIO"] = IDConfiguradorColheitaDecendio;

            return oSQL.OpenFirstOrDefault<ColheitaDecendio>();
        }

        /// <summary>
        /// Works like the lookup above but without the PLANTIOCOLHEITA join, so it also matches
        /// rows whose planting row is absent. IDColheita is bound as IDPLANTIOCOLHEITA.
        /// </summary>
        public ColheitaDecendio GetByIDColheitaEConfigurador(long IDColheita, long IDConfiguradorColheitaDecendio)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL =
            $@"SELECT {GetStringPersistableAttributes("PD")}
                 FROM COLHEITADECENDIO PD
                WHERE PD.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
	              AND PD.IDCONFIGURADORCOLHEITADECENDIO = @IDCONFIGURADORCOLHEITADECENDIO
                 ORDER BY PD.IDCOLHEITADECENDIO DESC";
            oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDColheita;
            oSQL.ParamByName["IDCONFIGURADORCOLHEITADECENDIO"] = IDConfiguradorColheitaDecendio;

            return oSQL.OpenFirstOrDefault<ColheitaDecendio>();
        }
    }
}
