/*
 * Reads and writes ICMS configurator rows through the AbstractDAO base class. It offers a listing
 * query with optional product and product-class filters. It offers an overlap check that finds
 * other configurators whose validity period collides with a given one for the same origin state,
 * destination state and taxpayer type. It also looks up the configurator currently in force for a
 * partner. Plain save, load and delete calls go straight to the base class. The sync and async
 * lookups share one private method that fills in the SQL text and parameters, so both run the same
 * query.
 */
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorICMSDAO : AbstractDAO<ConfiguradorICMS>
    {
        /// <summary>
        /// Every query in this class passes this TransactionDB to SQLQueryNewInstance. Both
        /// arguments are optional and go unchanged to the base constructor.
        /// </summary>
        public ConfiguradorICMSDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Builds the SQL from pieces. Each filter that is set adds one INNER JOIN, one AND clause
        /// and binds its parameter, while a filter left null adds nothing. With both filters set, a
        /// configurator must be linked to that product and also to that class.
        /// </summary>
        public List<ContainerBuscaConfiguradorICMS> GetConfiguradoresICMSListagem(ContainerBuscaConfiguradorICMSParam ContainerBuscaConfiguradorICMSParam)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                string innerConfiguradorICMSProduto = string.Empty;
                string wherePorIDProduto = string.Empty;
                if (ContainerBuscaConfiguradorICMSParam.IDProduto != null)
                {
                    innerConfiguradorICMSProduto = @"INNER JOIN CONFIGURADORICMSPRODUTO CP ON CP.IDCONFIGURADORICMS = C.IDCONFIGURADORICMS";
                    wherePorIDProduto = @"AND CP.IDPRODUTO = @IDPRODUTO";
                    oSQL.ParamByName["IDPRODUTO"] = ContainerBuscaConfiguradorICMSParam.IDProduto;
                }

                string innerConfiguradorICMSClasseDeProduto = string.Empty;
                string wherePorIDClasseDeProduto = string.Empty;
                if (ContainerBuscaConfiguradorICMSParam.IDClasseDeProduto != null)
                {
                    innerConfiguradorICMSClasseDeProduto = @"INNER JOIN CONFIGURADORICMSCLASSEDEPRODUTO CCP ON CCP.IDCONFIGURADORICMS = C.IDCONFIGURADORICMS";
                    wherePorIDClasseDeProduto = @"AND CCP.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";
                    oSQL.ParamByName["IDCLASSEDEPRODUTO"] = ContainerBuscaConfiguradorICMSParam.IDClasseDeProduto;
                }

                // "WHERE 1 = 1" lets either AND fragment be appended without checking whether it
                // is the first condition. DISTINCT collapses the repeated rows the joins produce
                // when a configurator has several product or class links. VIGENTE is true when now
                // falls between the start and the end, with a null end taken as now, so an
                // open-ended configurator counts as in force once it has started.
                oSQL.SQL = @"SELECT 
                                DISTINCT C.IDCONFIGURADORICMS,
                                C.DESCRICAO,
                                C.CODIGO,
                                C.DATAINICIOVIGENCIA,
                                C.DATAFIMVIGENCIA,
                                CURRENT_TIMESTAMP BETWEEN DATETIME(C.DATAINICIOVIGENCIA) AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) AS VIGENTE,
                                EO.DESCRICAO AS ESTADOORIGEM,
                                ED.DESCRICAO AS ESTADODESTINO,
                                C.TIPOICMS
                              FROM CONFIGURADORICMS C    
                              INNER JOIN UNIDADEFEDERATIVA EO ON C.IDESTADOORIGEM = EO.IDUNIDADEFEDERATIVA
                              INNER JOIN UNIDADEFEDERATIVA ED ON C.IDESTADODESTINO = ED.IDUNIDADEFEDERATIVA
                              " + innerConfiguradorICMSProduto + @"
                              " + innerConfiguradorICMSClasseDeProduto + @"
                              WHERE 1 = 1
                              " + wherePorIDProduto + @"
                              " + wherePorIDClasseDeProduto;
                return oSQL.Open<ContainerBuscaConfiguradorICMS>();
            }
        }

        /// <summary>
        /// Returns the other configurators with TIPOICMS 3 for the same origin, destination and
        /// taxpayer type whose validity period overlaps the one given. The row whose ID is passed
        /// is excluded, so a stored record is not matched against itself.
        /// </summary>
        public List<ConfiguradorICMS> GetListByEstadoETipoContribuinteEVigente(long IDConfiguradorICMS, long IDEstadoOrigem, long IDEstadoDestino,
                                                                      DateTime DataInicioVigencia, DateTime? DataFimVigencia, TipoContribuinte TipoContribuinte)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The four OR branches cover the stored period containing the given one, ending
                // inside it, lying inside it, and starting inside it. Sharing only a boundary day
                // is not a clash: stored days 1–10 against given days 10–20 fail all four
                // branches, while against days 5–20 the second branch matches. Only the date part
                // is compared.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                              FROM ConfiguradorICMS C   
                              WHERE C.IDConfiguradorICMS != @IDConfiguradorICMS
                              AND C.IDESTADOORIGEM = @IDESTADOORIGEM
                              AND C.IDESTADODESTINO = @IDESTADODESTINO
                              AND C.TIPOCONTRIBUINTE = @TIPOCONTRIBUINTE
                              AND C.TIPOICMS = 3
                              AND ((DATE(C.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) >= @DATAFIMVIGENCIA)
                                    OR (DATE(C.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) <= @DATAFIMVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) > @DATAINICIOVIGENCIA)
                                    OR (DATE(C.DATAINICIOVIGENCIA) >= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) <= @DATAFIMVIGENCIA)
                                    OR (DATE(C.DATAINICIOVIGENCIA) >= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) >= @DATAFIMVIGENCIA AND DATE(C.DATAINICIOVIGENCIA) < @DATAFIMVIGENCIA))";
                oSQL.ParamByName["IDConfiguradorICMS"] = IDConfiguradorICMS;
                oSQL.ParamByName["IDESTADOORIGEM"] = IDEstadoOrigem;
                oSQL.ParamByName["IDESTADODESTINO"] = IDEstadoDestino;
                oSQL.ParamByName["TIPOCONTRIBUINTE"] = (int)TipoContribuinte;
                oSQL.ParamByName["DATAINICIOVIGENCIA"] = DataInicioVigencia.Date;
                // A null end means open-ended and becomes DateTime.MaxValue.Date. The same value
                // replaces a null stored end through DATAFIMVIGENCIAMAXIMA, so two open-ended
                // periods compare as having equal ends and the first branch matches.
                oSQL.ParamByName["DATAFIMVIGENCIA"] = DataFimVigencia?.Date ?? DateTime.MaxValue.Date;
                oSQL.ParamByName["DATAFIMVIGENCIAMAXIMA"] = DateTime.MaxValue.Date;
                return oSQL.Open<ConfiguradorICMS>();
            }
        }

        public void Salvar(ConfiguradorICMS ConfiguradorICMS)
        {
            SaveChanges(ConfiguradorICMS);
        }

        public ConfiguradorICMS GetConfiguradorICMS(long IDConfiguradorICMS)
        {
            return GetGeneric(IDConfiguradorICMS);
        }

        public async Task<ConfiguradorICMS> GetConfiguradorICMSAsync(long IDConfiguradorICMS)
        {
            return await GetGenericAsync(IDConfiguradorICMS);
        }

        public void Excluir(long IDConfiguradorICMS)
        {
            Remove(IDConfiguradorICMS);
        }

        /// <summary>
        /// Returns the first row of the shared query, or the default when no row matches.
        /// </summary>
        public ConfiguradorICMS GetVigenteByIDUnidadeFederativaEContribuinte(long? IDParceiro, long IDUfDestino, long IDUfOrigem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetVigenteByIDUnidadeFederativaEContribuinte(IDParceiro, IDUfDestino, IDUfOrigem, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorICMS>();
            }
        }

        public async Task<ConfiguradorICMS> GetVigenteByIDUnidadeFederativaEContribuinteAsync(long? IDParceiro, long IDUfDestino, long IDUfOrigem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetVigenteByIDUnidadeFederativaEContribuinte(IDParceiro, IDUfDestino, IDUfOrigem, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorICMS>(false);
            }
        }

        /// <summary>
        /// Fills oSQL for both the sync and async lookups and must run before the query is opened.
        /// PARCEIRO is joined on the parameter alone, so the partner's CONTRIBUINTE value is what
        /// selects the configurator's taxpayer type. Only configurators of type CalculadoPorCodigo
        /// that are in force now are taken, with a null end counting as now. There is no ORDER BY,
        /// so which of several matches comes first is left to the database.
        /// </summary>
        private void PreparaSQLGetVigenteByIDUnidadeFederativaEContribuinte(long? IDParceiro, long IDUfDestino, long IDUfOrigem, interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes("C") + @"
                              FROM CONFIGURADORICMS C  
                              INNER JOIN PARCEIRO PC ON PC.IDPARCEIRO = @IDPARCEIRO
                              WHERE C.IDESTADOORIGEM = @IDESTADOORIGEM
                              AND C.IDESTADODESTINO = @IDESTADODESTINO
                              AND PC.CONTRIBUINTE = C.TIPOCONTRIBUINTE
                              AND C.TIPOICMS = @TIPOICMS
                              AND CURRENT_TIMESTAMP BETWEEN DATETIME(C.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(C.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)";
            oSQL.ParamByName["IDESTADOORIGEM"] = IDUfOrigem;
            oSQL.ParamByName["IDESTADODESTINO"] = IDUfDestino;
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            oSQL.ParamByName["TIPOICMS"] = (int)TipoICMS.CalculadoPorCodigo;
        }
    }
}
