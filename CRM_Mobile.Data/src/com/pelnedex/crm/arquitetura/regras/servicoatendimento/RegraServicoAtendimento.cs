/*
 * Saves, finds and removes services attached to an attendance, either through the repositories or,
 * in memory mode, inside the list held on atendimento.RegraAtendimento.atendimento. Each public
 * method catches any exception, reports it through DCUtils.EnviaInsights and returns a tuple whose
 * bool tells success and whose string carries the message. Repository saves and deletes also write
 * opportunity history when a service's opportunity link changes, and a new service on an
 * attendance with a lead writes lead history. The in-memory path flags records with novo, alterado
 * or excluido instead of touching storage, so the shared atendimento must already be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimento;

namespace com.pelnedex.crm.arquitetura.regras.servicoatendimento
{
    /// <summary>
    /// All members are static and share the two repository singletons below, so the class keeps no
    /// per-call state of its own.
    /// </summary>
    public class RegraServicoAtendimento
    {
        private static ServicoAtendimentoRepository servicoAtendimentoDAO = ServicoAtendimentoRepository.Instance;
        private static OportunidadeRepository oportunidadeDAO = OportunidadeRepository.Instance;

        /// <summary>
        /// With emMemoria false, the choice between insert and update comes from the stored
        /// record's novo flag, and the novo argument is used as given only when
        /// idServicoAtendimento is null. For example, id 5 stored with novo false is updated, while
        /// id 5 not found makes the lookup yield null, so novo becomes true and it is inserted.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(ServicoAtendimento servicoAtendimento, Boolean emMemoria = false, Boolean novo = false)
        {
            try
            {
                if (!emMemoria)
                {
                    if (servicoAtendimento.idServicoAtendimento != null)
                        novo = FindServicoAtendimento((long)servicoAtendimento.idServicoAtendimento)?.Item1?.novo ?? true;

                    if (novo)
                    {
                        // Filling in the current mobile user here lets the lead history call below
                        // cast idUsuario to long.
                        if (servicoAtendimento.idUsuario == null)
                            servicoAtendimento.idUsuario = MobileContext.Instance.getIdUsuario();

                        // The id returned by the insert replaces any id the object carried, so the
                        // history calls that follow point at the stored row.
                        servicoAtendimento.idServicoAtendimento = servicoAtendimentoDAO.insertServicoAtendimento((long)servicoAtendimento.idAtendimento, servicoAtendimento.idServico, servicoAtendimento.idSafra, servicoAtendimento.idPropriedade,
                                                servicoAtendimento.idVinculoImobiliario, servicoAtendimento.idLocal, servicoAtendimento.tempo, servicoAtendimento.observacao, servicoAtendimento.IDOportunidade_Servico,
                                                servicoAtendimento.Quilometragem, servicoAtendimento.idClasseDeServico, servicoAtendimento.QuantidadeExecutados, servicoAtendimento.ParaCobranca);
                        if (servicoAtendimento.IDOportunidade_Servico != null)
                            oportunidadeDAO.InsertHistorico((long)servicoAtendimento.IDOportunidade_Servico, domain.oportunidade.TipoOperacaoOportunidade.Evolucao, null,
                                                            servicoAtendimento.servico_descricao, servicoAtendimento.idServicoAtendimento);
                        // Lead history is keyed on the attendance currently held by
                        // RegraAtendimento, not on servicoAtendimento.idAtendimento.
                        if (atendimento.RegraAtendimento.atendimento != null && atendimento.RegraAtendimento.atendimento.IDLead != null)
                            servicoAtendimentoDAO.insertHistoricoLead((long)atendimento.RegraAtendimento.atendimento.IDLead, (long)servicoAtendimento.idServicoAtendimento, servicoAtendimento.servico_descricao,
                                                            (long)servicoAtendimento.idUsuario);
                    }
                    else
                    {
                        // The stored copy is read before the update so its old opportunity link
                        // and description can be compared with the new values.
                        var ss = servicoAtendimentoDAO.findServicos(new string[] { servicoAtendimento.idServicoAtendimento.Value.ToString() }, "ASC").FirstOrDefault();

                        servicoAtendimentoDAO.updateServicoAtendimento((long)servicoAtendimento.idServicoAtendimento, servicoAtendimento.idSafra, servicoAtendimento.idPropriedade, 
                                               servicoAtendimento.idVinculoImobiliario, servicoAtendimento.idLocal, servicoAtendimento.tempo, servicoAtendimento.observacao, 
                                               servicoAtendimento.IDOportunidade_Servico, servicoAtendimento.Quilometragem, servicoAtendimento.QuantidadeExecutados, 
                                               servicoAtendimento.ParaCobranca, servicoAtendimento.idClasseDeServico);

                        // Null links compare as -1, so history is written only when the link
                        // really changes. Going from 10 to null writes one entry on 10, going from
                        // 10 to 12 writes entries on 10 and 12, and 10 to 10 writes none.
                        if ((ss.IDOportunidade_Servico ?? -1) != (servicoAtendimento.IDOportunidade_Servico ?? -1))
                        {
                            if (ss.IDOportunidade_Servico != null)
                                oportunidadeDAO.InsertHistorico((long)ss.IDOportunidade_Servico, domain.oportunidade.TipoOperacaoOportunidade.Evolucao, null,
                                                                ss.servico_descricao);
                            if (servicoAtendimento.IDOportunidade_Servico != null)
                                oportunidadeDAO.InsertHistorico((long)servicoAtendimento.IDOportunidade_Servico, domain.oportunidade.TipoOperacaoOportunidade.Evolucao, null,
                                                            servicoAtendimento.servico_descricao);
                        }
                    }
                }
                else
                {
                    if (servicoAtendimento.idServicoAtendimento == null)
                    {
                        // A new in-memory record takes its id from DralaTra's getNextID for the
                        // "SERVICOATENDIMENTO" key and is flagged novo.
                        servicoAtendimento.idServicoAtendimento = DralaTra.getInstance().getNextID("SERVICOATENDIMENTO");
                        servicoAtendimento.novo = true;

                        if (atendimento.RegraAtendimento.atendimento.listServicoAtendimento == null)
                            atendimento.RegraAtendimento.atendimento.listServicoAtendimento = new List<ServicoAtendimento> { servicoAtendimento };
                        else
                            atendimento.RegraAtendimento.atendimento.listServicoAtendimento.Add(servicoAtendimento);
                    }
                    else
                    {
                        // An edited in-memory record is flagged alterado. When no entry has the
                        // same id, FirstOrDefault yields null, so no existing entry is dropped and
                        // the object is only appended.
                        servicoAtendimento.alterado = true;
                        atendimento.RegraAtendimento.atendimento.listServicoAtendimento.Remove(atendimento.RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.idServicoAtendimento == servicoAtendimento.idServicoAtendimento).FirstOrDefault());
                        atendimento.RegraAtendimento.atendimento.listServicoAtendimento.Add(servicoAtendimento);

                        // The append puts the edited entry last, so re-sorting by id restores id
                        // order in the shared list.
                        atendimento.RegraAtendimento.atendimento.listServicoAtendimento = atendimento.RegraAtendimento.atendimento.listServicoAtendimento.OrderBy(s => s.idServicoAtendimento).ToList();
                    }
                }

                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex) { DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar", null, null); return new Tuple<bool, string>(false, ex.Message); }
        }

        /// <summary>
        /// Item2 is true only when a record was found. Item3 holds "Registro não encontrado" when
        /// nothing matched, or the exception message on failure.
        /// </summary>
        public static Tuple<ServicoAtendimento, bool, string> FindServicoAtendimento(long idServicoAtendimento, Boolean emMemoria = false)
        {
            try
            {
                ServicoAtendimento ss = null;
                if (!emMemoria)
                    ss = servicoAtendimentoDAO.selectServicoAtendimento(idServicoAtendimento);
                else
                {
                    // A null list in memory mode yields not-found rather than an exception.
                    if (atendimento.RegraAtendimento.atendimento.listServicoAtendimento != null)
                        ss = atendimento.RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.idServicoAtendimento == idServicoAtendimento).FirstOrDefault();
                }

                return new Tuple<ServicoAtendimento, bool, string>(ss, ss!=null, ss!=null?null:"Registro não encontrado");
            }
            catch (Exception ex) { DCUtils.EnviaInsights(ex, "Erro no método FindServicoAtendimento", null, null); return new Tuple<ServicoAtendimento, bool, string>(null, false, ex.Message); }
        }

        /// <summary>
        /// The IDOportunidade_Servico argument is compared with the stored link, and history on the
        /// old opportunity is written only when the two differ.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idServicoAtendimento, Boolean emMemoria = false, long? IDOportunidade_Servico = null)
        {
            string sErro = "Registro não encontrado";
            Boolean bRetorno = false;
            try
            {
                // The trip check runs before either mode, so even an in-memory removal is refused
                // when possuiVinculoComViagem reports a link.
                if (servicoAtendimentoDAO.possuiVinculoComViagem(idServicoAtendimento))
                {
                    return new Tuple<bool, string>(false, "O Serviço possui Viagem vinculada e não pode ser removido.");
                }

                if (!emMemoria)
                {
                    // The record is read before deletion because its opportunity link and
                    // description are needed afterwards.
                    var ss = servicoAtendimentoDAO.findServicos(new string[] { idServicoAtendimento.ToString() }, "ASC").FirstOrDefault();
                    // The result is whatever deleteServicoAtendimento returns, so a false here
                    // ends as "Registro não encontrado".
                    bRetorno = servicoAtendimentoDAO.deleteServicoAtendimento(idServicoAtendimento);

                    if ((ss.IDOportunidade_Servico ?? -1) != (IDOportunidade_Servico ?? -1))
                    {
                        if (ss.IDOportunidade_Servico != null)
                            oportunidadeDAO.InsertHistorico((long)ss.IDOportunidade_Servico, domain.oportunidade.TipoOperacaoOportunidade.Evolucao, null,
                                            ss.servico_descricao);

                    }
                }
                else
                {
                    if (atendimento.RegraAtendimento.atendimento.listServicoAtendimento != null)
                    {
                        var i = atendimento.RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.idServicoAtendimento == idServicoAtendimento).FirstOrDefault();
                        bRetorno = i != null;

                        // In memory mode the entry stays in the list and is only flagged excluido.
                        if (bRetorno)
                            i.excluido = true;
                    }
                }
                
                // For example, a delete that returns true gives (true, null), and an in-memory id
                // not in the list gives (false, "Registro não encontrado").
                return new Tuple<bool, string>(bRetorno, bRetorno ? null : sErro);
            }
            catch (Exception ex) { DCUtils.EnviaInsights(ex, "Erro no método Excluir", null, null); return new Tuple<bool, string>(false, ex.Message); }
            
        }
    }
}
