/*
 * Reads and writes the services recorded in a visit (SERVICOATENDIMENTO rows tied to ATENDIMENTO),
 * their images in SERVICOATENDIMENTOIMAGEM, and related lead and opportunity history, using the
 * Insert, Execute, Select and Delete helpers of the Repository base class. New rows take their key
 * from DralaTra.getInstance().getNextID with the table name, and a zero key stops the insert. Most
 * lookups assemble SQL text from configuration flags, the MobileContext user and region state and
 * optional filters. They then bind values by position, so each parameter array must follow the
 * order of the ? marks in the final text. Deleting a record runs in one transaction that first
 * clears its images, flow rows and lead history.
 */
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.servicoatendimento;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static com.pelnedex.crm.utils.enuns.DCEnums;
using PE = com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao;

namespace com.pelnedex.crm.arquitetura.repository.servicoatendimento
{
    /// <summary>
    /// Reached through the lazily created Instance and through the IServicoAtendimentoRepository
    /// and IRepository&lt;ServicoAtendimento&gt; contracts. From the generic contract, Salvar,
    /// Excluir and the parameterless Select throw NotSupportedException, while GetPorID runs a
    /// query.
    /// </summary>
    public class ServicoAtendimentoRepository : Repository, IServicoAtendimentoRepository, IRepository<ServicoAtendimento>
    {
        /// <summary>
        /// Captured from ConfiguracaoRepository.Instance when this object is built.
        /// findServicosComImagem and findServicosSOLMERA read configuration through it, while the
        /// other methods call ConfiguracaoRepository.Instance directly.
        /// </summary>
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        #region Singleton
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static ServicoAtendimentoRepository _Instance = null;

        public static ServicoAtendimentoRepository Instance
        {
            get
            {
                // Created on the first read and reused afterwards. No constructor is declared, so
                // the implicit public one still lets code build separate instances with new.
                if (_Instance == null)
                    _Instance = new ServicoAtendimentoRepository();
                return _Instance;
            }
        }
        #endregion

