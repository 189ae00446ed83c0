/*
 * Reads and writes machine evaluation records (table AVALIACAOMAQUINAAPLICADA) on top of
 * AbstractDAO's generic save and existence check. The list methods go through two private builders
 * that produce the same joined SELECT. One of them also turns a status word into its numeric code.
 * The other lookups write their own SQL with the IDs formatted straight into the text. New
 * evaluations are created either by a parameterized INSERT or by filling an entity and passing it
 * to SaveChanges, with IDs and codes from Controller and user, branch and clock from
 * Contexto.Instance. Each query uses a new query object bound to the DAO's TransactionDB and
 * disposes it afterwards.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoMaquinaAplicadaDAO : AbstractDAO<AvaliacaoMaquinaAplicada>
    {
        public AvaliacaoMaquinaAplicadaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Builds the joined listing query for GetList, optionally filtered by status and by the
        /// current validity window.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, bool apenasVigentes = false, string situacao = "")
        {

            string strSituacao = "";

            // Status words are matched case-insensitively, so "em_andamento" becomes "2". Any
            // other non-empty text, such as "2" itself or an unknown word, is passed through
            // unchanged and used as the parameter value.
            if (situacao != "")
            {
                switch (situacao.ToUpper())
                {
                    case "PENDENTE":
                        situacao = "1";
                        break;
                    case "EM_ANDAMENTO":
                        situacao = "2";
                        break;
                    case "CONCLUIDA":
                        situacao = "3";
                        break;
                }
            }

            // The status filter is added whenever the text is non-empty after mapping, so an empty
            // string lists every status.
            if (situacao != "")
            {
                strSituacao = " AND AMA.SITUACAO = @SITUACAO ";
            }

            // All joins are inner, so an evaluation with no matching configurator, product,
            // partner link or user is left out. A machine linked to several partners returns one
            // row per partner. DESCRICAOETAPA is always NULL here.
            oSQL.SQL = @"  SELECT 
	                            " + GetStringPersistableAttributes("AMA") + @" ,
	                            AMA.DATAHORACADASTRO AS DATAAVALIACAO,
	                            CA.DESCRICAO AS DESCRICAOCONFIGURADOR,
	                            P.DESCRICAO AS DESCRICAOMAQUINA,
	                            PARCEIRO.NOME AS DESCRICAOPARCEIRO,
	                            U.NOME AS DESCRICAOSOLICITANTE,
	                            NULL AS DESCRICAOETAPA
                            FROM 
	                            AVALIACAOMAQUINAAPLICADA AMA
	                            INNER JOIN CONFIGURADORAVALIACAO CA ON CA.IDCONFIGURADORAVALIACAO = AMA.IDCONFIGURADORAVALIACAO
	                            INNER JOIN MAQUINA M ON M.IDMAQUINA = AMA.IDMAQUINA
	                            INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
	                            INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
	                            INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = PM.IDPARCEIRO
	                            INNER JOIN USUARIO U ON U.IDUSUARIO = AMA.IDUSUARIOCADASTRO
                            WHERE 
	                            1 = 1 
                            ";

            oSQL.SQL += strSituacao;

            // A null start or end date is replaced by today, so an open-ended bound always passes.
            if (apenasVigentes)
            {
                oSQL.SQL += " AND CURRENT_DATE BETWEEN COALESCE(DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE) = TRUE ";
            }

            // ORDER BY is appended after every WHERE condition, because SQL needs filters to come
            // before the sort.
            oSQL.SQL += " ORDER BY CODIGO ASC";

            // The parameter is bound only when the status condition was added, so the placeholder
            // and its value stay paired.
            if (situacao != "")
            {
                oSQL.ParamByName["SITUACAO"] = situacao;
            }
        }

        /// <summary>
        /// Same joined SELECT and ordering as PreparaSQLGet, without a status filter. Used by
        /// GetListAsync.
        /// </summary>
        private void PreparaSQLGetList(ISQLQuery oSQL, bool apenasVigentes = false)
        {
            oSQL.SQL = @"  SELECT 
	                            " + GetStringPersistableAttributes("AMA") + @" ,
	                            AMA.DATAHORACADASTRO AS DATAAVALIACAO,
	                            CA.DESCRICAO AS DESCRICAOCONFIGURADOR,
	                            P.DESCRICAO AS DESCRICAOMAQUINA,
	                            PARCEIRO.NOME AS DESCRICAOPARCEIRO,
	                            U.NOME AS DESCRICAOSOLICITANTE,
	                            NULL AS DESCRICAOETAPA
                            FROM 
	                            AVALIACAOMAQUINAAPLICADA AMA
	                            INNER JOIN CONFIGURADORAVALIACAO CA ON CA.IDCONFIGURADORAVALIACAO = AMA.IDCONFIGURADORAVALIACAO
	                            INNER JOIN MAQUINA M ON M.IDMAQUINA = AMA.IDMAQUINA
	                            INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
	                            INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
	                            INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = PM.IDPARCEIRO
	                            INNER JOIN USUARIO U ON U.IDUSUARIO = AMA.IDUSUARIOCADASTRO
                            WHERE 
	                            1 = 1 
                            ";

            if (apenasVigentes)
            {
                oSQL.SQL += " AND CURRENT_DATE BETWEEN COALESCE(DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE) = TRUE ";
            }

            oSQL.SQL += " ORDER BY CODIGO ASC";
        }

        /// <summary>
        /// Lists every evaluation of one machine with its configurator description, machine value
        /// and a computed VIGENTE flag.
        /// </summary>
        public List<AvaliacaoMaquinaAplicada> GetMaquinaAvaliacoes(long IdMaquina)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // VIGENTE is 'SIM' when the registration date plus the configurator's
                // DIASVALIDADEVIGENCIA days is on or after today. For example, an evaluation
                // registered 10 days ago with 30 days of validity ends 20 days from now, which
                // gives 'SIM'. With 5 days of validity it ended 5 days ago, which gives 'NAO'.
                query.SQL = string.Format(@"SELECT 
                        AVA.IDAVALIACAOMAQUINAAPLICADA,
                        C.DESCRICAO AS DESCRICAOCONFIGURADOR, 
                        AVA.DATAHORACADASTRO AS DATAAVALIACAO, 
                        AVA.SITUACAO AS SITUACAO,                          
                        M.VALOR AS VALORMAQUINA,
                        CASE 
			            WHEN DATE(AVA.DATAHORACADASTRO,'+'|| printf('%i',C.DIASVALIDADEVIGENCIA)||' day') >= CURRENT_DATE THEN 'SIM'
			            ELSE 'NAO'
			            END VIGENTE
                        FROM AVALIACAOMAQUINAAPLICADA AVA 
                        INNER JOIN CONFIGURADORAVALIACAO C USING(IDCONFIGURADORAVALIACAO)
                        INNER JOIN MAQUINA M USING(IDMAQUINA)
                        WHERE AVA.IDMAQUINA = {0}", IdMaquina);
                return query.Open<AvaliacaoMaquinaAplicada>();
            }
        }

        /// <summary>
        /// Returns only the ID and status of a partner's evaluations whose SITUACAO is 1, 2 or 4.
        /// This leaves out 3, the code that PreparaSQLGet maps from "CONCLUIDA".
        /// </summary>
        public async Task<List<AvaliacaoMaquinaAplicada>> GetMaquinasValidasPorParceiroAsync(long idParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT AVA.IDAVALIACAOMAQUINAAPLICADA,
                                     AVA.SITUACAO                        
                              FROM AVALIACAOMAQUINAAPLICADA AVA 
                              WHERE AVA.IDPARCEIRO = {0}
                              AND AVA.SITUACAO IN (1, 2, 4)", idParceiro);
                return await oSQL.OpenAsync<AvaliacaoMaquinaAplicada>();
            }
        }

        /// <summary>
        /// Synchronous status-filterable listing. Validity filtering is always off here.
        /// </summary>
        public List<AvaliacaoMaquinaAplicada> GetList(string situacao = "")
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(query, false, situacao);
                return query.Open<AvaliacaoMaquinaAplicada>();
            }
        }

        /// <summary>
        /// Unfiltered asynchronous listing. It has no status parameter, unlike GetList.
        /// </summary>
        public async Task<List<AvaliacaoMaquinaAplicada>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetList(oSQL);
                return await oSQL.OpenAsync<AvaliacaoMaquinaAplicada>();
            }
        }

        /// <summary>
        /// The existence check decides which stamps are set. A new record gets its creating user
        /// and creation time, and an existing one gets only its last-change time. The stamps must
        /// be set before SaveChanges so that they are persisted.
        /// </summary>
        public void Salvar(AvaliacaoMaquinaAplicada AvaliacaoMaquinaAplicada)
        {
            if (!GetGenericExists(AvaliacaoMaquinaAplicada))
            {
                AvaliacaoMaquinaAplicada.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                AvaliacaoMaquinaAplicada.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                AvaliacaoMaquinaAplicada.DataHoraUltimaAlteracao = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(AvaliacaoMaquinaAplicada);
        }

        /// <summary>
        /// Asynchronous twin of Salvar, with the same choice between creation stamps and
        /// last-change stamp.
        /// </summary>
        public async Task SalvarAsync(AvaliacaoMaquinaAplicada AvaliacaoMaquinaAplicada)
        {
            if (!await GetGenericExistsAsync(AvaliacaoMaquinaAplicada))
            {
                AvaliacaoMaquinaAplicada.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                AvaliacaoMaquinaAplicada.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                AvaliacaoMaquinaAplicada.DataHoraUltimaAlteracao = Contexto.Instance.DataHoraAtual;
            }
            await SaveChangesAsync(AvaliacaoMaquinaAplicada);
        }

        /// <summary>
        /// Inserts a new evaluation directly with status 1. It returns the generated CODIGO, not
        /// the ID, when exactly one row was written, and 0 otherwise.
        /// </summary>
        public int GravarAvaliacoes(long IdMaquina, long IdConfiguradorAvaliacao, long IdParceiro, int IdEtapa = 1)
        {
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ID is requested inside the DAO's transaction. The code comes from a separate
                // CODIGO sequence, and the caller gets this code back.
                var lngId = Controller.GetNextID("AVALIACAOMAQUINAAPLICADA", "IDAVALIACAOMAQUINAAPLICADA", null, TransactionDB);
                var intCodigo = Controller.GetProxCodigoSmart("AVALIACAOMAQUINAAPLICADA", "CODIGO");

                sql.SQL = @"INSERT 
                                    INTO AVALIACAOMAQUINAAPLICADA (IDAVALIACAOMAQUINAAPLICADA, 
                                                CODIGO, 
                                                IDCONFIGURADORAVALIACAO, 
                                                IDMAQUINA, 
                                                SITUACAO, 
                                                IDUSUARIOCADASTRO, 
                                                DATAHORACADASTRO, 
                                                IDFILIAL, 
                                                IDETAPA,
                                                IDPARCEIRO)
                                    VALUES (@IDAVALIACAOMAQUINAAPLICADA,
                                            @CODIGO, 
                                            @IDCONFIGURADORAVALIACAO, 
                                            @IDMAQUINA, 
                                            @SITUACAO, 
                                            @IDUSUARIOCADASTRO, 
                                            @DATAHORACADASTRO, 
                                            @IDFILIAL, 
                                            @IDETAPA,
                                            @IDPARCEIRO)";

                sql.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = lngId;
                sql.ParamByName["CODIGO"] = intCodigo;
                sql.ParamByName["IDCONFIGURADORAVALIACAO"] = IdConfiguradorAvaliacao;
                sql.ParamByName["IDMAQUINA"] = IdMaquina;
                // 1 is the code that PreparaSQLGet maps from "PENDENTE", so every new evaluation
                // starts out pending.
                sql.ParamByName["SITUACAO"] = 1;
                sql.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;
                sql.ParamByName["DATAHORACADASTRO"] = Contexto.Instance.DataHoraAtual;
                sql.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                // The stage is bound as text, not as an integer. With the default IdEtapa, the
                // value sent is "1".
                sql.ParamByName["IDETAPA"] = IdEtapa.ToString();
                sql.ParamByName["IDPARCEIRO"] = IdParceiro;

                int execSql = sql.ExecSQL();

                // ExecSQL returns the affected row count, and a single-row INSERT succeeds with 1.
                if (execSql == 1)
                {
                    return intCodigo;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Entity-based version of GravarAvaliacoes. It fills the same fields, saves through
        /// SaveChanges and returns the entity instead of its code.
        /// </summary>
        public AvaliacaoMaquinaAplicada GravarAvaliacoesNew(long IdMaquina, long IdConfiguradorAvaliacao, long IdParceiro, int IdEtapa = 1)
        {
            var lngId = Controller.GetNextID("AVALIACAOMAQUINAAPLICADA", "IDAVALIACAOMAQUINAAPLICADA", null, TransactionDB);
            var intCodigo = Controller.GetProxCodigoSmart("AVALIACAOMAQUINAAPLICADA", "CODIGO");

            var oAvaMaquinaAplicada = new AvaliacaoMaquinaAplicada()
            {
                IDAvaliacaoMaquinaAplicada = lngId,
                Codigo = intCodigo,
                IDConfiguradorAvaliacao = IdConfiguradorAvaliacao,
                IDMaquina = IdMaquina,
                IDEtapa = IdEtapa,
                Situacao = AvaliacaoMaquinaSituacao.Pendente,
                IDUsuarioCadastro = Contexto.Instance.IDUsuario,
                DataHoraCadastro = Contexto.Instance.DataHoraAtual,
                IDParceiro = IdParceiro,
                IDFilial = Contexto.Instance.IDFilial
            };

            // The existence check runs after the save, so null means the saved row could not be
            // found afterwards.
            SaveChanges(oAvaMaquinaAplicada);

            if (!GetGenericExists(oAvaMaquinaAplicada))
            {
                return null;
            }
            else
            {
                return oAvaMaquinaAplicada;
            }
        }

        /// <summary>
        /// Looks up the evaluation configurator assigned to a product in
        /// CONFIGURADORAVALIACAOTECNICAITEM.
        /// </summary>
        public long? ObterConfiguradorAvaliacao(long iDProduto)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                query.SQL = string.Format(@"SELECT IDCONFIGURADORAVALIACAO 
                            FROM CONFIGURADORAVALIACAOTECNICAITEM 
                            WHERE IDPRODUTO = {0}", iDProduto);

                // With no ORDER BY, "first" is whatever row the database returns first. When
                // nothing matches, the result is the default value of the IDConfiguradorAvaliacao
                // property.
                return query.Open<ConfiguradorAvaliacaoTecnicaItem>().Select(x => x.IDConfiguradorAvaliacao).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns, boxed as object, the list of evaluation types (aliased ETAPA) that the current
        /// user may work on for this evaluation in the current branch.
        /// </summary>
        public object GetPermissaoEtapas(long IDAvaliacaoMaquinaAplicada)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Because the WHERE clause tests AMA.IDAVALIACAOMAQUINAAPLICADA, rows without a
                // matching evaluation are dropped, as with an inner join. A null DATAFIMVIGENCIA
                // leaves the user's permission open-ended.
                query.SQL = string.Format(@"  SELECT
	                                CFU.IDTIPOAVALIACAO AS ETAPA
                                FROM 
	                                CONFIGURADORAVALIACAOFILIALUSUARIO CFU 
	                                INNER JOIN CONFIGURADORAVALIACAOFILIAL CF ON CF.IDCONFIGURADORAVALIACAOFILIAL = CFU.IDCONFIGURADORAVALIACAOFILIAL
	                                LEFT JOIN AVALIACAOMAQUINAAPLICADA AMA ON AMA.IDCONFIGURADORAVALIACAO = CFU.IDCONFIGURADORAVALIACAO
                                WHERE
	                                CURRENT_TIMESTAMP BETWEEN CFU.DATAINICIOVIGENCIA AND COALESCE(CFU.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)
	                                AND CF.IDFILIAL = {0} 
                                    AND AMA.IDAVALIACAOMAQUINAAPLICADA = {1}
                                    AND CFU.IDUSUARIO = {2} ", Contexto.Instance.IDFilial, IDAvaliacaoMaquinaAplicada, Contexto.Instance.IDUsuario);

                return query.Open<long>();
            }
        }

        /// <summary>
        /// Builds a stub entity that holds only the ID and runs the generic asynchronous existence
        /// check on it.
        /// </summary>
        public async Task<bool> GetExists(long IDAvaliacaoMaquinaAplicada)
        {
            return await GetGenericExistsAsync(new AvaliacaoMaquinaAplicada { IDAvaliacaoMaquinaAplicada = IDAvaliacaoMaquinaAplicada });
        }

        /// <summary>
        /// Stamps the last-change time on one evaluation by ID. An unknown ID updates no rows and
        /// raises no error here.
        /// </summary>
        public void AtualizarDataAlteracao(long IDAvaliacaoMaquinaAplicada)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                query.SQL = "UPDATE AVALIACAOMAQUINAAPLICADA SET DATAHORAULTIMAALTERACAO = @DATAALTERACAO WHERE IDAVALIACAOMAQUINAAPLICADA = @IDAVALIACAOMAQUINAAPLICADA ";
                query.ParamByName["DATAALTERACAO"] = Contexto.Instance.DataHoraAtual;
                query.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = IDAvaliacaoMaquinaAplicada;
                query.ExecSQL();
            }
        }

        /// <summary>
        /// Returns any one completed (SITUACAO 3) evaluation of the machine, or null when it has
        /// none. Only SITUACAO is selected, so the other properties are not loaded from the row.
        /// </summary>
        public AvaliacaoMaquinaAplicada GetMaquinaSituacao(long IdMaquina)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                query.SQL = string.Format(@"SELECT 
                        AVA.SITUACAO AS SITUACAO                          
                        FROM AVALIACAOMAQUINAAPLICADA AVA 
                        WHERE AVA.SITUACAO = 3 AND AVA.IDMAQUINA = {0}
                        LIMIT 1", IdMaquina);
                return query.OpenFirstOrDefault<AvaliacaoMaquinaAplicada>();
            }
        }
    }
}
