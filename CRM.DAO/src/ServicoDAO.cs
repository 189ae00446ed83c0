/*
 * Reads service records and their links to attendances, images, questionnaires and incentive-law
 * selectors from the database, returning entity or container lists. Most methods follow one
 * pattern: they open an ISQLQuery on the DAO's TransactionDB, set the SQL text, and bind named
 * parameters through ParamByName where used. They then map rows with Open, OpenAsync or a
 * first-or-default form, and the using block disposes the query. Several queries write values
 * straight into the SQL text instead, such as the context's IDGrupoEmpresarial, the current user
 * or lists of IDs. Plain fetches by key go through the inherited GetGeneric and GetGenericAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using Contexto = CRM.DAO.Contexto;
using CRM.Entidades.entidades;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO for Servico rows built on AbstractDAO&lt;Servico&gt;; the queries run on the inherited
    /// TransactionDB.
    /// </summary>
    public class ServicoDAO : AbstractDAO<Servico>
	{		
		/// <summary>
		/// Both arguments default to null and are handed unchanged to the base constructor, and
		/// each query later reads this.TransactionDB.
		/// </summary>
		public ServicoDAO( ITransactionDB TransactionDB = null, DralaTraController Controller = null ) : base(TransactionDB, Controller)
		{ }
		   
        #region Get

        /// <summary>
        /// Lists the services performed in the given partner's attendances, one row per
        /// service-attendance, with harvest, property, user and an image flag.
        /// </summary>
        public List<ContainerAtividadeServico> GetAtividadesServicosPorParceiro(long IDParceiro, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // COALESCE turns a missing harvest or property into -1; an attendance without a
                // harvest yields IDSAFRA -1 while SAFRA stays null. In PostgreSQL a null on either
                // side of || makes the result null, so PROPRIEDADE is filled only when both the
                // property and the local descriptions exist. TEMIMAGEM is true when the correlated
                // count of images is above 0. The LEFT JOIN on SERVICOATENDIMENTOIMAGEM repeats a
                // row per image with identical selected columns, and DISTINCT folds those copies
                // back into one.
                oSQL.SQL =
                    $@"SELECT DISTINCT SERVICO.IDSERVICO, 
                                     SERVICO.DESCRICAO AS SERVICO, 
                                     COALESCE(SERVICOATENDIMENTO.IDSAFRA::INT, -1) AS IDSAFRA, 
                                     SAFRA.DESCRICAO AS SAFRA,
                                     COALESCE(VI.IDPROPRIEDADE, -1) AS IDPROPRIEDADE,
                                     PROPRIEDADE.DESCRICAO || ' - ' || LP.DESCRICAO AS PROPRIEDADE,                     
                                     USUARIO.NOME AS USUARIO,
                                     ATENDIMENTO.DATAINICIO,
                                     ATENDIMENTO.IDATENDIMENTO,
                                     ATENDIMENTO.IDPARCEIRO,
                                     PARCEIRO.NOME AS PARCEIRO,
                                     SERVICOATENDIMENTO.IDSERVICOATENDIMENTO,
                                     (SELECT COUNT(1) FROM SERVICOATENDIMENTOIMAGEM SA WHERE SA.IDSERVICOATENDIMENTO = SERVICOATENDIMENTO.IDSERVICOATENDIMENTO) > 0 AS TEMIMAGEM
                               FROM SERVICO
                               INNER JOIN SERVICOATENDIMENTO USING(IDSERVICO)
                               INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                               INNER JOIN USUARIO USUARIO ON (USUARIO.IDUSUARIO = ATENDIMENTO.IDUSUARIO)
                               INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO)   
                               LEFT JOIN SAFRA USING(IDSAFRA)
                               LEFT JOIN VINCULOIMOBILIARIO VI ON SERVICOATENDIMENTO.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                               LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               LEFT JOIN LOCAL LP ON VI.IDLOCAL = LP.IDLOCAL    
                               LEFT JOIN SERVICOATENDIMENTOIMAGEM ON SERVICOATENDIMENTOIMAGEM.IDSERVICOATENDIMENTO = SERVICOATENDIMENTO.IDSERVICOATENDIMENTO                               
                               WHERE  ATENDIMENTO.IDPARCEIRO = @IDPARCEIRO";

                // The partner ID goes through the @IDPARCEIRO placeholder rather than into the SQL
                // text.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<ContainerAtividadeServico>();
            }
        }

        /// <summary>
        /// Fetches the services whose IDs are in the array, inlined into the IN list, so {3, 7}
        /// becomes IN (3,7). The array must hold at least one ID, because an empty one produces IN
        /// (), which is not valid SQL.
        /// </summary>
        public async Task<List<Servico>> GetByListIDServicoAsync(long[] IDsServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT {this.GetStringPersistableAttributes()}
                            FROM SERVICO
                            WHERE IDSERVICO IN ({string.Join(",", IDsServico)})";

                return await oSQL.OpenAsync<Servico>();
            }
        }

        /// <summary>
        /// Returns each service referenced by at least one SSSERVICO row. The join repeats a
        /// service once per reference, and DISTINCT leaves one copy. The "S" passed to
        /// GetStringPersistableAttributes matches the SERVICO alias in the FROM clause.
        /// </summary>
        public async Task<List<Servico>> GetByListServicoSSSolicitacaoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT {this.GetStringPersistableAttributes("S")}
                            FROM SSSERVICO SS
                            INNER JOIN SERVICO S ON SS.IDSERVICO = S.IDSERVICO";

                return await oSQL.OpenAsync<Servico>();
            }
        }

        /// <summary>
        /// Uses the same joins and the same -1 and null rules as GetAtividadesServicosPorParceiro.
        /// It adds the crop, reached through SAFRA, and OBSERVACAO as CONSIDERACOES, and filters to
        /// one service-attendance. There is no DISTINCT, so the image join can return several rows,
        /// and OpenFirstOrDefault keeps only the first.
        /// </summary>
        public ContainerAtividadeServicoDetalhe GetDetalhesServico(long IDServicoAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT SERVICO.IDSERVICO, 
                                     SERVICO.DESCRICAO AS SERVICO, 
                                     COALESCE(SERVICOATENDIMENTO.IDSAFRA::INT, -1) AS IDSAFRA, 
                                     SAFRA.DESCRICAO AS SAFRA,
                                     COALESCE(VI.IDPROPRIEDADE, -1) AS IDPROPRIEDADE,
                                     PROPRIEDADE.DESCRICAO || ' - ' || LP.DESCRICAO AS PROPRIEDADE,                     
                                     USUARIO.NOME AS USUARIO,
                                     ATENDIMENTO.DATAINICIO,
                                     ATENDIMENTO.IDATENDIMENTO,
                                     ATENDIMENTO.IDPARCEIRO,
                                     PARCEIRO.NOME AS PARCEIRO,
                                     SERVICOATENDIMENTO.IDSERVICOATENDIMENTO, 
                                     CU.DESCRICAO AS CULTURA,
                                     SERVICOATENDIMENTO.OBSERVACAO AS CONSIDERACOES
                               FROM SERVICO
                               INNER JOIN SERVICOATENDIMENTO USING(IDSERVICO)
                               INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                               INNER JOIN USUARIO USUARIO ON (USUARIO.IDUSUARIO = ATENDIMENTO.IDUSUARIO)
                               INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO)   
                               LEFT JOIN SAFRA USING(IDSAFRA)
                               LEFT JOIN CULTURA CU ON SAFRA.IDCULTURA = CU.IDCULTURA
                               LEFT JOIN VINCULOIMOBILIARIO VI ON SERVICOATENDIMENTO.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                               LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               LEFT JOIN LOCAL LP ON VI.IDLOCAL = LP.IDLOCAL   
                               LEFT JOIN SERVICOATENDIMENTOIMAGEM ON SERVICOATENDIMENTOIMAGEM.IDSERVICOATENDIMENTO = SERVICOATENDIMENTO.IDSERVICOATENDIMENTO                               
                               WHERE SERVICOATENDIMENTO.IDSERVICOATENDIMENTO = @IDSERVICOATENDIMENTO";

                oSQL.ParamByName["IDSERVICOATENDIMENTO"] = IDServicoAtendimento;

                return oSQL.OpenFirstOrDefault<ContainerAtividadeServicoDetalhe>();
            }
        }

        /// <summary>
        /// Loads the image rows of one service-attendance and pairs with GetDetalhesServico for the
        /// same IDServicoAtendimento; an attendance with no images yields no rows.
        /// </summary>
        public List<ContainerAtividadeServicoDetalheImagem> GetDetalhesServicoImagem(long IDServicoAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT SERVICOATENDIMENTOIMAGEM.IMAGEM,
                                    SERVICOATENDIMENTOIMAGEM.DESCRICAO,
                                    SERVICOATENDIMENTOIMAGEM.OBSERVACAO
                               FROM SERVICOATENDIMENTOIMAGEM                             
                               WHERE SERVICOATENDIMENTOIMAGEM.IDSERVICOATENDIMENTO = @IDSERVICOATENDIMENTO";

                oSQL.ParamByName["IDSERVICOATENDIMENTO"] = IDServicoAtendimento;

                return oSQL.Open<ContainerAtividadeServicoDetalheImagem>();
            }
        }

        /// <summary>
        /// Returns the active services of the current business group that are not flagged
        /// JUSTIFICATIVANAOATIVIDADE, sorted by description. The group ID is read from
        /// Contexto.Instance and written into the SQL, so the result follows whatever group the
        /// context holds at call time.
        /// </summary>
        public async Task<List<Servico>> GetSeletorServicoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("SV")}
                            FROM SERVICO SV
                            LEFT JOIN GRUPOEMPRESARIAL GE  ON SV.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
                            WHERE SV.ATIVO = 1 
	                           AND SV.JUSTIFICATIVANAOATIVIDADE = 0 
                             AND SV.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                             ORDER BY SV.DESCRICAO";

                return await oSQL.OpenAsync<Servico>();
            }
        }

        /// <summary>
        /// Synchronous, searchable form of GetSeletorServicoAsync. Both sides are upper-cased so
        /// the match ignores case: "adub" becomes "ADUB" and matches "Adubação" after UPPER. An
        /// empty ilike makes the pattern '%%', which matches every non-null description. Passing
        /// false for FiltraJustificativaNaoAtividade removes that condition, so flagged services
        /// are returned too.
        /// </summary>
        public List<Servico> GetSeletorServico(string ilike, bool FiltraJustificativaNaoAtividade = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("SV") }
                            FROM SERVICO SV
                            LEFT JOIN GRUPOEMPRESARIAL GE  ON SV.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
                            WHERE SV.ATIVO = 1 
	                        {(FiltraJustificativaNaoAtividade?"AND SV.JUSTIFICATIVANAOATIVIDADE = 0":"")}
                             AND SV.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                             AND UPPER(SV.DESCRICAO) LIKE '%' || @ILIKE || '%'
                             ORDER BY SV.DESCRICAO";

                // ilike must not be null, because ToUpper is called on it directly; the other
                // searches here fall back to an empty string instead.
                oSQL.ParamByName["ILIKE"] = ilike.ToUpper();

                return oSQL.Open<Servico>();
            }
        }

        /// <summary>
        /// Checks whether the service is already linked to another general questionnaire whose link
        /// and questionnaire are both in force today. A null start or end date is replaced by
        /// CURRENT_DATE, so it never excludes anything: a link with no end date counts from its
        /// start onward, and one with neither date always counts. When a row is found, it carries
        /// the other questionnaire's ID as IDQUESTIONARIOGERALJAUSADO. Both IDs are placed through
        /// String.Format placeholders {0} and {1}, not through parameters.
        /// </summary>
        public async Task<Servico> BuscarSeServicoJaFoiUtilizadoEmOutroQuestionarioAtivoAsync(long iDServico, long IDQuestionarioGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = String.Format(@"SELECT S.IDSERVICO, QG.IDQUESTIONARIOGERAL AS IDQUESTIONARIOGERALJAUSADO
                                FROM SERVICO S
                                    INNER JOIN QUESTIONARIOGERALSERVICO Q ON Q.IDSERVICO = S.IDSERVICO
		                            INNER JOIN QUESTIONARIOGERAL QG ON QG.IDQUESTIONARIOGERAL = Q.IDQUESTIONARIOGERAL
	                            WHERE S.IDSERVICO = {0} AND QG.IDQUESTIONARIOGERAL <> {1} AND
	                        		CURRENT_DATE BETWEEN COALESCE(Q.DATAINICIOVIGENCIA,CURRENT_DATE) AND COALESCE(Q.DATAFIMVIGENCIA, CURRENT_DATE)
	                        	   AND CURRENT_DATE BETWEEN COALESCE(QG.DATAINICIOVIGENCIA,CURRENT_DATE) AND COALESCE(QG.DATAFIMVIGENCIA, CURRENT_DATE)", iDServico, IDQuestionarioGeral);

                return await oSQL.OpenFirstOrDefaultAsync<Servico>();
            }
        }

        /// <summary>
        /// Searches all active services by description with ILIKE, with neither the business-group
        /// filter nor the justification filter of GetSeletorServico. A null ilike becomes empty and
        /// so matches every non-null description.
        /// </summary>
        public List<Servico> GetSeletorServicoTodosAtivos(string ilike)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("SV") }
                            FROM SERVICO SV
                            WHERE SV.ATIVO = 1 
                             AND SV.DESCRICAO ILIKE '%' || @ILIKE || '%'
                             ORDER BY SV.DESCRICAO";

                oSQL.ParamByName["ILIKE"] = ilike ?? string.Empty;

                return oSQL.Open<Servico>();
            }
        }

        /// <summary>
        /// Runs the same search as GetSeletorServicoTodosAtivos. When IDClasseDeServico has a
        /// value, it also keeps only reimbursable-marketing services of that class: 12 adds AND
        /// SV.MARKETINGREEMBOLSAVEL = 1 AND SV.IDCLASSESDESERVICOS = 12. With null, that clause is
        /// an empty string.
        /// </summary>
        public List<Servico> GetServicosPorClasseDeServico(string ilike, long? IDClasseDeServico = default(long?))
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("SV") }
                            FROM SERVICO SV
                            WHERE SV.ATIVO = 1  
                             AND SV.DESCRICAO ILIKE '%' || @ILIKE || '%'
                              {(IDClasseDeServico.HasValue ? $"AND SV.MARKETINGREEMBOLSAVEL = 1 AND SV.IDCLASSESDESERVICOS = {IDClasseDeServico}" : string.Empty)}
                             ORDER BY SV.DESCRICAO";

                oSQL.ParamByName["ILIKE"] = ilike ?? string.Empty;

                return oSQL.Open<Servico>();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of GetSeletorServicoTodosAtivos, with identical SQL and the
        /// same null-to-empty handling of ilike.
        /// </summary>
        public async Task<List<Servico>> GetServicosAtivosAsync(string ilike)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("SV") }
                            FROM SERVICO SV
                            WHERE SV.ATIVO = 1 
                             AND SV.DESCRICAO ILIKE '%' || @ILIKE || '%'
                             ORDER BY SV.DESCRICAO";

                oSQL.ParamByName["ILIKE"] = ilike ?? string.Empty;

                return await oSQL.OpenAsync<Servico>();
            }
        }

        /// <summary>
        /// Reverses the flag filter of GetSeletorServicoAsync, keeping only active services of the
        /// current group with JUSTIFICATIVANAOATIVIDADE = 1. Only IDSERVICO and DESCRICAO are read
        /// from the database.
        /// </summary>
        public async Task<List<Servico>> GetSeletorServicoNaoJustificado()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT SV.IDSERVICO,
                                    SV.DESCRICAO
                                FROM SERVICO SV
                                WHERE SV.ATIVO = 1 AND SV.JUSTIFICATIVANAOATIVIDADE = 1 
                                AND SV.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                             ORDER BY SV.DESCRICAO";

                return await oSQL.OpenAsync<Servico>();
            }
        }

        /// <summary>
        /// Primary-key fetch delegated to the inherited GetGeneric.
        /// </summary>
        public Servico Get(long IDServico)
        {
            return this.GetGeneric(IDServico);
        }

        /// <summary>
        /// Synchronous list fetch by IDs, without DISTINCT. It builds the IN list the same way as
        /// GetByListIDServicoAsync and has the same non-empty requirement.
        /// </summary>
        public List<Servico> GetGetListByListIDServico(List<long> ListIDServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                                FROM SERVICO 
                                WHERE IDSERVICO IN({string.Join(",", ListIDServico)})";

                return oSQL.Open<Servico>();
            }
        }

        public async Task<Servico> GetAsync(long IDServico)
        {
            return await this.GetGenericAsync(IDServico);
        }

        /// <summary>
        /// Finds the service behind one service-attendance through the SERVICOATENDIMENTO join,
        /// with the ID inlined. Open loads every matching row and FirstOrDefault picks the first in
        /// memory, so an unknown ID gives the default value.
        /// </summary>
        public Servico GetServicoPorServicoAtendimento(long IDServicoAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("SV")}
                                FROM SERVICO SV
                                    INNER JOIN SERVICOATENDIMENTO SA ON SV.IDSERVICO = SA.IDSERVICO
                                WHERE SA.IDSERVICOATENDIMENTO = {IDServicoAtendimento}";

                return oSQL.Open<Servico>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns active services flagged MARKETINGREEMBOLSAVEL from every business group, since
        /// the query has no group condition.
        /// </summary>
        public List<Servico> GetServicosAtivosEMarcadosParaDespesaMarketingReembolsavel()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("S")} FROM SERVICO S
                                WHERE MARKETINGREEMBOLSAVEL = 1 AND ATIVO = 1;";

                return oSQL.Open<Servico>();
            }
        }

        /// <summary>
        /// Builds selector entries for LEIDOBEM services of the current group that the current user
        /// attended for the partner. DESCRICAO is the attendance start day formatted dd/mm/yyyy,
        /// then ' - ', then the service description. Dates are compared by day only. A null
        /// DataChegada becomes CURRENT_DATE, so the range runs from DataSaida's day through today
        /// inclusive. The newest attendances come first.
        /// </summary>
        public List<ContainerServicoLeiDoBem> GetSeletorServicoLeiDoBem(string ilike, long IDParceiro, DateTime DataSaida, DateTime? DataChegada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT TO_CHAR(A.DATAINICIO, 'dd/mm/yyyy') || ' - ' ||  S.DESCRICAO AS DESCRICAO, S.IDSERVICO, A.IDPARCEIRO, A.IDATENDIMENTO, A.DATAINICIO, SA.IDSERVICOATENDIMENTO
                                    FROM SERVICO S
                              INNER JOIN SERVICOATENDIMENTO SA ON SA.IDSERVICO = S.IDSERVICO
                              INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = SA.IDATENDIMENTO
                                   WHERE S.ATIVO = 1 AND S.LEIDOBEM = 1
                                     AND S.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                                     AND A.IDPARCEIRO = {IDParceiro}
                                     AND A.IDUSUARIO = {Contexto.Instance.IDUsuario}
                                     AND DATE(A.DATAINICIO) BETWEEN DATE(@DATASAIDA) AND COALESCE(DATE(@DATACHEGADA), CURRENT_DATE)
                                ORDER BY A.DATAINICIO DESC, S.DESCRICAO ASC";

                oSQL.ParamByName["DATASAIDA"] = DataSaida;
                // DataChegada may be null; the COALESCE in the SQL then supplies today as the
                // upper bound.
                oSQL.ParamByName["DATACHEGADA"] = DataChegada;

                return oSQL.Open<ContainerServicoLeiDoBem>();
            }
        }

        /// <summary>
        /// Variant of GetSeletorServicoLeiDoBem that returns its list synchronously and has no
        /// current-user condition. It builds DESCRICAO from the date in PostgreSQL's default text
        /// form instead of dd/mm/yyyy. ORDER BY 1 sorts by that composed text.
        /// </summary>
        public List<ContainerServicoLeiDoBem> GetSeletorServicoLeiDoBemAsync(string ilike, long IDParceiro, DateTime DataSaida, DateTime? DataChegada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DATE(A.DATAINICIO) || ' - ' ||  S.DESCRICAO AS DESCRICAO, S.IDSERVICO, A.IDPARCEIRO, A.IDATENDIMENTO, A.DATAINICIO, SA.IDSERVICOATENDIMENTO
                                    FROM SERVICO S
                              INNER JOIN SERVICOATENDIMENTO SA ON SA.IDSERVICO = S.IDSERVICO
                              INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = SA.IDATENDIMENTO
                                   WHERE S.ATIVO = 1 AND S.LEIDOBEM = 1
                                     AND S.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                                     AND A.IDPARCEIRO = {IDParceiro}
                                     AND DATE(A.DATAINICIO) BETWEEN DATE(@DATASAIDA) AND COALESCE(DATE(@DATACHEGADA), CURRENT_DATE)
                                ORDER BY 1";

                oSQL.ParamByName["DATASAIDA"] = DataSaida;
                oSQL.ParamByName["DATACHEGADA"] = DataChegada;

                return oSQL.Open<ContainerServicoLeiDoBem>();
            }
        }

        #endregion
    }
}
