/*
 * Reads, saves and deletes PLANTIODECENDIO rows, each tied to a planting record and a
 * CONFIGURADORPLANTIODECENDIO and carrying a VALORDECENDIO. PreparaSQLGet builds the shared by-key
 * or whole-table SELECT for Get, GetAsync, GetList and GetListAsync, and save and delete go to the
 * AbstractDAO base. The remaining lookups write their own SQL: lists per planting record, the
 * entries linked to a safra, property and configurator, and the latest entry for one planting and
 * configurator.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PlantioDecendioDAO : AbstractDAO<PlantioDecendio>
    {
        public PlantioDecendioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Assigns oSQL.SQL from scratch. A null key leaves the WHERE 1 = 1 clause with no real
        /// condition, so the whole table is read.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPlantioDecendio = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM PLANTIODECENDIO
                           WHERE 1 = 1 ";

            if (IDPlantioDecendio != null)
            {
                oSQL.SQL += @" AND IDPLANTIODECENDIO = @IDPLANTIODECENDIO ";
                oSQL.ParamByName["IDPLANTIODECENDIO"] = IDPlantioDecendio;
            }
        }

        /// <summary>
        /// Without a key, this returns whichever PLANTIODECENDIO row the database yields first, not
        /// a specific one.
        /// </summary>
        public PlantioDecendio Get(long? IDPlantioDecendio = null)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(_SQL, IDPlantioDecendio);
                return _SQL.OpenFirstOrDefault<PlantioDecendio>();
            }
        }

        public async Task<PlantioDecendio> GetAsync(long IDPlantioDecendio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPlantioDecendio);
                return await oSQL.OpenFirstOrDefaultAsync<PlantioDecendio>();
            }
        }

        public List<PlantioDecendio> GetList()
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(_SQL);
                return _SQL.Open<PlantioDecendio>();
            }
        }

        public async Task<List<PlantioDecendio>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<PlantioDecendio>();
            }
        }

        public void Salvar(PlantioDecendio PlantioDecendio)
        {
            SaveChanges(PlantioDecendio);
        }

        public async Task SalvarAsync(PlantioDecendio PlantioDecendio)
        {
            await SaveChangesAsync(PlantioDecendio);
        }

        public void Excluir(long IDPlantioDecendio)
        {
            Remove(IDPlantioDecendio);
        }

        public List<PlantioDecendio> GetListaDecendiosPorPlantioColheita(long? IDPlantioColheita)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // string.Format places the PD-aliased column list at {0}, so any literal brace
                // added to this SQL has to be doubled. The inner join to
                // CONFIGURADORPLANTIODECENDIO drops entries whose configurator row is missing. It
                // also sorts by that row's DIAFINALIZACAO, so decendios come back in the
                // configurator's day order.
                _SQL.SQL = string.Format(@"SELECT {0}
                               FROM PLANTIODECENDIO PD
                              INNER JOIN PLANTIOCOLHEITA ON PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = PD.IDPLANTIOCOLHEITA
                              INNER JOIN CONFIGURADORPLANTIODECENDIO CPD ON CPD.IDCONFIGURADORPLANTIODECENDIO = PD.IDCONFIGURADORPLANTIODECENDIO
                              WHERE PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
                              ORDER BY CPD.DIAFINALIZACAO ", GetStringPersistableAttributes("PD"));
                _SQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

                return _SQL.Open<PlantioDecendio>();
            }
        }
        public async Task<List<PlantioDecendio>> GetListaDecendiosPorPlantioColheitaAsync(long? IDPlantioColheita)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike the synchronous GetListaDecendiosPorPlantioColheita, this selects only
                // three columns, skips the configurator join and orders by IDPLANTIODECENDIO, so
                // the two can differ in both content and order. IDCONFIGURADORPLANTIODECENDIO is
                // not read here.
                oSQL.SQL = @"SELECT PD.IDPLANTIODECENDIO, 
                                     PD.IDPLANTIOCOLHEITA, 
                                     PD.VALORDECENDIO
                               FROM PLANTIODECENDIO PD
                              INNER JOIN PLANTIOCOLHEITA ON PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = PD.IDPLANTIOCOLHEITA
                              WHERE PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
                              ORDER BY PD.IDPLANTIODECENDIO";
                oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

                return await oSQL.OpenAsync<PlantioDecendio>();
            }
        }

        public List<PlantioDecendio> GetListaDecendiosPorPlantioColheitaSemAtendimento(long? IDPlantioColheita)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Runs the same query as the async list above, with the planting table aliased PC.
                // Neither it nor the other decendio lists joins ATENDIMENTO.
                _SQL.SQL = @"SELECT PD.IDPLANTIODECENDIO, 
                                     PD.IDPLANTIOCOLHEITA, 
                                     PD.VALORDECENDIO
                               FROM PLANTIODECENDIO PD
                              INNER JOIN PLANTIOCOLHEITA PC ON PC.IDPLANTIOCOLHEITA = PD.IDPLANTIOCOLHEITA
                              WHERE PC.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
                              ORDER BY PD.IDPLANTIODECENDIO";
                _SQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

                return _SQL.Open<PlantioDecendio>();
            }
        }

        public List<PlantioDecendio> GetListDecendiosVinculados(long IDSafra, long IDPropriedade, long IDConfiguradorPlantioDecendio)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The property filter uses the planting record's VINCULOIMOBILIARIO, not
                // PC.IDPROPRIEDADE, and both columns are selected under the same name. IDSAFRA and
                // IDCONFIGURADORPLANTIODECENDIO are unqualified, so the database resolves each to
                // whichever joined table has that column. Results run from the highest
                // IDPLANTIODECENDIO down.
                _SQL.SQL = @"SELECT PD.IDPLANTIODECENDIO, PD.IDPLANTIOCOLHEITA, PD.IDCONFIGURADORPLANTIODECENDIO, PD.VALORDECENDIO, 
                                     PC.IDSAFRA, PC.IDPROPRIEDADE, PC.PRODUTIVIDADEPREVISTA, PC.IDVINCULOIMOBILIARIO, PC.PREVISAOCOLHEITA, 
                                     PC.PRODUTIVIDADECOLHEITA, VI.IDPROPRIEDADE
                                FROM PLANTIODECENDIO PD
                               INNER JOIN PLANTIOCOLHEITA PC ON PC.IDPLANTIOCOLHEITA = PD.IDPLANTIOCOLHEITA
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PC.IDVINCULOIMOBILIARIO
                               WHERE IDSAFRA = @IDSAFRA
                                 AND VI.IDPROPRIEDADE = @IDPROPRIEDADE 
                                 AND IDCONFIGURADORPLANTIODECENDIO = @IDCONFIGURADORPLANTIODECENDIO
                                ORDER BY IDPLANTIODECENDIO DESC";
                _SQL.ParamByName["IDSAFRA"] = IDSafra;
                _SQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                _SQL.ParamByName["IDCONFIGURADORPLANTIODECENDIO"] = IDConfiguradorPlantioDecendio;

                return _SQL.Open<PlantioDecendio>();
            }
        }

        public PlantioDecendio GetByIDPlantioEConfigurador(long IDPlantio, long IDConfiguradorPlantioDecendio)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Descending order plus OpenFirstOrDefault picks the highest key for the pair: if
                // entries 5 and 9 both match planting 3 and the configurator, entry 9 is returned.
                _SQL.SQL = string.Format(@"SELECT {0}
                                FROM PLANTIODECENDIO PD
                               WHERE PD.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
                                 AND PD.IDCONFIGURADORPLANTIODECENDIO = @IDCONFIGURADORPLANTIODECENDIO
                                ORDER BY PD.IDPLANTIODECENDIO DESC", GetStringPersistableAttributes("PD"));
                // The IDPlantio argument is bound to the IDPLANTIOCOLHEITA parameter, so it must
                // be a planting/harvest key.
                _SQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantio;
                _SQL.ParamByName["IDCONFIGURADORPLANTIODECENDIO"] = IDConfiguradorPlantioDecendio;

                return _SQL.OpenFirstOrDefault<PlantioDecendio>();
            }
        }
    }
}
