/*
 * Saves, finds and deletes applied questionnaires, either in the database through repository
 * singletons or, when emMemoria is true, in the questionnaire list of the static
 * RegraAtendimento.atendimento, which all three methods read and change. Saving to the database
 * inserts the questionnaire first and uses the returned key for each answer item, handing
 * corrective actions to RegraAcaoCorretiva. In memory, records are not written; they carry novo,
 * alterado, pendente and excluido flags instead. Every method catches exceptions, reports them
 * through DCUtils.EnviaInsights and returns a tuple whose bool is success and whose string is a
 * message or null.
 */
using com.pelnedex.crm.arquitetura.cm.geral;

using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository.itemquestionarioaplicado;
using com.pelnedex.crm.arquitetura.repository.questionarioaplicado;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.acaocorretiva;
using com.pelnedex.crm.domain.questionarioaplicado;

namespace com.pelnedex.crm.arquitetura.regras.questionario
{
    public class RegraQuestionarioAplicado
    {

        /// <summary>
        /// Repository singletons shared by every call; the service repository is used only by
        /// Excluir, to load the attendance's services.
        /// </summary>
        static QuestionarioAplicadoRepository questionarioAplicadoRep = QuestionarioAplicadoRepository.Instance;
        static ItemQuestionarioAplicadoRepository itemQuestionarioAplicadoRep = ItemQuestionarioAplicadoRepository.Instance;
        static ServicoAtendimentoRepository servicoAtendimentoRep = ServicoAtendimentoRepository.Instance;

        /// <summary>
        /// Returns (true, null) on success or (false, message); emMemoria chooses between immediate
        /// database inserts and staging in the current attendance's list.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(QuestionarioAplicado questionarioAplicado, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    // The insert returns a nullable key, which is written back so the item inserts
                    // below can reference their parent.
                    questionarioAplicado.idQuestionarioAplicado = questionarioAplicadoRep.insertQuestionarioAplicado(questionarioAplicado.idQuestionario,
                        questionarioAplicado.idQuestionarioUsuario,
                        questionarioAplicado.idAtendimento,
                        questionarioAplicado.idLocal,
                        questionarioAplicado.idVinculoImobiliario,
                        questionarioAplicado.idQuestionarioParceiro,
                        questionarioAplicado.dataAtendimento,
                        questionarioAplicado.idTalhao);

                    // A missing key means the insert failed, so no items are written and the
                    // failure is reported.
                    if (!questionarioAplicado.idQuestionarioAplicado.HasValue)
                    {
                        DCUtils.EnviaInsights(new Exception("Não foi possível salvar o questionário."), null);
                        return new Tuple<bool, string>(false, "Não foi possível salvar o questionário.");
                    }

