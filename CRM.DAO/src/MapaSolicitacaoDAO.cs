/*
 * Reads and saves MapaSolicitacao rows in the MAPASOLICITACAO table through the AbstractDAO base.
 * The base supplies SaveChanges, the column list from GetStringPersistableAttributes and the
 * TransactionDB that every query runs on. Each read opens its own query object in a using block,
 * sets the SQL text and any parameters, and maps the rows back to entities. The date and plot
 * lookup has sync and async versions that share one private Prepare method, so both send the same
 * SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class MapaSolicitacaoDAO : AbstractDAO<MapaSolicitacao>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base constructor; the DAO
        /// keeps no state of its own.
        /// </summary>
        public MapaSolicitacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Saving is left wholly to the base SaveChanges; this class adds no ID assignment or
        /// checks before it.
        /// </summary>
        public void Salvar(MapaSolicitacao mapa) 
        { 
            SaveChanges(mapa); 
        }
        public async Task SalvarAsync(MapaSolicitacao mapa) 
        { 
            await SaveChangesAsync(mapa); 
        }

        public List<MapaSolicitacao> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // WHERE 1 = 1 adds no filter, so every row in the table is returned.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM MAPASOLICITACAO
                               WHERE 1 = 1 ";

                return oSQL.Open<MapaSolicitacao>();
            }
        }

        public async Task<List<MapaSolicitacao>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM MAPASOLICITACAO
                               WHERE 1 = 1 ";

                return await oSQL.OpenAsync<MapaSolicitacao>(false);
            }
        }

        /// <summary>
        /// Both filters must match, and the values are bound as named parameters rather than
        /// written into the SQL text.
        /// </summary>
        private void PrepareSQLGetPorDataAvaliacaoETalhaoMonitorado(ISQLQuery oSQL,
                                                                   DateTime Data,
                                                                   long IDContratoMonitoramentoTalhaoFisico)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                            FROM MAPASOLICITACAO
                           WHERE DATAAVALIACAO = @DATAAVALIACAO
                             AND IDCONTRATOMONITORAMENTOTALHAOFISICO = @IDCONTRATOMONITORAMENTOTALHAOFISICO ";
            oSQL.ParamByName["DATAAVALIACAO"] = Data;
            oSQL.ParamByName["IDCONTRATOMONITORAMENTOTALHAOFISICO"] = IDContratoMonitoramentoTalhaoFisico;
        }

        public MapaSolicitacao GetPorDataAvaliacaoETalhaoMonitorado(DateTime Data,
                                                                    long IDContratoMonitoramentoTalhaoFisico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetPorDataAvaliacaoETalhaoMonitorado(oSQL,
                                                               Data,
                                                               IDContratoMonitoramentoTalhaoFisico);

                // Only one entity comes back, even if several rows share the same date and
                // contract ID.
                return oSQL.OpenFirstOrDefault<MapaSolicitacao>();
            }
        }

        public async Task<MapaSolicitacao> GetPorDataAvaliacaoETalhaoMonitoradoAsync(DateTime Data,
                                                                                     long IDContratoMonitoramentoTalhaoFisico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PrepareSQLGetPorDataAvaliacaoETalhaoMonitorado(oSQL,
                                                               Data,
                                                               IDContratoMonitoramentoTalhaoFisico);

                return await oSQL.OpenFirstOrDefaultAsync<MapaSolicitacao>(false);
            }
        }

        /// <summary>
        /// Unlike the other reads, both filters are written straight into the SQL text instead of
        /// being bound as parameters. The enum is cast to its int value and compared with
        /// TIPOSOLICITACAO, and the IDs are joined with commas. A category whose value is 2 and a
        /// list holding 5 and 9 give TIPOSOLICITACAO = 2 AND IDCONTRATOMONITORAMENTOTALHAOFISICO IN
        /// (5,9); an empty list gives the text IN ().
        /// </summary>
        public async Task<List<MapaSolicitacao>> GetListPorCategoriaEListaIDContratoMonitoramentoTalhaoFisicoAsync(CategoriaMapa Categoria,
                                                                                                                   List<long> ListaIDContratoMonitoramentoTalhaoFisico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM MAPASOLICITACAO 
                               WHERE TIPOSOLICITACAO = { (int)Categoria } 
                                 AND IDCONTRATOMONITORAMENTOTALHAOFISICO IN ({string.Join(",", ListaIDContratoMonitoramentoTalhaoFisico)}) ";

                return await oSQL.OpenAsync<MapaSolicitacao>(false);
            }
        }
    } 
}
