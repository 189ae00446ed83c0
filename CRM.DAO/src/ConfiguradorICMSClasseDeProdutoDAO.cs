/*
 * Reads and saves ICMS configurator entries per product class, each tied to a parent
 * CONFIGURADORICMS row that holds the origin state, destination state and validity period. Lookups
 * by parent come in sync and async pairs that share a private SQL builder. A conflict search finds
 * other active entries whose validity overlaps a given period. The current-rate reader picks the
 * entry valid now for a partner's contributor type, and Salvar and Excluir pass straight through
 * to the base class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
    public class ConfiguradorICMSClasseDeProdutoDAO : AbstractDAO<ConfiguradorICMSClasseDeProduto>
    {
        public ConfiguradorICMSClasseDeProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// No ID or creator stamping happens here, unlike the other configurator DAOs, so the item
        /// goes to SaveChanges as received.
        /// </summary>
        public void Salvar(ConfiguradorICMSClasseDeProduto ConfiguradorICMSClasseDeProduto)
        {
            this.SaveChanges(ConfiguradorICMSClasseDeProduto);
        }

        public void Excluir(long IDConfiguradorICMSClasseDeProduto)
        {
            this.Remove(IDConfiguradorICMSClasseDeProduto);
        }

        public List<ConfiguradorICMSClasseDeProduto> GetListByIDConfiguradorICMS(long IDConfiguradorICMS)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetListByIDConfiguradorICMS(IDConfiguradorICMS, oSQL);
                return oSQL.Open<ConfiguradorICMSClasseDeProduto>();
            }
        }

        public async Task<List<ConfiguradorICMSClasseDeProduto>> GetListByIDConfiguradorICMSAsync(long IDConfiguradorICMS)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetListByIDConfiguradorICMS(IDConfiguradorICMS, oSQL);
                return await oSQL.OpenAsync<ConfiguradorICMSClasseDeProduto>(false);
            }
        }

        /// <summary>
        /// Assigns rather than appends the SQL. The inner join to CONFIGURADORICMS drops entries
        /// whose parent row is missing.
        /// </summary>
        private void PreparaSQLGetListByIDConfiguradorICMS(long IDConfiguradorICMS, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("CCP")}
                              FROM ConfiguradorICMSClasseDeProduto CCP   
                              INNER JOIN CONFIGURADORICMS C ON C.IDCONFIGURADORICMS = CCP.IDCONFIGURADORICMS
                              WHERE CCP.IDCONFIGURADORICMS = @IDCONFIGURADORICMS";

            oSQL.ParamByName["IDCONFIGURADORICMS"] = IDConfiguradorICMS;
        }

        /// <summary>
        /// Returns the other active entries with the same states, product class and contributor
        /// type whose parent validity overlaps the given period. The entry with
        /// IDConfiguradorICMSClasseDeProduto is excluded so one being edited does not clash with
        /// itself. The SQL period test has four cases: the existing period covers the new one,
        /// starts before and ends inside it, lies inside it, or starts inside and ends after it.
        /// </summary>
        public List<ConfiguradorICMSClasseDeProduto> GetListByClasseProdutoEVigenciaETipoContribuinteEAtivo(long IDConfiguradorICMSClasseDeProduto, long IDEstadoOrigem, long IDEstadoDestino, long IDClasseDeProduto, DateTime DataInicioVigencia, DateTime? DataFimVigencia, TipoContribuinte TipoContribuinte)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("CCP")},
                              CP.DESCRICAO AS DESCRICAOCLASSEDEPRODUTO
                              FROM CONFIGURADORICMSCLASSEDEPRODUTO CCP   
                              INNER JOIN CONFIGURADORICMS C ON C.IDCONFIGURADORICMS = CCP.IDCONFIGURADORICMS
                              INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = CCP.IDCLASSEDEPRODUTO
                              WHERE CCP.IDCONFIGURADORICMSCLASSEDEPRODUTO != @IDCONFIGURADORICMSCLASSEDEPRODUTO
                              AND C.IDESTADOORIGEM = @IDESTADOORIGEM
                              AND C.IDESTADODESTINO = @IDESTADODESTINO
                              AND CCP.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                              AND CCP.TIPOCONTRIBUINTE = @TIPOCONTRIBUINTE
                              AND CCP.ATIVO = 1
                              AND ((DATE(C.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) >= @DATAFIMVIGENCIA)
                                    OR (DATE(C.DATAINICIOVIGENCIA) <= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) <= @DATAFIMVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) > @DATAINICIOVIGENCIA)
                                    OR (DATE(C.DATAINICIOVIGENCIA) >= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) <= @DATAFIMVIGENCIA)
                                    OR (DATE(C.DATAINICIOVIGENCIA) >= @DATAINICIOVIGENCIA AND COALESCE(DATE(C.DATAFIMVIGENCIA), @DATAFIMVIGENCIAMAXIMA) >= @DATAFIMVIGENCIA AND DATE(C.DATAINICIOVIGENCIA) < @DATAFIMVIGENCIA))";

                oSQL.ParamByName["IDCONFIGURADORICMSCLASSEDEPRODUTO"] = IDConfiguradorICMSClasseDeProduto;
                oSQL.ParamByName["IDESTADOORIGEM"] = IDEstadoOrigem;
                oSQL.ParamByName["IDESTADODESTINO"] = IDEstadoDestino;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                // The enum is sent as its integer value to compare with the stored
                // TIPOCONTRIBUINTE column.
                oSQL.ParamByName["TIPOCONTRIBUINTE"] = (int)TipoContribuinte;
                // Only the date part is compared, matching DATE() on the stored columns.
                oSQL.ParamByName["DATAINICIOVIGENCIA"] = DataInicioVigencia.Date;
                // A missing end date becomes the largest date, the same value the COALESCE gives
                // stored open ends, so open periods run to the same limit. For example, take an
                // existing period from day 10 to 20 and a new one from day 15 with no end. The
                // first case fails because 20 is below the limit, but the second holds since 10 <=
                // 15, 20 <= limit and 20 > 15. An existing period ending on day 10 against a new
                // one starting on day 10 matches no case, so touching ends do not count as
                // overlap.
                oSQL.ParamByName["DATAFIMVIGENCIA"] = DataFimVigencia?.Date ?? DateTime.MaxValue.Date;
                oSQL.ParamByName["DATAFIMVIGENCIAMAXIMA"] = DateTime.MaxValue.Date;

                return oSQL.Open<ConfiguradorICMSClasseDeProduto>();
            }
        }

        public ConfiguradorICMSClasseDeProduto GetVigenteByIDUnidadeFederativaEClasseDeProdutoEContribuinte(long? IDParceiro, long IDUfDestino, long IDUfOrigem, long IDClasseDeProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetVigenteByIDUnidadeFederativaEClasseDeProdutoEContribuinte(IDParceiro, IDUfDestino, IDUfOrigem, IDClasseDeProduto, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorICMSClasseDeProduto>();
            }
        }

        public async Task<ConfiguradorICMSClasseDeProduto> GetVigenteByIDUnidadeFederativaEClasseDeProdutoEContribuinteAsync(long? IDParceiro, long IDUfDestino, long IDUfOrigem, long IDClasseDeProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetVigenteByIDUnidadeFederativaEClasseDeProdutoEContribuinte(IDParceiro, IDUfDestino, IDUfOrigem, IDClasseDeProduto, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorICMSClasseDeProduto>(false);
            }
        }

        private void PreparaSQLGetVigenteByIDUnidadeFederativaEClasseDeProdutoEContribuinte(long? IDParceiro, long IDUfDestino, long IDUfOrigem, long IDClasseDeProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("CPP")}
                              FROM ConfiguradorICMSClasseDeProduto CPP   
                              INNER JOIN CONFIGURADORICMS C ON C.IDCONFIGURADORICMS = CPP.IDCONFIGURADORICMS
                              INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = CPP.IDCLASSEDEPRODUTO
                              INNER JOIN PARCEIRO PC ON PC.IDPARCEIRO = @IDPARCEIRO
                              WHERE C.IDESTADOORIGEM = @IDESTADOORIGEM
                              AND C.IDESTADODESTINO = @IDESTADODESTINO
                              AND CPP.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                              AND CPP.ATIVO = 1
                              AND PC.CONTRIBUINTE = CPP.TIPOCONTRIBUINTE
                              AND CURRENT_TIMESTAMP BETWEEN DATETIME(C.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(C.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)";

            oSQL.ParamByName["IDESTADOORIGEM"] = IDUfOrigem;
            oSQL.ParamByName["IDESTADODESTINO"] = IDUfDestino;
            oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;            
        }
    }
}
