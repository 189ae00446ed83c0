/*
 * Reads and writes the product-level entries of an ICMS configurator. Each entry is tied to one
 * product and one taxpayer type, and it takes its states and validity period from the parent
 * CONFIGURADORICMS row. The class lists entries by configurator and finds active entries for the
 * same product whose parent period overlaps a given period. It also finds the active entry in
 * force now for a partner and product. Sync and async variants share private methods that set the
 * SQL and parameters, so each pair runs identical queries.
 */
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorICMSProdutoDAO : AbstractDAO<ConfiguradorICMSProduto>
    {
        /// <summary>
        /// Every query here passes this TransactionDB to SQLQueryNewInstance. Both arguments are
        /// optional and go unchanged to the base constructor.
        /// </summary>
        public ConfiguradorICMSProdutoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfiguradorICMSProduto ConfiguradorICMSProduto)
        {
            SaveChanges(ConfiguradorICMSProduto);
        }

        public void Excluir(long IDConfiguradorICMSProduto)
        {
            Remove(IDConfiguradorICMSProduto);
        }

        /// <summary>
        /// Returns the product entries of one configurator. The inner join on CONFIGURADORICMS
        /// drops entries whose parent row is absent.
        /// </summary>
        public List<ConfiguradorICMSProduto> GetListByIDConfiguradorICMS(long IDConfiguradorICMS)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByIDConfiguradorICMS(IDConfiguradorICMS, oSQL);
                return oSQL.Open<ConfiguradorICMSProduto>();
            }
        }

        public async Task<List<ConfiguradorICMSProduto>> GetListByIDConfiguradorICMSAsync(long IDConfiguradorICMS)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByIDConfiguradorICMS(IDConfiguradorICMS, oSQL);
                return await oSQL.OpenAsync<ConfiguradorICMSProduto>(false);
            }
        }

        private void PreparaSQLGetListByIDConfiguradorICMS(long IDConfiguradorICMS, interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CP") + @"
                              FROM CONFIGURADORICMSPRODUTO CP   
                              INNER JOIN CONFIGURADORICMS C ON C.IDCONFIGURADORICMS = CP.IDCONFIGURADORICMS
                              WHERE CP.IDCONFIGURADORICMS = @IDCONFIGURADORICMS";
            oSQL.ParamByName["IDCONFIGURADORICMS"] = IDConfiguradorICMS;
        }

        /// <summary>
        /// Finds other active entries for the same product, states and taxpayer type whose parent
        /// configurator's period overlaps the given one. The entry whose ID is passed is left out,
        /// so a stored entry is not matched against itself. Unlike the configurator-level check,
        /// the taxpayer type is read from the entry rather than the parent, and no TIPOICMS filter
        /// applies.
        /// </summary>
        public List<ConfiguradorICMSProduto> GetListByProdutoEVigenciaETipoContribuinteEAtivo(long IDConfiguradorICMSProduto, long IDEstadoOrigem, long IDEstadoDestino, long IDProduto,
                                                                                        DateTime DataInicioVigencia, DateTime? DataFimVigencia, TipoContribuinte TipoContribuinte)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The extra DESCRICAOPRODUTO column carries the product description alongside each
                // entry. The overlap branches match the configurator-level check: stored days 1–10
                // overlap given days 5–20 but not given days 10–20. Only the date part is
                // compared.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CP") + @",
                              P.DESCRICAO AS DESCRICAOPRODUTO
                              FROM CONFIGURADORICMSPRODUTO CP   
                              INNER JOIN CONFIGURADORICMS C ON C.IDCONFIGURADORICMS = CP.IDCONFIGURADORICMS
                              INNER JOIN PRODUTO P ON P.IDPRODUTO = CP.IDPRODUTO
                              WHERE CP.IDCONFIGURADORICMSPRODUTO != @IDCONFIGURADORICMSPRODUTO
                              AND C.IDESTADOORIGEM = @IDESTADOORIGEM
                              AND C.IDESTADODESTINO = @IDESTADODESTINO
                              AND CP.IDPRODUTO = @IDPRODUTO
                              AND CP.TIPOCONTRIBUINTE = @TIPOCONTRIBUINTE
                              AND CP.ATIVO = 1
                              AND ((DATE(C.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) >= @DATAFIMVIGENCIA)
                                    OR (DATE(C.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) <= @DATAFIMVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) > @DATAINICIOVIGENCIA)
                                    OR (DATE(C.DATAINICIOVIGENCIA) >= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) <= @DATAFIMVIGENCIA)
                                    OR (DATE(C.DATAINICIOVIGENCIA) >= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) >= @DATAFIMVIGENCIA AND DATE(C.DATAINICIOVIGENCIA) < @DATAFIMVIGENCIA))";
                oSQL.ParamByName["IDCONFIGURADORICMSPRODUTO"] = IDConfiguradorICMSProduto;
                oSQL.ParamByName["IDESTADOORIGEM"] = IDEstadoOrigem;
                oSQL.ParamByName["IDESTADODESTINO"] = IDEstadoDestino;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["TIPOCONTRIBUINTE"] = (int)TipoContribuinte;
                oSQL.ParamByName["DATAINICIOVIGENCIA"] = DataInicioVigencia.Date;
                // A null end is open-ended and becomes DateTime.MaxValue.Date. The same value is
                // used for a null stored end through DATAFIMVIGENCIAMAXIMA.
                oSQL.ParamByName["DATAFIMVIGENCIA"] = DataFimVigencia?.Date ?? DateTime.MaxValue.Date;
                oSQL.ParamByName["DATAFIMVIGENCIAMAXIMA"] = DateTime.MaxValue.Date;
                return oSQL.Open<ConfiguradorICMSProduto>();
            }
        }

        /// <summary>
        /// Returns the first row of the shared query, or the default when nothing matches.
        /// </summary>
        public ConfiguradorICMSProduto GetVigenteByIDUnidadeFederativaEProdutoEContribuinte(long? IDParceiro, long IDUfDestino, long IDUfOrigem, long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetVigenteByIDUnidadeFederativaEProdutoEContribuinte(IDParceiro, IDUfDestino, IDUfOrigem, IDProduto, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorICMSProduto>();
            }
        }

        public async Task<ConfiguradorICMSProduto> GetVigenteByIDUnidadeFederativaEProdutoEContribuinteAsync(long? IDParceiro, long IDUfDestino, long IDUfOrigem, long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetVigenteByIDUnidadeFederativaEProdutoEContribuinte(IDParceiro, IDUfDestino, IDUfOrigem, IDProduto, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorICMSProduto>(false);
            }
        }

        /// <summary>
        /// Fills oSQL for both lookups and must run before the query is opened. The partner is
        /// joined on the parameter alone, so its CONTRIBUINTE must equal the entry's
        /// TIPOCONTRIBUINTE. The entry must be active and its parent configurator in force now,
        /// with a null parent end counting as now. There is no ORDER BY, so which of several
        /// matches the caller gets is left to the database.
        /// </summary>
        private void PreparaSQLGetVigenteByIDUnidadeFederativaEProdutoEContribuinte(long? IDParceiro, long IDUfDestino, long IDUfOrigem, long IDProduto, interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes("CP") + @"
                              FROM CONFIGURADORICMSPRODUTO CP   
                              INNER JOIN CONFIGURADORICMS C ON C.IDCONFIGURADORICMS = CP.IDCONFIGURADORICMS
                              INNER JOIN PRODUTO P ON P.IDPRODUTO = CP.IDPRODUTO
                              INNER JOIN PARCEIRO PC ON PC.IDPARCEIRO = @IDPARCEIRO
                              WHERE C.IDESTADOORIGEM = @IDESTADOORIGEM
                              AND C.IDESTADODESTINO = @IDESTADODESTINO
                              AND CP.IDPRODUTO = @IDPRODUTO
                              AND CP.ATIVO = 1
                              AND PC.CONTRIBUINTE = CP.TIPOCONTRIBUINTE
                              AND CURRENT_TIMESTAMP BETWEEN DATETIME(C.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(C.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)";
            oSQL.ParamByName["IDESTADOORIGEM"] = IDUfOrigem;
            oSQL.ParamByName["IDESTADODESTINO"] = IDUfDestino;
            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
        }
    }
}
