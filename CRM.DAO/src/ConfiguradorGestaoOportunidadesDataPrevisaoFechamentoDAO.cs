/*
 * Reads and writes the forecast closing-date configuration, whose rows hold a nomenclature and
 * link to funnels and stages through the PREVISAOFECHAMENTOEXIBICAO table. It mirrors the
 * closing-date DAO, with sync and async lookups that share the same SQL: by funnel and stage, by
 * funnel only, or unfiltered. Each lookup takes one row from a query built on the shared
 * TransactionDB. Unlike that DAO, these lookups select only the ID and NOMENCLATURA, with no date
 * format or deadline column. Salvar gives new rows an ID and audit data before handing off to the
 * AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO : AbstractDAO<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento>
    {
        public ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Reads all columns of the configuration table with no filter. There is no ORDER BY, so
        /// when more than one row exists, the database decides which comes first.
        /// </summary>
        public ConfiguradorGestaoOportunidadesDataPrevisaoFechamento GetConfiguradorGestaoOportunidadesDataPrevisaoFechamento()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGODF.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO CGODF";
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento>();
            }
        }

        /// <summary>
        /// Filters on the display table's funnel and stage, and the inner joins require both the
        /// funnel row and the stage row to exist. Only the ID and nomenclature are selected, so
        /// this query leaves any other property of the returned entity unfilled.
        /// </summary>
        public ConfiguradorGestaoOportunidadesDataPrevisaoFechamento GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilEEtapa(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTOEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                                AND CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";
                // These names must match the @IDFUNIL and @IDETAPA placeholders in the SQL text.
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                oSQL.ParamByName["IDETAPA"] = IDEtapa;
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento>();
            }
        }

        /// <summary>
        /// Async counterpart with the same SQL. The await is inside the using block, so oSQL is
        /// disposed only after the read finishes.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento> GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilEEtapaAsync(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTOEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                                AND CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                oSQL.ParamByName["IDETAPA"] = IDEtapa;
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento>(false);
            }
        }

        /// <summary>
        /// Funnel-only variant that drops the stage join and the stage filter. When several display
        /// rows exist for the funnel, the query yields several rows and the first one is returned.
        /// </summary>
        public ConfiguradorGestaoOportunidadesDataPrevisaoFechamento GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunil(long IDFunil)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTOEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento>();
            }
        }

        /// <summary>
        /// Async counterpart of the funnel-only lookup. Its SQL must stay the same as the
        /// synchronous one for both paths to agree.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento> GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilAsync(long IDFunil)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTOEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL";
                // Only the funnel is bound, since this query has no stage placeholder.
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento>(false);
            }
        }

        /// <summary>
        /// Reads the first configuration row with no filter, so the result shows whether any
        /// nomenclature has been set up at all, whatever the funnel.
        /// </summary>
        public ConfiguradorGestaoOportunidadesDataPrevisaoFechamento GetConfigExisteNomenclaturaFaturamento()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO,
                                CGDF.NOMENCLATURA                                  
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO CGDF";
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento>();
            }
        }

        /// <summary>
        /// Async counterpart of GetConfigExisteNomenclaturaFaturamento, with the same SQL and
        /// columns.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento> GetConfigExisteNomenclaturaFaturamentoAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO,
                                CGDF.NOMENCLATURA                                   
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO CGDF";
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesDataPrevisaoFechamento>(false);
            }
        }

        /// <summary>
        /// Deletes by primary key through the base Remove. This method does not touch related
        /// display rows.
        /// </summary>
        public void Excluir(long IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO)
        {
            Remove(IDCONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO);
        }

        /// <summary>
        /// An ID of -1 marks a new row. It gets the next value from Controller.GetNextID for this
        /// table on the same TransactionDB, and the current user and time from Contexto. An item
        /// with any other ID, say 12, goes straight to SaveChanges, and this method leaves its
        /// creator and creation time as loaded.
        /// </summary>
        public void Salvar(ConfiguradorGestaoOportunidadesDataPrevisaoFechamento item)
        {
            if (item.IDConfiguradorGestaoOportunidadesDataPrevisaoFechamento == -1)
            {
                item.IDConfiguradorGestaoOportunidadesDataPrevisaoFechamento = Controller.GetNextID("CONFIGURADORGESTAOOPORTUNIDADESDATAPREVISAOFECHAMENTO", TransactionDB: TransactionDB);
                item.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                item.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(item);
        }
    }
}