        /// <summary>
        /// Records a service against a visit together with an opportunity and returns the new key.
        /// The row is written first. An opportunity history entry carrying the new key is added
        /// only when nomeServico is non-empty, and in that case idOportunidade must have a value
        /// because it is cast to long.
        /// </summary>
        public long? insertServicoAtendimentoOportunidade(long idAtendimento, long idServico, long? idOportunidade, long? idLocal, string tempo, string observacao, string nomeServico = "")
        {
            // A key of 0 from getNextID means no key could be reserved for SERVICOATENDIMENTO. The
            // method throws before touching the database, and the message asks the user to run a
            // synchronization.
            long id = DralaTra.getInstance().getNextID("SERVICOATENDIMENTO");
            if (id.Equals(0))
                throw new Exception("Impossível inserir registro. Realize uma sincronização.");

            // Values follow the column order of the INSERT below, not the method signature:
            // idServico is the fifth value although it is the second argument. IDOPORTUNIDADE and
            // IDLOCAL may be null.
            object[] parms = new object[] { id, idAtendimento, idOportunidade, idLocal, idServico, tempo, observacao };
            try
            {
                // The insert runs before any history is written, so if it throws, the exception
                // leaves through the catch block and no opportunity history is created.
                Insert(@"INSERT 
                           INTO SERVICOATENDIMENTO (IDSERVICOATENDIMENTO, 
                                                    IDATENDIMENTO, 
                                                    IDOPORTUNIDADE, 
                                                    IDLOCAL, 
                                                    IDSERVICO, 
                                                    TEMPO, 
                                                    OBSERVACAO) 
                         VALUES (?, ?, ?, ?, ?, ?, ?)", parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // A new OportunidadeRepository is created here, whereas
            // updateServicoAtendimentoOportunidade goes through OportunidadeRepository.Instance.
            OportunidadeRepository oportunidadeDao = new OportunidadeRepository();
            // nomeServico defaults to an empty string, so callers that leave it out get a plain
            // insert without history. IsNullOrEmpty is called here as an extension on the string.
            if (!nomeServico.IsNullOrEmpty())
                oportunidadeDao.InsertHistorico((long)idOportunidade,
                                                TipoOperacaoOportunidade.Serviço,
                                                "",
                                                nomeServico,
                                                id);

            // The returned value is the same key that was passed as the last argument of
            // InsertHistorico.
            return id;
        }

        /// <summary>
        /// Adds one entry to the lead timeline for a service record. IDOBJETO receives the service
        /// record key as text, and TIPOOPERACAO is 23. selectHistoricoLead and
        /// deleteServicoAtendimento find these rows again by exactly that text and that number, so
        /// changing either side alone would leave the entries behind when the record is deleted.
        /// </summary>
        internal long insertHistoricoLead(long IDLead, long IDServicoAtendimento, string ServicoDescricao, long IDUsuario)
        {
            // As with the service inserts, a zero key from getNextID for LEADLINHADOTEMPO aborts
            // with an exception before anything is written.
            long id = DralaTra.getInstance().getNextID("LEADLINHADOTEMPO");
            if (id.Equals(0))
                throw new Exception("Impossível inserir registro. Realize uma sincronização.");

            // Eight values for eight columns: the timestamp comes from
            // Contexto.Instance.DataHoraAtual, VALORANTERIOR is null and VALORATUAL holds the
            // service description.
            object[] parms = new object[] { id, IDLead, Contexto.Instance.DataHoraAtual, IDServicoAtendimento.ToString(), IDUsuario, 23, null, ServicoDescricao };
            Insert(@"INSERT 
                       INTO LEADLINHADOTEMPO (IDLEADLINHADOTEMPO, 
                                                IDLEAD, 
                                                DATAHORACADASTRO, 
                                                IDOBJETO, 
                                                IDUSUARIOCADASTRO, 
                                                TIPOOPERACAO, 
                                                VALORANTERIOR,  
                                                VALORATUAL) 
                     VALUES (?, ?, ?, ?, ?, ?, ?, ?)", parms);

            return id;
        }

        /// <summary>
        /// Read from configuration on every access, with no caching. ConcatenarFatCobrLocal and the
        /// methods that build argument lists each read it separately. The fragment adds one ? mark
        /// only when the flag is true, and the callers add the "Cobrança" value under the same
        /// test, which keeps the mark and its value paired.
        /// </summary>
        private bool ConfigFaturamentoCobrancaNoLocal =>
            ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL, "1");

        /// <summary>
        /// Returns an empty string when the billing flag is off. Otherwise it returns a fragment
        /// that begins with || and is appended to a local description expression. The fragment adds
        /// a suffix based on the COBRANCA and FATURAMENTOENTREGA columns of the given alias, and it
        /// contains one ? mark that the caller must bind before any later ? in the statement.
        /// </summary>
        private string ConcatenarFatCobrLocal(string aliasLocal)
        {
            string condCobr = "";
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                // The suffix is empty when both columns are null, both 1 or both 0. COBRANCA = 1
                // with FATURAMENTOENTREGA = 0 gives ' - ' plus the bound text, for example 'Sede -
                // Cobrança'. COBRANCA = 0 with FATURAMENTOENTREGA = 1 gives ' - Faturamento'. With
                // COBRANCA null and FATURAMENTOENTREGA = 1, none of the first tests is true, and
                // the inner COBRANCA = 1 test is null rather than true, so the result is also ' -
                // Faturamento'.
                condCobr = " || CASE WHEN (" + aliasLocal + ".COBRANCA IS NULL AND " + aliasLocal + ".FATURAMENTOENTREGA IS NULL)\r\n" +
                                              "                       OR (" + aliasLocal + ".COBRANCA = 1 AND " + aliasLocal + ".FATURAMENTOENTREGA = 1)\r\n" +
                                              "                       OR (" + aliasLocal + ".COBRANCA = 0 AND " + aliasLocal + ".FATURAMENTOENTREGA = 0)\r\n" +
                                              "                     THEN ''\r\n" +
                                              "                     ELSE CASE WHEN " + aliasLocal + ".COBRANCA = 1 \r\n" +
                                              "                          THEN ' - ' || ? \r\n" +
                                              "                          ELSE ' - Faturamento' \r\n" +
                                              "                          END \r\n" +
                                              "                END";
            }
            return condCobr;
        }

        /// <summary>
        /// Changes the service, time and observation of an existing record and returns the key it
        /// was given. IDOportunidadeHistorico acts only as a switch: -1 skips history, and any
        /// other value lets a history entry be written when idOportunidade has a value. That entry
        /// uses the four-argument InsertHistorico, without the record key, and a null nomeServico
        /// is replaced by an empty string.
        /// </summary>
        public long updateServicoAtendimentoOportunidade(long IDOportunidadeHistorico, long idServicoAtendimento, long? idOportunidade, long idServico, string tempo, string observacao, string nomeServico = "")
        {
            // Values follow the SET order and end with the record key for the WHERE.
            object[] parms = new object[] { idServico, tempo, observacao, idServicoAtendimento };
            // Unlike updateServicoAtendimento, this statement rewrites IDSERVICO and leaves safra,
            // property, local, opportunity and counters untouched.
            Execute(@"UPDATE SERVICOATENDIMENTO 
                         SET IDSERVICO = ?, 
                             TEMPO = ?, 
                             OBSERVACAO = ? 
                       WHERE IDSERVICOATENDIMENTO = ? ", parms);

            if (IDOportunidadeHistorico.Equals(-1))
                return idServicoAtendimento;

            if (idOportunidade != null)
                OportunidadeRepository.Instance.InsertHistorico((long)idOportunidade,
                                                                TipoOperacaoOportunidade.Serviço,
                                                                 "",
                                                                 nomeServico ?? "");

            return idServicoAtendimento;
        }

        /// <summary>
        /// Inserts a full service record with its optional safra, property link, local,
        /// opportunity, mileage and service class, and returns the new key. No opportunity or lead
        /// history is written here. QuantidadeExecutados and ParaCobranca default to 0 when
        /// omitted.
        /// </summary>
        public long? insertServicoAtendimento(long idAtendimento, long idServico, long? idSafra, long? idPropriedade, long? idVinculoImobiliario, long? idLocal, string tempo, string observacao, long? idOportunidade, decimal? quilometragem, long? IDClasseDeServico, int QuantidadeExecutados = 0, int ParaCobranca = 0)
        {
            long id = DralaTra.getInstance().getNextID("SERVICOATENDIMENTO");
            if (id.Equals(0))
                throw new Exception("Impossível inserir registro. Realize uma sincronização.");

            // Fourteen values in the column order of the INSERT. As in the other insert, idServico
            // moves from the second argument to the seventh value.
            object[] parms = new object[] { id, idAtendimento, idSafra, idPropriedade, idVinculoImobiliario, idLocal, idServico, tempo, observacao, idOportunidade, quilometragem, IDClasseDeServico, QuantidadeExecutados, ParaCobranca };
            Insert(@"INSERT 
                       INTO SERVICOATENDIMENTO (IDSERVICOATENDIMENTO, 
                                                IDATENDIMENTO, 
                                                IDSAFRA,
                                                IDPROPRIEDADE,
                                                IDVINCULOIMOBILIARIO, 
                                                IDLOCAL, 
                                                IDSERVICO, 
                                                TEMPO, 
                                                OBSERVACAO, 
                                                IDOPORTUNIDADE,
                                                QUILOMETRAGEM,
                                                IDCLASSEDESERVICO, 
                                                QUANTIDADEEXECUTADOS, 
                                                PARACOBRANCA) 
                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", parms);

            return id;
        }

        /// <summary>
        /// Overwrites every editable column except IDSERVICO and IDATENDIMENTO with the given
        /// values. Passing null for an optional argument therefore clears that column instead of
        /// keeping the stored value. Returns the key it was given, however many rows matched.
        /// </summary>
        public long updateServicoAtendimento(long idServicoAtendimento, long? idSafra, long? idPropriedade, long? idVinculoImobiliario, long? idLocal, string tempo, string observacao, long? idOportunidade, decimal? quilometragem, int? QuantidadeExecutados, int ParaCobranca, long? IDClasseDeServico)
        {
            // IDClasseDeServico is the last argument of the method but the ninth value here,
            // matching IDCLASSEDESERVICO in the SET list. Keep this array aligned with the SET
            // order when editing either one.
            object[] parms = new object[] { idSafra, idPropriedade, idVinculoImobiliario, idLocal, tempo, observacao, idOportunidade, quilometragem, IDClasseDeServico, QuantidadeExecutados, ParaCobranca, idServicoAtendimento };
            Execute(@"UPDATE SERVICOATENDIMENTO 
                         SET IDSAFRA = ?, 
                             IDPROPRIEDADE = ?,
                             IDVINCULOIMOBILIARIO = ?, 
                             IDLOCAL = ?, 
                             TEMPO = ?, 
                             OBSERVACAO = ?, 
                             IDOPORTUNIDADE = ?, 
                             QUILOMETRAGEM = ?,
                             IDCLASSEDESERVICO = ?,
                             QUANTIDADEEXECUTADOS = ?,
                             PARACOBRANCA = ?
                       WHERE IDSERVICOATENDIMENTO = ? ", parms);

            return idServicoAtendimento;
        }

        /// <summary>
        /// Narrow overload that touches only OBSERVACAO; a null observacao clears the stored text.
        /// </summary>
        public long updateServicoAtendimento(long idServicoAtendimento, string observacao)
        {
            object[] parms = new object[] { observacao, idServicoAtendimento };
            Execute(@"UPDATE SERVICOATENDIMENTO SET OBSERVACAO = ? WHERE IDSERVICOATENDIMENTO = ? ", parms);

            return idServicoAtendimento;
        }

        /// <summary>
        /// Finds the most recent observation typed for this service, by CREATED_AT with the newest
        /// first and one row only, on any visit by the current MobileContext user to the given
        /// partner. Returns null when there is no such record, and also when the newest record has
        /// no observation.
        /// </summary>
        public string findObservacaoServico(long IDServico, long IdParceiro)
        {
            object[] parms = new object[] { IDServico, IdParceiro, MobileContext.Instance.getIdUsuario() };
            // The join to ATENDIMENTO is what lets the partner and the user be tested. The three
            // values bind in the order service, partner, user.
            List<ServicoAtendimento> listServicoObservacao = Select<ServicoAtendimento>(@"
                              SELECT SA.OBSERVACAO AS OBSERVACAO FROM 
                             SERVICOATENDIMENTO SA
                             INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO =  SA.IDATENDIMENTO
                             WHERE SA.IDSERVICO = ? AND A.IDPARCEIRO =  ? AND A.IDUSUARIO = ?
                            ORDER BY SA.CREATED_AT DESC LIMIT 1", parms);
            if (listServicoObservacao.FirstOrDefault() == null)
            {
                return null;
            }
            return listServicoObservacao.First().observacao;
        }

        /// <summary>
        /// Lists active services, counting a null ATIVO as active. The first branch reaches
        /// services through the business areas of the current user and requires the area to be
        /// active too. The second branch takes every active service with no area test. UNION drops
        /// rows that are identical in both branches, so a service found by both appears once. The
        /// user key is the only bound value, and the ORDER BY text is passed separately as the last
        /// argument of Select.
        /// </summary>
        public List<ServicoAtendimento> findServicosDoGrupo()
        {
            // Both branches must keep the same column list in the same order for the UNION. The
            // constant '' AS SERVICOIMAGENS gives that column an empty string in every row instead
            // of reading stored data.
            return Select<ServicoAtendimento>(@"SELECT DISTINCT SERVICO.IDSERVICO AS IDSERVICO, 
                                                                                              SERVICO.DESCRICAO AS SERVICO_DESCRICAO, 
                                                                                              SERVICO.REQUERSAFRA AS REQUERSAFRA,
                                                                                              SERVICO.ACAO_CORRETIVA AS ACAO_CORRETIVA,
                                                                                              SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                                                                              SERVICO.ICONE AS ICONE,
                                                                                              COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                                                              '' AS SERVICOIMAGENS,
                                                                                              SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                                                              SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                                                              SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                                                              SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                                                              SERVICO.REQUERTEMPO,
                                                                                              SERVICO.HABILITARMSGNOVAOPORTUNIDADE,
                                                                                              SERVICO.LEIDOBEM
                                                                                FROM SERVICO 
                                                                               INNER JOIN SERVICOAREADENEGOCIO SAN USING (IDSERVICO)
                                                                               INNER JOIN USUARIOAREADENEGOCIO UAN ON UAN.IDAREADENEGOCIO = SAN.IDAREADENEGOCIO 
                                                                               INNER JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = UAN.IDAREADENEGOCIO
                                                                               WHERE COALESCE(SERVICO.ATIVO, 1) = 1
                                                                                 AND COALESCE(AN.ATIVO, 1) = 1
                                                                                 AND UAN.IDUSUARIO = ?
                                                                              UNION
                                                                              SELECT SERVICO.IDSERVICO AS IDSERVICO, 
                                                                                     SERVICO.DESCRICAO AS SERVICO_DESCRICAO, 
                                                                                     SERVICO.REQUERSAFRA AS REQUERSAFRA,
                                                                                     SERVICO.ACAO_CORRETIVA AS ACAO_CORRETIVA,
                                                                                     SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                                                                     SERVICO.ICONE AS ICONE,
                                                                                     COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                                                     '' AS SERVICOIMAGENS,
                                                                                     SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                                                     SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                                                     SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                                                     SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                                                     SERVICO.REQUERTEMPO,
                                                                                     SERVICO.HABILITARMSGNOVAOPORTUNIDADE,
                                                                                     SERVICO.LEIDOBEM
                                                                                FROM SERVICO 
                                                                               WHERE COALESCE(SERVICO.ATIVO, 1) = 1", MobileContext.Instance.getIdUsuario(), " ORDER BY SERVICO.DESCRICAO ");
        }

        /// <summary>
        /// Same shape as findServicosDoGrupo, but both branches also require ACAO_CORRETIVA to be 1
        /// or null, so a service with no flag counts as a corrective action. LEIDOBEM is not
        /// selected here. The two branches list the same columns in the same order, which the UNION
        /// needs.
        /// </summary>
        public List<ServicoAtendimento> findServicosDoGrupoAcaoCorretiva()
        {
            return Select<ServicoAtendimento>(@"SELECT DISTINCT SERVICO.IDSERVICO AS IDSERVICO, 
                                                                                              SERVICO.DESCRICAO AS SERVICO_DESCRICAO, 
                                                                                              SERVICO.REQUERSAFRA AS REQUERSAFRA,
                                                                                              SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                                                                              SERVICO.ICONE AS ICONE,
                                                                                              SERVICO.ACAO_CORRETIVA,
                                                                                              COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                                                              '' AS SERVICOIMAGENS,
                                                                                              SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                                                              SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                                                              SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                                                              SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                                                              SERVICO.REQUERTEMPO,
                                                                                              SERVICO.HABILITARMSGNOVAOPORTUNIDADE
                                                                                FROM SERVICO 
                                                                               INNER JOIN SERVICOAREADENEGOCIO SAN USING (IDSERVICO)
                                                                               INNER JOIN USUARIOAREADENEGOCIO UAN ON UAN.IDAREADENEGOCIO = SAN.IDAREADENEGOCIO 
                                                                               INNER JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = UAN.IDAREADENEGOCIO
                                                                               WHERE COALESCE(SERVICO.ATIVO, 1) = 1
                                                                                 AND COALESCE(SERVICO.ACAO_CORRETIVA, 1) = 1
                                                                                 AND COALESCE(AN.ATIVO, 1) = 1
                                                                                 AND UAN.IDUSUARIO = ?
                                                                              UNION
                                                                              SELECT SERVICO.IDSERVICO AS IDSERVICO, 
                                                                                     SERVICO.DESCRICAO AS SERVICO_DESCRICAO, 
                                                                                     SERVICO.REQUERSAFRA AS REQUERSAFRA,
                                                                                     SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                                                                     SERVICO.ICONE AS ICONE,
                                                                                     SERVICO.ACAO_CORRETIVA,
                                                                                     COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                                                     '' AS SERVICOIMAGENS,
                                                                                     SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                                                     SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                                                     SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                                                     SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                                                     SERVICO.REQUERTEMPO,
                                                                                     SERVICO.HABILITARMSGNOVAOPORTUNIDADE
                                                                                FROM SERVICO 
                                                                               WHERE COALESCE(SERVICO.ATIVO, 1) = 1
                                                                               AND COALESCE(SERVICO.ACAO_CORRETIVA, 1) = 1", MobileContext.Instance.getIdUsuario(), " ORDER BY SERVICO.DESCRICAO ");
        }

        /// <summary>
        /// Builds the list of services offered when recording a visit to IdParceiro, optionally
        /// narrowed by a substring of the description. The configuration flag
        /// SERVICO_EXIBIR_PROGRAMAS_DO_GOVERNO chooses between two queries, and both return
        /// descriptions in upper case. With ServicoParaLead, services that require an opportunity
        /// are dropped, and the e-mail and new-opportunity message flags are cleared on the rest.
        /// </summary>
        public List<ServicoAtendimento> findServicosDoGrupoAtendimento(long IdParceiro, bool ServicoParaLead = false, string Filtro = "")
        {
            string WhereFiltro = string.Empty;
            string padraoFiltro = null;

            // An empty or null Filtro adds no condition. Otherwise the same LIKE clause goes into
            // both UNION branches, so the pattern must be bound twice. For example, Filtro "solo"
            // becomes the pattern "%solo%", which matches the text anywhere in the description.
            if (!string.IsNullOrEmpty(Filtro))
            {
                WhereFiltro = "AND SERVICO.DESCRICAO LIKE ?";
                padraoFiltro = string.Format("%{0}%", Filtro);
            }

            List<ServicoAtendimento> ListResult;
            // When the flag is true, services are tied to the partner's types; when it is false,
            // only to the user's business areas.
            if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.SERVICO_EXIBIR_PROGRAMAS_DO_GOVERNO, "1"))
            {
                // string.Format writes the user and partner keys into the text as {0} and {1}, and
                // puts the same WhereFiltro into {2} and {3}. The first branch needs three things:
                // a business area of the user, an active partner type linked to the service, and
                // an assignment of that type to IdParceiro whose validity covers the current date,
                // where an open end date counts as still valid. The second branch adds active
                // services with no business area link. Only the pattern is bound, twice, and ORDER
                // BY is inside the text.
                ListResult = Select<ServicoAtendimento>(string.Format(@"SELECT DISTINCT SERVICO.IDSERVICO AS IDSERVICO, 
                                                                          UPPER(SERVICO.DESCRICAO) AS SERVICO_DESCRICAO, 
                                                                          SERVICO.REQUERSAFRA AS REQUERSAFRA,
                                                                          SERVICO.ACAO_CORRETIVA,
                                                                          SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                                                          SERVICO.REQUERQUILOMETRAGEM AS REQUERQUILOMETRAGEM,
                                                                          SERVICO.LEIDOBEM AS LEIDOBEM,
                                                                          SERVICO.ICONE AS ICONE,
                                                                          COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                                          '' AS SERVICOIMAGENS,
                                                                          SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                                          SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                                          SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                                          SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                                          SERVICO.REQUERTEMPO,
                                                                          SERVICO.ENVIAREMAIL,
                                                                          SERVICO.HABILITARMSGNOVAOPORTUNIDADE
                                                                       FROM SERVICO 
                                                                     INNER JOIN SERVICOAREADENEGOCIO SAN USING (IDSERVICO)
                                                                     INNER JOIN USUARIOAREADENEGOCIO UAN ON UAN.IDAREADENEGOCIO = SAN.IDAREADENEGOCIO 
                                                                     INNER JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = UAN.IDAREADENEGOCIO
                                                                     INNER JOIN SERVICOTIPOPARCEIRO SER USING (IDSERVICO)
                                                                     INNER JOIN PARCEIROTIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = SER.IDTIPOPARCEIRO
                                                                     INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = TP.IDPARCEIRO
                                                                     INNER JOIN TIPOPARCEIRO TIP ON TIP.IDTIPOPARCEIRO = SER.IDTIPOPARCEIRO
                                                               WHERE COALESCE(SERVICO.ATIVO, 1) = 1
                                                                 AND COALESCE(AN.ATIVO, 1) = 1
                                                                 AND UAN.IDUSUARIO = {0}
                                                                 AND PAR.IDPARCEIRO = {1}
                                                                 AND COALESCE(TIP.ATIVO, 1) = 1
                                                                 AND CURRENT_DATE BETWEEN TP.DATAINICIOVIGENCIA AND COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                 AND COALESCE(SER.ATIVO, 1) = 1
                                                                 {2}
                                                        UNION
                                                               SELECT 
                                                                        DISTINCT SERVICO.IDSERVICO AS IDSERVICO, 
                                                                        UPPER(SERVICO.DESCRICAO) AS SERVICO_DESCRICAO, 
                                                                        SERVICO.REQUERSAFRA AS REQUERSAFRA,
                                                                        SERVICO.ACAO_CORRETIVA,
                                                                        SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                                                        SERVICO.REQUERQUILOMETRAGEM AS REQUERQUILOMETRAGEM,
                                                                        SERVICO.LEIDOBEM AS LEIDOBEM,
                                                                        SERVICO.ICONE AS ICONE,
                                                                        COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                                        '' AS SERVICOIMAGENS,
                                                                        SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                                        SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                                        SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                                        SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                                        SERVICO.REQUERTEMPO,
                                                                        SERVICO.ENVIAREMAIL,
                                                                        SERVICO.HABILITARMSGNOVAOPORTUNIDADE
                                                                   FROM SERVICO 
                                                                   LEFT JOIN SERVICOAREADENEGOCIO A ON A.IDSERVICO = SERVICO.IDSERVICO 
                                                                   LEFT JOIN SERVICOTIPOPARCEIRO SER USING (IDSERVICO)
                                                                   LEFT JOIN PARCEIROTIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = SER.IDTIPOPARCEIRO
                                                             WHERE A.IDSERVICO IS NULL
                                                               AND COALESCE(SERVICO.ATIVO,1) = 1 
                                                               {3}
                                                               AND SERVICO.DESCRICAO IS NOT NULL ORDER BY UPPER(SERVICO.DESCRICAO) "
                                                       , MobileContext.Instance.getIdUsuario(), IdParceiro, WhereFiltro, WhereFiltro)
                                                       , padraoFiltro != null ? new object[] { padraoFiltro, padraoFiltro } : null
                                                       , "");
            }
            else
            {
                // Fallback query: services reached through the user's active business areas,
                // combined by UNION with every active service. Here the user key is bound, so the
                // argument array is the user key followed by the pattern twice. This matches the ?
                // in UAN.IDUSUARIO and then the two LIKE marks. Without a filter, only the user
                // key is passed. ACAO_CORRETIVA is not selected in this query.
                ListResult = Select<ServicoAtendimento>(@"SELECT DISTINCT SERVICO.IDSERVICO AS IDSERVICO, 
                                                                         UPPER(SERVICO.DESCRICAO) AS SERVICO_DESCRICAO, 
                                                                         SERVICO.REQUERSAFRA AS REQUERSAFRA,
                                                                         SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                                                         SERVICO.REQUERQUILOMETRAGEM AS REQUERQUILOMETRAGEM,
                                                                         SERVICO.LEIDOBEM AS LEIDOBEM,
                                                                         SERVICO.ICONE AS ICONE,
                                                                         COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                                         '' AS SERVICOIMAGENS,
                                                                         SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                                         SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                                         SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                                         SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                                         SERVICO.REQUERTEMPO,
                                                                         SERVICO.ENVIAREMAIL,
                                                                         SERVICO.HABILITARMSGNOVAOPORTUNIDADE
                                                                    FROM SERVICO 
                                                                   INNER JOIN SERVICOAREADENEGOCIO SAN USING (IDSERVICO)
                                                                   INNER JOIN USUARIOAREADENEGOCIO UAN ON UAN.IDAREADENEGOCIO = SAN.IDAREADENEGOCIO 
                                                                   INNER JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = UAN.IDAREADENEGOCIO
                                                                   WHERE COALESCE(SERVICO.ATIVO, 1) = 1
                                                                     AND COALESCE(AN.ATIVO, 1) = 1
                                                                     AND UAN.IDUSUARIO = ?
                                                                    " + WhereFiltro + @"
                                                                  UNION
                                                                  SELECT SERVICO.IDSERVICO AS IDSERVICO, 
                                                                         UPPER(SERVICO.DESCRICAO) AS SERVICO_DESCRICAO, 
                                                                         SERVICO.REQUERSAFRA AS REQUERSAFRA,
                                                                         SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                                                         SERVICO.REQUERQUILOMETRAGEM AS REQUERQUILOMETRAGEM,
                                                                         SERVICO.LEIDOBEM AS LEIDOBEM,
                                                                         SERVICO.ICONE AS ICONE,
                                                                         COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                                         '' AS SERVICOIMAGENS,
                                                                         SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                                         SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                                         SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                                         SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                                         SERVICO.REQUERTEMPO,
                                                                         SERVICO.ENVIAREMAIL,
                                                                         SERVICO.HABILITARMSGNOVAOPORTUNIDADE
                                                                    FROM SERVICO 
                                                                   WHERE COALESCE(SERVICO.ATIVO, 1) = 1 " + WhereFiltro
                                                                         , padraoFiltro != null
                                                                            ? new object[] { MobileContext.Instance.getIdUsuario(), padraoFiltro, padraoFiltro }
                                                                            : new object[] { MobileContext.Instance.getIdUsuario() }
                                                                         , " ORDER BY UPPER(SERVICO.DESCRICAO) ");
            }

            // Lead visits cannot use services that require an opportunity. The filter builds a new
            // list, and the loop then sets EnviarEmail and HabilitarMsgNovaOportunidade to false
            // on the objects kept, whatever the database returned.
            if (ServicoParaLead)
            {
                ListResult = ListResult.Where(x => !x.requerOportunidade).ToList();

                foreach (ServicoAtendimento item in ListResult)
                {
                    item.EnviarEmail = false;
                    item.HabilitarMsgNovaOportunidade = false;
                }
            }

            return ListResult;
        }

        /// <summary>
        /// With somenteClassificacao, only the services recorded in the visit (the checked ones of
        /// the list); otherwise every service, recorded or not.
        /// </summary>
        public List<ServicoAtendimento> findServicoAtendimento(long idAtendimento, bool somenteClassificacao)
        {
            // The cast to bool? together with the named argument sends the call to the
            // four-parameter overload, where true means only recorded rows.
            return findServicoAtendimento(idAtendimento, check: (bool?)somenteClassificacao);
        }

        /// <summary>
        /// Returns catalog services joined to the records of one visit. Every SERVICO row is a
        /// candidate with a visit record left-joined to it, and the CHECK column is 1 where the
        /// visit recorded the service and 0 otherwise. When check is true, only recorded rows
        /// remain, and only those with no local or with a local returned by the visit local text.
        /// The method then adds region and data-visibility conditions from configuration, an
        /// optional single record key and an inactive-service rule. Finally, each recorded row gets
        /// its images attached.
        /// </summary>
        public List<ServicoAtendimento> findServicoAtendimento(long idAtendimento, bool? check = null, long? idServicoAtendimento = null, bool ignorarExcluidos = false)
        {
            // The result is compared with "DESATIVADO" below. That value adds no condition; any
            // other text is added with AND.
            string whereRegiaoTRR = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados(PE.VISUALIZACAODADOS_SERVICO, "ATENDIMENTO.IDUSUARIO", "ATENDIMENTO.IDPARCEIRO", "LO.IDLOCAL");
            // When MobileContext says the CNPJ should show, a local with a CNPJ is described as
            // 'CNPJ - description', trimmed, and a local without one keeps its plain description.
            // Otherwise the plain description is used. The billing suffix from
            // ConcatenarFatCobrLocal is appended to this expression.
            var localDesc = MobileContext.Instance.exibeCNPJnoLocal() ? "CASE WHEN LOCAL.CNPJ IS NULL THEN LOCAL.DESCRICAO ELSE TRIM(LOCAL.CNPJ || ' - ' || COALESCE(LOCAL.DESCRICAO, '')) END" : "LOCAL.DESCRICAO";

            string condRegiaoTRR = string.Empty;
            /********** Condição de TRR separada, pois no caso do relatório de visitas, os TRRs cadastrados no PARCEIROREGIAOTRR atendidos fora de sua região não aparecem *************/
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                // Only users with at least one TRR region key get a region condition, written over
                // the property local alias LO. FilialRegiaoRepository supplies its text, and an
                // empty result adds nothing.
                condRegiaoTRR = FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LO");
            }
            if (!string.IsNullOrEmpty(condRegiaoTRR))
            {
                // The region condition is widened so that visits linked to a lead pass even when
                // their local falls outside the user's regions.
                condRegiaoTRR = " AND (" + condRegiaoTRR + " OR ATENDIMENTO.IDLEAD IS NOT NULL)";
            }
            // The Descricao attribute of Procedures.ProcReguaVisita holds text that is placed
            // inside IN (...). Its @IDUSUARIO token is replaced as plain text by the current user
            // key; any other spelling of the token is left unchanged.
            string sProcLocal = Attributes.KeyValueAttribute.GetFirst("Descricao", Procedures.ProcReguaVisita).GetValue<string>();
            sProcLocal = sProcLocal.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());


            // The ? added by ConcatenarFatCobrLocal sits in the select list, ahead of
            // SA.IDATENDIMENTO = ? in the join, which is why "Cobrança" must be the first argument
            // when the billing flag is on. The visit key is in the join condition rather than the
            // WHERE, so services the visit did not record still come back with null record
            // columns. For each joined row, GROUP_CONCAT takes the linked order's code if there is
            // one, otherwise the code of an order on the same visit.
            string req = @"SELECT SA.IDSERVICOATENDIMENTO AS IDSERVICOATENDIMENTO, 
                                   (CASE WHEN SA.IDSERVICOATENDIMENTO IS NULL THEN 0 ELSE 1 END) AS 'CHECK', 
                                   SERVICO.IDSERVICO AS IDSERVICO, 
                                   SERVICO.DESCRICAO AS SERVICO_DESCRICAO, 
                                   SA.TEMPO AS TEMPO, 
                                   SA.OBSERVACAO AS OBSERVACAO,
                                   SA.IDSAFRA AS IDSAFRA, 
                                   VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                   VI.IDVINCULOIMOBILIARIO,
                                   VI.IDLOCAL, 
                                   P.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE_DESCRICAO, 
                                   SA.IDLOCAL AS IDLOCAL, 
                                   SERVICO.REQUERSAFRA AS REQUERSAFRA, 
                                   SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                   SERVICO.ICONE AS ICONE,
                                   SAFRA.DESCRICAO AS SAFRA_DESCRICAO, 
                                   ATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO,  
                                   " + localDesc
                        + ConcatenarFatCobrLocal("LOCAL") + @" AS LOCAL_DESCRICAO, 
                                   SERVICO.IDADICIONAL AS IDADICIONAL, 
                                   SERVICO.ATIVO AS ATIVO,
                                   COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                   '' AS SERVICOIMAGENS,
                                   SA.IDOPORTUNIDADE AS IDOPORTUNIDADE_SERVICO,
                                   SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                   SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                   SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                   SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                   SERVICO.REQUERTEMPO,
                                   SERVICO.HABILITARMSGNOVAOPORTUNIDADE,
                                   SERVICO.REQUEROPORTUNIDADE,
                                   SERVICO.REQUERQUILOMETRAGEM,
                                   SA.QUILOMETRAGEM,
                                   SA.IDCLASSEDESERVICO,
				   GROUP_CONCAT(COALESCE(PV.CODIGO,PVV.CODIGO), ', ') AS PEDIDO,
                                   SA.QUANTIDADEEXECUTADOS,
	                           SA.PARACOBRANCA
                              FROM SERVICO 
                              LEFT JOIN SERVICOATENDIMENTO SA ON SERVICO.IDSERVICO = SA.IDSERVICO 
                                                             AND SA.IDATENDIMENTO = ? 
                              LEFT JOIN ATENDIMENTO ON SA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                              LEFT JOIN SAFRA ON SAFRA.IDSAFRA = SA.IDSAFRA
                              LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = SA.IDVINCULOIMOBILIARIO
                              LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL
                              LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                              LEFT JOIN LOCAL ON LOCAL.IDLOCAL = SA.IDLOCAL 
			      LEFT JOIN PVPEDIDOSERVICOATENDIMENTO PVS ON PVS.IDSERVICOATENDIMENTO = SA.IDSERVICOATENDIMENTO
	                      LEFT JOIN PVPEDIDO PV ON PV.IDPVPEDIDO = PVS.IDPVPEDIDO
	                      LEFT JOIN PVPEDIDO PVV ON PVV.IDATENDIMENTO = SA.IDATENDIMENTO
                             WHERE 1 = 1 
                              " + (check.GetValueOrDefault() ? @" AND (SA.IDLOCAL IS NULL OR SA.IDLOCAL IN (" + sProcLocal + @"))
                                       AND SA.IDSERVICOATENDIMENTO IS NOT NULL " : string.Empty) + @"
                              " + condRegiaoTRR + @"
                              " + (whereRegiaoTRR == "DESATIVADO" ? string.Empty : (" AND " + whereRegiaoTRR));

            // Arguments are collected in statement order: the billing text first when the flag is
            // on, then the visit key, then the optional record key appended further down.
            List<object> args = new List<object>();
            if (ConfigFaturamentoCobrancaNoLocal)
                args.Add("Cobrança");
            args.Add(idAtendimento);

            if (idServicoAtendimento != null)
            {
                // This condition and the next are appended after the WHERE text and before the
                // GROUP BY added below. Anything added after the GROUP BY would no longer be a
                // filter.
                req += " AND SA.IDSERVICOATENDIMENTO = ?";
                args.Add(idServicoAtendimento);
            }

            // Services taken off the catalog (inactive) are left out unless this visit recorded them.
            if (ignorarExcluidos)
                req += " AND (COALESCE(SERVICO.ATIVO, 1) = 1 OR SA.IDSERVICOATENDIMENTO IS NOT NULL) ";

            // Groups by the record key together with the service and its descriptive columns.
            // GROUP_CONCAT therefore folds the rows multiplied by the order joins into one row per
            // record, and one row per service the visit did not record. For example, a record with
            // no linked order, on a visit holding orders P1 and P2, gets PEDIDO 'P1, P2', in an
            // order the query does not fix.
            req += "GROUP BY SA.IDSERVICOATENDIMENTO, SERVICO.IDSERVICO, SAFRA.DESCRICAO, VI.IDPROPRIEDADE, P.DESCRICAO, LO.DESCRICAO, VI.IDVINCULOIMOBILIARIO, LOCAL.IDLOCAL,  ATENDIMENTO.DATAINICIO, ATENDIMENTO.IDATENDIMENTO";

            // The ORDER BY text goes separately as the last argument of Select, and the args list
            // becomes the positional values.
            List<ServicoAtendimento> list = Select<ServicoAtendimento>(
                req
                , args.ToArray()
                , " ORDER BY SERVICO.DESCRICAO ");

            // Images are loaded only for recorded rows. Any exception stops the loop and is
            // discarded, so the list is still returned, with images only on the rows handled
            // before the failure.
            try
            {
                foreach (ServicoAtendimento servico in list)
                {
                    if (servico.idServicoAtendimento != null)
                        servico.listServicoAtendimentoImagem = findServicoAtendimentoImagens((long)servico.idServicoAtendimento);
                }
            }
            catch { }

            // Guards against a null list from Select, so callers get an empty list instead.
            return list != null ? list : new List<ServicoAtendimento>();
        }

        /// <summary>
        /// Lists only the services the visit recorded: the inner join on SERVICOATENDIMENTO with
        /// the visit key leaves out catalog services that have no record. The service name is
        /// aliased DESCRICAO here, rather than SERVICO_DESCRICAO as in most other queries of this
        /// class.
        /// </summary>
        public List<ServicoAtendimento> findServicosDoAtendimento(long idAtendimento)
        {
            List<ServicoAtendimento> list = Select<ServicoAtendimento>(@"SELECT SA.IDSERVICOATENDIMENTO AS IDSERVICOATENDIMENTO, 
                                                                                     SERVICO.IDSERVICO AS IDSERVICO, 
                                                                                     SERVICO.DESCRICAO AS DESCRICAO, 
                                                                                     SA.TEMPO AS TEMPO, 
                                                                                     SA.OBSERVACAO AS OBSERVACAO, 
                                                                                     SA.IDSAFRA AS IDSAFRA, 
                                                                                     VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                                                                     VI.IDVINCULOIMOBILIARIO,
                                                                                     VI.IDLOCAL, 
                                                                                     P.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE_DESCRICAO, 
                                                                                     SERVICO.REQUERSAFRA AS REQUERSAFRA, 
                                                                                     SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE, 
                                                                                     SERVICO.REQUERQUILOMETRAGEM AS REQUERQUILOMETRAGEM, 
                                                                                     SA.QUILOMETRAGEM AS QUILOMETRAGEM, 
                                                                                     SA.IDCLASSEDESERVICO AS IDCLASSEDESERVICO,
                                                                                     SERVICO.ICONE AS ICONE,
                                                                                     SAFRA.DESCRICAO AS SAFRA_DESCRICAO, 
                                                                                     SERVICO.IDADICIONAL,
                                                                                     COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                                                     '' AS SERVICOIMAGENS,
                                                                                     SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                                                     SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                                                     SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                                                     SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM
                                                                                FROM SERVICO 
                                                                               INNER JOIN SERVICOATENDIMENTO SA ON SERVICO.IDSERVICO = SA.IDSERVICO AND SA.IDATENDIMENTO = ? 
                                                                               INNER JOIN ATENDIMENTO ON (SA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO ) 
                                                                                LEFT JOIN SAFRA ON SAFRA.IDSAFRA = SA.IDSAFRA 
                                                                                LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = SA.IDVINCULOIMOBILIARIO)
                                                                                LEFT JOIN LOCAL LO ON (LO.IDLOCAL = VI.IDLOCAL)
                                                                                LEFT JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = VI.IDPROPRIEDADE)  "
            , idAtendimento
            , " ORDER BY SERVICO.DESCRICAO ");

            // Sets the selection state on each row: check follows whether a record key is present,
            // and update is reset to false.
            foreach (ServicoAtendimento item in list)
            {
                item.check = (item.idServicoAtendimento != null) ? true : false;
                item.update = false;
            }

            return list;
        }

        /// <summary>
        /// Lists recorded services that have at least one stored image, on visits to IDParceiro or
        /// to partners whose IDPARCEIROSUPERIOR is IDParceiro. DISTINCT removes the repeats created
        /// by joining one row per image. A missing safra comes back as -1, a missing time as
        /// '00:00' and a missing icon as 'bars'. Rows are ordered by visit date, oldest first.
        /// </summary>
        public List<ServicoAtendimento> findServicosComImagem(long IDParceiro, long? IDSafra, bool ExibirSOLMERADoUsuario, long? IDLead = null)
        {
            string concatPropriedade = string.Empty;
            // When ATENDIMENTO_EXIBIRLOCALPROPRIEDADE is "1", ' - ' and the local description are
            // appended to the property description. A missing configuration row or any other value
            // leaves the property description alone.
            if ("1".Equals(configuracaoDAO.GetConfiguracao(DCConfiguracao.ATENDIMENTO_EXIBIRLOCALPROPRIEDADE)?.valor))
                concatPropriedade = " || ' - ' || LC.DESCRICAO ";

            // Values follow the order of the ? marks. The partner key comes twice, for the partner
            // and superior tests. Then the safra key comes twice, for the (? IS NULL OR
            // SAFRA.IDSAFRA = ?) test, where a null IDSafra turns the safra filter off. The user
            // key and lead key are written into the text, not bound.
            object[] parms = new object[] { IDParceiro, IDParceiro, IDSafra, IDSafra };

            var sProcLocal = Attributes.KeyValueAttribute.GetFirst("Descricao", Procedures.ProcReguaVisita).GetValue<string>().Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
            // With ExibirSOLMERADoUsuario true, only the current user's visits appear. With false,
            // visits by any user appear, provided the first non-null of property local, record
            // local and visit local is in the visit local text.
            string whereUsuario = " AND ATENDIMENTO.IDUSUARIO = " + MobileContext.Instance.getIdUsuario().ToString();
            if (!ExibirSOLMERADoUsuario)
                whereUsuario = $" AND COALESCE(VI.IDLOCAL, SERVICOATENDIMENTO.IDLOCAL, ATENDIMENTO.IDLOCAL) IN ({sProcLocal})";

            List<ServicoAtendimento> list = Select<ServicoAtendimento>(@"SELECT DISTINCT SERVICOATENDIMENTO.IDSERVICOATENDIMENTO AS IDSERVICOATENDIMENTO,
                                                       SERVICO.IDSERVICO as IDSERVICO, 
                                                       SERVICO.DESCRICAO AS SERVICO_DESCRICAO, 
                                                       COALESCE(SERVICOATENDIMENTO.IDSAFRA, -1) AS IDSAFRA, 
                                                       SAFRA.DESCRICAO AS SAFRA_DESCRICAO,
                                                       VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                                       VI.IDVINCULOIMOBILIARIO,
                                                       VI.IDLOCAL, 
                                                       P.DESCRICAO " + concatPropriedade + @" AS PROPRIEDADE_DESCRICAO, 
                                                       COALESCE(TEMPO, '00:00') AS TEMPO, 
                                                       SERVICOATENDIMENTO.OBSERVACAO AS OBSERVACAO, 
                                                       COALESCE(SERVICO.REQUERSAFRA, 0) AS REQUERSAFRA,
                                                       COALESCE(SERVICO.REQUEROPORTUNIDADE, 0) AS REQUEROPORTUNIDADE,
                                                       COALESCE(SERVICO.REQUERQUILOMETRAGEM, 0) AS REQUERQUILOMETRAGEM,
                                                       COALESCE(SERVICO.ICONE, 'bars') AS ICONE,
                                                       USUARIO.IDUSUARIO AS IDUSUARIO,
                                                       USUARIO.NOME AS USUARIO_NOME,
                                                       ATENDIMENTO.IDATENDIMENTO,
                                                       ATENDIMENTO.DATAINICIO AS DATAATENDIMENTO,
                                                       ATENDIMENTO.IDPARCEIRO, 
                                                       CASE WHEN ATENDIMENTO.IDLEAD IS NOT NULL THEN LEAD.NOME || ' (LEAD)' ELSE PARCEIRO.NOME END AS PARCEIRO_NOME,
                                                       COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                       '' AS SERVICOIMAGENS,
                                                       SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                       SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                       SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                       SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM
                                                  FROM SERVICO
                                                 INNER JOIN SERVICOATENDIMENTO USING(IDSERVICO)
                                                 INNER JOIN SERVICOATENDIMENTOIMAGEM SI ON SI.IDSERVICOATENDIMENTO = SERVICOATENDIMENTO.IDSERVICOATENDIMENTO AND SI.IMAGEM IS NOT NULL
                                                 INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                                                 INNER JOIN USUARIO USUARIO ON (USUARIO.IDUSUARIO = ATENDIMENTO.IDUSUARIO)
                                                 INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO)
                                                  LEFT JOIN SAFRA USING(IDSAFRA)
                                                  LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = SERVICOATENDIMENTO.IDVINCULOIMOBILIARIO)
                                                  LEFT JOIN LOCAL LC ON (LC.IDLOCAL = VI.IDLOCAL)
                                                  LEFT JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                                                  LEFT JOIN LEAD ON LEAD.IDLEAD = ATENDIMENTO.IDLEAD
                                                 WHERE (PARCEIRO.IDPARCEIRO = ? OR PARCEIRO.IDPARCEIROSUPERIOR = ?)
                                                   " + whereUsuario + @"                                                  
                                                  " + (IDLead.HasValue ? $@"AND ATENDIMENTO.IDLEAD IS NOT NULL AND ATENDIMENTO.IDLEAD = {IDLead.Value}" : string.Empty) + @"
                                                  AND (? IS NULL OR SAFRA.IDSAFRA = ?)", parms
            , " ORDER BY DATAATENDIMENTO ASC");
            return list;
        }

