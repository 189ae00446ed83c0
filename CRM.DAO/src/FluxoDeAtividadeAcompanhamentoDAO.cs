/*
 * Reads and writes rows of the FLUXODEATIVIDADEACOMPANHAMENTO table, returning them as
 * FluxoDeAtividadeAcompanhamento objects or, in one method, as a list of enum descriptions. Most
 * reads open their own ISQLQuery from Contexto.Util.SQLQueryNewInstance on TransactionDB, let a
 * private PreparaSQL helper or inline code fill in the SQL text, and dispose the query when the
 * using block ends. Several sync and async pairs share one builder, so a filter changed in a
 * builder changes both variants. Most lookups combine IDParceiro, IDSafra, IDPropriedade and
 * IDTalhaoFisico with SITUACAO = 1 and date checks. The access-filtered queries also read
 * IDUsuario and IDFilial from Contexto.Instance and choose web or mobile profile tables.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.enums;
using CRM.Entidades.entidades;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Key lookup, saving, removal and GetStringPersistableAttributes are called on the base
    /// AbstractDAO. This class adds the query text and the order in which filters are appended to
    /// it.
    /// </summary>
    public class FluxoDeAtividadeAcompanhamentoDAO : AbstractDAO<FluxoDeAtividadeAcompanhamento>
    {
        #region Construtores

        /// <summary>
        /// Both arguments are optional and are handed unchanged to the base constructor. Every
        /// query below is opened on the TransactionDB member.
        /// </summary>
        public FluxoDeAtividadeAcompanhamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #endregion

        #region Privados

        /// <summary>
        /// The WHERE 1 = 1 placeholder lets the ID condition be appended with a leading AND. When
        /// no ID is given, nothing is appended, so the query spans the whole table and the caller
        /// reads whichever row the database returns first. The ID is bound as a parameter rather
        /// than written into the text.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDFluxoDeAtividadeAcompanhamento = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM FLUXODEATIVIDADEACOMPANHAMENTO
                           WHERE 1 = 1 ";

            if (IDFluxoDeAtividadeAcompanhamento.HasValue)
            {
                oSQL.SQL += " AND IDFLUXODEATIVIDADEACOMPANHAMENTO = @IDFLUXODEATIVIDADEACOMPANHAMENTO";

                oSQL.ParamByName["IDFLUXODEATIVIDADEACOMPANHAMENTO"] = IDFluxoDeAtividadeAcompanhamento;
            }
        }

        /// <summary>
        /// Joins each row to its FLUXODEATIVIDADE so the flow's validity dates can be tested. When
        /// both flags are false nothing is appended, and every joined row is returned.
        /// </summary>
        private void PreparaSQLGetList(bool apenasFluxosVigentes, bool apenasAcompanhamentosEmAndamento, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                            FROM FLUXODEATIVIDADEACOMPANHAMENTO
                           INNER JOIN FLUXODEATIVIDADE ON FLUXODEATIVIDADEACOMPANHAMENTO.IDFLUXODEATIVIDADE = FLUXODEATIVIDADE.IDFLUXODEATIVIDADE
                           WHERE 1 = 1";

            if (apenasFluxosVigentes)
            {
                // COALESCE turns a null DATAFIMVIGENCIA into CURRENT_DATE, so an open-ended flow
                // counts as valid. For example, a flow that started before today with no end
                // passes, while one starting tomorrow fails because today is below the lower
                // bound.
                oSQL.SQL += " AND CURRENT_DATE BETWEEN DATE(FLUXODEATIVIDADE.DATAINICIOVIGENCIA) AND COALESCE(DATE(FLUXODEATIVIDADE.DATAFIMVIGENCIA), CURRENT_DATE)";
            }

            if (apenasAcompanhamentosEmAndamento)
            {
                // With the flag on, only SITUACAO 1 is accepted and every other value is excluded.
                oSQL.SQL += " AND FLUXODEATIVIDADEACOMPANHAMENTO.SITUACAO = 1";
            }
        }

        private void PreparaSQLGetListByContratoFuturo(bool apenasFluxosVigentes, bool apenasAcompanhamentosEmAndamento, ISQLQuery oSQL)
        {
            // Contexto.Instance.ContextoWeb() chooses between the web and the mobile
            // profile-access table. The same test is repeated inside the NOT EXISTS subquery so
            // both references use the same table.
            string TabelaFluxoAcessoPerfil = Contexto.Instance.ContextoWeb() ? " LEFT JOIN FLUXODEATIVIDADEPERFILACESSO FAPA ON FAPA.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE " : " LEFT JOIN FLUXODEATIVIDADEPERFILACESSOMOVEL FAPA ON FAPA.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE ";
            oSQL.SQL = $@"
                        SELECT 
                          DISTINCT {GetStringPersistableAttributes("FAA", new string[] { })}
                        FROM 
                          FLUXODEATIVIDADEACOMPANHAMENTO FAA 
                          INNER JOIN FLUXODEATIVIDADE FA ON FA.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE 
                          {TabelaFluxoAcessoPerfil}
                          INNER JOIN FLUXODEATIVIDADEFILIAL FAF ON FAF.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE 
                          LEFT JOIN PERFILUSUARIOFILIALWEB PUFW ON PUFW.IDPERFILACESSOWEB = FAPA.IDPERFILACESSOWEB 
                          LEFT JOIN CONTRATOFUTURO CF ON CF.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE 
                        WHERE 
                        (
                              (
                                (PUFW.IDFILIAL = @IDFILIAL AND PUFW.IDUSUARIO = @IDUSUARIO)
	                            OR NOT EXISTS (SELECT 1 
			                               FROM { (Contexto.Instance.ContextoWeb()?"FLUXODEATIVIDADEPERFILACESSO":"FLUXODEATIVIDADEPERFILACESSOMOVEL") } FLUXO_ACESSO
			                               WHERE FLUXO_ACESSO.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE
			                               AND CURRENT_DATE BETWEEN FLUXO_ACESSO.DATAINICIOVIGENCIA AND COALESCE(FLUXO_ACESSO.DATAFIMVIGENCIA, CURRENT_DATE))
                              ) 
                              OR CF.IDUSUARIO = @IDUSUARIO
                        )
                        ";

            // Both values come from the current context and are bound as parameters.
            // GetListByContratoFuturo relies on @IDUSUARIO being set here when it appends its own
            // filter.
            oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
            oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

            // These conditions are appended after the closing parenthesis of the access block.
            // They are therefore ANDed with the whole OR expression, not with one branch of it.
            if (apenasFluxosVigentes)
            {
                oSQL.SQL += " AND CURRENT_DATE BETWEEN DATE(FA.DATAINICIOVIGENCIA) AND COALESCE(DATE(FA.DATAFIMVIGENCIA), CURRENT_DATE)";
            }

            if (apenasAcompanhamentosEmAndamento)
            {
                oSQL.SQL += " AND FAA.SITUACAO = 1";
            }
        }

        /// <summary>
        /// Because of the INNER JOIN on VINCULOIMOBILIARIO, a row whose IDPROPRIEDADE has no link
        /// row yields nothing. A row with several link rows appears several times, and the caller
        /// keeps only the first.
        /// </summary>
        private void PreparaSQLByIDFluxoDeAtividadeAcompanhamento(long IDFluxoDeAtividadeAcompanhamento, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("FAA", new string[] { })} 
                                FROM FLUXODEATIVIDADEACOMPANHAMENTO FAA
                               INNER JOIN VINCULOIMOBILIARIO VI ON FAA.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               WHERE 1 = 1 
                                 AND FAA.IDFLUXODEATIVIDADEACOMPANHAMENTO = {IDFluxoDeAtividadeAcompanhamento}";
        }

        /// <summary>
        /// Looks for a row with the given IDSafra on the IDPROPRIEDADE behind the given
        /// IDVinculoImobiliario. The row's DATAFIMVIGENCIA must be null or today or later, and
        /// SITUACAO must be 1.
        /// </summary>
        private void PreparaSQLVerificaExistenciaFluxo(long IDSafra, long IDVinculoImobiliario, ISQLQuery oSQL, long? IDTalhaoFisico, long? IDParceiro = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("FAA", new string[] { })} 
                                FROM FLUXODEATIVIDADEACOMPANHAMENTO FAA
                               INNER JOIN VINCULOIMOBILIARIO VI ON FAA.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               WHERE 1 = 1 
                                 AND VI.IDVINCULOIMOBILIARIO = {IDVinculoImobiliario} 
                                 AND FAA.IDSAFRA = {IDSafra}
                                 AND (FAA.DATAFIMVIGENCIA IS NULL OR FAA.DATAFIMVIGENCIA >= DATE(CURRENT_DATE)) 
                                 AND FAA.SITUACAO = {1}";
            // A null IDTalhaoFisico does not mean any value: it adds IDTALHAOFISICO IS NULL, so
            // only rows without one match. An IDParceiro of null or 0 adds no IDPARCEIRO filter at
            // all.
            if (IDTalhaoFisico != null)
                oSQL.SQL += $" AND FAA.IDTALHAOFISICO = {IDTalhaoFisico}";
            else
                oSQL.SQL += $" AND FAA.IDTALHAOFISICO IS NULL";

            if (IDParceiro != null && IDParceiro != 0)
                oSQL.SQL += $" AND FAA.IDPARCEIRO = {IDParceiro}";

            // Sorting by ID descending with LIMIT 1 picks the highest matching ID. For example, if
            // IDs 40 and 57 both match, 57 is returned.
            oSQL.SQL += $" ORDER BY FAA.IDFLUXODEATIVIDADEACOMPANHAMENTO DESC LIMIT 1";
        }

        #endregion

        #region Públicos


        /// <summary>
        /// COUNT(...) &gt; 0 makes the database return one boolean row, true when at least one row
        /// has this IDTALHAOFISICO. An aggregate without GROUP BY always yields one row, so LIMIT 1
        /// does not change the result.
        /// </summary>
        public bool VerificarVinculoTalhaoFisico(long IDTalhaoFisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT COUNT(IDFLUXODEATIVIDADEACOMPANHAMENTO)> 0 FROM FLUXODEATIVIDADEACOMPANHAMENTO WHERE IDTALHAOFISICO = {IDTalhaoFisico} LIMIT 1";

                return oSQL.OpenFirstOrDefault<bool>();
            }
        }

        /// <summary>
        /// A call with no argument binds to this overload, and PreparaSQLGet then adds no ID
        /// filter. A call with a plain long binds to the long overload below, because an exact
        /// match beats a conversion to long?, so that call goes through GetGeneric instead of this
        /// query.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento Get(long? IDFluxoDeAtividadeAcompanhamento = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividadeAcompanhamento);

                return oSQL.OpenFirstOrDefault<FluxoDeAtividadeAcompanhamento>();
            }
        }

        /// <summary>
        /// Delegates to the base GetGeneric and does not use PreparaSQLGet. GetAsync does use
        /// PreparaSQLGet, so the sync and async single-ID reads take different paths.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento Get(long IDFluxoDeAtividadeAcompanhamento)
        {
            return GetGeneric(IDFluxoDeAtividadeAcompanhamento);
        }

        public async Task<FluxoDeAtividadeAcompanhamento> GetAsync(long IDFluxoDeAtividadeAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDFluxoDeAtividadeAcompanhamento);

                return await oSQL.OpenFirstOrDefaultAsync<FluxoDeAtividadeAcompanhamento>();
            }
        }

        /// <summary>
        /// Both save methods pass the object straight to the base SaveChanges pair with no checks
        /// of their own.
        /// </summary>
        public async Task SalvarAsync(FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento)
        {
            await SaveChangesAsync(FluxoDeAtividadeAcompanhamento);
        }
        public void Salvar(FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento)
        {
            SaveChanges(FluxoDeAtividadeAcompanhamento);
        }

        public void Remover(long IDFluxoDeAtividadeAcompanhamento)
        {
            Remove(IDFluxoDeAtividadeAcompanhamento);
        }

        /// <summary>
        /// GetList and GetListAsync share PreparaSQLGetList and both default to filtering on valid
        /// flows and SITUACAO 1. Passing false for either flag widens the result.
        /// </summary>
        public List<FluxoDeAtividadeAcompanhamento> GetList(bool apenasFluxosVigentes = true, bool apenasAcompanhamentosEmAndamento = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetList(apenasFluxosVigentes, apenasAcompanhamentosEmAndamento, oSQL);

                return oSQL.Open<FluxoDeAtividadeAcompanhamento>();
            }
        }

        public async Task<List<FluxoDeAtividadeAcompanhamento>> GetListAsync(bool apenasFluxosVigentes = true, bool apenasAcompanhamentosEmAndamento = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetList(apenasFluxosVigentes, apenasAcompanhamentosEmAndamento, oSQL);

                return await oSQL.OpenAsync<FluxoDeAtividadeAcompanhamento>();
            }
        }

        /// <summary>
        /// Uses SELECT * instead of the persistable attribute list and applies no SITUACAO or date
        /// filter, so it returns every row of the given flow.
        /// </summary>
        public List<FluxoDeAtividadeAcompanhamento> GetListByIDFluxoDeAtividade(long IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT * FROM FLUXODEATIVIDADEACOMPANHAMENTO WHERE IDFLUXODEATIVIDADE = {IDFluxoDeAtividade}";

                return oSQL.Open<FluxoDeAtividadeAcompanhamento>();
            }
        }

        public List<FluxoDeAtividadeAcompanhamento> GetListByContratoFuturo(bool apenasFluxosVigentes = true, bool apenasAcompanhamentosEmAndamento = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByContratoFuturo(apenasFluxosVigentes, apenasAcompanhamentosEmAndamento, oSQL);

                oSQL.SQL += @" AND FAA.IDUSUARIOCADASTRO IN (
                        SELECT DISTINCT U.IDUSUARIO
                                     FROM
                                         USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = U.IDUSUARIO
                                     GROUP BY
                                         U.IDUSUARIO
                                     ORDER BY
                                         U.IDUSUARIO
                )";

                return oSQL.Open<FluxoDeAtividadeAcompanhamento>();
            }
        }

        /// <summary>
        /// VerificaExistenciaFluxoAsync and VerificaExistenciaFluxo share
        /// PreparaSQLVerificaExistenciaFluxo and differ only in whether the single row is read
        /// asynchronously.
        /// </summary>
        public async Task<FluxoDeAtividadeAcompanhamento> VerificaExistenciaFluxoAsync(long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico = null, long? IDParceiro = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLVerificaExistenciaFluxo(IDSafra, IDVinculoImobiliario, oSQL, IDTalhaoFisico, IDParceiro);

                return await oSQL.OpenFirstOrDefaultAsync<FluxoDeAtividadeAcompanhamento>();
            }
        }
        public FluxoDeAtividadeAcompanhamento VerificaExistenciaFluxo(long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico = null, long? IDParceiro = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLVerificaExistenciaFluxo(IDSafra, IDVinculoImobiliario, oSQL, IDTalhaoFisico, IDParceiro);

                return oSQL.OpenFirstOrDefault<FluxoDeAtividadeAcompanhamento>();
            }
        }

        /// <summary>
        /// Returns the FluxoDeAtividadeAcompanhamento row with the given ID, read through the
        /// VINCULOIMOBILIARIO join built by PreparaSQLByIDFluxoDeAtividadeAcompanhamento.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento GetFluxoDeAtividadeByIDFluxoDeAtividadeAcompanhamento(long IDFluxoDeAtividadeAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLByIDFluxoDeAtividadeAcompanhamento(IDFluxoDeAtividadeAcompanhamento, oSQL);

                return oSQL.OpenFirstOrDefault<FluxoDeAtividadeAcompanhamento>();
            }
        }

        /// <summary>
        /// Matches by IDVinculoImobiliario, IDTalhaoFisico, IDSafra and IDVariedade. IDVariedade is
        /// reached through FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO and PLANTIOCOLHEITA, so a row with
        /// no planting link is never found. Unlike VerificaExistenciaFluxo, there is no SITUACAO or
        /// end-date filter. All matches are loaded and LINQ FirstOrDefault keeps the first, or null
        /// if the list is empty; with no ORDER BY, the database decides which match comes first.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento VerificaExistenciaFluxoPorVariedade(long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico = null, long? IDVariedade = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("FA")}
                                FROM 
	                                FLUXODEATIVIDADEACOMPANHAMENTO FA
                                    INNER JOIN VINCULOIMOBILIARIO VI ON FA.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                    INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO FAP ON FAP.IDFLUXODEATIVIDADEACOMPANHAMENTO = FA.IDFLUXODEATIVIDADEACOMPANHAMENTO 
                                    INNER JOIN PLANTIOCOLHEITA P ON P.IDPLANTIOCOLHEITA = FAP.IDPLANTIO
                                WHERE 
	                                VI.IDVINCULOIMOBILIARIO = {IDVinculoImobiliario} AND 
                                    FA.IDTALHAOFISICO = {IDTalhaoFisico} AND
	                                FA.IDSAFRA = {IDSafra} AND
	                                P.IDVARIEDADE = {IDVariedade} ";

                return oSQL.Open<FluxoDeAtividadeAcompanhamento>().FirstOrDefault();
            }
        }
        /// <summary>
        /// Método para buscar vinculo Acompanhamento do Parceiro
        /// </summary>
        /// <param name="IDParceiro">Id do Parceiro</param>
        /// <returns>Lista de Fluxos do Parceiro</returns>
        public async Task<List<FluxoDeAtividadeAcompanhamento>> FluxoDeAtividadeAcompanhamentoPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Only IDFLUXODEATIVIDADEACOMPANHAMENTO and SITUACAO are selected, so the other
                // properties of each returned object are not loaded by this query.
                oSQL.SQL = $@"  SELECT IDFLUXODEATIVIDADEACOMPANHAMENTO,
	                                    SITUACAO
                                FROM 
	                                FLUXODEATIVIDADEACOMPANHAMENTO FA
                                WHERE SITUACAO = 1 
                                AND FA.IDPARCEIRO = {IDParceiro}";

                return await oSQL.OpenAsync<FluxoDeAtividadeAcompanhamento>();
            }
        }

        /// <summary>
        /// Searches rows with SITUACAO 1 and a DATAFIMVIGENCIA that is null or not yet past, for
        /// one IDParceiro, optionally narrowed by IDSafra and IDPropriedade. IDFluxoDeAtividade
        /// appears only inside a SQL comment, so it never filters. In this branch a null IDSafra
        /// adds IDSAFRA IS NULL, and a null IDPropriedade adds no condition.
        /// </summary>
        public async Task<FluxoDeAtividadeAcompanhamento> BuscaFluxoExistenteAsync(long IDFluxoDeAtividade, long? IDSafra, long IDParceiro, long? IDPropriedade, long? IDTalhaofisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                //Caso Nulo Passa O Talhão Nulo
                if(IDTalhaofisico == null)
                {
                    oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("FA")}
                                FROM 
	                                FLUXODEATIVIDADEACOMPANHAMENTO FA
                                WHERE 
                                    1 = 1 AND
	                                {(IDSafra != null ? $" FA.IDSAFRA = {IDSafra} AND " : $" FA.IDSAFRA IS NULL AND ")}
                                    FA.IDPARCEIRO = {IDParceiro} AND
	                                 {$"{(IDPropriedade != null ? $" FA.IDPROPRIEDADE = {IDPropriedade} AND " : $"")}"}
                                    (FA.DATAFIMVIGENCIA IS NULL OR FA.DATAFIMVIGENCIA >= DATE(CURRENT_DATE)) AND 
                                    FA.SITUACAO = 1";
                }
                //Caso não nulo parametro de busca Talhão é somado com a busca anterior
                else 
                {
                    // With IDTalhaofisico given, the UNION returns both the rows for that exact
                    // value and the rows with a null IDTALHAOFISICO. In the second select a null
                    // IDSafra adds nothing, so any IDSAFRA matches there. UNION also removes
                    // duplicate rows, and without an ORDER BY the exact-match row is not
                    // guaranteed to be read first.
                    oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("FA")}
                                FROM 
	                                FLUXODEATIVIDADEACOMPANHAMENTO FA
                                WHERE 
                                    1 = 1 AND
	                                {(IDSafra != null ? $" FA.IDSAFRA = {IDSafra} AND " : $" FA.IDSAFRA IS NULL AND ")}
                                    FA.IDPARCEIRO = {IDParceiro} AND
	                                {$"{(IDPropriedade != null ? $" FA.IDPROPRIEDADE = {IDPropriedade} AND " : $"")}"}
                                    FA.IDTALHAOFISICO = {IDTalhaofisico.Value} AND
                                    (FA.DATAFIMVIGENCIA IS NULL OR FA.DATAFIMVIGENCIA >= DATE(CURRENT_DATE)) AND 
                                    FA.SITUACAO = 1
                                UNION
                                SELECT
	                                {GetStringPersistableAttributes("FA")}
                                FROM 
	                                FLUXODEATIVIDADEACOMPANHAMENTO FA
                                WHERE 
                                    1 = 1 AND
                                    /*FA.IDFLUXODEATIVIDADE = {IDFluxoDeAtividade} AND */
	                                {(IDSafra != null ? $" FA.IDSAFRA = {IDSafra} AND " : $"")}
                                    FA.IDPARCEIRO = {IDParceiro} AND
	                                {$"{(IDPropriedade != null ? $" FA.IDPROPRIEDADE = {IDPropriedade} AND " : $"")}"}
                                    FA.IDTALHAOFISICO IS NULL AND
                                    (FA.DATAFIMVIGENCIA IS NULL OR FA.DATAFIMVIGENCIA >= DATE(CURRENT_DATE)) AND 
                                    FA.SITUACAO = 1";

                }


                return await oSQL.OpenFirstOrDefaultAsync<FluxoDeAtividadeAcompanhamento>();
            }
        }
        /// <summary>
        /// Busca todas as atividades que ja foram cadastradas para uma determinada chave de fluxo
        /// </summary>
        public List<string> GetTodasAtividadesDaChaveAsync(long IDSafra, long IDParceiro, long IDPropriedade, long? IDTalhaoFisico)
        {
            List<string> AtividadesRealizadas = new List<string>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Every value of the enum is collected so that the numbers returned by the queries
                // can be mapped back to their members further down.
                List<FluxoDeAtividadeEtapaAtividadeAtividade> AtividadesComparacao = ((FluxoDeAtividadeEtapaAtividadeAtividade[])Enum.GetValues(typeof(FluxoDeAtividadeEtapaAtividadeAtividade))).Cast<FluxoDeAtividadeEtapaAtividadeAtividade>().ToList();

                foreach (FluxoDeAtividadeEtapaAtividadeAtividade TipoAtividade in AtividadesComparacao)
                {
                    switch (TipoAtividade)
                    {
                        // These members get no query and are skipped; continue moves on to the
                        // next member.
                        case FluxoDeAtividadeEtapaAtividadeAtividade.Nenhuma:
                        case FluxoDeAtividadeEtapaAtividadeAtividade.EtapaFinal:
                        case FluxoDeAtividadeEtapaAtividadeAtividade.EntregaDoProdutor:
                        case FluxoDeAtividadeEtapaAtividadeAtividade.FormulariosSaida:
                        case FluxoDeAtividadeEtapaAtividadeAtividade.FormulariosEntrada:
                        case FluxoDeAtividadeEtapaAtividadeAtividade.ContratoFuturo:
                        case FluxoDeAtividadeEtapaAtividadeAtividade.PesagemProdutor:
                        case FluxoDeAtividadeEtapaAtividadeAtividade.Resultado:
                        case FluxoDeAtividadeEtapaAtividadeAtividade.Romaneio:
                            continue;
                        default:
                            // In the default branch the table name is the enum member's own name,
                            // so renaming a member changes which table is queried.
                            string SQLTabela = TipoAtividade.ToString();
                            switch (TipoAtividade)
                            {
                                // Ocorrencia and PlantioColheita read from tables whose names
                                // differ from the member name, and PlantioColheita also requires
                                // F.TIPO = 0. Each select returns a fixed number as ATIVIDADE,
                                // which is later matched to an enum member by its integer value.
                                case FluxoDeAtividadeEtapaAtividadeAtividade.Ocorrencia:
                                    oSQL.SQL = $@"SELECT 5 AS ATIVIDADE 
                                            FROM OCORRENCIAIDENTIFICADA F
                                           INNER JOIN ATENDIMENTO A ON F.IDATENDIMENTO = A.IDATENDIMENTO
                                           WHERE F.IDSAFRA = {IDSafra} 
                                             AND A.IDPARCEIRO = {IDParceiro} 
                                             AND F.IDVINCULOIMOBILIARIO = {IDPropriedade} ";

                                    break;
                                case FluxoDeAtividadeEtapaAtividadeAtividade.PlantioColheita:
                                    oSQL.SQL = $@"SELECT 7 AS ATIVIDADE 
                                            FROM PLANTIOCOLHEITA F
                                           INNER JOIN ATENDIMENTO A ON F.IDATENDIMENTO = A.IDATENDIMENTO
                                           WHERE F.IDSAFRA = {IDSafra} 
                                             AND A.IDPARCEIRO = {IDParceiro} 
                                             AND F.IDVINCULOIMOBILIARIO = {IDPropriedade} 
                                             AND F.TIPO = 0";

                                    break;
                                default:
                                    // The member's integer value is selected as a quoted literal,
                                    // so each row found carries that number back to be read as an
                                    // int below.
                                    oSQL.SQL = $@"SELECT '{(int)TipoAtividade}' AS ATIVIDADE 
                                            FROM {SQLTabela} F
                                           INNER JOIN ATENDIMENTO A ON F.IDATENDIMENTO = A.IDATENDIMENTO
                                           WHERE F.IDSAFRA = {IDSafra} 
                                             AND A.IDPARCEIRO = {IDParceiro} 
                                             AND F.IDVINCULOIMOBILIARIO = {IDPropriedade} ";
                                    break;
                            }

                            // A null IDTalhaoFisico becomes -1 and takes the IS NULL branch; an ID
                            // of -1 is treated the same way. The column tested here is IDTALHAO,
                            // and IDPropriedade is compared with F.IDVINCULOIMOBILIARIO.
                            if ((IDTalhaoFisico ?? -1) != -1)
                            {
                                oSQL.SQL += $" AND F.IDTALHAO = {IDTalhaoFisico}";
                            }
                            else
                            {
                                oSQL.SQL += $" AND F.IDTALHAO IS NULL";
                            }

                            // caso ja exista algum registro é adicionado a lista de retorno dos tipos de atividade que possui vinculo
                            int tipodeFluxoencontrado = oSQL.OpenFirstOrDefault<int>();
                            // Zero is taken to mean no row was found. If, say, the default branch
                            // returns 12, the member whose integer value is 12 is looked up and
                            // its description is added.
                            if (tipodeFluxoencontrado != 0)
                            {
                                AtividadesRealizadas.Add(AtividadesComparacao.Where(p => ((int)p) == tipodeFluxoencontrado).FirstOrDefault().GetEnumDescription());
                            }
                            // This break only leaves the switch; the foreach continues with the
                            // next member.
                            break;
                    }
                }

            }

            return AtividadesRealizadas;
        }

        /// <summary>
        /// The sync and async variants share
        /// PreparaSQLFluxoDeAtividadeAcompanhamentoPainelPorParceiro and read a single row.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamentoPainelPorParceiro(long IDParceiro, long? IDPainelAtendimentosFluxo, long? IDFluxoDeAtividade = null, long? IDPainelAtendimentos = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLFluxoDeAtividadeAcompanhamentoPainelPorParceiro(IDParceiro, IDPainelAtendimentosFluxo, IDFluxoDeAtividade, IDPainelAtendimentos, oSQL);

                return oSQL.OpenFirstOrDefault<FluxoDeAtividadeAcompanhamento>();
            }
        }

        public async Task<FluxoDeAtividadeAcompanhamento> FluxoDeAtividadeAcompanhamentoPainelPorParceiroAsync(long IDParceiro, long? IDPainelAtendimentosFluxo, long? IDFluxoDeAtividade = null, long? IDPainelAtendimentos = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLFluxoDeAtividadeAcompanhamentoPainelPorParceiro(IDParceiro, IDPainelAtendimentosFluxo, IDFluxoDeAtividade, IDPainelAtendimentos, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<FluxoDeAtividadeAcompanhamento>();
            }
        }

        /// <summary>
        /// Unlike BuscaFluxoExistenteAsync, this version filters on IDFluxoDeAtividade and adds no
        /// condition for a null IDSafra instead of IS NULL. It has no DATAFIMVIGENCIA check, so
        /// rows past their end date with SITUACAO 1 can be returned.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento BuscaFluxoExistente(long IDFluxoDeAtividade, long? IDSafra, long IDParceiro, long? IDPropriedade, long? IDTalhaofisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                //Caso Nulo Passa O Talhão Nulo
                if (IDTalhaofisico == null)
                {
                    oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("FA")}
                                FROM 
	                                FLUXODEATIVIDADEACOMPANHAMENTO FA
                                WHERE 
                                    FA.IDFLUXODEATIVIDADE = {IDFluxoDeAtividade} AND
	                                {$"{(IDSafra != null ? $" FA.IDSAFRA = {IDSafra} AND " : $"")}"}
                                    FA.IDPARCEIRO = {IDParceiro} AND
	                                 {$"{(IDPropriedade != null ? $" FA.IDPROPRIEDADE = {IDPropriedade} AND " : $"")}"}
                                    FA.SITUACAO = 1";
                }
                //Caso não nulo parametro de busca Talhão é somado com a busca anterior
                else
                {
                    // Follows the same UNION pattern as the async version: exact IDTALHAOFISICO
                    // rows plus rows with a null IDTALHAOFISICO, under the same other filters. No
                    // ORDER BY decides which row is read first.
                    oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("FA")}
                                FROM 
	                                FLUXODEATIVIDADEACOMPANHAMENTO FA
                                WHERE 
                                    FA.IDFLUXODEATIVIDADE = {IDFluxoDeAtividade} AND
	                                {$"{(IDSafra != null ? $" FA.IDSAFRA = {IDSafra} AND " : $"")}"}
                                    FA.IDPARCEIRO = {IDParceiro} AND
	                                {$"{(IDPropriedade != null ? $" FA.IDPROPRIEDADE = {IDPropriedade} AND " : $"")}"}
                                    FA.IDTALHAOFISICO = {IDTalhaofisico.Value} AND
                                    FA.SITUACAO = 1
                                UNION
                                SELECT
	                                {GetStringPersistableAttributes("FA")}
                                FROM 
	                                FLUXODEATIVIDADEACOMPANHAMENTO FA
                                WHERE 
                                    FA.IDFLUXODEATIVIDADE = {IDFluxoDeAtividade} AND
	                                {$"{(IDSafra != null ? $" FA.IDSAFRA = {IDSafra} AND " : $"")}"}
                                    FA.IDPARCEIRO = {IDParceiro} AND
	                                {$"{(IDPropriedade != null ? $" FA.IDPROPRIEDADE = {IDPropriedade} AND " : $"")}"}
                                    FA.IDTALHAOFISICO IS NULL AND
                                    FA.SITUACAO = 1";
                }
                return oSQL.OpenFirstOrDefault<FluxoDeAtividadeAcompanhamento>();
            }
        }

        /// <summary>
        /// Joins through the PAINELATENDIMENTOS tables to find a row for IDParceiro with SITUACAO
        /// 1, whose flow is currently valid and whose ORIGEM equals FluxoDeAtividadeOrigem.Ride
        /// converted to a number. The INNER JOIN on PAINELATENDIMENTOSATENDIMENTO requires at least
        /// one row there and can repeat a match once per such row; only the first row is read.
        /// </summary>
        private void PreparaSQLFluxoDeAtividadeAcompanhamentoPainelPorParceiro(long IDParceiro, long? IDPainelAtendimentosFluxo, long? IDFluxoDeAtividade, long? IDPainelAtendimentos, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("FA")}
                                FROM 
	                                FLUXODEATIVIDADEACOMPANHAMENTO FA
                                    INNER JOIN FLUXODEATIVIDADE ON FA.IDFLUXODEATIVIDADE = FLUXODEATIVIDADE.IDFLUXODEATIVIDADE
                                    INNER JOIN PAINELATENDIMENTOSFLUXO PAF ON FLUXODEATIVIDADE.IDFLUXODEATIVIDADE = PAF.IDFLUXODEATIVIDADE
                                    INNER JOIN PAINELATENDIMENTOS PA ON PA.IDPAINELATENDIMENTOSFLUXO = PAF.IDPAINELATENDIMENTOSFLUXO
                                    INNER JOIN PAINELATENDIMENTOSATENDIMENTO PAA ON PA.IDPAINELATENDIMENTOS = PAA.IDPAINELATENDIMENTOS
                                WHERE
	                                CURRENT_DATE BETWEEN DATE(FLUXODEATIVIDADE.DATAINICIOVIGENCIA) AND COALESCE(DATE(FLUXODEATIVIDADE.DATAFIMVIGENCIA), CURRENT_DATE) AND
                                    FA.IDPARCEIRO = {IDParceiro} AND
                                    FA.ORIGEM = {Convert.ToInt64(FluxoDeAtividadeOrigem.Ride)} AND
                                    FA.SITUACAO = 1 ";

            // Each optional ID adds one more AND, and a null ID leaves that level unrestricted.
            if (IDPainelAtendimentosFluxo != null)
            {
                oSQL.SQL += $" AND PAF.IDPAINELATENDIMENTOSFLUXO = {IDPainelAtendimentosFluxo} ";
            }

            if (IDFluxoDeAtividade != null)
            {
                oSQL.SQL += $" AND PAF.IDFLUXODEATIVIDADE = {IDFluxoDeAtividade} ";
            }

            if (IDPainelAtendimentos != null)
            {
                oSQL.SQL += $" AND PA.IDPAINELATENDIMENTOS = {IDPainelAtendimentos} ";
            }
        }

        #endregion
        /// <summary>
        /// Looks up by IDParceiro, IDSafra and IDPropriedade with no SITUACAO or date filter. A
        /// null IDTalhaoFisico adds no condition, so any value matches, unlike
        /// VerificaExistenciaFluxo, where null means IS NULL. With no ORDER BY, the database picks
        /// which match is read.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento GetByChave(long IDParceiro, long IDSafra, long IDPropriedade, long? IDTalhaoFisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM FLUXODEATIVIDADEACOMPANHAMENTO
                    WHERE IDSAFRA = {IDSafra}
                    AND IDPARCEIRO = {IDParceiro}
                    AND IDPROPRIEDADE = {IDPropriedade}";
                if (IDTalhaoFisico != null)
                {
                    oSQL.SQL += $" AND IDTALHAOFISICO = {IDTalhaoFisico} ";
                }

                return oSQL.OpenFirstOrDefault<FluxoDeAtividadeAcompanhamento>();
            }
        }
        /// <summary>
        /// As in the listing by future contract, the profile tables are LEFT JOINs, so a follow-up
        /// also qualifies through the contract owner when its flow has no profile row or no
        /// matching user-profile row. Profile validity dates are not checked here.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento VerificaVisualizarFluxo(long IDParceiro, long IDSafra, long IDPropriedade, long? IDTalhaoFisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                string TabelaFluxoAcessoPerfil = "";
                // Chooses the web or mobile profile-access table, the same choice made in
                // PreparaSQLGetListByContratoFuturo.
                if (Contexto.Instance.ContextoWeb())
                {
                    TabelaFluxoAcessoPerfil = " LEFT JOIN FLUXODEATIVIDADEPERFILACESSO FAPA ON FAPA.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE ";
                }
                else
                {
                    TabelaFluxoAcessoPerfil = " LEFT JOIN FLUXODEATIVIDADEPERFILACESSOMOVEL FAPA ON FAPA.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE ";
                }
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("FAA")} FROM FLUXODEATIVIDADEACOMPANHAMENTO FAA
                        {TabelaFluxoAcessoPerfil}
                        INNER JOIN FLUXODEATIVIDADEFILIAL FAF ON FAF.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE
                        LEFT JOIN PERFILUSUARIOFILIALWEB PUFW ON PUFW.IDPERFILACESSOWEB = FAPA.IDPERFILACESSOWEB
                        LEFT JOIN CONTRATOFUTURO CF ON CF.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE
                    WHERE FAA.IDSAFRA = {IDSafra}
                    AND FAA.IDPARCEIRO = {IDParceiro}
                    AND FAA.IDPROPRIEDADE = {IDPropriedade}";

                if (IDTalhaoFisico != null)
                {
                    oSQL.SQL += $" AND FAA.IDTALHAOFISICO = {IDTalhaoFisico} ";
                }
                // The access condition is appended last so it is ANDed with all the key filters.
                // Unlike the list query there is no NOT EXISTS alternative, and SITUACAO is not
                // tested.
                oSQL.SQL += $" AND ((PUFW.IDFILIAL = @IDFILIAL AND PUFW.IDUSUARIO = @IDUSUARIO) OR CF.IDUSUARIO = @IDUSUARIO) ";

                // The parameters are bound after the SQL text is complete, and both come from the
                // current context.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                return oSQL.OpenFirstOrDefault<FluxoDeAtividadeAcompanhamento>();
            }
        }
    }
}
