/*
 * Runs read-only PostgreSQL reports on users, access and menu logs, service records (ATENDIMENTO),
 * orders, synchronizations and access profiles, and returns each result set as a list of container
 * entities. Every method follows the same path: it creates an ISQLQuery bound to the inherited
 * TransactionDB, assigns the SQL text, binds named parameters where the text uses them, awaits
 * OpenAsync<T>, and disposes the query when the using block ends. No method calls another or keeps
 * state between calls, so none depends on another having run first. The three Estatistica methods
 * aggregate per user and month, and two of them build their month lists in C# from the clock. The
 * remaining methods return detail or lookup rows; the Historico ones return only rows from a
 * caller-given start onward.
 */
using System;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using CRM.Entidades.container;
using CRM.Entidades;
using CRM.DAO;
using CRM.Entidades.container.ContainerEstatisticaPelnedex;
using Usuario = CRM.Entidades.container.ContainerEstatisticaPelnedex.Usuario;
using Filial = CRM.Entidades.container.ContainerEstatisticaPelnedex.Filial;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Its SQL reads tables such as USUARIO, ATENDIMENTO, DCACESSOLOG and DCMENULOG directly, and
    /// each method returns its own container type rather than DCLogEstatistica.
    /// </summary>
    public class EstatisticaPelnedexDAO : AbstractDAO<DCLogEstatistica>
    {
        /// <summary>
        /// Both arguments are optional and are handed unchanged to AbstractDAO; the TransactionDB
        /// the base exposes is what every method here passes to Util.SQLQueryNewInstance.
        /// </summary>
        public EstatisticaPelnedexDAO(ITransactionDB TransactionDB = null,
               DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Returns one row per user per month, from the first month of 2018 through the current
        /// month. Each row holds activity counts, an ATIVO flag for that month, current vehicle and
        /// partner counts, and profile summaries, ordered by login, year and month. Because USUARIO
        /// is cross joined with every month, a user with no activity still gets a row for each
        /// month. Most counts are null in that case, but QTDE_PED is 0 because it is built from
        /// COALESCE.
        /// </summary>
        public async System.Threading.Tasks.Task<List<EstatisticaPelnedexPorUsuario>> GetEstatisticaPorUsuario()
        {
            // The await inside the using block keeps the query undisposed until OpenAsync has
            // finished. Returning the task without awaiting it would let Dispose run first.
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Used only to parse the fixed start date bound below. That text is in
                // year-month-day form, which DateTime.Parse reads the same way under this culture,
                // so the result is midnight on the first day of the first month.
                var culturePtBR = new System.Globalization.CultureInfo("pt-BR");

                #region SQL

                // Builds the MESES CTE as text: one SELECT per calendar month, joined with UNION
                // ALL. The main query crosses this month grid with every user.
                string MESES = "WITH MESES AS( ";
                // The grid starts in 2018 and ends at the current year read from the local clock
                // at call time, so each new month adds rows without any code change.
                for (int i = 2018; i <= DateTime.Now.Year; i++)
                {
                    // Past years get months 1 to 12, and the current year gets only months up to
                    // the current one. For example, a call in month 3 of the second year after the
                    // start produces 12 + 12 + 3 = 27 SELECTs.
                    for (int x = 1; x <= (i < DateTime.Now.Year ? 12 : DateTime.Now.Month); x++)
                    {
                        // PRIMEIRODIA is built from text that puts the day first, then the
                        // unpadded month, then the year; for month 3 it reads '01/3/' followed by
                        // the year. The ::DATE cast relies on the server reading that text
                        // day-first, so each row carries the first day of its month. USUATIVO
                        // compares that day against registration and status history dates.
                        MESES += string.Format(" SELECT {0} AS MES, {1} AS ANO, '01/{2}/{3}' ::DATE AS PRIMEIRODIA ", x, i, x, i);
                        // This test holds on every pass of the loop, because x never exceeds the
                        // current month in the current year. A separator therefore follows every
                        // SELECT, including the last one, and the trim below removes that extra
                        // one.
                        if (i < DateTime.Now.Year || x <= DateTime.Now.Month)
                            MESES += " UNION ALL ";
                    }
                }
                // " UNION ALL " has 11 characters. Cutting 10 removes the trailing separator but
                // keeps its leading space, so the text ends with the last SELECT followed by one
                // space.
                MESES = MESES.Substring(0, MESES.Length - 10);
                // Closes the MESES CTE with a comma, because the SQL below continues the same WITH
                // list starting with EMPRESA.
                MESES += "),";

                // EMPRESA takes one company group description. PERFIL_WEB and PERFIL_MOVEL merge
                // each user's profile rows for environment 'W' or 'M' into one list of
                // 'location|profile|ATIVO or INATIVO' entries, where a null validity date counts
                // as an open end. The _ATUAL variants list only profile names whose validity
                // period covers today. VEI counts current vehicles, and CARTEIRA counts distinct
                // partners merged from four assignment paths through UNION ALL. ATEND, PED,
                // PED_NOVO, SINC and ACESSO count per user, month and year. The final SELECT
                // crosses USUARIO with MESES and EMPRESA and left joins all the rest.
                sql.SQL = @" " + MESES + @" EMPRESA AS
                        (
                         SELECT DESCRICAO 
                           FROM GRUPOEMPRESARIAL 
                          LIMIT 1
                        ), 

                        PERFIL_WEB AS 
                        (
                            SELECT PUF.IDUSUARIO, 
                                   ARRAY_TO_STRING(
                                        ARRAY_AGG(DISTINCT(
                                               LF.DESCRICAO  || '|' || 
                                               PAW.DESCRICAO || '|' ||
                                               CASE WHEN (CURRENT_DATE BETWEEN COALESCE(PUF.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PUF.DATAFIMVIGENCIA, CURRENT_DATE)) THEN 'ATIVO' ELSE 'INATIVO' END 
                                        )
                                     ), ', ' ) AS WEB
                              FROM PERFILUSUARIOFILIALWEB PUF 
                        INNER JOIN PERFILACESSOWEB PAW ON PUF.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB 
                        INNER JOIN FILIAL F ON F.IDFILIAL = PUF.IDFILIAL 
                        INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL 
                             WHERE PAW.AMBIENTE = 'W' 
                             GROUP BY 1
                        ),

                        PERFIL_MOVEL AS 
                        (
                            SELECT PUF.IDUSUARIO, 
                                   ARRAY_TO_STRING(
                                        ARRAY_AGG(DISTINCT(
                                               LF.DESCRICAO  || '|' || 
                                               PAW.DESCRICAO || '|' ||
                                               CASE WHEN (CURRENT_DATE BETWEEN COALESCE(PUF.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PUF.DATAFIMVIGENCIA, CURRENT_DATE)) THEN 'ATIVO' ELSE 'INATIVO' END 
                                        )
                                     ), ', ' ) AS MOVEL
                              FROM PERFILUSUARIOFILIALWEB PUF 
                        INNER JOIN PERFILACESSOWEB PAW ON PUF.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB 
                        INNER JOIN FILIAL F ON F.IDFILIAL = PUF.IDFILIAL 
                        INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL 
                             WHERE PAW.AMBIENTE = 'M' 
                             GROUP BY 1
                        ), 

                        PERFIL_WEB_ATUAL AS 
                        (
                            SELECT PUF.IDUSUARIO, 
                                   ARRAY_TO_STRING(ARRAY_AGG(DISTINCT(PAW.DESCRICAO)), ', ' ) AS WEB
                              FROM PERFILUSUARIOFILIALWEB PUF 
                        INNER JOIN PERFILACESSOWEB PAW ON PUF.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB 
                        INNER JOIN FILIAL F ON F.IDFILIAL = PUF.IDFILIAL 
                        INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL 
                             WHERE PAW.AMBIENTE = 'W' 
                               AND CURRENT_DATE BETWEEN COALESCE(PUF.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PUF.DATAFIMVIGENCIA, CURRENT_DATE)
                             GROUP BY 1
                        ),

                        PERFIL_MOVEL_ATUAL AS 
                        (
                            SELECT PUF.IDUSUARIO, 
                                   ARRAY_TO_STRING(ARRAY_AGG(DISTINCT(PAW.DESCRICAO)), ', ' ) AS MOVEL
                              FROM PERFILUSUARIOFILIALWEB PUF 
                        INNER JOIN PERFILACESSOWEB PAW ON PUF.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB 
                        INNER JOIN FILIAL F ON F.IDFILIAL = PUF.IDFILIAL 
                        INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL 
                             WHERE PAW.AMBIENTE = 'M' 
                               AND CURRENT_DATE BETWEEN COALESCE(PUF.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PUF.DATAFIMVIGENCIA, CURRENT_DATE)  
                             GROUP BY 1
                        ),

                        VEI AS
                        (
                           SELECT IDUSUARIO, 
                                  COUNT(*) AS QTDE_VEICULO 
                             FROM USUARIOVEICULO  
                            GROUP BY IDUSUARIO
                        ),

                        CARTEIRA AS 
                        (
                            SELECT IDUSUARIO, 
                                   COUNT(DISTINCT IDPARCEIRO) QTDE_PARCEIRO 
                              FROM 
                              (
                                SELECT UL.IDUSUARIO,  
                                       L.IDPARCEIRO 
                                  FROM USUARIOLOCAL UL 
                            INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL 
                            INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO 
                                 WHERE NOW() BETWEEN COALESCE(UL.DATAINICIOVIGENCIA, NOW()) 
                                   AND COALESCE(UL.DATAFIMVIGENCIA, NOW()) 

                                UNION ALL

                                SELECT UR.IDUSUARIO, 
                                       L.IDPARCEIRO 
                                  FROM CIDADEREGIAO CR 
                            INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE 
                            INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO 
                            INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                   AND NOW() BETWEEN UR.DATAINICIOVIGENCIA 
                                   AND COALESCE(UR.DATAFIMVIGENCIA, NOW()) 
                            INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                 WHERE CR.ENVIAPARCEIROS = 1 

                                UNION ALL

                                SELECT U.IDUSUARIO, 
                                       L.IDPARCEIRO 
                                 FROM REGIAOLOCAL RL 
                           INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL 
                           INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO 
                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                  AND NOW() BETWEEN UR.DATAINICIOVIGENCIA 
                                  AND COALESCE(UR.DATAFIMVIGENCIA, NOW()) 
                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                WHERE NOW() BETWEEN RL.DATAINICIOVIGENCIA 
                                  AND COALESCE(RL.DATAFIMVIGENCIA, NOW()) 

                                UNION ALL

                                SELECT U.IDUSUARIO, 
                                       L.IDPARCEIRO 
                                  FROM USUARIOFILIAL UF 
                            INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL 
                            INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO 
                                 WHERE UF.ENVIAUSUARIOS = 1 
                                   AND NOW() BETWEEN UF.DATAINICIOVIGENCIA 
                                   AND COALESCE(UF.DATAFIMVIGENCIA, NOW())
                              ) X 
                            GROUP BY 
                              1
                        ),

                        ATEND AS
                        (
                          SELECT IDUSUARIO, 
                                 EXTRACT(MONTH FROM DATAINICIO) AS MES, 
                                 EXTRACT(YEAR FROM DATAINICIO) AS ANO, 
                                 COUNT(*) AS QTDE_ATENDIMENTOS 
                            FROM ATENDIMENTO 
                           WHERE DATAINICIO >= COALESCE(@DATAINICIO, CURRENT_DATE) 
                           GROUP BY 1, 2, 3     
                        ),

                        PED AS
                        (
                             SELECT IDUSUARIO, 
                                    EXTRACT(MONTH FROM DATAINICIO) AS MES, 
                                    EXTRACT(YEAR FROM DATAINICIO) AS ANO, 
                                    COUNT(*) AS QTDE_PED 
                               FROM ATENDIMENTO 
                         INNER JOIN PEDIDO ON PEDIDO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO 
                              WHERE DATAINICIO >= COALESCE(@DATAINICIO, CURRENT_DATE) 
                             GROUP BY 1, 2, 3
                        ),

                        PED_NOVO AS
                        (
                            SELECT IDUSUARIO, 
                                   EXTRACT(MONTH FROM DATAINICIO) AS MES, 
                                   EXTRACT(YEAR FROM DATAINICIO) AS ANO, 
                                   COUNT(*) AS QTDE_PED_NOVO 
                              FROM ATENDIMENTO 
                        INNER JOIN PEDIDOVENDA ON PEDIDOVENDA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO 
                             WHERE DATAINICIO >= COALESCE(@DATAINICIO, CURRENT_DATE) 
                             GROUP BY 1, 2, 3
                        ),

                        SINC AS 
                        (
                             SELECT COUNT(*) AS CONTA, 
                                    EXTRACT(MONTH FROM DATAHORAINICIO) AS MES, 
                                    EXTRACT(YEAR FROM DATAHORAINICIO) AS ANO, 
                                    DCDBID.IDUSUARIO 
                               FROM DCDBID 
                         INNER JOIN DCLOGSTATE ON DCLOGSTATE.DBID = DCDBID.DBID 
                              WHERE DATAHORAINICIO >= COALESCE(@DATAINICIO, CURRENT_DATE) 
                             GROUP BY 2, 3, 4
                        ),

                        ACESSO AS 
                        (
                           SELECT DCACESSOLOG.IDUSUARIO, 
                                  EXTRACT(MONTH FROM DATAHORA) AS MES, 
                                  EXTRACT(YEAR FROM DATAHORA) AS ANO, 
                                  COUNT(*) AS CONTA 
                             FROM DCACESSOLOG 
                            WHERE DATAHORA >= COALESCE(@DATAINICIO, CURRENT_DATE) 
                            GROUP BY 1, 2, 3
                          ),
 
                        USUATIVO AS
                        (

                           SELECT USUARIO.IDUSUARIO,
                                  MESES.ANO, 
                                  MESES.MES,         
                                  COALESCE((CASE WHEN USUHATIVO.ATIVO = TRUE  THEN 1::INTEGER 
                                                 WHEN USUHATIVO.ATIVO = FALSE THEN 0::INTEGER 
                                                 ELSE NULL END
                                          ), (CASE WHEN USUARIO.DATACADASTRO >= MESES.PRIMEIRODIA THEN 0::INTEGER ELSE 1::INTEGER END)) AS ATIVO
                             FROM MESES          
                            CROSS JOIN USUARIO
                             LEFT JOIN ( SELECT MAX(USUH.IDUSUARIOATIVOHISTORICO) AS IDHIST,
                                               USUH.IDUSUARIO,
                                               MESES.MES,
                                               MESES.ANO                       
                                          FROM USUARIOATIVOHISTORICO USUH
                                         CROSS JOIN MESES
                                         WHERE USUH.DATAHORA <= MESES.PRIMEIRODIA 
                                   GROUP BY 2,3,4
                                       ) USUH ON USUARIO.IDUSUARIO = USUH.IDUSUARIO
                                             AND USUH.MES = MESES.MES 
                                             AND USUH.ANO = MESES.ANO 
                             LEFT JOIN USUARIOATIVOHISTORICO USUHATIVO ON USUHATIVO.IDUSUARIOATIVOHISTORICO = USUH.IDHIST
                          )

                         SELECT EMPRESA.DESCRICAO AS EMPRESA, 
	                        U.IDUSUARIO, 
	                        U.LOGIN, 
	                        U.NOME, 
	                        MESES.MES, 
	                        MESES.ANO, 
                                CASE WHEN ( (COALESCE(PED.QTDE_PED,0) 
                                           + COALESCE(PED_NOVO.QTDE_PED_NOVO,0) 
                                           + COALESCE(ATEND.QTDE_ATENDIMENTOS,0) 
                                           + COALESCE(SINC.CONTA,0) 
                                           + COALESCE(ACESSO.CONTA,0) 
                                         ) > 0) 
                                   THEN 1 ELSE USUATIVO.ATIVO END AS ATIVO,
	                        U.ATIVO AS ATIVO_ATUAL, 
	                        U.DATACADASTRO, 
	                        VEI.QTDE_VEICULO AS QTDE_VEICULO_ATUAL, 
	                        U_P.QTDE_PARCEIRO AS QTDE_PARCEIRO_ATUAL, 
	                        ATEND.QTDE_ATENDIMENTOS, 
	                        COALESCE(PED.QTDE_PED,0) + COALESCE(PED_NOVO.QTDE_PED_NOVO,0) AS QTDE_PED, 
	                        SINC.CONTA AS SINCRONIZACOES, 
	                        ACESSO.CONTA AS ACESSOS, 
	                        PERFIL_WEB.WEB AS PERFIL_WEB_HISTORICO, 
	                        PERFIL_MOVEL.MOVEL AS PERFIL_MOVEL_HISTORICO,
	                        PERFIL_WEB_ATUAL.WEB AS PERFIL_WEB_ATUAL, 
	                        PERFIL_MOVEL_ATUAL.MOVEL AS PERFIL_MOVEL_ATUAL	
                           FROM USUARIO U 
                          CROSS JOIN MESES 
                          CROSS JOIN EMPRESA 
                          left JOIN USUATIVO ON USUATIVO.IDUSUARIO = U.IDUSUARIO   
                                 AND USUATIVO.MES = MESES.MES 
                                 AND USUATIVO.ANO = MESES.ANO 
                           LEFT JOIN PERFIL_WEB ON PERFIL_WEB.IDUSUARIO = U.IDUSUARIO 
                           LEFT JOIN PERFIL_MOVEL ON PERFIL_MOVEL.IDUSUARIO = U.IDUSUARIO 
                           LEFT JOIN PERFIL_WEB_ATUAL ON PERFIL_WEB_ATUAL.IDUSUARIO = U.IDUSUARIO 
                           LEFT JOIN PERFIL_MOVEL_ATUAL ON PERFIL_MOVEL_ATUAL.IDUSUARIO = U.IDUSUARIO 
                           LEFT JOIN VEI ON VEI.IDUSUARIO = U.IDUSUARIO 
                           LEFT JOIN CARTEIRA U_P ON U_P.IDUSUARIO = U.IDUSUARIO 
                           LEFT JOIN ATEND ON ATEND.IDUSUARIO = U.IDUSUARIO 
                                 AND ATEND.MES = MESES.MES 
                                 AND ATEND.ANO = MESES.ANO 
                           LEFT JOIN PED ON PED.IDUSUARIO = U.IDUSUARIO 
                                 AND PED.MES = MESES.MES 
                                 AND PED.ANO = MESES.ANO 
                           LEFT JOIN PED_NOVO ON PED_NOVO.IDUSUARIO = U.IDUSUARIO 
                                 AND PED_NOVO.MES = MESES.MES 
                                 AND PED_NOVO.ANO = MESES.ANO 
                           LEFT JOIN SINC ON SINC.IDUSUARIO = U.IDUSUARIO 
                                 AND SINC.MES = MESES.MES 
                                 AND SINC.ANO = MESES.ANO 
                           LEFT JOIN ACESSO ON ACESSO.IDUSUARIO = U.IDUSUARIO 
                                 AND ACESSO.MES = MESES.MES 
                                 AND ACESSO.ANO = MESES.ANO
                        ORDER BY U.LOGIN,
                                 MESES.ANO,
                                 MESES.MES ";
                #endregion

                // Sets the start date for ATEND, PED, PED_NOVO, SINC and ACESSO, which keep only
                // rows on or after it. Their COALESCE(@DATAINICIO, CURRENT_DATE) would fall back
                // to today only for a null value, and this line never supplies one. Because the
                // start matches the first month in MESES, no counted row falls before the grid.
                sql.ParamByName["DATAINICIO"] = DateTime.Parse("2018-01-01", culturePtBR);

                // ATIVO is 1 when the user has any access, sync, service record or order in that
                // month. Otherwise it takes the status of the user's history record with the
                // highest id that is dated on or before the month's first day. With no such
                // record, it is 0 if the user registered on or after that day and 1 if before. For
                // example, a user registered on day 10 of month 5, with no history and no
                // activity, gets 0 for months up to 5 and 1 from month 6 on.
                return await sql.OpenAsync<EstatisticaPelnedexPorUsuario>();
            }
        }

        /// <summary>
        /// Counts menu log entries per year, month, page and user from 2018 onward, with each
        /// user's web and mobile profile summaries.
        /// </summary>
        public async System.Threading.Tasks.Task<List<EstatisticaPelnedexaDeUsoPorUsuario>> GetEstatisticaDeUsoPorUsuario()
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // Each profile CTE groups by IDUSUARIO, so it yields at most one row per user. The
                // left joins therefore neither drop users without profiles nor multiply the
                // counts, and such users get null profile text. The inner join to usuario leaves
                // out log entries whose user id has no USUARIO row. In ORDER BY 1,2,5 desc, desc
                // applies only to column 5, the user name, so year and month stay ascending.
                sql.SQL = @"
                    with PERFIL_WEB AS
                    (
                    SELECT PUF.IDUSUARIO,
                    ARRAY_TO_STRING(
                    ARRAY_AGG(DISTINCT(
                    LF.DESCRICAO || '|' ||
                    PAW.DESCRICAO || '|' ||
                    CASE WHEN(CURRENT_DATE BETWEEN COALESCE(PUF.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PUF.DATAFIMVIGENCIA, CURRENT_DATE)) THEN 'ATIVO' ELSE 'INATIVO' END
                    )
                    ), ', ') AS WEB
                    FROM PERFILUSUARIOFILIALWEB PUF
                    INNER JOIN PERFILACESSOWEB PAW ON PUF.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB
                    INNER JOIN FILIAL F ON F.IDFILIAL = PUF.IDFILIAL
                    INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                    WHERE PAW.AMBIENTE = 'W'
                    GROUP BY 1
                    ),

                    PERFIL_MOVEL AS
                    (
                    SELECT PUF.IDUSUARIO,
                    ARRAY_TO_STRING(
                    ARRAY_AGG(DISTINCT(
                    LF.DESCRICAO || '|' ||
                    PAW.DESCRICAO || '|' ||
                    CASE WHEN(CURRENT_DATE BETWEEN COALESCE(PUF.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PUF.DATAFIMVIGENCIA, CURRENT_DATE)) THEN 'ATIVO' ELSE 'INATIVO' END
                    )
                    ), ', ' ) AS MOVEL
                    FROM PERFILUSUARIOFILIALWEB PUF
                    INNER JOIN PERFILACESSOWEB PAW ON PUF.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB
                    INNER JOIN FILIAL F ON F.IDFILIAL = PUF.IDFILIAL
                    INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                    WHERE PAW.AMBIENTE = 'M'
                    GROUP BY 1
                    )

                    select extract(year from dcmenulog.datahora) as ano, 
                    extract(month from dcmenulog.datahora) as mes, 
                    page, 
                    usuario.login, 
                    usuario.nome, 
                    pw.web as perfil_web,
                    pm.movel as perfil_movel,
                    count(*) as acessos
                    from dcmenulog
                    inner join usuario on usuario.idusuario = dcmenulog.idusuario
                    left
                    join perfil_web pw on pw.idusuario = usuario.idusuario
                    left
                    join perfil_movel pm on pm.idusuario = usuario.idusuario
                    where extract(year from dcmenulog.datahora) >= @ANO
                    group by 1,2,3,4,5,6,7
                    order by 1,2,5 desc ";

                #endregion

                // Compared with extract(year ...) of each log entry, so the filter works on whole
                // years: every entry from 2018 on is counted, whatever its month.
                sql.ParamByName["ANO"] = 2018;

                return await sql.OpenAsync<EstatisticaPelnedexaDeUsoPorUsuario>();
            }
        }

        /// <summary>
        /// Builds a row for every user and every month of the current year up to now. Each row
        /// holds registration data, current vehicle and partner counts, that month's service,
        /// order, new-order, sync and access counts, and one web, one mobile and one WP profile.
        /// Unlike GetEstatisticaPorUsuario, no parameter is bound, and the PEDIDO and PEDIDOVENDA
        /// counts stay in separate columns instead of being summed.
        /// </summary>
        public async System.Threading.Tasks.Task<List<EstatisticaPelnedexaLicencasUso>> GetEstatisticaLicencasUso()
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {

                #region SQL

                // Builds a derived table MESES as text, one SELECT per month of the current year.
                // The CROSS JOIN with it gives each user one row per month.
                string MESES = "CROSS JOIN( ";
                // Covers months 1 through the current month of the current year only, so in month
                // 1 the table holds a single row.
                for (int i = 1; i <= DateTime.Now.Month; i++)
                {
                    // Every row carries the current year, so earlier years never appear in this
                    // report.
                    MESES += string.Format(" SELECT {0} AS MES, {1} AS ANO ", i, DateTime.Now.Year);
                    // Always true inside the loop, so " UNION " follows every SELECT, including
                    // the last one, and the trim below removes it.
                    if (i <= DateTime.Now.Month)
                    {
                        MESES += " UNION ";
                    }
                }
                // " UNION " is exactly 7 characters, so this cuts the whole trailing separator. In
                // month 3, for example, the text becomes three SELECTs for months 1, 2 and 3
                // joined by two UNIONs.
                MESES = MESES.Substring(0, MESES.Length - 7);
                // Names the derived table MESES, the alias that the select list and the ATEND,
                // PED, PED_NOVO, SINC and ACESSO join conditions refer to.
                MESES += ") AS MESES";

                // Each profile subquery groups by user, profile text and active flag and gathers
                // location names into FILIAL, so it can return several rows per user. The three
                // left joins multiply these rows: two web rows, two mobile rows and one WP row
                // give 2 × 2 × 1 = 4 rows per user and month, each repeating the same counts. The
                // WP subquery reads PERFILUSUARIOFILIALPOCKET with no environment filter. VEI
                // counts vehicles dated up to now or undated. U_P counts distinct partners from
                // four paths, only for users inside a current technician or seller period.
                sql.SQL = @"SELECT(select descricao from grupoempresarial limit 1) as EMPRESA,

                U.IDUSUARIO

                ,U.LOGIN

                ,U.NOME

                ,U.ATIVO

                ,U.DATACADASTRO

                ,VEI.QTDE_VEICULO

                ,U_P.QTDE_PARCEIRO

                ,ATEND.QTDE_ATENDIMENTOS

                ,PED.QTDE_PED AS QTDE_PED
 
                ,PED_NOVO.QTDE_PED_NOVO AS QTDE_PED_NOVO

                ,SINC.CONTA AS SINCRONIZACOES

                ,ACESSO.CONTA AS ACESSOS

                ,PERFIL_WEB.WEB AS PERFIL_WEB

                ,PERFIL_WEB.FILIAL AS FILIAL_WEB

                ,PERFIL_WEB.ATIVO AS ATIVO_WEB

                ,PERFIL_MOVEL.MOVEL AS PERFIL_MOVEL

                ,PERFIL_MOVEL.FILIAL AS FILIAL_MOVEL

                ,PERFIL_MOVEL.ATIVO AS ATIVO_MOVEL

                ,PERFIL_WP.WP AS PERFIL_WP

                ,PERFIL_WP.FILIAL AS FILIAL_WP

                ,PERFIL_WP.ATIVO AS ATIVO_WP

                ,MESES.MES

                ,meses.ano

                FROM USUARIO U

                " + MESES + @"

                LEFT JOIN(

                SELECT PUF.IDUSUARIO

                , ARRAY_TO_STRING(ARRAY_AGG(LF.DESCRICAO), ',') AS FILIAL

                 ,'WEB: ' || PAW.DESCRICAO AS WEB

                 ,case when(current_date between coalesce(PUF.datainiciovigencia, current_date) AND coalesce(PUF.datafimvigencia, current_date)) then 1 else 0 end as ativo

                FROM PERFILUSUARIOFILIALWEB PUF

                INNER JOIN PERFILACESSOWEB PAW ON PUF.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB

                INNER JOIN FILIAL F ON F.IDFILIAL = PUF.IDFILIAL

                INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL

                WHERE PAW.AMBIENTE = 'W'

                GROUP BY 1,3,4

                --PERFILWEB

                ) PERFIL_WEB ON PERFIL_WEB.IDUSUARIO = U.IDUSUARIO

                LEFT JOIN(

                SELECT PUF.IDUSUARIO

                , ARRAY_TO_STRING(ARRAY_AGG(LF.DESCRICAO), ',') AS FILIAL

                 ,'SMART : - ' || PAW.DESCRICAO AS MOVEL

                 ,case when(current_date between coalesce(PUF.datainiciovigencia, current_date) AND coalesce(PUF.datafimvigencia, current_date)) then 1 else 0 end as ativo

                FROM PERFILUSUARIOFILIALWEB PUF

                INNER JOIN PERFILACESSOWEB PAW ON PUF.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB

                INNER JOIN FILIAL F ON F.IDFILIAL = PUF.IDFILIAL

                INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL

                WHERE PAW.AMBIENTE = 'M'

                GROUP BY 1,3,4

                --PERFILMOVEL(ANDROID, IOS)

                ) PERFIL_MOVEL ON PERFIL_MOVEL.IDUSUARIO = U.IDUSUARIO

                LEFT JOIN(

                SELECT PUFP.IDUSUARIO

                , ARRAY_TO_STRING(ARRAY_AGG(LF.DESCRICAO), ',') AS FILIAL

                 ,'WP: - ' || PAP.DESCRICAO AS WP

                 ,case when(current_date between coalesce(PUFP.datainiciovigencia, current_date) AND coalesce(PUFP.datafimvigencia, current_date)) then 1 else 0 end as ativo

                FROM PERFILUSUARIOFILIALPOCKET PUFP

                INNER JOIN PERFILACESSOPOCKET PAP ON PUFP.IDPERFILACESSOPOCKET = PAP.IDPERFILACESSOPOCKET

                INNER JOIN FILIAL F ON F.IDFILIAL = PUFP.IDFILIAL

                INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL

                GROUP BY 1,3,4

                --PERFILMODEL(WP)

                ) PERFIL_WP ON PERFIL_WP.IDUSUARIO = U.IDUSUARIO

                LEFT JOIN(

                SELECT IDUSUARIO

                , COUNT(*) AS QTDE_VEICULO

                FROM USUARIOVEICULO

                WHERE DATA <= NOW()

                OR DATA IS NULL

                GROUP BY IDUSUARIO

                ) VEI ON VEI.IDUSUARIO = U.IDUSUARIO

                LEFT JOIN(

                SELECT IDUSUARIO

                , COUNT(DISTINCT IDPARCEIRO) QTDE_PARCEIRO

                FROM (

                SELECT DISTINCT UL.IDUSUARIO

                , L.IDLOCAL

                , L.IDPARCEIRO

                FROM USUARIOLOCAL UL

                INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL

                INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO

                AND (

                (

                U.DATAINICIOVIGENCIATECNICO IS NOT NULL

                AND NOW() BETWEEN U.DATAINICIOVIGENCIATECNICO

                AND COALESCE(U.DATAFIMVIGENCIATECNICO, NOW())

                )

                OR(

                U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL

                AND NOW() BETWEEN U.DATAINICIOVIGENCIAVENDEDOR

                AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, NOW())

                )

                )

                WHERE NOW() BETWEEN COALESCE(UL.DATAINICIOVIGENCIA, NOW())

                AND COALESCE(UL.DATAFIMVIGENCIA, NOW())

                UNION

                SELECT DISTINCT UR.IDUSUARIO

                ,L.IDLOCAL

                ,L.IDPARCEIRO

                FROM CIDADEREGIAO CR

                INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE

                INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO

                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO

                AND NOW() BETWEEN UR.DATAINICIOVIGENCIA

                AND COALESCE(UR.DATAFIMVIGENCIA, NOW())

                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO

                AND(

                (

                U.DATAINICIOVIGENCIATECNICO IS NOT NULL

                AND NOW() BETWEEN U.DATAINICIOVIGENCIATECNICO

                AND COALESCE(U.DATAFIMVIGENCIATECNICO, NOW())

                )

                OR(

                U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL

                AND NOW() BETWEEN U.DATAINICIOVIGENCIAVENDEDOR

                AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, NOW())

                )

                )

                WHERE CR.ENVIAPARCEIROS = 1

                UNION

                SELECT DISTINCT U.IDUSUARIO

                ,L.IDLOCAL

                ,L.IDPARCEIRO

                FROM REGIAOLOCAL RL

                INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL

                INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO

                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO

                AND NOW() BETWEEN UR.DATAINICIOVIGENCIA

                AND COALESCE(UR.DATAFIMVIGENCIA, NOW())

                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO

                AND(

                (

                U.DATAINICIOVIGENCIATECNICO IS NOT NULL

                AND NOW() BETWEEN U.DATAINICIOVIGENCIATECNICO

                AND COALESCE(U.DATAFIMVIGENCIATECNICO, NOW())

                )

                OR(

                U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL

                AND NOW() BETWEEN U.DATAINICIOVIGENCIAVENDEDOR

                AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, NOW())

                )

                )

                WHERE NOW() BETWEEN RL.DATAINICIOVIGENCIA

                AND COALESCE(RL.DATAFIMVIGENCIA, NOW())

                UNION

                SELECT DISTINCT U.IDUSUARIO

                ,L.IDLOCAL

                ,L.IDPARCEIRO

                FROM USUARIOFILIAL UF

                INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL

                INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO

                AND(

                (

                U.DATAINICIOVIGENCIATECNICO IS NOT NULL

                AND NOW() BETWEEN U.DATAINICIOVIGENCIATECNICO

                AND COALESCE(U.DATAFIMVIGENCIATECNICO, NOW())

                )

                OR(

                U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL

                AND NOW() BETWEEN U.DATAINICIOVIGENCIAVENDEDOR

                AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, NOW())

                )

                )

                WHERE UF.ENVIAUSUARIOS = 1

                AND NOW() BETWEEN UF.DATAINICIOVIGENCIA

                AND COALESCE(UF.DATAFIMVIGENCIA, NOW())

                ) X

                GROUP BY 1

                ) U_P ON U_P.IDUSUARIO = U.IDUSUARIO

                LEFT JOIN(

                SELECT IDUSUARIO, mes, ano

                , SUM(QTDE) AS QTDE_ATENDIMENTOS

                FROM (

                SELECT IDUSUARIO, EXTRACT(MONTH FROM DATAINICIO) as mes, EXTRACT(year FROM DATAINICIO) as ano

                ,COUNT(*) AS QTDE

                FROM ATENDIMENTO

                GROUP BY 1,2,3

                ) X

                GROUP BY 1,2,3

                ) ATEND ON ATEND.IDUSUARIO = U.IDUSUARIO and atend.mes = meses.mes and atend.ano = meses.ano




                LEFT JOIN(

                SELECT IDUSUARIO, mes, ano

                , SUM(QTDE) AS QTDE_PED

                FROM (

                SELECT IDUSUARIO, EXTRACT(MONTH FROM DATAINICIO) as mes, EXTRACT(year FROM DATAINICIO) as ano

                ,COUNT(*) AS QTDE

                FROM ATENDIMENTO

                INNER JOIN PEDIDO ON PEDIDO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO

                GROUP BY 1,2,3

                ) X

                GROUP BY 1,2,3

                ) PED ON PED.IDUSUARIO = U.IDUSUARIO and PED.mes = meses.mes and PED.ano = meses.ano


                LEFT JOIN(

                SELECT IDUSUARIO, mes, ano

                , SUM(QTDE) AS QTDE_PED_NOVO

                FROM (

                SELECT IDUSUARIO, EXTRACT(MONTH FROM DATAINICIO) as mes, EXTRACT(year FROM DATAINICIO) as ano

                ,COUNT(*) AS QTDE

                FROM ATENDIMENTO

                INNER JOIN PEDIDOVENDA ON PEDIDOVENDA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO

                GROUP BY 1,2,3

                ) X

                GROUP BY 1,2,3

                ) PED_NOVO ON PED_NOVO.IDUSUARIO = U.IDUSUARIO and PED_NOVO.mes = meses.mes and PED_NOVO.ano = meses.ano




                LEFT JOIN(

                SELECT COUNT(*) AS CONTA, EXTRACT(MONTH FROM DATAHORAINICIO) as mes, EXTRACT(year FROM DATAHORAINICIO) as ano

                ,DCDBID.IDUSUARIO

                FROM DCDBID

                INNER JOIN DCLOGSTATE ON DCLOGSTATE.DBID = DCDBID.DBID

                GROUP BY 2,3,4

                ) SINC ON SINC.IDUSUARIO = U.IDUSUARIO and SINC.mes = meses.mes and sinc.ano = meses.ano

                LEFT JOIN(

                SELECT DCACESSOLOG.IDUSUARIO, EXTRACT(MONTH FROM DATAHORA) as mes,EXTRACT(year FROM DATAHORA) as ano

                ,COUNT(*) AS CONTA

                FROM DCACESSOLOG

                GROUP BY 1,2,3

                ) ACESSO ON ACESSO.IDUSUARIO = U.IDUSUARIO and ACESSO.mes = meses.mes and acesso.ano = meses.ano ";

                #endregion

                // The activity subqueries read all dates with no start filter. Only the join on
                // mes and ano with MESES limits what appears to the current year's months. ATEND,
                // PED and PED_NOVO count in an inner query and SUM in an outer query grouped by
                // the same keys, so each SUM equals the inner count. A month with no activity
                // still yields a row, with null counts.
                return await sql.OpenAsync<EstatisticaPelnedexaLicencasUso>();
            }
        }

        /// <summary>
        /// Returns the id, login, name, status and registration date of the users in USUARIO.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Usuario>> GetUsuario(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // The query has no WHERE, so every user is returned. DISTINCT drops only rows that
                // are identical in all five columns.
                sql.SQL = @"SELECT DISTINCT
                               U.IDUSUARIO,
                               U.LOGIN,
                               U.NOME,
                               U.ATIVO,
                               U.DATACADASTRO
                          FROM USUARIO U ";

                #endregion

                return await sql.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Lists branches, taking the description of their LOCAL row as NOME, together with their
        /// company group reached through PARCEIRO and EMPRESA. The inner joins leave out a branch
        /// whose partner has no EMPRESA row, or whose EMPRESA has no group.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Filial>> GetFilial()
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // GROUP BY over all five columns acts as DISTINCT. If a partner has several
                // EMPRESA rows in the same group, the branch appears once; if they are in
                // different groups, it appears once per group.
                sql.SQL = @"SELECT 
                               F.IDFILIAL    AS IDFILIAL,
                               LF.DESCRICAO  AS NOME,
                               LF.IDLOCAL    AS IDLOCAL,
                               GE.IDGRUPOEMPRESARIAL,
                               GE.DESCRICAO AS DESCRICAOGRUPOEMPRESARIAL
                          FROM FILIAL F 
                               INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                               INNER JOIN PARCEIRO P ON P.IDPARCEIRO = F.IDPARCEIRO 
                               INNER JOIN EMPRESA  E ON E.IDPARCEIRO = P.IDPARCEIRO 
                               INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = E.IDGRUPOEMPRESARIAL 
                         GROUP BY 1,2,3,4,5 ";

                #endregion

                return await sql.OpenAsync<Filial>();
            }
        }

        /// <summary>
        /// Returns raw access log rows from the given day on, renaming IDFILIAL and
        /// IDPERFILACESSOWEB to ID_FILIAL and ID_PERFIL.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Historico_Acesso_Log>> GetHistorico_Acesso_Log(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // The cast drops the time of each log entry, so only its calendar day is compared.
                // With a start at midnight, every entry from that day on is kept, whatever its
                // time.
                sql.SQL = @"SELECT 
                               IDUSUARIO,
                               DATAHORA,
                               NAVEGADOR,
                               VERSAO,
                               DISPOSITIVO,
                               SESSIONID,
                               IDFILIAL AS ID_FILIAL,
                               AMBIENTE,
                               IDPERFILACESSOWEB AS ID_PERFIL
                          FROM DCACESSOLOG 
                          WHERE CAST(DATAHORA AS DATE) >= @DATAHORA";
                #endregion
                // The caller's value is bound as given, so any time part it carries takes part in
                // the comparison against each entry's day.
                sql.ParamByName["DATAHORA"] = datahorainicio;
                return await sql.OpenAsync<Historico_Acesso_Log>();
            }
        }

        /// <summary>
        /// Counts access log entries per user, branch, profile and exact timestamp from the given
        /// start, and adds the user's login and name.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Historico_Acessos>> GetHistorico_Acessos(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // ACESSO groups by the full DATAHORA timestamp, so QTDE_ACESSOS counts entries
                // that share the same instant, not the same day. The WHERE on ACESSO.DATA drops
                // users without matching entries, so the left join acts as an inner join and
                // QTDE_ACESSOS is at least 1. DATAHORA is compared here with its time, so entries
                // earlier on the start day than the start's time are left out.
                sql.SQL = @"WITH ACESSO AS(
                                SELECT DCACESSOLOG.IDUSUARIO, 
                                       DCACESSOLOG.IDFILIAL, 
                                       DCACESSOLOG.IDPERFILACESSOWEB,
                                       DATAHORA AS DATA, 
                                       COUNT(*) AS CONTA 
                                  FROM DCACESSOLOG 
                                       WHERE DATAHORA >= @DATAHORA
                                 GROUP BY 1, 2, 3, 4)

                                SELECT DISTINCT
                                       U.IDUSUARIO, 
                                       ACESSO.IDFILIAL,
                                       ACESSO.IDPERFILACESSOWEB,
                                       U.LOGIN, 
                                       U.NOME, 
                                       ACESSO.DATA              AS DATA_ACESSOS,
                                       COALESCE(ACESSO.CONTA,0) AS QTDE_ACESSOS
                                  FROM USUARIO U  
                                       LEFT JOIN ACESSO ON ACESSO.IDUSUARIO = U.IDUSUARIO 
                                  WHERE ACESSO.DATA IS NOT NULL
                                ORDER BY U.LOGIN";

                #endregion
                sql.ParamByName["DATAHORA"] = datahorainicio;
                return await sql.OpenAsync<Historico_Acessos>();
            }
        }

        /// <summary>
        /// Counts ATENDIMENTO rows per user and exact DATAINICIO from the start day on, adding
        /// login and name.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Historico_Atendimentos>> GetHistorico_Atendimentos(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // CAST(@DATAHORA AS DATE) drops the start's time, so a start at 14:30 still
                // includes every record from 00:00 that day. As in the access history, the WHERE
                // on ATEND.DATA keeps only users who have records.
                sql.SQL = @"WITH ATEND AS(
                                SELECT ATENDIMENTO.IDUSUARIO, 
                                       ATENDIMENTO.DATAINICIO AS DATA, 
                                       COUNT(*)   AS QTDE_ATENDIMENTOS 
                                  FROM ATENDIMENTO 
                                       WHERE ATENDIMENTO.DATAINICIO >= CAST(@DATAHORA AS DATE)
                                 GROUP BY 1, 2   
                                )

                                SELECT DISTINCT
                                       U.IDUSUARIO, 
                                       U.LOGIN, 
                                       U.NOME, 
                                       ATEND.DATA                          AS DATA_ATENDIMENTOS,
                                       COALESCE(ATEND.QTDE_ATENDIMENTOS,0) AS QTDE_ATENDIMENTOS
                                  FROM USUARIO U 
                                       LEFT JOIN ATEND ON ATEND.IDUSUARIO = U.IDUSUARIO 
                                 WHERE ATEND.DATA IS NOT NULL
                                 ORDER BY U.LOGIN";

                #endregion
                sql.ParamByName["DATAHORA"] = datahorainicio;
                return await sql.OpenAsync<Historico_Atendimentos>();
            }
        }

        /// <summary>
        /// Returns raw menu log rows, with the page and menu reached, from the given day on,
        /// renaming the branch and profile ids to ID_FILIAL and ID_PERFIL.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Historico_Menu_Log>> GetHistorico_Menu_Log(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // As in the access log query, DATAHORA is cast to a date, so entries are filtered
                // by day and keep their full timestamp in the output.
                sql.SQL = @"SELECT 
                               IDUSUARIO,
                               DATAHORA,
                               PAGE,
                               MENU,
                               SESSIONID,
                               IDFILIAL AS ID_FILIAL,
                               AMBIENTE,
                               IDPERFILACESSOWEB AS ID_PERFIL
                        FROM DCMENULOG 
                        WHERE CAST(DATAHORA AS DATE) >= @DATAHORA";

                #endregion
                sql.ParamByName["DATAHORA"] = datahorainicio;
                return await sql.OpenAsync<Historico_Menu_Log>();
            }
        }

        /// <summary>
        /// Counts PEDIDO rows per user and per exact DATAINICIO of their ATENDIMENTO row, tagging
        /// them MODELO_PEDIDO 0.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Historico_Pedidos>> GetHistorico_Pedidos(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // The inner join counts one per PEDIDO row, so a service record with two orders
                // adds 2 to QTDE_PEDIDOS at its timestamp. Service records without orders are left
                // out. The start's time takes part in the comparison.
                sql.SQL = @"
                                WITH PED AS(
                                SELECT ATENDIMENTO.IDUSUARIO, 
                                       ATENDIMENTO.DATAINICIO AS DATA,
                                       COUNT(*)   AS QTDE_PED 
                                  FROM ATENDIMENTO 
                                       INNER JOIN PEDIDO ON PEDIDO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO 
                                       WHERE ATENDIMENTO.DATAINICIO >= @DATAHORA
                                 GROUP BY 1, 2
                                )

                                SELECT DISTINCT
                                       U.IDUSUARIO, 
                                       U.LOGIN, 
                                       U.NOME, 
                                       PED.DATA                 AS DATA_PEDIDOS,
                                       COALESCE(PED.QTDE_PED,0) AS QTDE_PEDIDOS,
                                       0 AS MODELO_PEDIDO
                                  FROM USUARIO U 
                                       LEFT JOIN PED ON PED.IDUSUARIO = U.IDUSUARIO 
                                 WHERE PED.DATA IS NOT NULL
                                 ORDER BY U.LOGIN";

                #endregion
                sql.ParamByName["DATAHORA"] = datahorainicio;
                return await sql.OpenAsync<Historico_Pedidos>();
            }
        }

        /// <summary>
        /// Has the same shape as GetHistorico_Pedidos but counts PVPEDIDO rows and tags them
        /// MODELO_PEDIDO 2.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Historico_Pedidos>> GetHistorico_PedidosNovo(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // The CTE name PED_NOVO here covers PVPEDIDO, while the monthly report's PED_NOVO
                // and GetHistorico_PedidosVenda read PEDIDOVENDA; the table decides which orders
                // are counted.
                sql.SQL = @"WITH PED_NOVO AS(
                                SELECT ATENDIMENTO.IDUSUARIO, 
                                       ATENDIMENTO.DATAINICIO AS DATA,
                                       COUNT(*)   AS QTDE_PED_NOVO 
                                  FROM ATENDIMENTO 
                                       INNER JOIN PVPEDIDO ON PVPEDIDO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO 
                                       WHERE ATENDIMENTO.DATAINICIO >= @DATAHORA
                                 GROUP BY 1, 2
                                )

                                SELECT DISTINCT
                                       U.IDUSUARIO, 
                                       U.LOGIN, 
                                       U.NOME, 
                                       PED_NOVO.DATA                      AS DATA_PEDIDOS,
                                       COALESCE(PED_NOVO.QTDE_PED_NOVO,0) AS QTDE_PEDIDOS,
                                       2 AS MODELO_PEDIDO
                                  FROM USUARIO U 
                                       LEFT JOIN PED_NOVO ON PED_NOVO.IDUSUARIO = U.IDUSUARIO 
                                 WHERE PED_NOVO.DATA IS NOT NULL
                                 ORDER BY U.LOGIN";

                #endregion
                sql.ParamByName["DATAHORA"] = datahorainicio;
                return await sql.OpenAsync<Historico_Pedidos>();
            }
        }

        /// <summary>
        /// Counts PEDIDOVENDA rows and tags them MODELO_PEDIDO 1. The three order histories all
        /// return Historico_Pedidos, so their lists can be concatenated and told apart by
        /// MODELO_PEDIDO values 0, 1 and 2.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Historico_Pedidos>> GetHistorico_PedidosVenda(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                sql.SQL = @"WITH PED_NOVO AS(
                                SELECT ATENDIMENTO.IDUSUARIO, 
                                       ATENDIMENTO.DATAINICIO AS DATA,
                                       COUNT(*)   AS QTDE_PED_NOVO 
                                  FROM ATENDIMENTO 
                                       INNER JOIN PEDIDOVENDA ON PEDIDOVENDA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO 
                                       WHERE ATENDIMENTO.DATAINICIO >= @DATAHORA
                                 GROUP BY 1, 2
                                )

                                SELECT DISTINCT
                                       U.IDUSUARIO, 
                                       U.LOGIN, 
                                       U.NOME, 
                                       PED_NOVO.DATA                      AS DATA_PEDIDOS,
                                       COALESCE(PED_NOVO.QTDE_PED_NOVO,0) AS QTDE_PEDIDOS,
                                       1 AS MODELO_PEDIDO
                                  FROM USUARIO U 
                                       LEFT JOIN PED_NOVO ON PED_NOVO.IDUSUARIO = U.IDUSUARIO 
                                 WHERE PED_NOVO.DATA IS NOT NULL
                                 ORDER BY U.LOGIN";

                #endregion
                sql.ParamByName["DATAHORA"] = datahorainicio;
                return await sql.OpenAsync<Historico_Pedidos>();
            }
        }

        /// <summary>
        /// Counts finished synchronizations per user and exact start timestamp from the given
        /// start, adding login and name.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Historico_Sincronizacoes>> GetHistorico_Sincronizacoes(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // DATAHORAFIM IS NOT NULL keeps only syncs that have an end time, unlike the
                // monthly SINC counts, which take every DCLOGSTATE row. DCDBID links each DBID to
                // its user.
                sql.SQL = @"WITH SINC AS(
                                    SELECT COUNT(*)       AS CONTA, 
                                           DATAHORAINICIO AS DATA, 
                                           DCDBID.IDUSUARIO 
                                      FROM DCDBID 
                                           INNER JOIN DCLOGSTATE ON DCLOGSTATE.DBID = DCDBID.DBID 
                                           WHERE DATAHORAINICIO >= @DATAHORA AND DATAHORAFIM IS NOT NULL
                                     GROUP BY 2, 3
                                    )


                                    SELECT DISTINCT
                                           U.IDUSUARIO, 
                                           U.LOGIN, 
                                           U.NOME,
                                           SINC.DATA              AS DATA_SINCRONIZACOES,
                                           COALESCE(SINC.CONTA,0) AS QTDE_SINCRONIZACOES
                                      FROM USUARIO U 
                                           LEFT JOIN SINC ON SINC.IDUSUARIO = U.IDUSUARIO
                                     WHERE SINC.DATA IS NOT NULL
                                     ORDER BY U.LOGIN";

                #endregion

                sql.ParamByName["DATAHORA"] = datahorainicio;
                return await sql.OpenAsync<Historico_Sincronizacoes>();
            }
        }

        /// <summary>
        /// Returns a timeline of active-status entries from the start day, ordered by user id and
        /// then by time. It combines history records with one registration entry for each user
        /// registered on or after that day.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Historico_Usuario>> GetHistorico_Usuarios(DateTime datahorainicio)
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // The second branch turns the integer U.ATIVO into a boolean, so the column types
                // of both UNION ALL branches match. It uses 0 as IDUSUARIOATIVOHISTORICO for these
                // registration entries. Their ATIVO is the user's status at query time, not the
                // status at registration. UNION ALL keeps a registration entry and a history entry
                // even when they share the same instant.
                sql.SQL = @"SELECT
                               X.IDUSUARIO,
                               X.DATAHORA,
                               X.ATIVO,
                               X.IDUSUARIOATIVOHISTORICO
                          FROM(
                                SELECT DISTINCT
                                       UH.IDUSUARIO,
                                       UH.DATAHORA,
                                       UH.ATIVO,
                                       UH.IDUSUARIOATIVOHISTORICO
                                  FROM USUARIOATIVOHISTORICO UH
                                 WHERE CAST(UH.DATAHORA AS DATE) >= @DATAHORA
          

		                         UNION ALL
          
                                SELECT DISTINCT
                                       U.IDUSUARIO,
                                       U.DATACADASTRO AS DATAHORA,
                                       CASE WHEN U.ATIVO = 1 THEN TRUE ELSE FALSE END AS ATIVO,
                                       0 AS IDUSUARIOATIVOHISTORICO
                                  FROM USUARIO U     
                                  WHERE CAST(U.DATACADASTRO AS DATE) >= @DATAHORA
                               )X
                          ORDER BY 1,2 ";

                #endregion
                // The same start filters both branches, so a user registered before it shows only
                // history entries, and a user without history from that day shows none.
                sql.ParamByName["DATAHORA"] = datahorainicio;
                return await sql.OpenAsync<Historico_Usuario>();
            }
        }

        /// <summary>
        /// Lists every access profile with its id, description, FORMANAGER flag as MANAGER, and
        /// environment. The ID_PERFIL columns of the log and assignment queries carry these same
        /// IDPERFILACESSOWEB values.
        /// </summary>
        public async System.Threading.Tasks.Task<List<perfil_acesso>> GetPerfil_Acesso()
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // AMBIENTE holds the environment code that the statistics queries filter on with
                // 'W' and 'M'.
                sql.SQL = @"
                            SELECT P.IDPERFILACESSOWEB AS ID_PERFIL,
                                   P.DESCRICAO         AS PERFIL,
                                   P.FORMANAGER        AS MANAGER,
                                   P.AMBIENTE          AS AMBIENTE
                              FROM PERFILACESSOWEB P ";

                #endregion

                return await sql.OpenAsync<perfil_acesso>();
            }
        }

        /// <summary>
        /// Lists each user's profile assignments per branch with validity dates and environment,
        /// covering every environment and including expired assignments.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Perfil_Acesso_Web>> GetPerfil_AcessoWeb()
        {
            using (ISQLQuery sql = Util.SQLQueryNewInstance(TransactionDB))
            {
                #region SQL

                // ID_FILIAL carries LF.IDLOCAL, the location id of the branch, rather than
                // F.IDFILIAL. GROUP BY over all eight columns collapses assignments that are
                // identical in every column.
                sql.SQL = @"SELECT 
                               PUF.IDUSUARIO, 
                               LF.DESCRICAO          AS LOCAL,
                               LF.IDLOCAL            AS ID_FILIAL,
                               PAW.DESCRICAO         AS PERFIL_ACESSO_WEB,
                               PAW.IDPERFILACESSOWEB AS ID_PERFIL,
                               PUF.DATAINICIOVIGENCIA,
                               PUF.DATAFIMVIGENCIA,
                               PAW.AMBIENTE
                          FROM PERFILUSUARIOFILIALWEB PUF 
                               INNER JOIN PERFILACESSOWEB PAW ON PUF.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB 
                               INNER JOIN FILIAL          F   ON F.IDFILIAL            = PUF.IDFILIAL 
                               INNER JOIN LOCAL           LF  ON LF.IDLOCAL            = F.IDLOCAL  
                         GROUP BY 1,2,3,4,5,6,7,8 ";

                #endregion

                return await sql.OpenAsync<Perfil_Acesso_Web>();
            }
        }
    }
}