                    // A questionnaire with no item list is saved on its own.
                    if (questionarioAplicado.listItemQuestionarioAplicado != null)
                    {
                        foreach (var itemQuestionarioAplicado in questionarioAplicado.listItemQuestionarioAplicado)
                        {
                            //Insert ItemQuestionarioAplicado
                            itemQuestionarioAplicado.idItemQuestionarioAplicado = itemQuestionarioAplicadoRep.insertItemQuestionarioAplicado(questionarioAplicado.idQuestionarioAplicado.Value,
                                itemQuestionarioAplicado.idItemQuestionario,
                                itemQuestionarioAplicado.idOpcaoItemQuestionario,
                                itemQuestionarioAplicado.itemQuestionarioAplicado_valor,
                                itemQuestionarioAplicado.observacao);

                            if (itemQuestionarioAplicado.acaoCorretiva != null)
                            {
                                var retAcaoCorretiva = RegraAcaoCorretiva.SalvarOuAtualizar(itemQuestionarioAplicado.acaoCorretiva);
                                // The first failing corrective action ends the save and its tuple
                                // is returned unchanged; items after it are not inserted.
                                if (!retAcaoCorretiva.Item1)
                                    return retAcaoCorretiva;
                            }
                        }
                    }

                }
                else
                {
                    // Zero marks a questionnaire with no key yet, and a deleted one is saved again
                    // under its old key. Because the key is nullable, a null key is not equal to
                    // 0; if the record is not deleted, it takes the update branch below.
                    if (questionarioAplicado.idQuestionarioAplicado == 0 || questionarioAplicado.excluido)
                    {
                        // A new record gets its key from getNextID for the QUESTIONARIOAPLICADO
                        // name.
                        questionarioAplicado.idQuestionarioAplicado = questionarioAplicado.excluido ? questionarioAplicado.idQuestionarioAplicado : DralaTra.getInstance().getNextID("QUESTIONARIOAPLICADO");

                        questionarioAplicado.pendente = false;
                        questionarioAplicado.novo = true;
                        questionarioAplicado.alterado = false;

                        // The first questionnaire creates the list; after that, a record is
                        // appended only when idQuestionario is 0, so a record with a nonzero
                        // idQuestionario is not added here.
                        if (RegraAtendimento.atendimento.listQuestionario == null)
                            RegraAtendimento.atendimento.listQuestionario = new List<QuestionarioAplicado> { questionarioAplicado };

                        else if (questionarioAplicado.idQuestionario == 0)
                            RegraAtendimento.atendimento.listQuestionario.Add(questionarioAplicado);

                        QuestionarioAplicado qQuestionarioAplicado = null;

                        // With idQuestionario 0 the match is by the key just assigned. Otherwise
                        // it is by questionnaire id plus local description, else plus property
                        // description, else by questionnaire id alone, taking the first hit.
                        // Example: idQuestionario 5, empty local_descricao and
                        // propriedade_descricao "A" match the first entry with idQuestionario 5
                        // and propriedade_descricao "A".
                        if (questionarioAplicado.idQuestionario == 0)
                            qQuestionarioAplicado = RegraAtendimento.atendimento.listQuestionario.Where(s => s.idQuestionarioAplicado == questionarioAplicado.idQuestionarioAplicado).FirstOrDefault();
                        else if (!questionarioAplicado.local_descricao.IsNullOrEmpty())
                            qQuestionarioAplicado = RegraAtendimento.atendimento.listQuestionario.Where(s => s.idQuestionario == questionarioAplicado.idQuestionario && s.local_descricao == questionarioAplicado.local_descricao).FirstOrDefault();
                        else if (!questionarioAplicado.propriedade_descricao.IsNullOrEmpty())
                            qQuestionarioAplicado = RegraAtendimento.atendimento.listQuestionario.Where(s => s.idQuestionario == questionarioAplicado.idQuestionario && s.propriedade_descricao == questionarioAplicado.propriedade_descricao).FirstOrDefault();
                        else
                            qQuestionarioAplicado = RegraAtendimento.atendimento.listQuestionario.Where(s => s.idQuestionario == questionarioAplicado.idQuestionario).FirstOrDefault();

                        // When a match exists, the argument (not the matched entry), its items and
                        // their corrective actions are all flagged new.
                        if (qQuestionarioAplicado != null)
                        {
                            questionarioAplicado.novo = true;
                            questionarioAplicado.listItemQuestionarioAplicado = questionarioAplicado.listItemQuestionarioAplicado;
                            questionarioAplicado.pendente = false;

                            // A null item list throws here and comes back through the catch as
                            // (false, message).
                            foreach (var itemQuestionarioAplicado in questionarioAplicado.listItemQuestionarioAplicado)
                            {
                                // Each item is tied to the parent's staged key, which was set
                                // above.
                                itemQuestionarioAplicado.idQuestionarioAplicado = questionarioAplicado.idQuestionarioAplicado.Value;
                                itemQuestionarioAplicado.novo = true;

                                if (itemQuestionarioAplicado.acaoCorretiva != null)
                                {
                                    itemQuestionarioAplicado.acaoCorretiva.novo = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Update: the entry with the same key is swapped for this object; when
                        // none exists, Remove receives null and changes nothing.
                        questionarioAplicado.alterado = true;
                        RegraAtendimento.atendimento.listQuestionario.Remove(RegraAtendimento.atendimento.listQuestionario.Where(s => s.idQuestionarioAplicado == questionarioAplicado.idQuestionarioAplicado).FirstOrDefault());
                        RegraAtendimento.atendimento.listQuestionario.Add(questionarioAplicado);
                        // The list is re-sorted by key into a new list instance, so keys 7 then 3
                        // come out as 3, 7.
                        RegraAtendimento.atendimento.listQuestionario = RegraAtendimento.atendimento.listQuestionario.OrderBy(s => s.idQuestionarioAplicado).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null list during an update, becomes a failure tuple
                // carrying its message.
                DCUtils.EnviaInsights(ex, "Erro no método Salvar");
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Returns (record, found, message); found is false, with the not-found message, when
        /// nothing matches.
        /// </summary>
        public static Tuple<QuestionarioAplicado, bool, string> FindQuestionarioAplicado(long idQuestionarioAplicado, bool emMemoria = false)
        {
            string MsgNaoEncontrado = "Registro não encontrado";
            QuestionarioAplicado questionarioAplicado = null;

            try
            {
                if (!emMemoria)
                {
                    questionarioAplicado = questionarioAplicadoRep.findQuestionarioAplicado(idQuestionarioAplicado);
                }
                else if (RegraAtendimento.atendimento.listQuestionario != null)
                {
                    // Only reached when the list exists; a null list leaves the record null, which
                    // yields not found.
                    questionarioAplicado = RegraAtendimento.atendimento.listQuestionario.Where(s => s.idQuestionarioAplicado == idQuestionarioAplicado).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindQuestionarioAplicado");
                // On error the tuple still carries whatever record was read, which is null if the
                // lookup itself threw.
                return new Tuple<QuestionarioAplicado, bool, string>(questionarioAplicado, false, ex.Message);
            }

            return new Tuple<QuestionarioAplicado, bool, string>(questionarioAplicado, questionarioAplicado != null, questionarioAplicado != null ? null : MsgNaoEncontrado);
        }

        /// <summary>
        /// In memory, deletion is a flag on the staged record, and it is refused when any service
        /// of the attendance not marked excluido is linked to the questionnaire.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idQuestionarioAplicado, bool emMemoria = false)
        {
            string MsgNaoEncontrado = "Registro não encontrado";
            bool retorno = false;

            try
            {
                if (!emMemoria)
                {
                    // The repository's result is returned as is; false produces the not-found
                    // message.
                    retorno = questionarioAplicadoRep.deleteQuestionarioAplicado(idQuestionarioAplicado);
                }
                else if (RegraAtendimento.atendimento.listQuestionario != null)
                {
                    var questionarioAplicado = RegraAtendimento.atendimento.listQuestionario.Where(s => s.idQuestionarioAplicado == idQuestionarioAplicado).FirstOrDefault();

                    // The assignment inside the condition records whether the record was found,
                    // which decides the final return.
                    if (retorno = questionarioAplicado != null)
                    {
                        // Services are loaded from the repository and kept on the attendance only
                        // when they are not already present.
                        if (RegraAtendimento.atendimento.listServicoAtendimento == null)
                            RegraAtendimento.atendimento.listServicoAtendimento = servicoAtendimentoRep.findServicoAtendimento(RegraAtendimento.atendimento.idAtendimento);

                        //Validar Dependência
                        foreach (var servicoAtendimento in RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.excluido == false))
                        {
                            // The first linked service blocks the deletion before any flag is
                            // changed.
                            bool vinculado = questionarioAplicadoRep.QuestionarioVinculoServico(questionarioAplicado.idQuestionario, servicoAtendimento.idServico);

                            if (vinculado)
                                return new Tuple<bool, string>(false, "Questionário não pode ser removido, possui vínculo com Serviço.");
                        }

                        // Records not created in this session stay in the list flagged pendente
                        // and excluido.
                        questionarioAplicado.pendente = true;
                        questionarioAplicado.excluido = true;

                        // A record created only in memory loses its key and both flags and stays
                        // in the list as a keyless pending entry; a later save with that null key
                        // takes the update branch.
                        if (questionarioAplicado.novo)
                        {
                            questionarioAplicado.idQuestionarioAplicado = null;
                            questionarioAplicado.novo = false;
                            questionarioAplicado.excluido = false;
                        }

                        // Answers and the property description are cleared in both cases.
                        questionarioAplicado.propriedade_descricao = null;
                        questionarioAplicado.listItemQuestionarioAplicado = null;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }

            // Success carries no message; a false result from the repository or a missing record
            // reports not found.
            return new Tuple<bool, string>(retorno, retorno == true ? null : MsgNaoEncontrado);
        }




    }
}
