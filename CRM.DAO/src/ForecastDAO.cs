/*
 * Reads and writes forecasts and runs related queries on versions, filiais, reports and users.
 * Get, GetAsync and GetList join each forecast to one FORECASTVERSAO row and add that version's
 * number, a "number - name" label and its ID as extra columns. GetList also limits its results to
 * the current business group and to the forecasts that the current user from Contexto.Instance may
 * see. The other methods are single queries filtered by forecast, model, filial or process role,
 * plus Salvar, SalvarAsync and Remover, which forward to the base class. Each method opens its own
 * ISQLQuery on TransactionDB and disposes it after reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ForecastDAO : AbstractDAO<Forecast>
    {
        public ForecastDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Without IDForecastVersao, the subquery takes the highest NUMEROVERSAO of each forecast,
        /// so the latest version is joined. With IDForecastVersao, the subquery sees only that
        /// version row, so MAX returns that version's number and that version is joined instead.
        /// For example, with versions 1, 2 and 3, no argument gives 3, while passing the ID of
        /// version 2 gives 2. The inner joins drop a forecast that has no version rows.
        /// </summary>
        public Forecast Get(long IDForecast, long? IDForecastVersao = null)
        {
            var complement = "";

            if (IDForecastVersao.HasValue)
            {
                complement = $" WHERE IDFORECASTVERSAO = {IDForecastVersao} ";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // ULTIMAVERSAO joins the number and the name with ||; for example, number 3 and
                // name X give "3 - X".
                oSQL.SQL = $@"SELECT { GetStringPersistableAttributes("F") },V.NUMEROVERSAO AS NUMEROULTIMAVERSAO, V.NUMEROVERSAO||' - '||V.VERSAO AS ULTIMAVERSAO, V.IDFORECASTVERSAO AS IDFORECASTVERSAO
                                FROM FORECAST F
                                INNER JOIN (SELECT IDFORECAST, MAX(NUMEROVERSAO) AS NUMEROVERSAO FROM FORECASTVERSAO {complement} GROUP BY IDFORECAST) NV ON F.IDFORECAST = NV.IDFORECAST
                                INNER JOIN FORECASTVERSAO V ON V.IDFORECAST = NV.IDFORECAST AND V.NUMEROVERSAO = NV.NUMEROVERSAO
                                WHERE F.IDFORECAST = @IDFORECAST";
                oSQL.ParamByName["IDFORECAST"] = IDForecast;
                return oSQL.OpenFirstOrDefault<Forecast>();
            }
        }

        /// <summary>
        /// This runs the same query as Get, but it is built inside the using block and awaited
        /// there, so the query lives until the row is read.
        /// </summary>
        public async Task<Forecast> GetAsync(long IDForecast, long? IDForecastVersao = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var complement = "";

                if (IDForecastVersao.HasValue)
                {
                    complement = $" WHERE IDFORECASTVERSAO = {IDForecastVersao} ";
                }

                oSQL.SQL = $@"SELECT { GetStringPersistableAttributes("F") },V.NUMEROVERSAO AS NUMEROULTIMAVERSAO, V.NUMEROVERSAO||' - '||V.VERSAO AS ULTIMAVERSAO, V.IDFORECASTVERSAO AS IDFORECASTVERSAO
                                FROM FORECAST F
                                INNER JOIN (SELECT IDFORECAST, MAX(NUMEROVERSAO) AS NUMEROVERSAO FROM FORECASTVERSAO {complement} GROUP BY IDFORECAST) NV ON F.IDFORECAST = NV.IDFORECAST
                                INNER JOIN FORECASTVERSAO V ON V.IDFORECAST = NV.IDFORECAST AND V.NUMEROVERSAO = NV.NUMEROVERSAO
                                WHERE F.IDFORECAST = @IDFORECAST";
                oSQL.ParamByName["IDFORECAST"] = IDForecast;
                return await oSQL.OpenFirstOrDefaultAsync<Forecast>();
            }
        }

        /// <summary>
        /// Salvar, SalvarAsync and Remover only forward to the base class, with none of the -1 ID
        /// handling used by the configurator DAOs.
        /// </summary>
        public void Salvar(Forecast Forecast)
        {
            SaveChanges(Forecast);
        }

        public async Task SalvarAsync(Forecast Forecast)
        {
            await SaveChangesAsync(Forecast);
        }

        public void Remover(long IDForecast)
        {
            Remove(IDForecast);
        }

        public List<Forecast> GetList(List<long> IDs = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var complement = "";

                // A null list adds no filter. A list such as 5 and 8 appends " AND F.IDFORECAST
                // IN(5, 8)" after the closing parenthesis of the visibility condition, so it
                // narrows the result further instead of widening the OR.
                if (IDs != null)
                {
                    complement = " AND F.IDFORECAST IN(" + String.Join(", ",(IDs)) + ")";
                }

                // The forecast's model must belong to the current business group. In addition,
                // either the forecast's filial must come from one of the user's web profiles with
                // AMBIENTE 'W' that is valid today (start inclusive; end exclusive or open), or
                // the user must appear in any configurator user row of the group. In that second
                // case, every forecast of the group qualifies. Unlike Get, the version subquery
                // has no version filter here, so the latest version is always the one joined.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("F")},V.NUMEROVERSAO AS NUMEROULTIMAVERSAO, V.NUMEROVERSAO||' - '||V.VERSAO AS ULTIMAVERSAO, V.IDFORECASTVERSAO AS IDFORECASTVERSAO
                                FROM FORECAST F
                                INNER JOIN (SELECT IDFORECAST, MAX(NUMEROVERSAO) AS NUMEROVERSAO FROM FORECASTVERSAO GROUP BY IDFORECAST) NV ON F.IDFORECAST = NV.IDFORECAST
                                INNER JOIN FORECASTVERSAO V ON V.IDFORECAST = NV.IDFORECAST AND V.NUMEROVERSAO = NV.NUMEROVERSAO
                                INNER JOIN FORECASTMODELO FM ON (FM.IDFORECASTMODELO = F.IDFORECASTMODELO)
                            WHERE FM.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial} AND (
                            (
                                F.IDFILIAL IN 
                                (
                                    SELECT DISTINCT IDFILIAL
					                        FROM PERFILUSUARIOFILIALWEB PUFW 
						                INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = PUFW.IDPERFILACESSOWEB 
						            WHERE IDUSUARIO = {Contexto.Instance.IDUsuario}
		                                AND (CURRENT_DATE >= PUFW.DATAINICIOVIGENCIA 
		                                    AND (PUFW.DATAFIMVIGENCIA IS NULL OR PUFW.DATAFIMVIGENCIA > CURRENT_DATE))
						            AND PAW.AMBIENTE = 'W'
                                )
                            )
                            OR {Contexto.Instance.IDUsuario} IN 
						                    (
							                    SELECT FCU.IDUSUARIO FROM FORECASTCONFIGURADOR_USUARIO FCU 
                                                                                    INNER JOIN FORECASTCONFIGURADOR FC ON FC.IDFORECASTCONFIGURADOR = FCU.IDFORECASTCONFIGURADOR 
                                                                                    WHERE FC.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
						                    )
                            ) {complement}";
                return oSQL.Open<Forecast>();
            }
        }

        /// <summary>
        /// Returns every forecast row, with no group, user or version filter and without the extra
        /// version columns.
        /// </summary>
        public async Task<List<Forecast>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT { GetStringPersistableAttributes() }
                                FROM FORECAST";
                return await oSQL.OpenAsync<Forecast>();
            }
        }

        /// <summary>
        /// Filters on the fixed values SITUACAO 3 and, from the joined model, MODELO 2. The columns
        /// come from GetStringPersistableAttributes with no table alias.
        /// </summary>
        public async Task<List<Forecast>> GetListAtivosModeloFilialGeralAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT { GetStringPersistableAttributes() }
                                FROM FORECAST
                                INNER JOIN FORECASTMODELO FM ON FM.IDFORECASTMODELO = FORECAST.IDFORECASTMODELO
                                WHERE SITUACAO = 3
                                AND FM.MODELO = 2";
                return await oSQL.OpenAsync<Forecast>();
            }
        }

        public int GetTipoCalculoAlcanceMeta(long IDForecast)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The value comes from the forecast's model. The join with FORECASTVERSAO produces
                // one row per version, and DISTINCT collapses those rows because they all share
                // the same model. A forecast with no version rows produces no row at all.
                oSQL.SQL = $@"SELECT
	                                DISTINCT
	                                F2.TIPOCALCULOALCANCEMETA
                                FROM
	                                FORECAST F
                                INNER JOIN FORECASTMODELO F2 ON
	                                F2.IDFORECASTMODELO = F.IDFORECASTMODELO
                                INNER JOIN FORECASTVERSAO F3 ON
	                                F3.IDFORECAST = F.IDFORECAST
                              WHERE F.IDFORECAST = @IDFORECAST";

                oSQL.ParamByName["IDFORECAST"] = IDForecast;

                return oSQL.OpenFirstOrDefault<int>();
            }
        }

        public List<Forecast> GetListByIDFilial(long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT { GetStringPersistableAttributes() }
                                FROM FORECAST
                                WHERE IDFILIAL = @IDFILIAL";

                oSQL.ParamByName["IDFILIAL"] = IDFilial;

                return oSQL.Open<Forecast>();
            }
        }

        public List<ContainerConsultaForecastFilialGeral> GetListForecastFilialGeralRelatorio(List<long> listFiliais, List<string> listVersoes)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var listVersoesWhere = string.Join(",", listVersoes.Select((x, i) => $"@VERSAO{i}"));

                oSQL.SQL = $@"SELECT 
                                ID,
                                VERSAO,
                                FILIAL_DESCRICAO AS FILIAL,
                                AREADENEGOCIO_DESCRICAO AS AREADENEGOCIO,
                                CLASSEDEPRODUTO_DESCRICAO AS CLASSEDEPRODUTO,
                                CLASSEDEPRODUTOEDITAVEL_DESCRICAO AS CLASSEDEPRODUTOEDITAVEL,
                                REGITRANTEEDITAVEL_DESCRICAO AS REGISTRANTEEDITAVEL,
                                PLANO_DE_ACAO AS PLANODEACAO,
                                FATURADO,
                                CARTEIRA,
                                META,
                                PREVISAO,
                                PREVISAO_DE_MARGEM AS PREVISAODEMARGEM,
                                MERCADO_RODADO AS MERCADORODADO
                                FROM VIEW_FORECAST_FILIAL_GERAL 
                                WHERE SITUACAO  = 3 AND IDFILIAL IN ({string.Join(",", listFiliais.Select(x => x.ToString()).ToList())}) AND VERSAO IN ({listVersoesWhere})";

                // Index i must match the placeholder index built above, so both walks go through
                // listVersoes in the same order.
                for (int i = 0; i < listVersoes.Count; i++)
                {
                    oSQL.ParamByName[$"VERSAO{i}"] = listVersoes[i];
                }

                return oSQL.Open<ContainerConsultaForecastFilialGeral>();
            }
        }

        /// <summary>
        /// Filters by model only, with no business group or user restriction.
        /// </summary>
        public List<Forecast> GetByIDForecastModelo(long IDForecastModelo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT { GetStringPersistableAttributes("F") }
                                FROM FORECAST F
                                WHERE F.IDFORECASTMODELO = @IDFORECASTMODELO";

                oSQL.ParamByName["IDFORECASTMODELO"] = IDForecastModelo;

                return oSQL.Open<Forecast>();
            }
        }

        /// <summary>
        /// Returns the filial ID of each forecast of the model, limited to the current business
        /// group. Repeated filiais are kept because there is no DISTINCT.
        /// </summary>
        public List<long> GetFiliaisByModelo(long IDForecastModelo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT F.IDFILIAL
                                FROM FORECAST F 
                                INNER JOIN FORECASTMODELO FM ON FM.IDFORECASTMODELO = F.IDFORECASTMODELO
                                WHERE F.IDFORECASTMODELO = @IDFORECASTMODELO
                                    AND FM.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}";

                oSQL.ParamByName["IDFORECASTMODELO"] = IDForecastModelo;

                return oSQL.Open<long>();
            }
        }

        /// <summary>
        /// Users come from two sets joined by UNION: active users assigned to the given process
        /// role, and active users whose web profile at the given filial has a permission row for
        /// menu item 823. UNION drops duplicates, so a user who is in both sets appears once.
        /// </summary>
        public List<Usuario> GetUsuariosForecast(long IDPapelProcesso, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT * FROM USUARIO WHERE IDUSUARIO IN 
                    (
                        SELECT DISTINCT U.IDUSUARIO FROM PAPELPROCESSO PP
                                INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
                                INNER JOIN USUARIO U ON U.IDUSUARIO = PPU.IDUSUARIO
                            WHERE PP.IDPAPELPROCESSO = @IDPAPELPROCESSO AND U.ATIVO = 1

                        UNION

                        SELECT U.IDUSUARIO FROM PERFILUSUARIOFILIALWEB PUFW
                                INNER JOIN USUARIO U ON U.IDUSUARIO = PUFW.IDUSUARIO
                            WHERE PUFW.IDPERFILACESSOWEB IN (SELECT IDPERFILACESSOWEB FROM PERMISSAOWEB WHERE IDITEMMENUWEB = 823)
                            AND PUFW.IDFILIAL = @IDFILIAL AND U.ATIVO = 1
                            )";
                        
                oSQL.ParamByName["IDPAPELPROCESSO"] = IDPapelProcesso;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                
                return oSQL.Open<Usuario>();
            }
        }
    }
}
