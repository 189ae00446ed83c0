/*
 * Loads, asynchronously, the MAPAAPLICACAOINCIDENCIA rows that belong to one MAPAAPLICACAO.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class MapaAplicacaoIncidenciaDAO : AbstractDAO<MapaAplicacaoIncidencia>
    {
        public MapaAplicacaoIncidenciaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        
        /// <summary>
        /// The ID is bound as a parameter; the column list carries no alias because only one table
        /// is read.
        /// </summary>
        public async Task<List<MapaAplicacaoIncidencia>> GetListaPorMapaAplicacaoAsync(long IDMapaAplicacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                                FROM MAPAAPLICACAOINCIDENCIA
                               WHERE IDMAPAAPLICACAO = @IDMAPAAPLICACAO ";
                oSQL.ParamByName["IDMAPAAPLICACAO"] = IDMapaAplicacao;

                return await oSQL.OpenAsync<MapaAplicacaoIncidencia>();
            }

        }
    }
}
