/*
 * Reads and writes the closing-date configuration, which is a
 * CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO row holding a nomenclature and a date format,
 * linked to funnels and stages through the EXIBICAO table. Lookups come in sync and async pairs
 * with the same SQL. Each one builds a query on the shared TransactionDB, binds its parameters by
 * name and maps one row into the entity. The funnel-and-stage lookups also pull
 * PRAZOMAXIMOCADASTRO from the display row, while the funnel-only and unfiltered lookups return
 * just the three configuration columns. Salvar and Excluir write through the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesDataFechamentoDAO : AbstractDAO<ConfiguradorGestaoOportunidadesDataFechamento>
    {
        public ConfiguradorGestaoOportunidadesDataFechamentoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Reads every column with no filter. There is no ORDER BY, so if the table holds several
        /// rows, SQL does not say which one comes first.
        /// </summary>
        public ConfiguradorGestaoOportunidadesDataFechamento GetConfiguradorGestaoOportunidadesDataFechamento()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGODF.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO CGODF";
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesDataFechamento>();
            }
        }

        /// <summary>
        /// Finds the configuration shown for one funnel and stage. The inner joins drop display
        /// rows whose funnel or stage row no longer exists. PRAZOMAXIMOCADASTRO comes from the
        /// display row, so two stages of one funnel can share the nomenclature and format but carry
        /// different values there.
        /// </summary>
        public ConfiguradorGestaoOportunidadesDataFechamento GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilEEtapa(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO,
                                CGDF.NOMENCLATURA,
                                CGDF.FORMATODATA,    
                                CGDFE.PRAZOMAXIMOCADASTRO
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO CGDFE ON CGDFE.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                                AND CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";
                // These names must match the @IDFUNIL and @IDETAPA placeholders in the SQL text;
                // renaming only one side leaves the placeholder without its value.
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                oSQL.ParamByName["IDETAPA"] = IDEtapa;
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesDataFechamento>();
            }
        }

        /// <summary>
        /// Uses the same SQL as the synchronous funnel-and-stage lookup. The await sits inside the
        /// using block, so oSQL stays alive until the query completes, because disposal runs only
        /// after the await resumes.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesDataFechamento> GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilEEtapaAsync(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO,
                                CGDF.NOMENCLATURA,
                                CGDF.FORMATODATA,
                                CGDFE.PRAZOMAXIMOCADASTRO 
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO CGDFE ON CGDFE.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                                AND CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                oSQL.ParamByName["IDETAPA"] = IDEtapa;
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesDataFechamento>(false);
            }
        }

        /// <summary>
        /// Matches on the funnel alone, without the stage join and without PRAZOMAXIMOCADASTRO, so
        /// this query does not fill that property. When several stages of the funnel have display
        /// rows, the joined rows repeat and the first one is taken.
        /// </summary>
        public ConfiguradorGestaoOportunidadesDataFechamento GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunil(long IDFunil)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO,
                                CGDF.NOMENCLATURA,
                                CGDF.FORMATODATA                                    
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO CGDFE ON CGDFE.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesDataFechamento>();
            }
        }

        /// <summary>
        /// There is no WHERE clause, so any row in the table qualifies. The result shows only
        /// whether some configuration exists and, if it does, the nomenclature and format of the
        /// first row read.
        /// </summary>
        public ConfiguradorGestaoOportunidadesDataFechamento GetConfigExisteNomenclatura()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO,
                                CGDF.NOMENCLATURA,
                                CGDF.FORMATODATA                                    
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO CGDF";
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesDataFechamento>();
            }
        }

        /// <summary>
        /// Async twin of GetConfigExisteNomenclatura, with the same SQL and column list.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesDataFechamento> GetConfigExisteNomenclaturaAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO,
                                CGDF.NOMENCLATURA,
                                CGDF.FORMATODATA                                    
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO CGDF";
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesDataFechamento>(false);
            }
        }

        /// <summary>
        /// Async twin of the funnel-only lookup. Its SQL has to stay in step with the synchronous
        /// one so that both paths return the same row.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesDataFechamento> GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilAsync(long IDFunil)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO,
                                CGDF.NOMENCLATURA,
                                CGDF.FORMATODATA                                    
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO CGDFE ON CGDFE.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesDataFechamento>(false);
            }
        }

        /// <summary>
        /// Deletes by primary key through the base Remove. This method does not touch display rows
        /// that reference this ID.
        /// </summary>
        public void Excluir(long IDConfiguradorGestaoOportunidadesDataFechamento)
        {
            Remove(IDConfiguradorGestaoOportunidadesDataFechamento);
        }

        /// <summary>
        /// An ID of -1 marks a new row. It gets the next value from Controller.GetNextID for this
        /// table, generated on the same TransactionDB so it belongs to the caller's transaction,
        /// plus the current user and timestamp from Contexto. For example, an item loaded with ID 7
        /// skips the block and goes to SaveChanges without this method changing its creator or
        /// creation time.
        /// </summary>
        public void Salvar(ConfiguradorGestaoOportunidadesDataFechamento item)
        {
            if (item.IDConfiguradorGestaoOportunidadesDataFechamento == -1)
            {
                item.IDConfiguradorGestaoOportunidadesDataFechamento = Controller.GetNextID("CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO", TransactionDB: TransactionDB);
                item.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                item.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(item);
        }
    }
}