        /// <summary>
        /// Same result shape as findServicosComImagem, but without requiring images, and a lead's
        /// partner also qualifies. IDExibirImagem picks an image condition: 0 keeps records with at
        /// least one image row, 1 keeps records with none, and any other number adds no condition.
        /// Convert.ToInt32 on a null object returns 0, so null behaves like 0.
        /// </summary>
        public List<ServicoAtendimento> findServicosSOLMERA(object IDExibirImagem, long IDParceiro, long? IDSafra, bool ExibirSOLMERADoUsuario, long? IDLead = null)
        {
            string concatPropriedade = string.Empty;
            if ("1".Equals(configuracaoDAO.GetConfiguracao(DCConfiguracao.ATENDIMENTO_EXIBIRLOCALPROPRIEDADE)?.valor))
                concatPropriedade = " || ' - ' || LC.DESCRICAO ";

            // Bound in this order: the partner key for PARCEIRO.IDPARCEIRO, IDPARCEIROSUPERIOR and
            // LEAD.IDPARCEIRO, then the safra key twice. A null IDSafra turns the safra test off.
            object[] parms = new object[] { IDParceiro, IDParceiro, IDParceiro, IDSafra, IDSafra };

            string whereServicoAtendimentoImagem = "";
            if (Convert.ToInt32(IDExibirImagem) == 0)
                whereServicoAtendimentoImagem = "AND SERVICOATENDIMENTO.IDSERVICOATENDIMENTO IN (SELECT SERVICOATENDIMENTO.IDSERVICOATENDIMENTO FROM SERVICOATENDIMENTO INNER JOIN SERVICOATENDIMENTOIMAGEM ON (SERVICOATENDIMENTO.IDSERVICOATENDIMENTO = SERVICOATENDIMENTOIMAGEM.IDSERVICOATENDIMENTO))";

            if (Convert.ToInt32(IDExibirImagem) == 1)
                whereServicoAtendimentoImagem = "AND SERVICOATENDIMENTO.IDSERVICOATENDIMENTO NOT IN (SELECT SERVICOATENDIMENTO.IDSERVICOATENDIMENTO FROM SERVICOATENDIMENTO INNER JOIN SERVICOATENDIMENTOIMAGEM ON (SERVICOATENDIMENTO.IDSERVICOATENDIMENTO = SERVICOATENDIMENTOIMAGEM.IDSERVICOATENDIMENTO))";


            // The user key is written into the text rather than bound, so it adds no entry to
            // parms.
            string whereUsuario = " AND ATENDIMENTO.IDUSUARIO = " + MobileContext.Instance.getIdUsuario().ToString();
            // With ExibirSOLMERADoUsuario false no user restriction is added, so visits by any user
            // for the partner come back.
            if (!ExibirSOLMERADoUsuario)
                whereUsuario = "";

            // The outer parentheses hold the partner test, the optional user and lead conditions
            // joined with AND, and an optional OR. Because AND binds tighter than OR, with IDLead
            // set the group reads (partner AND user AND lead) OR lead. That is true for every
            // visit of that lead, whatever its partner or user. The image and safra conditions
            // come after the closing parenthesis and apply to all rows.
            List<ServicoAtendimento> list = Select<ServicoAtendimento>(@"SELECT DISTINCT SERVICOATENDIMENTO.IDSERVICOATENDIMENTO AS IDSERVICOATENDIMENTO,
                                                       SERVICO.IDSERVICO as IDSERVICO, 
                                                       SERVICO.DESCRICAO AS SERVICO_DESCRICAO, 
                                                       COALESCE(SERVICOATENDIMENTO.IDSAFRA, -1) AS IDSAFRA, 
                                                       SAFRA.DESCRICAO AS SAFRA_DESCRICAO,
                                                       VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                                       VI.IDVINCULOIMOBILIARIO,
                                                       VI.IDLOCAL, 
                                                       P.DESCRICAO " + concatPropriedade + @" AS PROPRIEDADE_DESCRICAO, 
                                                       COALESCE(TEMPO, '00:00') AS TEMPO, 
                                                       SERVICOATENDIMENTO.OBSERVACAO AS OBSERVACAO, 
                                                       COALESCE(SERVICO.REQUERSAFRA, 0) AS REQUERSAFRA,
                                                       COALESCE(SERVICO.REQUEROPORTUNIDADE, 0) AS REQUEROPORTUNIDADE,
                                                       COALESCE(SERVICO.REQUERQUILOMETRAGEM, 0) AS REQUERQUILOMETRAGEM,
                                                       COALESCE(SERVICO.ICONE, 'bars') AS ICONE,
                                                       USUARIO.IDUSUARIO AS IDUSUARIO,
                                                       USUARIO.NOME AS USUARIO_NOME,
                                                       ATENDIMENTO.IDATENDIMENTO,
                                                       ATENDIMENTO.DATAINICIO AS DATAATENDIMENTO,
                                                       ATENDIMENTO.IDPARCEIRO, 
                                                       CASE WHEN ATENDIMENTO.IDLEAD IS NOT NULL THEN LEAD.NOME || ' (LEAD)' ELSE PARCEIRO.NOME END AS PARCEIRO_NOME,
                                                       COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                       '' AS SERVICOIMAGENS,
                                                       SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                       SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                       SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                       SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM
                                                  FROM SERVICO
                                                 INNER JOIN SERVICOATENDIMENTO USING(IDSERVICO)
                                                 INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                                                 INNER JOIN USUARIO USUARIO ON (USUARIO.IDUSUARIO = ATENDIMENTO.IDUSUARIO)
                                                 INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO)
                                                  LEFT JOIN SAFRA USING(IDSAFRA)
                                                  LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = SERVICOATENDIMENTO.IDVINCULOIMOBILIARIO)
                                                  LEFT JOIN LOCAL LC ON (LC.IDLOCAL = VI.IDLOCAL)
                                                  LEFT JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                                                  LEFT JOIN LEAD ON LEAD.IDLEAD = ATENDIMENTO.IDLEAD
                                                 WHERE ((PARCEIRO.IDPARCEIRO = ? OR PARCEIRO.IDPARCEIROSUPERIOR = ? OR LEAD.IDPARCEIRO = ?)
                                                   " + whereUsuario + @"
                                                   " + (IDLead.HasValue ? $@"AND ATENDIMENTO.IDLEAD IS NOT NULL AND ATENDIMENTO.IDLEAD = {IDLead.Value}" : string.Empty) + @"
                                                  " + (IDLead.HasValue ? $@"OR ATENDIMENTO.IDLEAD IS NOT NULL AND ATENDIMENTO.IDLEAD = {IDLead.Value}" : string.Empty) + @")
                                                   " + whereServicoAtendimentoImagem + @"
                                                  AND (? IS NULL OR SAFRA.IDSAFRA = ?)", parms
            , " ORDER BY DATAATENDIMENTO ASC");
            return list;
        }

        /// <summary>
        /// Loads the listed service records with partner or lead contact data, property, crop, next
        /// scheduled visit and branch. DATAPROXIMAVISITA comes from the earliest future agenda
        /// entry that is not cancelled, not done and not tied to a visit, grouped per local and
        /// partner (GROUP BY 2, 3). The entry is matched on the partner and on the record's local,
        /// or has no local. The inner joins to FILIAL and its LOCAL mean a visit without a branch
        /// produces no row.
        /// </summary>
        public List<ServicoAtendimento> findServicos(string[] idServicoAtendimento, string orderData = "ASC")
        {
            // One ? is generated per key, so ["5", "9"] gives IN (?,?), and the keys are bound as
            // they are given.
            string marcadores = string.Join(",", idServicoAtendimento.Select(x => "?"));
            // orderData only chooses between two fixed words: "desc" in any letter case gives
            // DESC, and anything else, null included, gives ASC.
            string ordem = "DESC".Equals(orderData, StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";

            // Contact fields come from the lead when the visit has one. Otherwise they come from
            // the property local, or from the visit local when the record has no property local
            // (COALESCE(LPRO.IDLOCAL,-1) = -1). City and state follow the same choice between the
            // lead and the property or visit local. Coordinates prefer the property over the visit
            // local, and IDLOCAL is the partner's default local.
            List<ServicoAtendimento> list = Select<ServicoAtendimento>(@"SELECT SERVICOATENDIMENTO.IDSERVICOATENDIMENTO AS IDSERVICOATENDIMENTO,
                                                        SERVICO.IDSERVICO AS IDSERVICO, 
                                                        SERVICO.DESCRICAO AS SERVICO_DESCRICAO, 
                                                        COALESCE(SERVICOATENDIMENTO.IDSAFRA, -1) AS IDSAFRA,
                                                        SAFRA.DESCRICAO AS SAFRA_DESCRICAO,
                                                        VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                                        VI.IDVINCULOIMOBILIARIO,
                                                        LPAR.IDLOCAL, 
                                                        COALESCE(P.DESCRICAO, '') ||' - '|| COALESCE(LPRO.DESCRICAO, '') AS PROPRIEDADE_DESCRICAO, 
                                                        COALESCE(P.DESCRICAO, '') AS DESCPROPRIEDADE,
                                                        COALESCE(TEMPO, '00:00') AS TEMPO, 
                                                        SERVICOATENDIMENTO.OBSERVACAO AS OBSERVACAO, 
                                                        COALESCE(SERVICO.REQUERSAFRA, 0) AS REQUERSAFRA,
                                                        COALESCE(SERVICO.REQUEROPORTUNIDADE, 0) AS REQUEROPORTUNIDADE,
                                                        COALESCE(SERVICO.REQUERQUILOMETRAGEM, 0) AS REQUERQUILOMETRAGEM,
                                                        COALESCE(SERVICO.ICONE, 'bars') AS ICONE,
                                                        USUARIO.NOME AS USUARIO_NOME,
                                                        ATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO,
                                                        ATENDIMENTO.IDPARCEIRO AS IDPARCEIRO,
                                                        CASE WHEN LEAD.IDLEAD IS NOT NULL THEN LEAD.NOME || ' (Lead)' ELSE PARCEIRO.NOME END AS PARCEIRO_NOME,
                                                        CASE WHEN LEAD.IDLEAD IS NOT NULL THEN LEAD.TELEFONE WHEN COALESCE(LPRO.IDLOCAL,-1) = -1 THEN LSRV.TELEFONE ELSE LPRO.TELEFONE END TELEFONE,
                                                        CASE WHEN LEAD.IDLEAD IS NOT NULL THEN LEAD.ENDERECO WHEN COALESCE(LPRO.IDLOCAL,-1) = -1 THEN LSRV.ENDERECO ELSE LPRO.ENDERECO END ENDERECO,
                                                        case WHEN LEAD.IDLEAD IS NOT NULL THEN LEAD.BAIRRO WHEN COALESCE(LPRO.IDLOCAL,-1) = -1 THEN LSRV.BAIRRO ELSE LPRO.BAIRRO END BAIRRO,
                                                        CASE WHEN LEAD.IDLEAD IS NOT NULL THEN LEAD.CEP WHEN COALESCE(LPRO.IDLOCAL,-1) = -1 THEN LSRV.CEP ELSE LPRO.CEP END CEP,
                                                        CASE WHEN LEAD.IDLEAD IS NOT NULL THEN CIDADE_LEAD.DESCRICAO ELSE C.DESCRICAO END CIDADE_DESCRICAO,
                                                        case WHEN LEAD.IDLEAD IS NOT NULL THEN UF_LEAD.DESCRICAO ELSE UF.DESCRICAO END UF_DESCRICAO,
                                                        case WHEN LEAD.IDLEAD IS NOT NULL THEN UF_LEAD.SIGLA ELSE UF.SIGLA END UF_SIGLA,
                                                        CULTURA.DESCRICAO AS CULTURA_DESCRICAO,
                                                        ATENDIMENTO.DATAINICIO AS DATAATENDIMENTO,
                                                        ATENDIMENTO.HORAINICIO AS HORAATENDIMENTO,
                                                        COALESCE(P.LATITUDE, LSRV.LATITUDE) AS LATITUDE,
                                                        COALESCE(P.LONGITUDE, LSRV.LONGITUDE) AS LONGITUDE,
                                                        AG.DATAHORAINICIO AS DATAPROXIMAVISITA,
                                                        COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                                        '' AS SERVICOIMAGENS,
                                                        ATENDIMENTO.ASSINATURA AS ASSINATURA,
                                                        LF.DESCRICAO AS DESCRICAOFILIAL,
                                                        SERVICOATENDIMENTO.IDOPORTUNIDADE AS IDOPORTUNIDADE_SERVICO,
                                                        SERVICOATENDIMENTO.QUILOMETRAGEM AS QUILOMETRAGEM,
                                                        SERVICOATENDIMENTO.IDCLASSEDESERVICO AS IDCLASSEDESERVICO,
                                                        SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                        SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                        SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                        SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                        USUARIO.CREA AS REGISTROCONSELHO
                                                   FROM SERVICO
                                                  INNER JOIN SERVICOATENDIMENTO USING(IDSERVICO)
                                                  INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                                                  INNER JOIN USUARIO USUARIO ON (USUARIO.IDUSUARIO = ATENDIMENTO.IDUSUARIO) 
                                                  --local do ATENDIMENTO
                                                  LEFT JOIN LOCAL LSRV ON LSRV.IDLOCAL = ATENDIMENTO.IDLOCAL
                                                  --local padrao
                                                  INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO
                                                   LEFT JOIN LOCAL LPAR ON LPAR.IDLOCAL = PARCEIRO.IDLOCALPADRAO
                                                  --local propriedade
                                                  LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = SERVICOATENDIMENTO.IDVINCULOIMOBILIARIO)
                                                  LEFT JOIN LOCAL LPRO ON (LPRO.IDLOCAL = VI.IDLOCAL)
                                                  LEFT JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                                                  LEFT JOIN (SELECT MIN(AG.DATAHORAINICIO) AS DATAHORAINICIO,
                                                                     AG.IDLOCAL, 
                                                                     AG.IDPARCEIRO
                                                                FROM AGENDA AG
                                                               WHERE DATETIME(DATAHORAINICIO) > CURRENT_TIMESTAMP
                                                                 AND COALESCE(AG.CANCELADA, 0) = 0
                                                                 AND COALESCE(AG.REALIZADA, 0) = 0
                                                                 AND AG.IDAGENDA NOT IN (SELECT IDAGENDA FROM AGENDAATENDIMENTO)
                                                               GROUP BY 2, 3) AS AG ON AG.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                                                   AND (AG.IDLOCAL = COALESCE(LPRO.IDLOCAL, LSRV.IDLOCAL) OR AG.IDLOCAL IS NULL)
                                                   LEFT JOIN SAFRA USING(IDSAFRA)
                                                   LEFT JOIN CULTURA USING(IDCULTURA)
                                                   LEFT JOIN CIDADE C ON C.IDCIDADE = COALESCE(LPRO.IDCIDADE, LSRV.IDCIDADE)
                                                   LEFT JOIN UNIDADEFEDERATIVA UF USING(IDUNIDADEFEDERATIVA)
                                                   INNER JOIN FILIAL F ON F.IDFILIAL = ATENDIMENTO.IDFILIAL
                                                   INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                                                   LEFT JOIN LEAD ON ATENDIMENTO.IDLEAD = LEAD.IDLEAD
                                                   LEFT JOIN CIDADE CIDADE_LEAD ON CIDADE_LEAD.IDCIDADE = LEAD.IDCIDADE 
                                                   LEFT JOIN UNIDADEFEDERATIVA UF_LEAD ON UF_LEAD.IDUNIDADEFEDERATIVA = CIDADE_LEAD.IDUNIDADEFEDERATIVA 
                                                  WHERE SERVICOATENDIMENTO.IDSERVICOATENDIMENTO IN (" + marcadores + ")" +
                                             @" ORDER BY DATAATENDIMENTO " + ordem
            , idServicoAtendimento.Cast<object>().ToArray()
            , "");

            return list;
        }

        /// <summary>
        /// Returns the keys of services linked to any active business area of the current user, as
        /// decimals, in ascending key order. DISTINCT and GROUP BY both reduce a service reached
        /// through several areas to one key. No service activity test is applied.
        /// </summary>
        public List<decimal> findServicosUsuarioAreaNegocio()
        {
            List<decimal> list = Select<decimal>(@"SELECT DISTINCT S.IDSERVICO 
                                       FROM USUARIO U 
                                      INNER JOIN USUARIOAREADENEGOCIO UA ON UA.IDUSUARIO = U.IDUSUARIO
                                      INNER JOIN AREADENEGOCIO A ON A.IDAREADENEGOCIO = UA.IDAREADENEGOCIO AND COALESCE(A.ATIVO, 1) = 1
                                      INNER JOIN SERVICOAREADENEGOCIO SA ON SA.IDAREADENEGOCIO = A.IDAREADENEGOCIO 
                                      INNER JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO
                                      WHERE U.IDUSUARIO = ? 
                                      GROUP BY S.IDSERVICO "
            , MobileContext.Instance.getIdUsuario()
            , " ORDER BY S.IDSERVICO ");
            return list;
        }

        /// <summary>
        /// Loads one record with its visit, visit type, service rules, safra, property, local and
        /// service class descriptions, and returns null when the key matches nothing. The inner
        /// joins mean a record whose service or visit row is missing is also not found.
        /// </summary>
        public ServicoAtendimento selectServicoAtendimento(long idServicoAtendimento)
        {
            return Select<ServicoAtendimento>(@"SELECT SERVICOATENDIMENTO.IDSERVICOATENDIMENTO,
                                                       SERVICOATENDIMENTO.OBSERVACAO,
                                                       SERVICOATENDIMENTO.TEMPO, 
                                                       SERVICOATENDIMENTO.IDSERVICO,
                                                       SERVICOATENDIMENTO.IDATENDIMENTO,
                                                       SERVICOATENDIMENTO.IDSAFRA,
                                                       VI.IDPROPRIEDADE,
                                                       VI.IDVINCULOIMOBILIARIO,
                                                       ICONE,
                                                       TIPODEATENDIMENTO.DESCRICAO AS TIPOATENDIMENTO_DESCRICAO,
                                                       ATENDIMENTO.IDTIPODEATENDIMENTO AS IDTIPOATENDIMENTO,
                                                       SERVICO.DESCRICAO AS SERVICO_DESCRICAO,
                                                       ATENDIMENTO.DATAINICIO AS DATAATENDIMENTO,
                                                       ATENDIMENTO.HORAINICIO AS HORAATENDIMENTO,
                                                       ATENDIMENTO.CONTATO AS CONTATO,
                                                       ATENDIMENTO.IDATENDIMENTO,
                                                       QUANTIDADEIMAGEMOBRIGATORIA,
                                                       IDOPORTUNIDADE AS IDOPORTUNIDADE_SERVICO,
                                                       SERVICO.REQUEROPORTUNIDADE,
                                                       SERVICO.REQUERQUILOMETRAGEM,
                                                       SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                       SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                       SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                       SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM,
                                                       S.DESCRICAO AS SAFRA_DESCRICAO,
                                                       P.DESCRICAO AS PROPRIEDADE_DESCRICAO,
                                                       SERVICOATENDIMENTO.IDLOCAL,
                                                       L.DESCRICAO AS LOCAL_DESCRICAO,
                                                       SERVICO.REQUERTEMPO,
                                                       SERVICO.REQUERQUILOMETRAGEM,
                                                       SERVICOATENDIMENTO.QUILOMETRAGEM,
                                                       SERVICOATENDIMENTO.IDCLASSEDESERVICO,
                                                       CL.DESCRICAO AS CLASSE_DESCRICAO
                                                 FROM SERVICOATENDIMENTO
                                                 INNER JOIN SERVICO USING(IDSERVICO)
                                                 INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                                                 LEFT JOIN TIPODEATENDIMENTO USING(IDTIPODEATENDIMENTO)
                                                 LEFT JOIN SAFRA S ON (SERVICOATENDIMENTO.IDSAFRA = S.IDSAFRA)
                                                 LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = SERVICOATENDIMENTO.IDVINCULOIMOBILIARIO)
                                                 LEFT JOIN PROPRIEDADE P ON (VI.IDPROPRIEDADE = P.IDPROPRIEDADE)
                                                 LEFT JOIN LOCAL L ON L.IDLOCAL = SERVICOATENDIMENTO.IDLOCAL
                                                 LEFT JOIN CLASSESDESERVICOS CL ON CL.IDCLASSESDESERVICOS = SERVICOATENDIMENTO.IDCLASSEDESERVICO 
                                                 WHERE IDSERVICOATENDIMENTO = ?"
                                             , idServicoAtendimento
                                             , "").FirstOrDefault();
        }

        /// <summary>
        /// The record key is written between quotes to match IDOBJETO, which insertHistoricoLead
        /// fills with the key as text; 23 is the operation value that method writes.
        /// </summary>
        public List<RetornoLinhaDoTempo> selectHistoricoLead(long idServicoAtendimento)
        {
           return Select<RetornoLinhaDoTempo>($"SELECT DISTINCT IDLEADLINHADOTEMPO FROM LEADLINHADOTEMPO WHERE IDOBJETO = '{idServicoAtendimento}' AND TIPOOPERACAO = 23");
        }

        /// <summary>
        /// Deletes a record and everything that points at it in one transaction, children first:
        /// images, flow rows whose IDSERVICO holds this record key, lead timeline entries, then the
        /// record itself. If a helper returns false, or a Delete does not report exactly one row,
        /// an exception with no message is thrown only to reach the rollback. The method then
        /// returns false instead of rethrowing.
        /// </summary>
        public bool deleteServicoAtendimento(long IDServicoAtendimento)
        {
            try
            {
                BeginTransaction();

                if (!RemoverFilhos("SERVICOATENDIMENTOIMAGEM", "IDSERVICOATENDIMENTO", IDServicoAtendimento))
                    throw new System.Exception();

                if (!RemoverFilhos("FLUXODEATIVIDADEACOMPANHAMENTOSERVICO", "IDSERVICO", IDServicoAtendimento))
                    throw new System.Exception();

                if (!RemoverFilhos("FLUXODEATIVIDADEACOMPANHAMENTOSERVICO", "IDSERVICO", IDServicoAtendimento))
                    throw new System.Exception();

                // Read inside the open transaction. Each returned timeline key is deleted one at a
                // time and must affect exactly one row.
                var lstHistoricoLead = selectHistoricoLead(IDServicoAtendimento);

                if (lstHistoricoLead != null && lstHistoricoLead.Count > 0)
                {
                    foreach (RetornoLinhaDoTempo item in lstHistoricoLead)
                    {
                        if (Delete("LEADLINHADOTEMPO", Convert.ToInt64(item.IDLeadLinhaDoTempo), true) != 1)
                            throw new System.Exception();
                    }
                }

                // The record goes last, after its dependents, and must also report exactly one
                // deleted row. A key that no longer exists therefore rolls everything back and
                // returns false.
                if (Delete("SERVICOATENDIMENTO", IDServicoAtendimento, true) != 1) throw new System.Exception();

                // Commit is reached only when every step above succeeded, and true is returned
                // only after it.
                Commit(true);
                return true;
            }
            catch (System.Exception)
            {
                Rollback();
                return false;
            }
        }

        /// <summary>
        /// Returns a record's images ordered by ORDEM and then DATACADASTRO. When more than one
        /// image still has order 0, the whole list is renumbered in memory. Nothing is written back
        /// here; alteradoOrdem marks the rows whose order was rewritten.
        /// </summary>
        public List<ServicoAtendimentoImagem> findServicoAtendimentoImagens(long idServicoAtendimento)
        {
            List<ServicoAtendimentoImagem> list = Select<ServicoAtendimentoImagem>(@"SELECT IDSERVICOATENDIMENTOIMAGEM, 
                                                                                                IDSERVICOATENDIMENTO, 
                                                                                                IMAGEM, 
                                                                                                OBSERVACAO, 
                                                                                                IMAGEMNOME,
                                                                                                ORDEM, 
                                                                                                IMAGEMDESTAQUE,
                                                                                                DATACADASTRO,
                                                                                                LATITUDE,
                                                                                                LONGITUDE
                                                                                           FROM SERVICOATENDIMENTOIMAGEM 
                                                                                          WHERE IDSERVICOATENDIMENTO = ?
                                                                                            ",
            idServicoAtendimento,
            " ORDER BY ORDEM, DATACADASTRO ASC");

            //Caso tenha imagens com o campo ordem zerados vai atualizar a ordem detonas as imagens em sequencia
            if (list.Where(s => s.ordem == 0).Count() > 1)
            {
                int ordem = 0;
                // Renumbering follows the query order and starts at 0 for every image, not just
                // the zero ones: orders [0, 0, 3] become [0, 1, 2]. A list with a single 0, such
                // as [0, 2, 5], is left unchanged.
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].ordem = ordem++;
                    list[i].alteradoOrdem = true;
                }
            }

            return list;
        }

        /// <summary>
        /// Same as findServicoAtendimentoImagens, but limited to images with the given
        /// IMAGEMDESTAQUE value and stored image data. The renumbering test counts zeros only
        /// within this filtered subset. The numbers it produces are positions in the subset, not in
        /// all of the record's images.
        /// </summary>
        public List<ServicoAtendimentoImagem> findServicoAtendimentoImagensDestaque(long idServicoAtendimento, decimal imagemdestaque)
        {
            object[] obj = new object[] { idServicoAtendimento, imagemdestaque };

            List<ServicoAtendimentoImagem> list = Select<ServicoAtendimentoImagem>(@"SELECT IDSERVICOATENDIMENTOIMAGEM, 
                                                                                                IDSERVICOATENDIMENTO, 
                                                                                                IMAGEM, 
                                                                                                OBSERVACAO, 
                                                                                                IMAGEMNOME,
                                                                                                ORDEM,
                                                                                                IMAGEMDESTAQUE
                                                                                           FROM SERVICOATENDIMENTOIMAGEM 
                                                                                          WHERE IDSERVICOATENDIMENTO = ? AND IMAGEMDESTAQUE = ?
                                                                                            AND IMAGEM IS NOT NULL",
            obj
            , " ORDER BY ORDEM, DATACADASTRO ASC");

            //Caso tenha imagens com o campo ordem zerados vai atualizar a ordem detonas as imagens em sequencia
            if (list.Where(s => s.ordem == 0).Count() > 1)
            {
                int ordem = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].ordem = ordem++;
                    list[i].alteradoOrdem = true;
                }
            }

            return list;
        }

        /// <summary>
        /// Fetches one image with its bytes. Returns null when the key is unknown or its IMAGEM
        /// column is null.
        /// </summary>
        public ServicoAtendimentoImagem findServicoAtendimentoImagem(long idServicoAtendimentoImagem)
        {
            return Select<ServicoAtendimentoImagem>(@"SELECT IDSERVICOATENDIMENTOIMAGEM, 
                                                             IMAGEM, 
                                                             OBSERVACAO, 
                                                             IMAGEMNOME,
                                                             IMAGEMDESTAQUE,
                                                             IDSERVICOATENDIMENTO
                                                        FROM SERVICOATENDIMENTOIMAGEM 
                                                       WHERE IDSERVICOATENDIMENTOIMAGEM = ?
                                                         AND IMAGEM IS NOT NULL"
            , idServicoAtendimentoImagem
            , "").FirstOrDefault();
        }

        /// <summary>
        /// Unlike the record inserts, a zero key from getNextID does not throw here: the method
        /// returns 0 and writes nothing. Otherwise it returns the Insert result. The timestamp
        /// comes from Contexto.Instance.DataHoraAtual, and this overload does not write latitude,
        /// longitude or name.
        /// </summary>
        public int insertServicoAtendimentoImagem(long idServicoAtend, int ordem, byte[] imagem, string observacao, decimal imagemdestaque)
        {
            long id = DralaTra.getInstance().getNextID("SERVICOATENDIMENTOIMAGEM");
            if (id.Equals(0))
                return 0;

            object[] parms = new object[] { id, idServicoAtend, imagem, observacao, Contexto.Instance.DataHoraAtual, ordem, imagemdestaque };

            return Insert("INSERT INTO SERVICOATENDIMENTOIMAGEM (IDSERVICOATENDIMENTOIMAGEM,IDSERVICOATENDIMENTO,IMAGEM,OBSERVACAO, DATACADASTRO, ORDEM, IMAGEMDESTAQUE) VALUES(?,?,?,?,?,?,?)", parms);
        }

        /// <summary>
        /// Writes the generated key into the passed object before inserting, so the caller's object
        /// carries the new key. If no key was available, the object holds 0, nothing is inserted
        /// and 0 is returned.
        /// </summary>
        public int insertServicoAtendimentoImagem(ServicoAtendimentoImagem servicoAtendimentoImagem)
        {
            servicoAtendimentoImagem.idServicoAtendimentoImagem = DralaTra.getInstance().getNextID("SERVICOATENDIMENTOIMAGEM");
            if (servicoAtendimentoImagem.idServicoAtendimentoImagem.Equals(0L))
                return 0;

            // Ten values in the column order of the INSERT. DATACADASTRO is taken from the current
            // context time rather than from the object.
            object[] parms = new object[]
            {
                servicoAtendimentoImagem.idServicoAtendimentoImagem, servicoAtendimentoImagem.idServicoAtendimento, servicoAtendimentoImagem.imagem, servicoAtendimentoImagem.observacao,
                Contexto.Instance.DataHoraAtual, servicoAtendimentoImagem.ordem, servicoAtendimentoImagem.imagemdestaque, servicoAtendimentoImagem.Latitude, servicoAtendimentoImagem.Longitude, servicoAtendimentoImagem.imagemNome
            };

            return Insert("INSERT INTO SERVICOATENDIMENTOIMAGEM (IDSERVICOATENDIMENTOIMAGEM,IDSERVICOATENDIMENTO,IMAGEM,OBSERVACAO, DATACADASTRO, ORDEM, IMAGEMDESTAQUE, LATITUDE, LONGITUDE, IMAGEMNOME) VALUES(?,?,?,?,?,?,?,?,?, ?)", parms);
        }

        /// <summary>
        /// Replaces the bytes and metadata of one image. A null imagem returns 0 without running
        /// any statement, so this overload cannot change order, highlight, observation or name on
        /// their own. updateServicoAtendimentoOrdem changes order and highlight without bytes.
        /// </summary>
        public int updateServicoAtendimentoImagem(long idServicoAtendImagem, int ordem, byte[] imagem, string observacao, decimal imagemdestaque, string imagemNome)
        {
            if (imagem == null)
                return 0;

            object[] obj = new object[] { imagem, observacao, ordem, imagemdestaque, imagemNome, idServicoAtendImagem };
            return Execute("UPDATE SERVICOATENDIMENTOIMAGEM SET IMAGEM = ?, OBSERVACAO = ?, ORDEM = ?, IMAGEMDESTAQUE = ?, IMAGEMNOME = ? WHERE IDSERVICOATENDIMENTOIMAGEM = ?", obj);
        }

        /// <summary>
        /// Changes only ORDEM and IMAGEMDESTAQUE and leaves the stored bytes untouched; returns
        /// what Execute returns.
        /// </summary>
        public int updateServicoAtendimentoOrdem(long idServicoAtendimentoImagem, int ordem, decimal imagemdestaque)
        {
            object[] obj = new object[] { ordem, imagemdestaque, idServicoAtendimentoImagem };
            return Execute("UPDATE SERVICOATENDIMENTOIMAGEM SET ORDEM = ?, IMAGEMDESTAQUE = ? WHERE IDSERVICOATENDIMENTOIMAGEM = ?", obj);
        }

        /// <summary>
        /// Removes one image by its own key, with no transaction opened here; the record itself is
        /// unaffected.
        /// </summary>
        public int deleteServicoAtendimentoImagem(long idServicoAtendImagem)
        {
            return Execute("DELETE FROM SERVICOATENDIMENTOIMAGEM WHERE IDSERVICOATENDIMENTOIMAGEM = ?", idServicoAtendImagem);
        }

        /// <summary>
        /// True when the visit that owns this record belongs to a trip whose trip type has
        /// REQUERSERVICOATENDIMENTO = 1. Trips of other types, or visits without a trip, give false
        /// because the inner joins return no row.
        /// </summary>
        public bool possuiVinculoComViagem(long idServicoAtend)
        {
            // SELECT * over the visit, trip and trip type joins; the method only uses whether a
            // row exists.
            com.pelnedex.crm.domain.atendimento.Atendimento viagem = Select<com.pelnedex.crm.domain.atendimento.Atendimento>(@"SELECT * 
                                           FROM ATENDIMENTO AS AT
                                          INNER JOIN VIAGEM AS VI ON (VI.IDVIAGEM = AT.IDVIAGEM)
                                          INNER JOIN TIPODEVIAGEM TV ON (TV.IDTIPODEVIAGEM = VI.IDTIPODEVIAGEM)
                                          WHERE TV.REQUERSERVICOATENDIMENTO = 1 
                                            AND AT.IDATENDIMENTO IN (SELECT IDATENDIMENTO FROM SERVICOATENDIMENTO WHERE IDSERVICOATENDIMENTO = ?)"
            , idServicoAtend
            , "").FirstOrDefault();

            return viagem == null ? false : true;
        }

        /// <summary>
        /// Generic saving is not offered; records are written through the insert and update methods
        /// above.
        /// </summary>
        public bool Salvar(ServicoAtendimento entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Generic deletion is not offered; deleteServicoAtendimento removes a record together with
        /// its dependents.
        /// </summary>
        public bool Excluir(long ID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Listing every record through the generic contract is not offered and throws.
        /// </summary>
        public List<ServicoAtendimento> Select()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns every record column plus the visit type and the service's image and text limits.
        /// The visit is an inner join, so a record whose visit row is missing gives null. The
        /// service is a left join, so a missing service only leaves those limit columns null.
        /// </summary>
        public ServicoAtendimento GetPorID(long ID)
        {
            return Select<ServicoAtendimento>(@"SELECT SA.*, 
                                                       A.IDTIPODEATENDIMENTO AS IDTIPOATENDIMENTO, 
                                                       S.QUANTIDADEIMAGEMOBRIGATORIA,
                                                       S.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                                       S.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                                       S.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                                       S.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM
                                                  FROM SERVICOATENDIMENTO SA
                                                 INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = SA.IDATENDIMENTO 
                                                  LEFT JOIN SERVICO S ON SA.IDSERVICO = S.IDSERVICO 
                                                 WHERE SA.IDSERVICOATENDIMENTO = ?"
            , ID).FirstOrDefault();
        }

        /// <summary>
        /// For an opportunity, lists the icons of the services scheduled on its agenda entries with
        /// REALIZADA = 0, together with the opportunity's service records. The record join is on
        /// the opportunity only, so each icon pairs with each record of that opportunity; with no
        /// records, the record columns are null. DISTINCT removes exact duplicates, and agenda rows
        /// with a null REALIZADA do not match.
        /// </summary>
        public List<ServicoAtendimento> FindServicosAtendimentoOportunidade(long idOportunidade)
        {
            return Select<ServicoAtendimento>(@"SELECT DISTINCT S.ICONE, 
                                                       SA.* 
                                                  FROM AGENDA A 
                                                 INNER JOIN AGENDASERVICO AGS ON AGS.IDAGENDA = A.IDAGENDA
                                                 INNER JOIN SERVICO S ON S.IDSERVICO = AGS.IDSERVICO
                                                  LEFT JOIN SERVICOATENDIMENTO SA ON SA.IDOPORTUNIDADE = A.IDOPORTUNIDADE
                                                 WHERE A.REALIZADA = 0
                                                   AND A.IDOPORTUNIDADE = ?", idOportunidade);
        }

        /// <summary>
        /// Same statement as FindServicosAtendimentoOportunidade, run through SelectAsync and
        /// awaited.
        /// </summary>
        public async Task<List<ServicoAtendimento>> FindServicosAtendimentoOportunidadeSync(long idOportunidade)
        {
            return await SelectAsync<ServicoAtendimento>(@"SELECT DISTINCT S.ICONE, 
                                                                  SA.* 
                                                             FROM AGENDA A 
                                                            INNER JOIN AGENDASERVICO AGS ON AGS.IDAGENDA = A.IDAGENDA
                                                            INNER JOIN SERVICO S ON S.IDSERVICO = AGS.IDSERVICO
                                                             LEFT JOIN SERVICOATENDIMENTO SA ON SA.IDOPORTUNIDADE = A.IDOPORTUNIDADE
                                                            WHERE A.REALIZADA = 0
                                                              AND A.IDOPORTUNIDADE = ?", idOportunidade);
        }

        /// <summary>
        /// Summarizes one service's required-visit rule for the given user and partner.
        /// VISITASFALTANTES is the required count minus the service records whose visit matches
        /// that user, that partner and the rule's dates, counted through COUNT(AT.IDATENDIMENTO),
        /// which skips unmatched rows. For example, 4 required and 1 matching record give 3.
        /// VIGENTE tells whether the current date falls in the rule's period. The keys are written
        /// into the text, and only the first group is returned.
        /// </summary>
        public VisitasObrigatorias findServicoVistasPendentes(long IdUsuario, long IdParceiro, long IdServico)
        {
            return Select<VisitasObrigatorias>($@"SELECT VIS.NUMERODEVISITAS,
                                                                                  COUNT(AT.IDATENDIMENTO) AS QUANTIDADEATENDIMENTO,
                                                                                  VIS.NUMERODEVISITAS - COUNT(AT.IDATENDIMENTO)  AS VISITASFALTANTES,                                                                            
                                                                                  VIS.DATAINICIOVIGENCIA,
                                                                                  VIS.DATAFIMVIGENCIA,
                                                                                  SER.DESCRICAO,
                                                                                  (SELECT IDSERVICOVISITASOBRIGATORIAS
                                                                                     FROM SERVICOVISITASOBRIGATORIAS
                                                                                    WHERE IDSERVICO = {IdServico}
                                                                                      AND CURRENT_DATE BETWEEN DATE(DATAINICIOVIGENCIA) AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)) AS DATASVIGENTES,
                                                                                   CURRENT_DATE BETWEEN DATE(VIS.DATAINICIOVIGENCIA) AND COALESCE(VIS.DATAFIMVIGENCIA, CURRENT_DATE) AS VIGENTE
                                                                             FROM SERVICO SER
                                                                             INNER JOIN SERVICOVISITASOBRIGATORIAS VIS ON VIS.IDSERVICO = SER.IDSERVICO
                                                                             LEFT JOIN SERVICOATENDIMENTO SAT ON SAT.IDSERVICO = VIS.IDSERVICO
                                                                             LEFT JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = SAT.IDATENDIMENTO 
                                                                                                     AND AT.DATAINICIO BETWEEN DATE(VIS.DATAINICIOVIGENCIA) AND COALESCE(VIS.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                                     AND AT.IDUSUARIO = {IdUsuario}
                                                                                                     AND AT.IDPARCEIRO = {IdParceiro}
                                                                             LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = AT.IDPARCEIRO       
                                                                            WHERE SER.IDSERVICO = {IdServico} 
                                                                           GROUP BY VIS.NUMERODEVISITAS, DATE(VIS.DATAINICIOVIGENCIA),DATE(VIS.DATAFIMVIGENCIA),SER.DESCRICAO"
                                                                             ).FirstOrDefault();
        }

        /// <summary>
        /// Searches active services that have an active partner-type link and a required-visit rule
        /// whose period covers the current date, optionally by description. Any exception is
        /// reported through DCUtils.EnviaInsights with the method name and SQL text and then
        /// swallowed, so the method returns null. Callers must treat null separately from an empty
        /// list.
        /// </summary>
        public async Task<List<ServicoAtendimento>> findServicosAtendimentoAsync(long? idServico = null, string descricao = "")
        {
            var parms = new List<object> { MobileContext.Instance.getIdFilial() };
            List<ServicoAtendimento> resultado = null;
            string sql = string.Empty;

            try
            {
                string WhereDesc = string.Empty;
                // For the description "Solo", two patterns are built, "%SOLO%" and "%solo%", and
                // the clause tests the description against two LIKE marks.
                if (!string.IsNullOrEmpty(descricao))
                {
                    parms.Add(string.Format("%{0}%", descricao.ToUpper()));
                    parms.Add(string.Format("%{0}%", descricao.ToLower()));
                    WhereDesc = @" AND (S.DESCRICAO LIKE ? or S.DESCRICAO LIKE ?)";
                }

                // GROUP BY S.IDSERVICO folds the rows multiplied by several partner-type links or
                // rules into one per service. The ORDER BY text is passed to SelectAsync
                // separately.
                sql = string.Format(@" SELECT S.IDSERVICO AS IDSERVICO, 
                                              S.DESCRICAO AS SERVICO_DESCRICAO
                                         FROM SERVICO S
                                         INNER JOIN SERVICOTIPOPARCEIRO STP ON S.IDSERVICO = STP.IDSERVICO 
                                         INNER JOIN SERVICOVISITASOBRIGATORIAS SV ON SV.IDSERVICO = STP.IDSERVICO
                                         WHERE COALESCE(S.ATIVO, 1) = 1
                                           AND CURRENT_DATE BETWEEN DATE(SV.DATAINICIOVIGENCIA) AND COALESCE(SV.DATAFIMVIGENCIA, CURRENT_DATE)  
                                           AND COALESCE(STP.ATIVO, 1) = 1
                                            {0}
                                         GROUP BY S.IDSERVICO ", WhereDesc);

                resultado = await SelectAsync<ServicoAtendimento>(sql, parms.ToArray(), " ORDER BY S.DESCRICAO ");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "findServicosAtendimentoAsync", sql);
            }

            if (resultado == null)
                return null;

            // Sorted again in memory by servico_descricao with the default string comparer. That
            // comparer is culture-sensitive and may order accented or mixed-case names differently
            // from the database.
            return resultado.OrderBy(o => o.servico_descricao).ToList();
        }

        /// <summary>
        /// Lists active partners whose partner types have an active service link, with the type
        /// description. A type assignment counts when the current date falls in its period or when
        /// it has no end date, so an open-ended assignment that starts later still counts. When
        /// idParceiro has a value, it is written into the text. Grouping includes the service key,
        /// and DISTINCT then merges groups that differ only in service.
        /// </summary>
        public List<ServicoAtendimento> GetServicosObrigatorios(long? idParceiro, long? idServico)
        {
            return Select<ServicoAtendimento>(@" SELECT DISTINCT P.IDPARCEIRO,
                                                                                     P.NOME AS PARCEIRO_NOME,
                                                                                     TP.DESCRICAO AS TIPOPARCEIRODESCRICAO
                                                                                FROM PARCEIRO P
                                                                                INNER JOIN PARCEIROTIPOPARCEIRO PTP ON PTP.IDPARCEIRO = P.IDPARCEIRO
                                                                                INNER JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PTP.IDTIPOPARCEIRO
                                                                                INNER JOIN SERVICOTIPOPARCEIRO SER ON SER.IDTIPOPARCEIRO = PTP.IDTIPOPARCEIRO
                                                                                WHERE COALESCE(P.ATIVO, 1) = 1
	                                                                              AND COALESCE(SER.ATIVO, 1) = 1
                                                                                  AND (CURRENT_DATE BETWEEN DATE(PTP.DATAINICIOVIGENCIA) AND COALESCE(PTP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                   OR PTP.DATAFIMVIGENCIA IS NULL)
                                                                                " + (idParceiro.HasValue ? $@" AND P.IDPARCEIRO = {idParceiro} " : string.Empty) + @"
                                                                                GROUP BY P.IDPARCEIRO, TP.DESCRICAO, SER.IDSERVICO
                                                                                ORDER BY P.NOME ");
        }

        /// <summary>
        /// For each required-visit rule of services linked to the partner's types, lists the
        /// required count, the partner's visits by any user within the rule's dates, and the
        /// remaining count. It also lists the current user's upcoming agenda entries for that
        /// partner that include the service. idParceiro must have a value, since .Value is read
        /// while building the text. Only services with ATIVO exactly 1 appear, so a null ATIVO is
        /// excluded here.
        /// </summary>
        public List<VisitasObrigatorias> findListServicosVisitasObrigatorias(long? idParceiro)
        {
            return Select<VisitasObrigatorias>($@" SELECT VIS.NUMERODEVISITAS,
                                                                                         COUNT(AT.IDATENDIMENTO) AS QUANTIDADEATENDIMENTO,
                                                                                         VIS.NUMERODEVISITAS - COUNT(AT.IDATENDIMENTO)  AS VISITASFALTANTES,                                                                    
                                                                                         VIS.DATAINICIOVIGENCIA,
                                                                                         VIS.DATAFIMVIGENCIA,
                                                                                         SER.DESCRICAO,
                                                                                         AGS.DATAHORAINICIO,
                                                                                         AGS.IDAGENDA,
                                                                                         SER.IDSERVICO,
                                                                                         VIS.IDSERVICOVISITASOBRIGATORIAS
                                                                                    FROM SERVICO SER
                                                                                    INNER JOIN SERVICOVISITASOBRIGATORIAS VIS ON VIS.IDSERVICO = SER.IDSERVICO
                                                                                    INNER JOIN SERVICOTIPOPARCEIRO SERT ON SERT.IDSERVICO=VIS.IDSERVICO    
                                                                                    INNER JOIN PARCEIROTIPOPARCEIRO PART ON PART.IDTIPOPARCEIRO=SERT.IDTIPOPARCEIRO   
                                                                                                                         AND PART.IDPARCEIRO = {idParceiro.Value}
                                                                                    LEFT JOIN SERVICOATENDIMENTO SAT ON SAT.IDSERVICO = VIS.IDSERVICO
                                                                                    LEFT JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = SAT.IDATENDIMENTO 
                                                                                                             AND AT.DATAINICIO BETWEEN DATE(VIS.DATAINICIOVIGENCIA) AND COALESCE(VIS.DATAFIMVIGENCIA, CURRENT_DATE)                                                                                                   
                                                                                                             AND AT.IDPARCEIRO = {idParceiro.Value}
                                                                                    LEFT JOIN (SELECT AG.DATAHORAINICIO,
                                                                                                      AG.IDAGENDA,
                                                                                                      AGS.IDSERVICO
                                                                                                 FROM AGENDASERVICO AGS 
                                                                                    LEFT JOIN AGENDA AG ON AG.IDAGENDA = AGS.IDAGENDA 
                                                                                                        AND DATE(AG.DATAHORAINICIO) >=CURRENT_DATE 
                                                                                                        AND AG.IDUSUARIO = {MobileContext.Instance.getIdUsuario()}
                                                                                                        AND AG.IDPARCEIRO = {idParceiro.Value}
		                                                                                          WHERE ((AG.IDAGENDA IS NULL AND AGS.IDAGENDASERVICO IS NULL) 
		                                                                                             OR (AG.IDAGENDA IS NOT NULL AND AGS.IDAGENDASERVICO IS NOT NULL))
                                                                                               ) AGS ON AGS.IDSERVICO = SER.IDSERVICO 
                                                                                    LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = AT.IDPARCEIRO   
                                                                                    WHERE SER.ATIVO = 1
                                                                                    GROUP BY VIS.NUMERODEVISITAS, DATE(VIS.DATAINICIOVIGENCIA),DATE(VIS.DATAFIMVIGENCIA),SER.DESCRICAO,AGS.DATAHORAINICIO, AGS.IDAGENDA, 
                                                                                             SER.IDSERVICO, VIS.IDSERVICOVISITASOBRIGATORIAS ");
        }

        /// <summary>
        /// Loads the rule, service description and partner name for one required-visit rule,
        /// service and partner, and returns the first match or null. All three keys are written
        /// into the text. A row comes back only if the partner holds a partner type linked to the
        /// service.
        /// </summary>
        public VisitasObrigatorias GetPreencheAgenda(long? idServicoVisitasObrigatorias, long? idServico, long? idParceiro)
        {
            return Select<VisitasObrigatorias>($@" SELECT VO.IDSERVICOVISITASOBRIGATORIAS,
                                                                                   VO.IDSERVICO,
                                                                                   S.DESCRICAO AS DESCRICAO_SERVICO,
                                                                                   PTP.IDPARCEIRO,
                                                                                   P.NOME
                                                                              FROM SERVICOVISITASOBRIGATORIAS VO 
                                                                              INNER JOIN SERVICO S ON S.IDSERVICO = VO.IDSERVICO
                                                                              INNER JOIN SERVICOTIPOPARCEIRO STP ON STP.IDSERVICO = VO.IDSERVICO
                                                                              INNER JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = STP.IDTIPOPARCEIRO
                                                                              INNER JOIN PARCEIROTIPOPARCEIRO PTP ON PTP.IDTIPOPARCEIRO = TP.IDTIPOPARCEIRO
                                                                              INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PTP.IDPARCEIRO
                                                                              WHERE VO.IDSERVICOVISITASOBRIGATORIAS = {idServicoVisitasObrigatorias}  
                                                                                AND VO.IDSERVICO = {idServico}
                                                                                AND P.IDPARCEIRO = {idParceiro} ").FirstOrDefault();
        }

        /// <summary>
        /// Returns every record column of one visit plus the service description. The left join
        /// keeps records whose service row is missing, with a null description. The visit key is
        /// written into the text.
        /// </summary>
        public List<ServicoAtendimento> GetServicoAtendimentoPorIdAtendimento(long idAtendimento)
        {
            return Select<ServicoAtendimento>($@"SELECT SA.*, S.DESCRICAO AS DESCRICAO_SERVICO 
                                                        FROM SERVICOATENDIMENTO SA
                                                        LEFT JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO 
                                                        WHERE SA.IDATENDIMENTO = {idAtendimento}");
        }

        /// <summary>
        /// Returns the records of a given safra on a given property, across visits, in the shape of
        /// findServicoAtendimento minus its order and counter columns. The WHERE tests columns of
        /// the record and its property link, so catalog services without a record drop out and
        /// CHECK is 1 in each row returned. Images are attached afterwards, with exceptions
        /// discarded as in findServicoAtendimento.
        /// </summary>
        public List<ServicoAtendimento> GetServicoAtendimentoPorSafraPropriedade(long IDSafra, long IDPropriedade)
        {
            string whereRegiaoTRR = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados(PE.VISUALIZACAODADOS_SERVICO, "ATENDIMENTO.IDUSUARIO", "ATENDIMENTO.IDPARCEIRO", "LO.IDLOCAL");
            var localDesc = MobileContext.Instance.exibeCNPJnoLocal() ? "CASE WHEN LOCAL.CNPJ IS NULL THEN LOCAL.DESCRICAO ELSE TRIM(LOCAL.CNPJ || ' - ' || COALESCE(LOCAL.DESCRICAO, '')) END" : "LOCAL.DESCRICAO";

            string condRegiaoTRR = string.Empty;
            /********** Condição de TRR separada, pois no caso do relatório de visitas, os TRRs cadastrados no PARCEIROREGIAOTRR atendidos fora de sua região não aparecem *************/
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                condRegiaoTRR = FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LO");
            }
            if (!string.IsNullOrEmpty(condRegiaoTRR))
            {
                // Unlike findServicoAtendimento, the region condition is not widened for lead
                // visits, so those visits must also fall inside the user's regions.
                condRegiaoTRR = " AND " + condRegiaoTRR;
            }

            // The property and safra keys are interpolated into the text, so the only bound value
            // is the billing text, present when the flag is on. The flow table is left-joined but
            // not selected; the GROUP BY below folds its extra rows back to one per record and
            // service.
            string req = @"SELECT SA.IDSERVICOATENDIMENTO AS IDSERVICOATENDIMENTO, 
                                   (CASE WHEN SA.IDSERVICOATENDIMENTO IS NULL THEN 0 ELSE 1 END) AS 'CHECK', 
                                   SERVICO.IDSERVICO AS IDSERVICO, 
                                   SERVICO.DESCRICAO AS SERVICO_DESCRICAO, 
                                   SA.TEMPO AS TEMPO, 
                                   SA.OBSERVACAO AS OBSERVACAO,
                                   SA.IDSAFRA AS IDSAFRA, 
                                   VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                   VI.IDVINCULOIMOBILIARIO,
                                   VI.IDLOCAL, 
                                   P.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE_DESCRICAO, 
                                   SA.IDLOCAL AS IDLOCAL, 
                                   SERVICO.REQUERSAFRA AS REQUERSAFRA, 
                                   SERVICO.REQUEROPORTUNIDADE AS REQUEROPORTUNIDADE,
                                   SERVICO.ICONE AS ICONE,
                                   SAFRA.DESCRICAO AS SAFRA_DESCRICAO, 
                                   ATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO,  
                                   " + localDesc
                        + ConcatenarFatCobrLocal("LOCAL") + $@" AS LOCAL_DESCRICAO, 
                                   SERVICO.IDADICIONAL AS IDADICIONAL, 
                                   SERVICO.ATIVO AS ATIVO,
                                   COALESCE(SERVICO.QUANTIDADEIMAGEMOBRIGATORIA, 0) AS QUANTIDADEIMAGEMOBRIGATORIA,
                                   '' AS SERVICOIMAGENS,
                                   SA.IDOPORTUNIDADE AS IDOPORTUNIDADE_SERVICO,
                                   SERVICO.MINIMOCARACTERESOBSERVACAO AS MINIMOCARACTERESOBSERVACAO,
                                   SERVICO.MAXIMOCARACTERESOBSERVACAO AS MAXIMOCARACTERESOBSERVACAO,
                                   SERVICO.MINIMOCARACTERESIMAGEM AS MINIMOCARACTERESIMAGEM,
                                   SERVICO.MAXIMOCARACTERESIMAGEM AS MAXIMOCARACTERESIMAGEM
                              FROM SERVICO 
                              LEFT JOIN SERVICOATENDIMENTO SA ON SERVICO.IDSERVICO = SA.IDSERVICO 
                              LEFT JOIN ATENDIMENTO ON SA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                              LEFT JOIN SAFRA ON SAFRA.IDSAFRA = SA.IDSAFRA
                              LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = SA.IDVINCULOIMOBILIARIO
                              LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL
                              LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                              LEFT JOIN LOCAL ON LOCAL.IDLOCAL = SA.IDLOCAL 
                              left join FLUXODEATIVIDADEACOMPANHAMENTOSERVICO faa on faa.idservico = servico.idservico
                             WHERE 1 = 1 AND VI.IDPROPRIEDADE = {IDPropriedade} AND SA.IDSAFRA = {IDSafra} ";
            // The region condition, the visibility condition and the GROUP BY are appended in this
            // order, so a new filter must go before the GROUP BY text.
            req += condRegiaoTRR;
            req += (whereRegiaoTRR == "DESATIVADO" ? string.Empty : (" AND " + whereRegiaoTRR));
            req += " GROUP BY SA.IDSERVICOATENDIMENTO, SERVICO.IDSERVICO";

            List<object> args = new List<object>();
            if (ConfigFaturamentoCobrancaNoLocal)
                args.Add("Cobrança");

            List<ServicoAtendimento> list = Select<ServicoAtendimento>(
                req
                , args.ToArray()
                , " ORDER BY SERVICO.DESCRICAO ");

            try
            {
                foreach (ServicoAtendimento servico in list)
                {
                    servico.listServicoAtendimentoImagem = findServicoAtendimentoImagens((long)servico.idServicoAtendimento);
                }
            }
            catch { }

            return list;
        }

        /// <summary>
        /// Returns every image with stored bytes across all records, ordered by ORDEM and
        /// DATACADASTRO inside the statement. If more than one image anywhere has order 0, every
        /// image in the list is renumbered from 0 in that order. The numbers then become positions
        /// in the whole table rather than within a record: four images with orders 0, 0, 1, 2
        /// across two records become 0, 1, 2, 3.
        /// </summary>
        public List<ServicoAtendimentoImagem> findServicoAtendimentoImagen()
        {
            List<ServicoAtendimentoImagem> list = Select<ServicoAtendimentoImagem>(@"SELECT IDSERVICOATENDIMENTOIMAGEM, 
                                                                                                IDSERVICOATENDIMENTO, 
                                                                                                IMAGEM, 
                                                                                                OBSERVACAO, 
                                                                                                IMAGEMNOME,
                                                                                                ORDEM, 
                                                                                                IMAGEMDESTAQUE
                                                                                           FROM SERVICOATENDIMENTOIMAGEM 
                                                                                          WHERE  IMAGEM IS NOT NULL ORDER BY ORDEM, DATACADASTRO ASC");

            //Caso tenha imagens com o campo ordem zerados vai atualizar a ordem detonas as imagens em sequencia
            if (list.Where(s => s.ordem == 0).Count() > 1)
            {
                int ordem = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].ordem = ordem++;
                    list[i].alteradoOrdem = true;
                }
            }

            return list;
        }

        /// <summary>
        /// Marks every DESPESAANEXO row as not synced and resets local_synced on its
        /// CONTROLESINCRONIZACAO row; this affects expense attachments, not service images. The
        /// method contains no await, so both updates finish before the returned task does.
        /// </summary>
        public async Task ReenviarImagemAsync()
        {
            base.Execute($@"UPDATE DESPESAANEXO SET synced = 0 ");

            base.Execute($@"UPDATE CONTROLESINCRONIZACAO SET local_synced = 0 WHERE TABLE_NAME = 'DESPESAANEXO' ");
        }
    }
}
