/*
 * Reads and writes pre-planting records (table PREPLANTIO) on top of the inherited AbstractDAO
 * helpers for column lists, existence checks, saving and removal. The simple lookups share
 * PreparaSQLGet, which builds one SELECT and adds an ID filter only when an ID is given. The
 * listing queries join each pre-planting to its visit (ATENDIMENTO), season, previous crop,
 * property link, property and partner, and always restrict rows to the current branch taken from
 * Contexto.Instance. Each method opens its own ISQLQuery with the DAO's TransactionDB inside a
 * using block. The two report queries take string IDs, which JuntaIDs turns into a numeric IN
 * list.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the PrePlantio entity; the generic persistence work is inherited, and the
    /// hand-written SQL here covers lookups, listings and reports.
    /// </summary>
    public class PrePlantioDAO : AbstractDAO<PrePlantio>
    {
        #region Construtores
        /// <summary>
        /// Both arguments are optional and are handed straight to the base class; TransactionDB is
        /// later passed to every query this class creates.
        /// </summary>
        public PrePlantioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #endregion

        #region Private
        /// <summary>
        /// Fills the given query with a plain SELECT of all persistable columns; the caller owns
        /// oSQL and runs it afterwards.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPrePlantio = null)
        {
            // "WHERE 1 = 1" lets optional filters be appended uniformly with " AND ..." whether or
            // not any are added.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM PREPLANTIO
                           WHERE 1 = 1 ";

            // With no ID the statement has no filter and matches every PREPLANTIO row.
            if (IDPrePlantio.HasValue)
            {
                oSQL.SQL += " AND IDPREPLANTIO = @IDPREPLANTIO ";
                oSQL.ParamByName["IDPREPLANTIO"] = IDPrePlantio;
            }
        }

        /// <summary>
        /// Turns string IDs into a comma-separated list of numbers for an SQL IN clause, e.g. ["
        /// 12", "7 "] becomes "12,7".
        /// </summary>
        private static string JuntaIDs(string[] IDs)
        {
            // Each entry is trimmed and run through long.Parse before joining, so only numeric
            // text reaches the SQL; a non-numeric entry throws FormatException and an out-of-range
            // one throws OverflowException before any query runs.
            return string.Join(",", IDs.Select(ID => long.Parse(ID.Trim())));
        }
        #endregion

        #region Public

        /// <summary>
        /// With an ID, returns that record or null. With no ID the query matches all rows, so the
        /// result is just the first row the database returns.
        /// </summary>
        public PrePlantio Get(long? IDPrePlantio = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPrePlantio);
                return oSQL.OpenFirstOrDefault<PrePlantio>();
            }
        }

        /// <summary>
        /// Async single-record lookup; unlike Get, the ID is required, so the ID filter is always
        /// applied.
        /// </summary>
        public async Task<PrePlantio> GetAsync(long IDPrePlantio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPrePlantio);
                return await oSQL.OpenFirstOrDefaultAsync<PrePlantio>();
            }
        }
     
        /// <summary>
        /// Returns every PREPLANTIO row, with no branch or user restriction, because PreparaSQLGet
        /// is called without an ID.
        /// </summary>
        public List<PrePlantio> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<PrePlantio>();
            }
        }

        /// <summary>
        /// Async form of GetList with the same unrestricted SELECT.
        /// </summary>
        public async Task<List<PrePlantio>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<PrePlantio>();
            }
        }

        /// <summary>
        /// Saves a new or existing record asynchronously. Ownership stamps are set only when the
        /// record is not yet stored.
        /// </summary>
        public async Task SalvarAsync(PrePlantio PrePlantio)
        {
            // Only when the base existence check reports the record as new do the creator and
            // creation time get filled in, so updating an existing record keeps its original
            // IDUsuario and DataHoraCadastro.
            if (!await this.GetGenericExistsAsync(PrePlantio))
            {
                // The creator and timestamp come from the shared Contexto.Instance, not from the
                // caller, so any values already set on a new record are overwritten.
                PrePlantio.IDUsuario = Contexto.Instance.IDUsuario;
                PrePlantio.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            // The stamps must be set before this call so that they are part of the persisted row.
            await base.SaveChangesAsync(PrePlantio);
        }

        /// <summary>
        /// Synchronous form of SalvarAsync with the same stamping rule for new records.
        /// </summary>
        public void Salvar(PrePlantio PrePlantio)
        {
            if (!GetGenericExists(PrePlantio))
            {
                PrePlantio.IDUsuario = Contexto.Instance.IDUsuario;
                PrePlantio.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            base.SaveChanges(PrePlantio);
        }

        /// <summary>
        /// Deletion by key is left entirely to the base Remove.
        /// </summary>
        public void Excluir(long IDPrePlantio)
        {
            base.Remove(IDPrePlantio);
        }

        /// <summary>
        /// Listing for search screens, always limited to the current branch. The optional filters
        /// on partner, visit date and property are added only when a value is given. The inner
        /// joins drop any pre-planting that lacks a matching season, previous crop, property link,
        /// property or partner; for example, a row with no IDCULTURAANTERIOR never appears.
        /// </summary>
        public List<ContainerBuscaListagemPrePlantio> GetPrePlantios(long? IDParceiro, DateTime? DataAtendimento, long? IDPropriedade = null)
        {
            using(ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The branch ID is interpolated from the context rather than bound as a parameter;
                // the later filters use named parameters.
                SQL.SQL = $@"SELECT  PP.IDPREPLANTIO,
                                      PP.IDATENDIMENTO,
                                      AT.DATAINICIO,
                                      AT.IDPARCEIRO,
                                      PAR.NOME AS PARCEIRO,
                                      PP.IDSAFRA,
                                      SA.DESCRICAO AS SAFRA,
                                      VI.IDPROPRIEDADE,
                                      P.DESCRICAO AS PROPRIEDADE,
                                      PP.IDVINCULOIMOBILIARIO,
                                      CU.DESCRICAO AS CULTURAANTERIOR,
                                      PP.DATAAPLICACAO,
                                      PP.IDTALHAOFISICO  
                                  FROM 
	                              ATENDIMENTO AT
                                  INNER JOIN PREPLANTIO PP ON PP.IDATENDIMENTO = AT.IDATENDIMENTO
                                  INNER JOIN SAFRA SA ON SA.IDSAFRA = PP.IDSAFRA
                                  INNER JOIN CULTURA CU ON CU.IDCULTURA = PP.IDCULTURAANTERIOR
                                  INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PP.IDVINCULOIMOBILIARIO
                                  INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                  INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = AT.IDPARCEIRO
                                  WHERE 
                                     AT.IDFILIAL = {Contexto.Instance.IDFilial}";

                // An explicit partner takes priority. Only when none is given and the context is
                // web are rows limited to the partners that SP_PARCEIROPORUSUARIO returns for the
                // current user; outside web context with no partner, every partner in the branch
                // is listed.
                if (IDParceiro != null)
                {
                    SQL.SQL += " AND AT.IDPARCEIRO = @IDPARCEIRO ";
                    SQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                }
                else if(Contexto.Instance.ContextoWeb())
                {
                    SQL.SQL += $" AND AT.IDPARCEIRO IN (SELECT * FROM SP_PARCEIROPORUSUARIO({Contexto.Instance.IDUsuario}))";
                }
                // Equality match on the visit start date, so only visits stored with exactly this
                // DATAINICIO value qualify.
                if(DataAtendimento != null)
                {
                    SQL.SQL += " AND AT.DATAINICIO = @DATAINICIO ";
                    SQL.ParamByName["DATAINICIO"] = DataAtendimento;
                }
                // Filters on the property reached through the property link (VI.IDPROPRIEDADE),
                // not on a column of PREPLANTIO itself.
                if (IDPropriedade != null)
                {
                    SQL.SQL += " AND P.IDPROPRIEDADE = @IDPROPRIEDADE ";
                    SQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                }

                // Rows are mapped to the listing container by column name, which is why the joined
                // descriptions are aliased (PARCEIRO, SAFRA, PROPRIEDADE, CULTURAANTERIOR).
                return SQL.Open<ContainerBuscaListagemPrePlantio>();
            }
    }

        /// <summary>
        /// Same select and joins as GetPrePlantios, but filtered by visit. A null IDAtendimento
        /// returns every pre-planting in the current branch, with no web-user partner restriction.
        /// </summary>
        public List<ContainerBuscaListagemPrePlantio> GetPrePlantiosPorAtendimento(long? IDAtendimento)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT  PP.IDPREPLANTIO,
                                      PP.IDATENDIMENTO,
                                      AT.DATAINICIO,
                                      AT.IDPARCEIRO,
                                      PAR.NOME AS PARCEIRO,
                                      PP.IDSAFRA,
                                      SA.DESCRICAO AS SAFRA,
                                      VI.IDPROPRIEDADE,
                                      P.DESCRICAO AS PROPRIEDADE,
                                      PP.IDVINCULOIMOBILIARIO,
                                      CU.DESCRICAO AS CULTURAANTERIOR,
                                      PP.DATAAPLICACAO,
                                      PP.IDTALHAOFISICO  
                                  FROM 
	                              ATENDIMENTO AT
                                  INNER JOIN PREPLANTIO PP ON PP.IDATENDIMENTO = AT.IDATENDIMENTO
                                  INNER JOIN SAFRA SA ON SA.IDSAFRA = PP.IDSAFRA
                                  INNER JOIN CULTURA CU ON CU.IDCULTURA = PP.IDCULTURAANTERIOR
                                  INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PP.IDVINCULOIMOBILIARIO
                                  INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                  INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = AT.IDPARCEIRO
                                  WHERE 
                                     AT.IDFILIAL = {Contexto.Instance.IDFilial}";
                
                // Only with a visit ID is the result narrowed to that single ATENDIMENTO.
                if (IDAtendimento != null)
                {
                    SQL.SQL += " AND AT.IDATENDIMENTO = @IDATENDIMENTO ";
                    SQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
                }
                return SQL.Open<ContainerBuscaListagemPrePlantio>();
            }
        }

        /// <summary>
        /// Async copy of GetPrePlantios; the SQL and filter rules must stay the same as in the
        /// synchronous version so that both return the same rows.
        /// </summary>
        public async Task<List<ContainerBuscaListagemPrePlantio>> GetPrePlantiosAsync(long? IDParceiro, DateTime? DataAtendimento, long? IDPropriedade = null)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT  PP.IDPREPLANTIO,
                                      PP.IDATENDIMENTO,
                                      AT.DATAINICIO,
                                      AT.IDPARCEIRO,
                                      PAR.NOME AS PARCEIRO,
                                      PP.IDSAFRA,
                                      SA.DESCRICAO AS SAFRA,
                                      VI.IDPROPRIEDADE,
                                      P.DESCRICAO AS PROPRIEDADE,
                                      PP.IDVINCULOIMOBILIARIO,
                                      CU.DESCRICAO AS CULTURAANTERIOR,
                                      PP.DATAAPLICACAO,
                                      PP.IDTALHAOFISICO  
                                  FROM 
	                              ATENDIMENTO AT
                                  INNER JOIN PREPLANTIO PP ON PP.IDATENDIMENTO = AT.IDATENDIMENTO
                                  INNER JOIN SAFRA SA ON SA.IDSAFRA = PP.IDSAFRA
                                  INNER JOIN CULTURA CU ON CU.IDCULTURA = PP.IDCULTURAANTERIOR
                                  INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PP.IDVINCULOIMOBILIARIO
                                  INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                  INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = AT.IDPARCEIRO
                                  WHERE 
                                     AT.IDFILIAL = {Contexto.Instance.IDFilial}";

                // As in the synchronous version, the web-user partner restriction applies only
                // when no partner is passed.
                if (IDParceiro != null)
                {
                    oSQL.SQL += " AND AT.IDPARCEIRO = @IDPARCEIRO ";
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                }
                else if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.SQL += $" AND AT.IDPARCEIRO IN (SELECT * FROM SP_PARCEIROPORUSUARIO({Contexto.Instance.IDUsuario}))";
                }
                if (DataAtendimento != null)
                {
                    oSQL.SQL += " AND AT.DATAINICIO = @DATAINICIO ";
                    oSQL.ParamByName["DATAINICIO"] = DataAtendimento;
                }
                if (IDPropriedade != null)
                {
                    oSQL.SQL += " AND P.IDPROPRIEDADE = @IDPROPRIEDADE ";
                    oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                }

                return await oSQL.OpenAsync<ContainerBuscaListagemPrePlantio>();
            }
        }

        /// <summary>
        /// Returns full PrePlantio entities for the current branch, optionally for one partner. The
        /// joins are used only to filter rows, and there is no web-user partner restriction.
        /// </summary>
        public async Task<List<PrePlantio>> GetListaPrePlantioAsync(long? IDParceiro)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The "PP" prefix qualifies the persistable columns, so only pre-planting fields
                // are selected even though several tables are joined; the inner joins still drop
                // records that have no matching season, crop, property link, property or partner.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PP")}
                                  FROM 
	                              ATENDIMENTO AT
                                  INNER JOIN PREPLANTIO PP ON PP.IDATENDIMENTO = AT.IDATENDIMENTO
                                  INNER JOIN SAFRA SA ON SA.IDSAFRA = PP.IDSAFRA
                                  INNER JOIN CULTURA CU ON CU.IDCULTURA = PP.IDCULTURAANTERIOR
                                  INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PP.IDVINCULOIMOBILIARIO
                                  INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                  INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = AT.IDPARCEIRO
                                  WHERE 
                                     AT.IDFILIAL = {Contexto.Instance.IDFilial}";

                // Without a partner, every qualifying pre-planting in the branch is returned.
                if (IDParceiro != null)
                {
                    oSQL.SQL += " AND AT.IDPARCEIRO = @IDPARCEIRO ";
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                }

                return await oSQL.OpenAsync<PrePlantio>();
            }
        }

        /// <summary>
        /// Finds a stored pre-planting with the same business key: the visit's partner, season,
        /// property link, previous crop and plot. The season and property link come from the
        /// arguments, while the visit and previous crop are read from PrePlantio. The query does
        /// not exclude PrePlantio's own ID, so an already saved record can match itself.
        /// </summary>
        public PrePlantio GetPrePlantioDeMesmaChave(PrePlantio PrePlantio, long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The first query resolves the partner from the visit, because the key compares
                // partners and PREPLANTIO has no partner column.
                oSQL.SQL = "SELECT A.IDPARCEIRO FROM ATENDIMENTO A WHERE A.IDATENDIMENTO = @IDATENDIMENTO";
                oSQL.ParamByName["IDATENDIMENTO"] = PrePlantio.IDAtendimento;
                // When the visit is not found, FirstOrDefault yields 0, so the second query
                // searches for partner 0.
                long IDParceiro = oSQL.Open<long>().FirstOrDefault();

                // The same ISQLQuery is reused; assigning SQL replaces the first statement before
                // the second one runs.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PP") + @" FROM PREPLANTIO PP
                                             INNER JOIN ATENDIMENTO A ON PP.IDATENDIMENTO = A.IDATENDIMENTO
                                            WHERE A.IDPARCEIRO = @IDPARCEIRO
                                              AND PP.IDSAFRA = @IDSAFRA 
                                              AND PP.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO
                                              AND PP.IDCULTURAANTERIOR = @IDCULTURAANTERIOR";

                // A given plot is matched by value. A null plot needs IS NULL, because "= NULL"
                // never matches in SQL, so records without a plot are compared only with each
                // other.
                if(IDTalhaoFisico != null)
                {
                    oSQL.SQL += " AND PP.IDTALHAOFISICO = @IDTALHAOFISICO";
                    oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico.Value;
                }
                else
                {
                    oSQL.SQL += " AND PP.IDTALHAOFISICO IS NULL";
                }

                // The parameters are bound after the SQL text is final, so they line up with the
                // placeholders, whichever plot branch was taken.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                oSQL.ParamByName["IDCULTURAANTERIOR"] = PrePlantio.IDCulturaAnterior;

                return oSQL.OpenFirstOrDefault<PrePlantio>();
            }
        }

        /// <summary>
        /// Report data for the selected pre-plantings, with dates and the plot text already
        /// formatted as strings. The result is ordered by partner and then by newest visit. It has
        /// no branch or user filter; only the given IDs limit the rows.
        /// </summary>
        public List<ContainerSOLMERAPrePlantio> GetSOLMERAPrePlantio(string[] idPrePLantio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The optional details (visit type, location, city, state, crop, previous crop,
                // plot, unit, flow) use LEFT JOINs, so a missing one yields null columns instead
                // of dropping the row.
                oSQL.SQL = $@" SELECT 
	                                            PR.IDPREPLANTIO,
	                                            PR.IDATENDIMENTO,
	                                            PR.IDVINCULOIMOBILIARIO,
	                                            PR.IDSAFRA,
	                                            PR.IDCULTURAANTERIOR,
                                                TO_CHAR(PR.DATAAPLICACAO , 'DD/MM/YYYY') AS DATAAPLICACAO,
	                                            PR.OBSERVACAO, 
	                                            PR.IDTALHAOFISICO,
	                                            U.NOME AS USUARIO,
	                                            P.NOME AS PARCEIRO,
	                                            TA.DESCRICAO AS TIPODEATENDIMENTO,
                                                (CASE WHEN FLUXO.DATAHORACADASTRO IS NOT NULL THEN 
                                                       TO_CHAR(FLUXO.DATAHORACADASTRO, 'DD/MM/YYYY HH24:MI:SS')
                                                     ELSE 
                                                        TO_CHAR(AT.DATAINICIO , 'DD/MM/YYYY') || ' ' || AT.HORAINICIO
                                                     END)  AS DATAINICIO,
	                                            AT.CONTATO AS CONTATO,
	                                            PROPRIEDADE.DESCRICAO AS PROPRIEDADE,
	                                            AT.DATAINICIO AS DATAINICIOATENDIMENTO,
	                                            CIDADE.DESCRICAO AS CIDADE,
	                                            UNIDADEFEDERATIVA.SIGLA AS UF,
	                                            LOCAL.ENDERECO AS ENDERECO,
                                                LOCAL.BAIRRO AS BAIRRO,
                                                SAFRA.DESCRICAO AS SAFRA,
                                                CULTURA.DESCRICAO AS CULTURA,
                                                CANTERIOR.DESCRICAO AS CULTURAANTERIOR,
                                                'Pré-Plantio' AS ATIVIDADE,
                                                TALHAOFISICO.NOME || ' - ' || TRIM(REPLACE(REPLACE(REPLACE(TO_CHAR(TALHAOFISICO.AREA, 'L9G999G999G999D99'), '.', '_'), ',', '.'), '_', ',')) || ' ' || UN.SIGLA AS TALHAOFISICO,
                                                PR.OBSERVACAO AS OBSERVACAO                    
                                            FROM 
	                                            PREPLANTIO PR INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = PR.IDATENDIMENTO
	                                            INNER JOIN USUARIO U ON U.IDUSUARIO = AT.IDUSUARIO
	                                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = AT.IDPARCEIRO
	                                            LEFT JOIN TIPODEATENDIMENTO TA ON TA.IDTIPODEATENDIMENTO = AT.IDTIPODEATENDIMENTO
	                                            INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PR.IDVINCULOIMOBILIARIO
	                                            INNER JOIN PROPRIEDADE  ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE
	                                            LEFT JOIN LOCAL ON (COALESCE(VI.IDLOCAL, AT.IDLOCAL) = LOCAL.IDLOCAL)
	                                            INNER JOIN SAFRA ON (PR.IDSAFRA = SAFRA.IDSAFRA)
                                                LEFT JOIN CIDADE ON (LOCAL.IDCIDADE = CIDADE.IDCIDADE)
                                                LEFT JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
	                                            LEFT JOIN CULTURA ON (SAFRA.IDCULTURA = CULTURA.IDCULTURA)
	                                            LEFT JOIN CULTURA CANTERIOR ON (PR.IDCULTURAANTERIOR = CANTERIOR.IDCULTURA)
	                                            LEFT JOIN TALHAOFISICO ON (PR.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
                                                LEFT JOIN UNIDADEDEMEDIDA UN ON (TALHAOFISICO.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA)
                                                LEFT JOIN FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO FLUXO ON FLUXO.IDPREPLANTIO = PR.IDPREPLANTIO
                                            WHERE
                                                PR.IDPREPLANTIO IN ({JuntaIDs(idPrePLantio)})
                                            ORDER BY 
                                                P.DESCRICAO, 
                                                AT.DATAINICIO DESC";
                // Maps columns by alias onto the report container. DATAINICIO prefers the flow
                // record's timestamp and otherwise joins the visit date and HORAINICIO.
                return oSQL.Open<ContainerSOLMERAPrePlantio>();
            }
        }

        /// <summary>
        /// Variant of GetSOLMERAPrePlantio that returns raw dates, the raw plot area and its unit
        /// instead of formatted text, leaving formatting to the caller. It has no flow join, so the
        /// start date and time always come from the visit. Only records created by the current user
        /// are returned.
        /// </summary>
        public List<ContainerSOLMERAPrePlantio> GetSOLMERAPrePlantioSmart(string[] idPrePLantio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike the formatted variant, the columns are raw values plus duplicate aliases
                // (DATAAPLICACAODATE, DATAINI, HORAINI, AREATALHAOFISICO, UNAREATALHAOFISICO) for
                // the caller to format. The current user filter is interpolated from
                // Contexto.Instance.
                oSQL.SQL = $@" SELECT 
	                                            PR.IDPREPLANTIO,
	                                            PR.IDATENDIMENTO,
	                                            PR.IDVINCULOIMOBILIARIO,
	                                            PR.IDSAFRA,
	                                            PR.IDCULTURAANTERIOR,
	                                            PR.DATAAPLICACAO,
                                                PR.DATAAPLICACAO AS DATAAPLICACAODATE,
	                                            PR.OBSERVACAO, 
	                                            PR.IDTALHAOFISICO,
	                                            U.NOME AS USUARIO,
	                                            P.NOME AS PARCEIRO,
	                                            TA.DESCRICAO AS TIPODEATENDIMENTO,
	                                            AT.DATAINICIO AS DATAINI, 
                                                AT.HORAINICIO AS HORAINI,
	                                            AT.CONTATO AS CONTATO,
	                                            PROPRIEDADE.DESCRICAO AS PROPRIEDADE,
	                                            AT.DATAINICIO AS DATAINICIOATENDIMENTO,
	                                            CIDADE.DESCRICAO AS CIDADE,
	                                            UNIDADEFEDERATIVA.SIGLA AS UF,
	                                            LOCAL.ENDERECO AS ENDERECO,
                                                LOCAL.BAIRRO AS BAIRRO,
                                                SAFRA.DESCRICAO AS SAFRA,
                                                CULTURA.DESCRICAO AS CULTURA,
                                                CANTERIOR.DESCRICAO AS CULTURAANTERIOR,
                                                'Pré-Plantio' AS ATIVIDADE,
                                                TALHAOFISICO.NOME AS TALHAOFISICO,
                                                PR.OBSERVACAO AS OBSERVACAO,
                                                TALHAOFISICO.AREA AS AREATALHAOFISICO,
                                                UN.SIGLA AS UNAREATALHAOFISICO
                                            FROM 
	                                            PREPLANTIO PR INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = PR.IDATENDIMENTO
	                                            INNER JOIN USUARIO U ON U.IDUSUARIO = AT.IDUSUARIO
	                                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = AT.IDPARCEIRO
	                                             LEFT JOIN TIPODEATENDIMENTO TA ON TA.IDTIPODEATENDIMENTO = AT.IDTIPODEATENDIMENTO
	                                            INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PR.IDVINCULOIMOBILIARIO
	                                            INNER JOIN PROPRIEDADE  ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE
	                                             LEFT JOIN LOCAL ON (COALESCE(VI.IDLOCAL, AT.IDLOCAL) = LOCAL.IDLOCAL)
	                                            INNER JOIN SAFRA ON (PR.IDSAFRA = SAFRA.IDSAFRA)
                                                 LEFT JOIN CIDADE ON (LOCAL.IDCIDADE = CIDADE.IDCIDADE)
                                                 LEFT JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
	                                             LEFT JOIN CULTURA ON (SAFRA.IDCULTURA = CULTURA.IDCULTURA)
	                                             LEFT JOIN CULTURA CANTERIOR ON (PR.IDCULTURAANTERIOR = CANTERIOR.IDCULTURA)
	                                             LEFT JOIN TALHAOFISICO ON (PR.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
                                                 LEFT JOIN UNIDADEDEMEDIDA UN ON (TALHAOFISICO.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA)
                                            WHERE 
                                                PR.IDUSUARIO = {Contexto.Instance.IDUsuario} AND 
                                                PR.IDPREPLANTIO IN ({JuntaIDs(idPrePLantio)})
                                            ORDER BY 
                                                P.DESCRICAO, 
                                                AT.DATAINICIO DESC";
                // An ID whose record was created by another user is silently left out, so the list
                // can be shorter than idPrePLantio.
                return oSQL.Open<ContainerSOLMERAPrePlantio>();
            }
        }

        #endregion
    }
}
