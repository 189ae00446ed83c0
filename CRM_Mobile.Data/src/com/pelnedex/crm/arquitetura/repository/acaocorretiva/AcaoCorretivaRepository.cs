/*
 * Reads and writes corrective actions in the local SQLite database through the Repository base's
 * Select, ExecuteScalar and Execute helpers, reached through one lazily created shared instance.
 * Listing returns pages of results and limits them to the locations the current user may see.
 * Single lookups can attach the linked agenda's services. Saving chooses between insert and update
 * by whether the id is zero and rejects a description already used by another record. On insert it
 * may first create an agenda entry and store that entry's id with the action. Deleting is refused
 * while another action names this one as its previous action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using com.pelnedex.crm.contracts.acaocorretiva;
using com.pelnedex.crm.domain.acaocorretiva;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.arquitetura.repository.agenda;

namespace com.pelnedex.crm.arquitetura.repository.acaocorretiva
{
    public class AcaoCorretivaRepository : Repository<AcaoCorretiva>, IAcaoCorretivaRepository
    {

        #region IAcaoCorretivaRepository impl

        private static AcaoCorretivaRepository _Instance;
        /// <summary>
        /// Created on first read and returned on every later read, so all callers share one
        /// repository object.
        /// </summary>
        public static AcaoCorretivaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AcaoCorretivaRepository();
                }

                return _Instance;
            }

        }


        /// <summary>
        /// Returns one page of actions, newest DATACADASTRO first. LIMIT ?,? takes the offset and
        /// then the count, so the defaults 0 and 50 give the first fifty rows. Both filters are
        /// optional and enter the WHERE text only when they have a value. The args array is rebuilt
        /// each time so its order matches the placeholders.
        /// </summary>
        public List<AcaoCorretiva> findAcoesCorretiva(decimal? concluida = null, DateTime? dataCadastro = null, int startRowIndex = 0, int maximumRows = 50)
        {

            // With no filters, only the two paging values fill the LIMIT placeholders.
            object[] args = new object[] { startRowIndex, maximumRows };

            // Takes the SQL fragment stored under the Descricao key of the Get_Filiais_Usuario
            // procedure entry. It is pasted inside IN (...) below, after the @IDUSUARIO marker is
            // replaced by the logged-in user's id.
            string locais = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.Get_Filiais_Usuario).GetValue<string>();

            locais = locais.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());


            string where = string.Empty;


            if (concluida.HasValue)
            {
                args = new object[] { concluida, startRowIndex, maximumRows };

                where = " WHERE AC.CONCLUIDA = ? ";
            }

            // Example: concluida = 1 plus a date gives args {1, date, 0, 50}, matching CONCLUIDA =
            // ?, DATE(?) and then LIMIT ?,?. DATE() on both sides compares only the calendar day,
            // so the time of registration is ignored.
            if (dataCadastro.HasValue == true)
            {
                if (concluida.HasValue)
                {
                    args = new object[] { concluida, dataCadastro, startRowIndex, maximumRows };
                    where += " AND DATE(AC.DATACADASTRO) = DATE(?) ";
                }
                else
                {
                    args = new object[] { dataCadastro, startRowIndex, maximumRows };
                    where = " WHERE DATE(AC.DATACADASTRO) = DATE(?) ";
                }
            }

            // The location rule is applied in every case. An action passes when its agenda's
            // location is one of the user's, or when its agenda has no location and its partner
            // owns one of those locations. Because AGENDA is left-joined, having no agenda at all
            // also counts as having no location. When earlier filters exist, the rule is wrapped
            // in parentheses so the OR stays inside the AND.
            if (String.IsNullOrEmpty(where))
                where = " WHERE A.IDLOCAL IN (" + locais + ") OR (A.IDLOCAL IS NULL AND P.IDPARCEIRO IN (SELECT IDPARCEIRO FROM LOCAL WHERE IDLOCAL IN(" + locais + "))) ";
            else
                where += " AND (A.IDLOCAL IN (" + locais + ") OR (A.IDLOCAL IS NULL AND P.IDPARCEIRO IN (SELECT IDPARCEIRO FROM LOCAL WHERE IDLOCAL IN(" + locais + "))) )";

            


            // STATUS turns CONCLUIDA 0, 1 and 2 into text; any other value yields NULL. The
            // previous action, partner and agenda are left-joined, so a missing link keeps the
            // row. An action without a matching user is dropped by the inner join.
            return base.Select<AcaoCorretiva>(@"SELECT 
                                                      AC.IDACAOCORRETIVA,
                                                      AC.CODIGO,
                                                      ACA.DESCRICAO AS NOMEACAOCORRETIVAANTERIOR,
                                                      ACA.CODIGO AS ACAOCORRETIVAANTERIORCODIGO,
                                                      AC.IDACAOCORRETIVAANTERIOR,
                                                      AC.IDITEMQUESTIONARIOAPLICADO,
                                                      AC.IDATENDIMENTO,
                                                      AC.DESCRICAO,
                                                      AC.CONCLUIDA,
                                                      AC.DATACADASTRO,
                                                      AC.DATAPREVISTACONCLUSAO,                                                      
                                                      CASE 
                                                        WHEN AC.CONCLUIDA = 0 THEN 'EM ANDAMENTO'
                                                        WHEN AC.CONCLUIDA = 1 THEN 'CONCLUIDA'
                                                        WHEN AC.CONCLUIDA = 2 THEN 'NAO REALIZADA'
                                                      END AS STATUS,
                                                      U.IDUSUARIO,
                                                      U.NOME||' ('||U.LOGIN||')' AS USUARIO,
                                                      P.IDPARCEIRO,
                                                      P.DESCRICAO AS PARCEIRO,
                                                      A.IDLOCAL,
                                                      A.LOCAL AS LOCAL,
                                                      A.IDAGENDA
                                               FROM ACAOCORRETIVA AC
                                                  LEFT JOIN ACAOCORRETIVA ACA ON (AC.IDACAOCORRETIVAANTERIOR = ACA.IDACAOCORRETIVA)
                                                  LEFT JOIN PARCEIRO P ON (AC.IDPARCEIRO = P.IDPARCEIRO)
                                                  LEFT JOIN AGENDA A ON (A.IDAGENDA = AC.IDAGENDA)
                                                  INNER JOIN USUARIO U ON (AC.IDUSUARIO = U.IDUSUARIO) " + where + " ORDER BY AC.DATACADASTRO DESC LIMIT ?,?", args);
        }


        /// <summary>
        /// Loads one action by id with the same joins as the list, or null when no row matches.
        /// </summary>
        public AcaoCorretiva findAcaoCorretiva(long idAcaoCorretiva)
        {
            AcaoCorretiva ret = base.Select<AcaoCorretiva>(@"SELECT 
                                                      AC.IDACAOCORRETIVA,
                                                      AC.IDACAOCORRETIVAANTERIOR,
                                                      AC.CODIGO,
                                                      ACA.DESCRICAO AS NOMEACAOCORRETIVAANTERIOR,
                                                      ACA.CODIGO AS ACAOCORRETIVAANTERIORCODIGO,
                                                      AC.IDITEMQUESTIONARIOAPLICADO,
                                                      AC.IDATENDIMENTO,
                                                      AC.DESCRICAO,
                                                      AC.CONCLUIDA,
                                                      AC.DATACADASTRO,
                                                      AC.DATAPREVISTACONCLUSAO,                                                      
                                                      CASE 
                                                        WHEN AC.CONCLUIDA = 0 THEN 'EM ANDAMENTO'
                                                        WHEN AC.CONCLUIDA = 1 THEN 'CONCLUIDA'
                                                        WHEN AC.CONCLUIDA = 2 THEN 'NAO REALIZADA'
                                                      END AS STATUS,
                                                      U.IDUSUARIO,
                                                      U.NOME||' ('||U.LOGIN||')' AS NOMEUSUARIO,
                                                      P.IDPARCEIRO,
                                                      P.NOME AS NOMEPARCEIRO,
                                                      A.IDLOCAL,
                                                      A.LOCAL AS LOCAL,
                                                      A.IDAGENDA
                                               FROM ACAOCORRETIVA AC
                                                  LEFT JOIN ACAOCORRETIVA ACA ON (AC.IDACAOCORRETIVAANTERIOR = ACA.IDACAOCORRETIVA)
                                                  LEFT JOIN PARCEIRO P ON (AC.IDPARCEIRO = P.IDPARCEIRO)
                                                  LEFT JOIN AGENDA A ON (A.IDAGENDA = AC.IDAGENDA)
                                                  INNER JOIN USUARIO U ON (AC.IDUSUARIO = U.IDUSUARIO) WHERE AC.IDACAOCORRETIVA = ?", idAcaoCorretiva).FirstOrDefault();

            if (ret != null)
            {
                // Services are attached only when the GERAR_AGENDA_ACAOCORRETIVA parameter is "1";
                // a missing parameter counts as "0". The agenda id is cast to int before the
                // lookup.
                if ("1".Equals(DCParametro.getParameterValue("GERAR_AGENDA_ACAOCORRETIVA") ?? "0"))
                {
                    if (ret.idAgenda != null)
                    {
                        ret.ListaAgendaServico = AgendaRepository.Instance.GetServicosAgenda((int)ret.idAgenda);
                    }
                }
            }

            return ret;
        }




        /// <summary>
        /// True when at least one action is tied to the given applied questionnaire item, whose id
        /// is matched against IDITEMQUESTIONARIOAPLICADO.
        /// </summary>
        public bool ExisteAcaoCorretivaNoQuestionarioAplicado(long idQuestionarioAplicado)
        {
            return base.ExecuteScalar<int>(@"SELECT COUNT(AC.IDACAOCORRETIVA)    
                                               FROM ACAOCORRETIVA AC
                                               WHERE AC.IDITEMQUESTIONARIOAPLICADO = ?", idQuestionarioAplicado) > 0;
        }

        /// <summary>
        /// Checks whether any action, including the one being edited, has exactly this description.
        /// InsertOrUpdateAcaoCorretiva runs its own check that skips the record's own id.
        /// </summary>
        public bool ExisteDescricao(string descricao)
        {
            return base.ExecuteScalar<int>(@"SELECT 1 
                                 FROM ACAOCORRETIVA 
                                 WHERE DESCRICAO = ?", descricao) > 0;
        }

        /// <summary>
        /// Returns true when the INSERT or UPDATE affected at least one row. Validation failures
        /// throw instead of returning false.
        /// </summary>
        public bool InsertOrUpdateAcaoCorretiva(AcaoCorretiva acaoCorretiva)
        {
            int ret;
            object[] args = null;
            DCTipoOperacao operacao = DCTipoOperacao.Update;

            // An id of 0 marks a new record, and the next id comes from DralaTra. A result of 0
            // means no id could be reserved, so the message asks the user to synchronize first.
            if (acaoCorretiva.idAcaoCorretiva == 0)
            {
                acaoCorretiva.idAcaoCorretiva = DralaTra.getInstance().getNextID("ACAOCORRETIVA");

                if (acaoCorretiva.idAcaoCorretiva.Equals(0))
                {
                    throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
                }

                operacao = DCTipoOperacao.Insert;
            }

            // Excluding the record's own id lets an update keep its current description while
            // still blocking a description used by any other action.
            ret = base.ExecuteScalar<int>(@"SELECT 1 
                                 FROM ACAOCORRETIVA 
                                 WHERE IDACAOCORRETIVA <> ?
                                   AND DESCRICAO = ?", acaoCorretiva.idAcaoCorretiva, acaoCorretiva.descricao);

            if (ret > 0)
            {
                throw new Exception("Descrição informada já existe.");
            }


            if (operacao == DCTipoOperacao.Insert)
            {
                // Any exception while reading the parameter or saving the agenda is swallowed, so
                // the action is still inserted. In that case it carries no new agenda id.
                try
                {

                    // This reads the parameter for the current user's branch, unlike
                    // findAcaoCorretiva. The registration time is set here from the domain context
                    // clock, replacing whatever dataCadastro the caller supplied.
                    string parametroGerarAgenda = DCParametro.getParameterValue("GERAR_AGENDA_ACAOCORRETIVA", MobileContext.Instance.getIdFilial());
                    acaoCorretiva.dataCadastro = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual;

                    if (parametroGerarAgenda != null && parametroGerarAgenda.Equals("1"))
                    {
                        AgendaRepository agendaRepo = AgendaRepository.Instance;

                        // The agenda runs from the registration time to the planned conclusion and
                        // is booked by the current user for the action's user. Its description is
                        // prefixed and cut to 200 characters by TruncateDC.
                        com.pelnedex.crm.domain.agenda.Agenda a = new com.pelnedex.crm.domain.agenda.Agenda()
                        {
                            idParceiro = acaoCorretiva.idParceiro,
                            idUsuario = (long)acaoCorretiva.idUsuario,
                            descricao = string.Format("Ação Corretiva: {0}", acaoCorretiva.descricao).TruncateDC(200, true),
                            dataHoraInicio = acaoCorretiva.dataCadastro,
                            dataHoraFim = acaoCorretiva.dataPrevistaConclusao,
                            dataHoraLembrete = null,
                            idUsuarioAgendador = MobileContext.Instance.getIdUsuario(),
                            idLocal = acaoCorretiva.idLocal,
                            local = (acaoCorretiva.local),
                            particular = false,
                            enviarEmail = false,
                            idServico = null,
                            realizada = false,
                            cancelada = false,
                            ListaAgendaServico = acaoCorretiva.ListaAgendaServico
                        };

                        // The saved agenda's id is kept on the action so the INSERT below links
                        // the two records.
                        acaoCorretiva.idAgenda = agendaRepo.Salvar(a);
                    }
                }
                catch
                { }

                // Values follow the INSERT column order. The last one is a new CODIGO taken from a
                // fresh DralaTra for ACAOCORRETIVA.CODIGO.
                args = new object[]{
                
                                    acaoCorretiva.idAcaoCorretiva,
									acaoCorretiva.idAcaoCorretivaAnterior,
									acaoCorretiva.idItemQuestionarioAplicado,
									acaoCorretiva.idAtendimento,
									acaoCorretiva.descricao,
									acaoCorretiva.idUsuario,
									acaoCorretiva.concluida,
									acaoCorretiva.dataCadastro,
									acaoCorretiva.dataPrevistaConclusao,
                                    acaoCorretiva.idParceiro,
                                    acaoCorretiva.idAgenda,
                                    new DralaTra().getProxCodigo("ACAOCORRETIVA", "CODIGO")

                };


                ret = base.Execute(@"INSERT INTO ACAOCORRETIVA(
                                             IDACAOCORRETIVA, IDACAOCORRETIVAANTERIOR, IDITEMQUESTIONARIOAPLICADO, 
                                             IDATENDIMENTO, DESCRICAO, IDUSUARIO, CONCLUIDA, DATACADASTRO, 
                                             DATAPREVISTACONCLUSAO, IDPARCEIRO, IDAGENDA,CODIGO)
                                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,?)", args, true);
            }
            else
            {
                // An update rewrites only the previous action, description, user, status, planned
                // conclusion and partner. Registration date, agenda, code, questionnaire item and
                // IDATENDIMENTO keep their stored values. The id goes last to fill the WHERE
                // placeholder.
                args = new object[]{
                
									acaoCorretiva.idAcaoCorretivaAnterior,
									acaoCorretiva.descricao,
									acaoCorretiva.idUsuario,
									acaoCorretiva.concluida,
                                    acaoCorretiva.dataPrevistaConclusao,
                                    acaoCorretiva.idParceiro,
                                    acaoCorretiva.idAcaoCorretiva
                };


                ret = base.Execute(@"UPDATE ACAOCORRETIVA
                                       SET IDACAOCORRETIVAANTERIOR = ?,
                                           DESCRICAO = ?,
                                           IDUSUARIO = ?,
                                           CONCLUIDA = ?,
                                           DATAPREVISTACONCLUSAO = ?,
                                           IDPARCEIRO = ?
                                     WHERE IDACAOCORRETIVA = ?", args, true);
            }

            return ret > 0;
        }

        /// <summary>
        /// Deletes one action and returns true when a row was removed.
        /// </summary>
        public bool deleteAcaoCorretiva(long idAcaoCorretiva)
        {

            // Refused while another action points to this one through IDACAOCORRETIVAANTERIOR, so
            // no action is left referring to a removed record.
            if (base.ExecuteScalar<int>("SELECT 1 FROM ACAOCORRETIVA WHERE IDACAOCORRETIVAANTERIOR = ?", idAcaoCorretiva) > 0)
            {
                throw new Exception("Não foi possível remover a ação corretiva, possui vínculo com outros registros.");
            }


            return base.Execute(@"DELETE FROM ACAOCORRETIVA WHERE IDACAOCORRETIVA = ?", idAcaoCorretiva, true) > 0;
        }
        
        #endregion

    }
}
