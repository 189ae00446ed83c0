/*
 * Reads and writes the link rows that tie an activity-flow follow-up
 * (IDFLUXODEATIVIDADEACOMPANHAMENTO) to individual activity records. Each activity type has its
 * own link table, and most methods take that table and its key column as strings (Tabela, Chave).
 * The SQL is built from those names, which means each link table must have a primary key named
 * "ID" + table, plus IDFLUXODEATIVIDADEACOMPANHAMENTO, IDFLUXODEATIVIDADEETAPA, IDUSUARIOCADASTRO
 * and DATAHORACADASTRO. Every public method creates a query object on the current TransactionDB,
 * fills it through a private Prepara* builder or inline code, runs it and disposes it with using.
 * Sync and async pairs share the same builder, so they always issue the same SQL.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Generic DAO over the follow-up activity listing container. Most methods return that
    /// container, and some queries map into the area/planting listing container or the occurrence
    /// entity instead.
    /// </summary>
    public class FluxoDeAtividadeAcompanhamentoAtividadeDAO : AbstractDAO<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>
    {
        /// <summary>
        /// Both arguments are optional and go straight to the base class. The TransactionDB held
        /// there is passed to every query this class creates.
        /// </summary>
        public FluxoDeAtividadeAcompanhamentoAtividadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Builds a listing query over one link table. For example, Tabela
        /// "FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA" with Chave "IDVISTORIA" selects
        /// FAPR.IDFLUXODEATIVIDADEACOMPANHAMENTOVISTORIA AS ID and FAPR.IDVISTORIA AS IDCHAVE. The
        /// stage join supplies the step id, and the user join supplies the registering user's name.
        /// Each filter is added only when its argument is given, so passing all nulls lists the
        /// whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDFluxoDeAtividadeAcompanhamento, string Tabela, string Chave
           , long? IDFluxoDeAtividade, long? IDFluxoDeAtividadeEtapa, long? IDPlantio, string TabelaAtividade = "")
        {
            // Holds extra join text for the recommendation case. An empty value adds nothing to
            // the query.
            string leftJoin = "";

            // Both conditions are needed because the subquery uses
            // @IDFLUXODEATIVIDADEACOMPANHAMENTO, and that parameter is bound only when the id has
            // a value. The derived table keeps the lowest IDRECOMENDACAO per IDATENDIMENTO among
            // this follow-up's recommendations. For example, recommendations 10 and 12 of
            // attendance 5 plus recommendation 20 of attendance 7 leave only the link rows for 10
            // and 20.
            if (Tabela == "FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO" && IDFluxoDeAtividadeAcompanhamento != null)
                leftJoin = @" INNER JOIN 
			         	(
                          SELECT  MIN(RECOMENDACAO.IDRECOMENDACAO) IDRECOMENDACAO, RECOMENDACAO.IDATENDIMENTO 
                            FROM RECOMENDACAO
                      INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO FAAR2 ON RECOMENDACAO.IDRECOMENDACAO = FAAR2.IDRECOMENDACAO 
                             AND FAAR2.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                        GROUP BY RECOMENDACAO.IDATENDIMENTO) AS REC ON REC.IDRECOMENDACAO = FAPR.IDRECOMENDACAO ";

            // When TabelaAtividade is given, the query adds PRODUTIVIDADEPREVISTA and inner-joins
            // that activity table on its "ID" + name column against FAPR's key column. Link rows
            // with no matching activity row then drop out. "WHERE 1 = 1" lets each later filter be
            // appended with a leading AND.
            oSQL.SQL =
                    @"SELECT FAPR.ID" + Tabela + @" AS ID,
                                 FAPR." + Chave + @" AS IDCHAVE,
                                 FAPR.DATAHORACADASTRO AS DATAHORA,
                                 FAPR.IDFLUXODEATIVIDADEACOMPANHAMENTO,
                                 ETA.IDFLUXODEATIVIDADEETAPA,
                                 FAPR.IDUSUARIOCADASTRO,
                                 U.NOME AS USUARIOCADASTRONOME
                                 " + (!String.IsNullOrEmpty(TabelaAtividade) ? " ,ATIVIDADE.PRODUTIVIDADEPREVISTA " : "") + @"

                            FROM " + Tabela + @" FAPR
                           INNER JOIN FLUXODEATIVIDADEETAPA ETA ON ETA.IDFLUXODEATIVIDADEETAPA = FAPR.IDFLUXODEATIVIDADEETAPA
                           INNER JOIN USUARIO U ON U.IDUSUARIO = FAPR.IDUSUARIOCADASTRO
                            " + leftJoin + @"
                           " + (!String.IsNullOrEmpty(TabelaAtividade) ? " INNER JOIN " + TabelaAtividade + " ATIVIDADE ON ATIVIDADE.ID" + TabelaAtividade + " = FAPR." + Chave + " " : "") + @"
                           WHERE 1 = 1  ";

            if (IDFluxoDeAtividadeAcompanhamento.HasValue)
            {
                // This binds the same parameter name that the recommendation subquery reads, so
                // one value feeds both places.
                oSQL.SQL += " AND FAPR.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO ";
                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
            }

            // A planting id of -1 is treated like null, so no planting filter is added.
            if (IDPlantio.HasValue && IDPlantio != -1)
            {
                oSQL.SQL += " AND FAPR.IDPLANTIO = @IDPLANTIO";
                oSQL.ParamByName["IDPLANTIO"] = IDPlantio.Value;
            }

            if (IDFluxoDeAtividadeEtapa != null)
            {
                oSQL.SQL += " AND FAPR.IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA";
                oSQL.ParamByName["IDFLUXODEATIVIDADEETAPA"] = IDFluxoDeAtividadeEtapa.Value;
            }

            // Filters on the flow through the joined stage row (ETA) rather than on the link table
            // itself, so it matches every stage belonging to that flow.
            if (IDFluxoDeAtividade != null)
            {
                oSQL.SQL += " AND ETA.IDFLUXODEATIVIDADE = @IDFLUXODEATIVIDADE ";
                oSQL.ParamByName["IDFLUXODEATIVIDADE"] = IDFluxoDeAtividade;
            }
        }

        /// <summary>
        /// Lists one row per attendance reached through the follow-up's recommendations. It uses
        /// the same lowest-IDRECOMENDACAO-per-IDATENDIMENTO subquery as PreparaSQLGet. IDCHAVE is
        /// the attendance id, and ID is the constant -1 because a row stands for an attendance, not
        /// for a single link row.
        /// </summary>
        private void PreparaSQLGetRecomendacao(ISQLQuery oSQL, long IDFluxoDeAtividadeAcompanhamento)
        {
            oSQL.SQL = @"SELECT -1 AS ID,
                                 ATE.IDATENDIMENTO AS IDCHAVE,
                                 FAAR.DATAHORACADASTRO AS DATAHORA,
                                 FAAR.IDFLUXODEATIVIDADEACOMPANHAMENTO,
                                 ETA.IDFLUXODEATIVIDADEETAPA,
                                 FAAR.IDUSUARIOCADASTRO,
                                 U.NOME AS USUARIOCADASTRONOME

                            FROM FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO FAAR
                           INNER JOIN FLUXODEATIVIDADEETAPA ETA ON ETA.IDFLUXODEATIVIDADEETAPA = FAAR.IDFLUXODEATIVIDADEETAPA
                           INNER JOIN 
				(SELECT  MIN(RECOMENDACAO.IDRECOMENDACAO) IDRECOMENDACAO, RECOMENDACAO.IDATENDIMENTO FROM RECOMENDACAO INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO FAAR2 ON RECOMENDACAO.IDRECOMENDACAO = FAAR2.IDRECOMENDACAO AND FAAR2.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO GROUP BY RECOMENDACAO.IDATENDIMENTO) 
					AS REC ON REC.IDRECOMENDACAO = FAAR.IDRECOMENDACAO 
                           INNER JOIN ATENDIMENTO ATE ON ATE.IDATENDIMENTO = REC.IDATENDIMENTO
                           INNER JOIN USUARIO U ON U.IDUSUARIO = FAAR.IDUSUARIOCADASTRO
                           WHERE FAAR.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO ";

            // The single parameter is used twice: inside the derived table and in the outer WHERE.
            oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
        }

        /// <summary>
        /// Lists the plantings linked to a follow-up. The area and the unit abbreviation are joined
        /// into one text with the SQL || operator. The unit is left-joined, but variety and product
        /// are inner joins, and only active varieties (V.ATIVO = 1) are kept. A planting without a
        /// product, or with an inactive variety, is therefore left out.
        /// </summary>
        private void PreparaSQLGetAreaPlantio(ISQLQuery oSQL, long IDFluxoDeAtividadeAcompanhamento)
        {
            oSQL.SQL = @"SELECT 
	                        P.IDPLANTIOCOLHEITA AS IDPLANTIO, 
	                        (P.AREA || ' ' || UN.SIGLA) AS AREAPLANTIO, 
	                        P.IDVARIEDADE AS IDCULTIVAR ,
	                        PD.DESCRICAO AS CULTIVAR,
	                        FP.IDFLUXODEATIVIDADEACOMPANHAMENTO,
                            P.IDTALHAOFISICO
                        FROM 
	                        PLANTIOCOLHEITA P 
                            INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO FP ON FP.IDPLANTIO = P.IDPLANTIOCOLHEITA
	                        INNER JOIN VARIEDADE V ON V.IDVARIEDADE = P.IDVARIEDADE
                            INNER JOIN PRODUTO PD ON PD.IDPRODUTO = V.IDPRODUTO 
	                        LEFT JOIN UNIDADEDEMEDIDA UN ON UN.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAAREA
                        WHERE 
	                        FP.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO
                        AND
                            V.ATIVO = 1";

            oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
        }

        /// <summary>
        /// Returns only ID, IDCHAVE and DATAHORA for one follow-up and stage. Both ids are
        /// required, and no user or stage join is made.
        /// </summary>
        private void PreparaSQLGetPrePlantio(ISQLQuery oSQL, long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa)
        {
            oSQL.SQL = @"SELECT FP.IDFLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO AS ID,
                                 FP.IDPREPLANTIO AS IDCHAVE,
                                 FP.DATAHORACADASTRO AS DATAHORA
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO FP
                           WHERE FP.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO AND FP.IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA";

            oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
            oSQL.ParamByName["IDFLUXODEATIVIDADEETAPA"] = IDFluxoDeAtividadeEtapa;
        }

        /// <summary>
        /// Has the same shape and rules as PreparaSQLGetPrePlantio, applied to the inspection link
        /// table.
        /// </summary>
        private void PreparaSQLGetVistoria(ISQLQuery oSQL, long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa)
        {
            oSQL.SQL = @"SELECT FV.IDFLUXODEATIVIDADEACOMPANHAMENTOVISTORIA AS ID,
                                 FV.IDVISTORIA AS IDCHAVE,
                                 FV.DATAHORACADASTRO AS DATAHORA
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA FV
                           WHERE FV.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO AND FV.IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA";

            oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
            oSQL.ParamByName["IDFLUXODEATIVIDADEETAPA"] = IDFluxoDeAtividadeEtapa;
        }

        #region Métodos Listagem

        /// <summary>
        /// Async form of GetListPorAtividade. It has the same arguments and filters, and uses the
        /// same SQL built by PreparaSQLGet.
        /// </summary>
        public async Task<List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>> GetListPorAtividadeAsync(long? IDFluxoDeAtividadeAcompanhamento, string Tabela, string Chave
           , long? IDFluxoDeAtividade, long? IDFluxoDeAtividadeEtapa, long? IDPlantio, string TabelaAtividade = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDFluxoDeAtividadeAcompanhamento, Tabela, Chave, IDFluxoDeAtividade, IDFluxoDeAtividadeEtapa, IDPlantio, TabelaAtividade);

                return await oSQL.OpenAsync<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }

        /// <summary>
        /// Returns every link row of Tabela that passes the optional filters. It returns an empty
        /// list when nothing matches.
        /// </summary>
        public List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> GetListPorAtividade(long? IDFluxoDeAtividadeAcompanhamento, string Tabela, string Chave
            , long? IDFluxoDeAtividade, long? IDFluxoDeAtividadeEtapa, long? IDPlantio, string TabelaAtividade = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDFluxoDeAtividadeAcompanhamento, Tabela, Chave, IDFluxoDeAtividade, IDFluxoDeAtividadeEtapa, IDPlantio, TabelaAtividade);

                return oSQL.Open<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }

        /// <summary>
        /// Returns one row per attendance for the follow-up, as described at
        /// PreparaSQLGetRecomendacao.
        /// </summary>
        public List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> GetListPorRecomendacao(long IDFluxoDeAtividadeAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetRecomendacao(oSQL, IDFluxoDeAtividadeAcompanhamento);

                return oSQL.Open<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }
        /// <summary>
        /// Async counterpart of GetListPorRecomendacao, sharing its builder.
        /// </summary>
        public async Task<List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>> GetListPorRecomendacaoAsync(long IDFluxoDeAtividadeAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetRecomendacao(oSQL, IDFluxoDeAtividadeAcompanhamento);

                return await oSQL.OpenAsync<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }

        /// <summary>
        /// Results are mapped into the area/planting container, with the column aliases from
        /// PreparaSQLGetAreaPlantio.
        /// </summary>
        public List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> GetListAreasPlantio(long IDFluxoDeAtividadeAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetAreaPlantio(oSQL, IDFluxoDeAtividadeAcompanhamento);

                return oSQL.Open<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>();
            }
        }

        /// <summary>
        /// Maps the ID/IDCHAVE/DATAHORA columns into the area/planting container type, not the
        /// activity listing type.
        /// </summary>
        public List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> GetListPrePlantio(long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetPrePlantio(oSQL, IDFluxoDeAtividadeAcompanhamento, IDFluxoDeAtividadeEtapa);

                return oSQL.Open<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>();
            }
        }

        /// <summary>
        /// Works the same way as GetListPrePlantio, for inspection links.
        /// </summary>
        public List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> GetListVistoria(long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetVistoria(oSQL, IDFluxoDeAtividadeAcompanhamento, IDFluxoDeAtividadeEtapa);

                return oSQL.Open<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>();
            }
        }

        #endregion

        #region Métodos CRUD

        /// <summary>
        /// Inserts one link row. The caller supplies the primary key value in the container's ID,
        /// and this method does not generate it. The registering user and timestamp come from
        /// Contexto.Instance, not from the container. Returns true only when exactly one row was
        /// affected.
        /// </summary>
        public bool Inserir(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem, string Tabela, string Chave)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list and the VALUES list are built in parallel. Each list closes its
                // parenthesis inside the IDPlantio conditional, so both branches must change
                // together to keep the column and value counts equal.
                oSQL.SQL = @"INSERT 
                                INTO " + Tabela + @" (ID" + Tabela + @",
                                               IDFLUXODEATIVIDADEACOMPANHAMENTO,
                                               " + Chave + @",
                                               IDUSUARIOCADASTRO,
                                               DATAHORACADASTRO,
                                               IDFLUXODEATIVIDADEETAPA 
                                               " + (ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDPlantio != null ? ", IDPLANTIO)" : ")") + @"
                             VALUES (@ID" + Tabela + @",
                                     @IDFLUXODEATIVIDADEACOMPANHAMENTO,
                                     @" + Chave + @",
                                     @IDUSUARIO,
                                     @DATAHORACADASTRO, 
                                     @IDFLUXODEATIVIDADEETAPA
                                     " + (ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDPlantio != null ? ", @IDPLANTIO)" : ")");

                // Parameter names must match the placeholders built above. The key parameter is
                // named after the Chave column itself, so @IDVISTORIA is bound through
                // ParamByName["IDVISTORIA"].
                oSQL.ParamByName["ID" + Tabela] = ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.ID;
                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDFluxoDeAtividadeAcompanhamento;
                oSQL.ParamByName[Chave] = ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDChave;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["DATAHORACADASTRO"] = Contexto.Instance.DataHoraAtual;
                oSQL.ParamByName["IDFLUXODEATIVIDADEETAPA"] = ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDFluxoDeAtividadeEtapa;
                // IDPLANTIO is bound only when the column was added to the statement above.
                if (ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDPlantio != null)
                {
                    oSQL.ParamByName["IDPLANTIO"] = ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDPlantio;
                }

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Deletes by the "ID" + table primary key. Returns false when no row matched, so a
        /// repeated delete of the same id reports false.
        /// </summary>
        public bool Excluir(long ID, string Tabela)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"DELETE 
                                FROM " + Tabela + @" 
                               WHERE ID" + Tabela + @" = @ID" + Tabela;

                oSQL.ParamByName["ID" + Tabela] = ID;

                return oSQL.ExecSQL() == 1;
            }
        }

        #endregion

        #region Métodos de criação de vinculo de cada atividade com o Id do acompanhamento

        /// <summary>
        /// Writes a link once per follow-up and key. If GetVinculo finds a row, || short-circuits
        /// and the method returns true without inserting. Otherwise the result of Inserir is
        /// returned. The lookup ignores the stage, so the same key under another stage still counts
        /// as existing. A null follow-up id or IDChave makes .Value throw
        /// InvalidOperationException.
        /// </summary>
        public bool GravarVinculoComFluxo(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem, string Tabela, string Chave)
        {
            return GetVinculo(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDFluxoDeAtividadeAcompanhamento.Value, Tabela, Chave, ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDChave.Value) != null || this.Inserir(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem, Tabela, Chave);
        }
        /// <summary>
        /// The existence check is awaited, but the insert goes through the synchronous Inserir.
        /// </summary>
        public async Task<bool> GravarVinculoComFluxoAsync(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem, string Tabela, string Chave)
        {
            return await GetVinculoAsync(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDFluxoDeAtividadeAcompanhamento.Value, Tabela, Chave, ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.IDChave.Value) != null || this.Inserir(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem, Tabela, Chave);
        }

        /// <summary>
        /// Delegates to Excluir, so its result follows Excluir's one-row rule.
        /// </summary>
        public bool ExcluirVinculo(long ID, string Tabela)
        {
            return this.Excluir(ID, Tabela);
        }

        /// <summary>
        /// Finds a link by follow-up and key value, and returns the first row or default when none
        /// exists. The stage column is not selected, so IDFluxoDeAtividadeEtapa is not filled from
        /// this query.
        /// </summary>
        public async Task<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> GetVinculoAsync(long IDFluxoDeAtividadeAcompanhamento, string Tabela, string Chave, long IDChave)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT ID" + Tabela + @" AS ID,
                                     IDFLUXODEATIVIDADEACOMPANHAMENTO,
                                     " + Chave + @" AS IDCHAVE,
                                     IDUSUARIOCADASTRO,
                                     DATAHORACADASTRO
                            FROM " + Tabela + @"
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO
                             AND " + Chave + @" = @IDCHAVE";

                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
                oSQL.ParamByName["IDCHAVE"] = IDChave;

                return await oSQL.OpenFirstOrDefaultAsync<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }

        /// <summary>
        /// Synchronous twin of GetVinculoAsync. Its SQL text is written out separately, so any
        /// change must be made in both methods.
        /// </summary>
        public ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem GetVinculo(long IDFluxoDeAtividadeAcompanhamento, string Tabela, string Chave, long IDChave)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT ID" + Tabela + @" AS ID,
                                     IDFLUXODEATIVIDADEACOMPANHAMENTO,
                                     " + Chave + @" AS IDCHAVE,
                                     IDUSUARIOCADASTRO,
                                     DATAHORACADASTRO
                            FROM " + Tabela + @"
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO
                             AND " + Chave + @" = @IDCHAVE";

                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
                oSQL.ParamByName["IDCHAVE"] = IDChave;

                return oSQL.OpenFirstOrDefault<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }


        /// <summary>
        /// Looks up a link by key value only, across all follow-ups, and returns the first row
        /// found.
        /// </summary>
        public async Task<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> GetVinculoPorAtividadeAsync(string Tabela, string Chave, long IDChave)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetVinculoPorAtividade(Tabela, Chave, IDChave, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }

        /// <summary>
        /// Synchronous form of GetVinculoPorAtividadeAsync, sharing its builder.
        /// </summary>
        public ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem GetVinculoPorAtividade(string Tabela, string Chave, long IDChave)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetVinculoPorAtividade(Tabela, Chave, IDChave, oSQL);

                return oSQL.OpenFirstOrDefault<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }

        /// <summary>
        /// Decides whether FAAA.IDPLANTIO is selected. The seven listed tables skip it. Any other
        /// table name, such as FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA, falls to default and selects
        /// it, so any table reaching default must have an IDPLANTIO column.
        /// </summary>
        private static void PreparaSQLGetVinculoPorAtividade(string Tabela, string Chave, long IDChave, ISQLQuery oSQL)
        {
            // This initial value is always overwritten, because every switch branch assigns it.
            var vinculoImobiliario = false;

            switch (Tabela)
            {                
                case "FLUXODEATIVIDADEACOMPANHAMENTOSERVICO":
                case "FLUXODEATIVIDADEACOMPANHAMENTO":
                case "FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO":                    
                case "FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO":
                case "FLUXODEATIVIDADEACOMPANHAMENTOAGENDA":
                case "FLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA":
                case "FLUXODEATIVIDADEACOMPANHAMENTOPVPEDIDO":
                    vinculoImobiliario = false;
                    break;

                default:
                    vinculoImobiliario = true;
                    break;
            }

            // Unlike GetVinculo, this query also returns the stage id, and has no follow-up
            // filter.
            oSQL.SQL = @"SELECT FAAA.ID" + Tabela + @" AS ID,
                                 FAAA.IDFLUXODEATIVIDADEACOMPANHAMENTO,
                                 FAAA.IDFLUXODEATIVIDADEETAPA,
                                 FAAA." + Chave + @" AS IDCHAVE,
                                 FAAA.IDUSUARIOCADASTRO,
                                 FAAA.DATAHORACADASTRO
                                 " + (vinculoImobiliario == true ? ", FAAA.IDPLANTIO" : "") + @"
                            FROM " + Tabela + @" FAAA
                           WHERE FAAA." + Chave + @" = @IDCHAVE";
            oSQL.ParamByName["IDCHAVE"] = IDChave;
        }

        /// <summary>
        /// Finds a planting linked to any follow-up of the given season whose property equals the
        /// property of the given VINCULOIMOBILIARIO row. Only the first match is returned.
        /// </summary>
        public ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem GetPlantioPorVariedade(long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico = null, long? IDVariedade = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT P.IDPLANTIOCOLHEITA AS IDPLANTIO
                                FROM FLUXODEATIVIDADEACOMPANHAMENTO FA
                               INNER JOIN VINCULOIMOBILIARIO VI ON FA.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO FAP ON FAP.IDFLUXODEATIVIDADEACOMPANHAMENTO = FA.IDFLUXODEATIVIDADEACOMPANHAMENTO 
                               INNER JOIN PLANTIOCOLHEITA P ON P.IDPLANTIOCOLHEITA = FAP.IDPLANTIO
                               WHERE VI.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO 
                                 AND FA.IDSAFRA = @IDSAFRA ";
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                // A null talhao means the follow-up must have no talhao (IS NULL), not that any
                // talhao is accepted.
                if (IDTalhaoFisico.HasValue)
                {
                    oSQL.SQL += " AND FA.IDTALHAOFISICO = @IDTALHAOFISICO";
                    oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico.Value;
                }
                else
                {
                    oSQL.SQL += " AND FA.IDTALHAOFISICO IS NULL";
                }

                // A null variety likewise matches only plantings whose IDVARIEDADE is NULL.
                if (IDVariedade.HasValue)
                {
                    oSQL.SQL += " AND P.IDVARIEDADE = @IDVARIEDADE";
                    oSQL.ParamByName["IDVARIEDADE"] = IDVariedade.Value;
                }
                else
                {
                    oSQL.SQL += " AND P.IDVARIEDADE IS NULL";
                }

                return oSQL.OpenFirstOrDefault<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }
        #endregion

        #region CopiarFluxoDaSafraAnterior

        /// <summary>
        /// Returns the key ids of every activity of a follow-up and stage, drawn from all nine link
        /// tables. Each row carries only IDCHAVE, with no indication of which table it came from.
        /// </summary>
        public List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> GetAtividadesPorEtapaEAcompanhamento(long IDFluxoDeAtividadeAcompanhamento, long IDEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetAtividadesPorEtapaEAcompanhamento(IDFluxoDeAtividadeAcompanhamento, IDEtapa, oSQL);

                return oSQL.Open<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }

        /// <summary>
        /// Async counterpart of GetAtividadesPorEtapaEAcompanhamento, sharing the same builder.
        /// </summary>
        public async Task<List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>> GetAtividadesPorEtapaEAcompanhamentoAsync(long IDFluxoDeAtividadeAcompanhamento, long IDEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetAtividadesPorEtapaEAcompanhamento(IDFluxoDeAtividadeAcompanhamento, IDEtapa, oSQL);

                return await oSQL.OpenAsync<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            }
        }

        private static void PreparaSQLGetAtividadesPorEtapaEAcompanhamento(long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa, ISQLQuery oSQL)
        {
            // UNION removes duplicate values. If the same numeric id appears in two link tables,
            // for example planting 15 and inspection 15, only one row with 15 is returned.
            oSQL.SQL = @"SELECT IDPLANTIO AS IDCHAVE 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO 
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                             AND IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA
                          UNION
                          SELECT IDAGENDA AS IDCHAVE 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOAGENDA 
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                             AND IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA
                          UNION
                          SELECT IDCOLHEITA AS IDCHAVE 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA 
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                             AND IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA
                          UNION
                          SELECT IDOCORRENCIAIDENTIFICADA AS IDCHAVE 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA 
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                             AND IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA
                          UNION
                          SELECT IDPREPLANTIO AS IDCHAVE 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO 
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                             AND IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA
                          UNION
                          SELECT IDQUESTIONARIO AS IDCHAVE 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOQUESTIONARIO 
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                             AND IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA
                          UNION
                          SELECT IDRECOMENDACAO AS IDCHAVE 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO 
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                             AND IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA
                          UNION
                          SELECT IDVISTORIA AS IDCHAVE 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA 
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                             AND IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA
                          UNION
                          SELECT IDSERVICO AS IDCHAVE 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOSERVICO 
                           WHERE IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO 
                             AND IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA";

            // Both parameters are bound once and used by all nine SELECT branches.
            oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
            oSQL.ParamByName["IDFLUXODEATIVIDADEETAPA"] = IDFluxoDeAtividadeEtapa;
        }

        #endregion

        /// <summary>
        /// Lists service links for one follow-up and stage. It has the same shape as the
        /// pre-planting and inspection listings, but its SQL is written inline here.
        /// </summary>
        public List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> GetListServico(long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT FS.IDFLUXODEATIVIDADEACOMPANHAMENTOSERVICO AS ID,
                                 FS.IDSERVICO AS IDCHAVE,
                                 FS.DATAHORACADASTRO AS DATAHORA
                            FROM FLUXODEATIVIDADEACOMPANHAMENTOSERVICO FS
                           WHERE FS.IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO AND FS.IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA";

                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
                oSQL.ParamByName["IDFLUXODEATIVIDADEETAPA"] = IDFluxoDeAtividadeEtapa;

                return oSQL.Open<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>();
            }
        }

        /// <summary>
        /// Lists occurrence links from every follow-up sharing the given record's season, property
        /// and partner, not only that record's own id. The talhao must be equal, or both must be
        /// null. The "{0}" slot receives either an IS NULL test or a parameter test.
        /// PERCENTUALDEPERDA from the identified occurrence is listed explicitly after "*" and
        /// mapped into the occurrence entity.
        /// </summary>
        public List<FluxoDeAtividadeAcompanhamentoOcorrencia> GetListOcorrencias(FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT *, OI.PERCENTUALDEPERDA FROM FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA FAAO 
                        INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTO FAA ON FAA.IDFLUXODEATIVIDADEACOMPANHAMENTO = FAAO.IDFLUXODEATIVIDADEACOMPANHAMENTO
                        INNER JOIN OCORRENCIAIDENTIFICADA OI ON OI.IDOCORRENCIAIDENTIFICADA = FAAO.IDOCORRENCIAIDENTIFICADA
                        WHERE FAA.IDSAFRA = @IDSAFRA
                        AND FAA.IDPROPRIEDADE = @IDPROPRIEDADE
                        AND FAA.IDPARCEIRO = @IDPARCEIRO
                        {0}", FluxoDeAtividadeAcompanhamento.IDTalhaoFisico == null ? " AND FAA.IDTALHAOFISICO IS NULL " : " AND FAA.IDTALHAOFISICO = @IDTALHAOFISICO");
                oSQL.ParamByName["IDSAFRA"] = FluxoDeAtividadeAcompanhamento.IDSafra;
                oSQL.ParamByName["IDPROPRIEDADE"] = FluxoDeAtividadeAcompanhamento.IDPropriedade;
                oSQL.ParamByName["IDPARCEIRO"] = FluxoDeAtividadeAcompanhamento.IDParceiro;
                // The talhao parameter is bound only when the formatted SQL contains
                // @IDTALHAOFISICO.
                if (FluxoDeAtividadeAcompanhamento.IDTalhaoFisico != null)
                {
                    oSQL.ParamByName["IDTALHAOFISICO"] = FluxoDeAtividadeAcompanhamento.IDTalhaoFisico;
                }
                return oSQL.Open<FluxoDeAtividadeAcompanhamentoOcorrencia>();
            }
        }
    }
}
