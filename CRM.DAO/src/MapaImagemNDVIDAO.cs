/*
 * Stores and reads MAPAIMAGEMNDVI image records. Saving goes straight to SaveChanges with no ID
 * assignment here. Lists cover either the whole table or one monitored plot contract, found
 * through MAPASOLICITACAOIMAGEMNDVI and sorted by image time. A private Prepare method gives the
 * sync and async plot lookups the same statement.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class MapaImagemNDVIDAO : AbstractDAO<MapaImagemNDVI>
    {
        public MapaImagemNDVIDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        /// <summary>
        /// No ID is generated here, unlike the log DAO, so the key must already be set on the
        /// entity or handled by SaveChanges.
        /// </summary>
        public void Salvar(MapaImagemNDVI MapaImagemNDVI)
        {
            SaveChanges(MapaImagemNDVI);
        }
        public async Task SalvarAsync(MapaImagemNDVI MapaImagemNDVI)
        {
            await this.SaveChangesAsync(MapaImagemNDVI);
        }

        public List<MapaImagemNDVI> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // WHERE 1 = 1 matches every row, so this is a full-table read; GetListAsync uses
                // the same text.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                                FROM MAPAIMAGEMNDVI
                               WHERE 1 = 1 ";
                return oSQL.Open<MapaImagemNDVI>();
            }
        }
        public async Task<List<MapaImagemNDVI>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                                FROM MAPAIMAGEMNDVI
                               WHERE 1 = 1 ";
                return await oSQL.OpenAsync<MapaImagemNDVI>();
            }
        }

        /// <summary>
        /// USING joins on the shared IDMAPASOLICITACAOIMAGEMNDVI column, and the NDVI alias passed
        /// for the column list matches the FROM clause. ORDER BY DATAHORAIMAGEM returns the images
        /// oldest first, since ascending order is the default.
        /// </summary>
        private void PrepareSQLGetListaPorTalhaoMonitorado(ISQLQuery oSQL, long IDContratoMonitoramentoTalhaoFisico)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("NDVI") + @" 
                            FROM MAPAIMAGEMNDVI NDVI
                           INNER JOIN MAPASOLICITACAOIMAGEMNDVI MSI USING (IDMAPASOLICITACAOIMAGEMNDVI)
                           WHERE MSI.IDCONTRATOMONITORAMENTOTALHAOFISICO = @IDCONTRATOMONITORAMENTOTALHAOFISICO 
                           ORDER BY NDVI.DATAHORAIMAGEM";
            oSQL.ParamByName["IDCONTRATOMONITORAMENTOTALHAOFISICO"] = IDContratoMonitoramentoTalhaoFisico;
        }
        public List<MapaImagemNDVI> GetListaPorTalhaoMonitorado(long IDContratoMonitoramentoTalhaoFisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListaPorTalhaoMonitorado(oSQL, IDContratoMonitoramentoTalhaoFisico);
                return oSQL.Open<MapaImagemNDVI>();
            }
        }
        /// <summary>
        /// Async twin of GetListaPorTalhaoMonitorado, built on the same prepared statement and
        /// order.
        /// </summary>
        public async Task<List<MapaImagemNDVI>> GetListaPorTalhaoMonitoradoAsync(long IDContratoMonitoramentoTalhaoFisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListaPorTalhaoMonitorado(oSQL, IDContratoMonitoramentoTalhaoFisico);
                return await oSQL.OpenAsync<MapaImagemNDVI>();
            }
        }
    }
}
