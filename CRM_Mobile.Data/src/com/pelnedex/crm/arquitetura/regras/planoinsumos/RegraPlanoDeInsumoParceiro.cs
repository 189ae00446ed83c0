/*
 * Holds the plan being edited within the current attendance (RegraAtendimento.atendimento) in
 * static state, along with its signature, package and rate, so the caller must set
 * planoDeInsumoParceiro before calling the validation, totals or save methods. Most of those
 * methods dereference it without a null check. Each failed check adds a message through
 * RegraGeral.AddMensagemValidacao and returns false rather than throwing. A save goes either to
 * the repository or into the attendance's in-memory plan list, tagging records with the novo,
 * alterado or excluido flags. Holiday lookups are cached per branch in a static dictionary that
 * lives as long as the type.
 */
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.repository.feriado;

namespace com.pelnedex.crm.arquitetura.regras.planoinsumos
{
    /// <summary>
    /// Every member is static, so the whole app shares one plan, one signature and one holiday
    /// cache, and only one plan can be edited at a time.
    /// </summary>
    public class RegraPlanoDeInsumoParceiro
    {
        /// <summary>
        /// The repository fields take each repository's shared Instance once, when the type is
        /// first initialized.
        /// </summary>
        private static PlanoDeInsumoParceiroRepository planoDeInsumoParceiroDAO = PlanoDeInsumoParceiroRepository.Instance;

        private static AssinaturaPlanoDeInsumoParceiroRepository assinaturaPlanoDeInsumoParceiroDAO = AssinaturaPlanoDeInsumoParceiroRepository.Instance;

        private static ItemPlanoDeInsumoParceiroRepository itemPlanoDeInsumoParceiroDAO = ItemPlanoDeInsumoParceiroRepository.Instance;

        private static FeriadoRepository feriadoDAO = FeriadoRepository.Instance;

        /// <summary>
        /// The plan that validation, totals and save methods act on; only
        /// permiteEditarPlanoDeInsumo and novoPlanoDeInsumoParceiro accept it being null.
        /// </summary>
        public static PlanoDeInsumoParceiro planoDeInsumoParceiro { get; set; }

        public static ItemListaDePreco itemListaDePreco { get; set; } = null;

        public static PacotePlanoDeInsumo pacotePlanoDeInsumo { get; set; }

        public static AssinaturaPlanoDeInsumoParceiro assinaturaPlanoDeInsumoParceiro { get; set; }

        /// <summary>
        /// Starts at 1, the same neutral multiplier getTaxaAjuste returns when no adjustment
        /// applies.
        /// </summary>
        public static decimal taxa { get; set; } = 1;

        /// <summary>
        /// Clears only the plan and its signature; itemListaDePreco, pacotePlanoDeInsumo, taxa and
        /// the holiday cache keep their values.
        /// </summary>
        public static void limparMemoria()
        {
            planoDeInsumoParceiro = null;
            assinaturaPlanoDeInsumoParceiro = null;
        }

        public static bool permiteAdicionarOuEditarPlanoDeInsumo()
        {
           
            // Needs RegraAtendimento.atendimento to be set already, or this line throws.
            if (RegraAtendimento.atendimento.parceiro_bloqueado)
            {
                RegraGeral.AddMensagemValidacao("O "+ MobileContext.Instance.getNomenclaturaProdutor("Parceiro")+ " selecionado está bloqueado.");
                return false;
            }

            return true;
        }

        public static bool permiteEditarPlanoDeInsumo(bool exibeMensagem = false)
        {
            // No plan loaded counts as editable, so a plan can still be created.
            if (planoDeInsumoParceiro == null)
            {
                return true;
            }

            // A finalized plan is refused; the message is added only when exibeMensagem is set, so
            // callers can make a silent check.
            if (planoDeInsumoParceiro.Finalizado)
            {
                if (exibeMensagem)
                {
                    RegraGeral.AddMensagemValidacao("O Plano de Insumo está " + planoDeInsumoParceiro.Situacao + " e não pode ser Editado.");
                }

                return false;
            }

            return true;
        }

        public static void salvarAssinatura()
        {
            RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiroDAO.Salvar(RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro);
        }

        /// <summary>
        /// True when no plan is loaded or the repository has no row with its ID, so a plan that was
        /// given an ID in memory but never persisted still counts as new.
        /// </summary>
        public static bool novoPlanoDeInsumoParceiro
        {
            get
            {
                if (planoDeInsumoParceiro == null)
                {
                    return true;
                }

                return !planoDeInsumoParceiroDAO.existe(planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
            }
        }

        /// <summary>
        /// The first due date is checked by the helper. The second date must then pass three checks
        /// in order: not before the attendance start, not before the first date, and, for new plans
        /// only, not before today. For example, with the attendance starting on the 10th, the first
        /// due date on the 15th and the second on the 12th, the second check fails. If
        /// DataPagamento is null, the lifted comparison in the second check is false, so that check
        /// passes.
        /// </summary>
        public static bool validaPlanoDeInsumoParceiro()
        {
      
            if (!validaDataPagamentoDataAtendimento(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataPagamento))
            {
                return false;
            }

            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento.HasValue)
            {
                if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento.Value < RegraAtendimento.atendimento.dataInicio)
                {
                    RegraGeral.AddMensagemValidacao("A Data do Segundo Vencimento não pode ser anterior à Data de Início do Atendimento.");
                    return false;
                }

                if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento.Value < RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataPagamento)
                {
                    RegraGeral.AddMensagemValidacao("A Data do Segundo Vencimento não pode ser anterior à Data do 1.º Vencimento.");
                    return false;
                }

                // Comparing with DataHoraAtual.Date lets any date falling today pass, whatever its
                // time.
                if (novoPlanoDeInsumoParceiro && RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento.Value < Contexto.Instance.DataHoraAtual.Date)
                {
                    RegraGeral.AddMensagemValidacao("A Data do Segundo Vencimento não pode ser anterior à data de hoje.");
                    return false;
                }
            }
            return true;
        }

        public static bool validaDataPagamentoDataAtendimento(DateTime? dataPagamento)
        {
            // A missing date is accepted, and a finalized plan skips every rule below.
            if (!dataPagamento.HasValue)
            {
                return true;
            }

            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Finalizado)
            {
                return true;
            }

            if (dataPagamento < RegraAtendimento.atendimento.dataInicio)
            {
                RegraGeral.AddMensagemValidacao("A Data do Primeiro Vencimento não pode ser anterior à Data de Início do Atendimento.");
                return false;
            }

            // Plans that already exist keep only the attendance-start rule, so an older plan whose
            // due date has passed can still be saved.
            if (!novoPlanoDeInsumoParceiro)
            {
                return true;
            }

            if (dataPagamento < Contexto.Instance.DataHoraAtual.Date)
            {
                RegraGeral.AddMensagemValidacao("A Data do Primeiro Vencimento não pode ser anterior à data de hoje.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// When persisted, the result is the repository's delete result. In memory, the first plan
        /// with a matching ID is only flagged excluido and stays in the list, and the method
        /// returns false when the list is null or has no match.
        /// </summary>
        public static bool excluir(long IDPlanoDeInsumoParceiro, bool emMemoria = false)
        {
            bool excluido = false;

            if (!emMemoria)
            {
                excluido = planoDeInsumoParceiroDAO.Excluir(IDPlanoDeInsumoParceiro);
            }
            else if (RegraAtendimento.atendimento.listPlanoDeInsumoParceiro != null)
            {
                PlanoDeInsumoParceiro pl = RegraAtendimento.atendimento.listPlanoDeInsumoParceiro.Where(s => s.IDPlanoDeInsumoParceiro == IDPlanoDeInsumoParceiro).FirstOrDefault();
                excluido = pl != null;

                if (excluido)
                {
                    pl.excluido = true;
                }
            }

            return excluido;
        }

        public static bool existemItensNoPlanoDeInsumoParceiro(long IDPlanoDeInsumoParceiro, bool notificarUsuario = true, bool emMemoria = false)
        {

            // A plan that is not editable is reported as having items, so finalized plans skip
            // this check.
            if (!permiteEditarPlanoDeInsumo(false))
            {
                return true;
            }

            List<ItemPlanoDeInsumoParceiro> itens;

            // In memory, the loaded plan's own list is used and the IDPlanoDeInsumoParceiro
            // argument is ignored.
            if (emMemoria)
            {
                itens = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro;
            }
            else {
                itens = itemPlanoDeInsumoParceiroDAO.GetPorIDPlanoDeInsumoParceiro(IDPlanoDeInsumoParceiro);
            }

            if (itens == null || itens.Count == 0)
            {
                if (notificarUsuario)
                {
                    RegraGeral.AddMensagemValidacao("Informe os Itens do Plano de Insumo.");
                }

                return false;
            }

            return true;
        }

        public static void atualizarPlanoDeInsumoParceiro()
        {
            // Each total sums only the items not flagged excluido, counting null values as 0, and
            // a null item list gives 0. For example, with items at gross/net 100/90 and 50/50 and
            // a third item excluded, gross is 150, net is 140, and the next line's discount is 10.
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ValorTotalBruto = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro?.Where(i => !i.excluido).Sum(i => i.ValorTotalCalculado ?? 0) ?? 0;
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ValorTotalLiquido = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro?.Where(i => !i.excluido).Sum(i => i.ValorTotalLiquido ?? 0) ?? 0;
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ValorTotalDesconto = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ValorTotalBruto - RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ValorTotalLiquido;
        }

        public static bool SalvarOuAtualizar(bool deveFinalizar = false, bool emMemoria = false)
        {

            // Validation runs first, so a failed check leaves Situacao unchanged.
            if (!validaPlanoDeInsumoParceiro())
            {
                return false;
            }

            // Finalizing sets any status other than APROVADO to BLOQUEADO. This happens before the
            // change check, so the status is set even when nothing is then written.
            if (deveFinalizar && !"APROVADO".Equals(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Situacao))
            {
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Situacao = "BLOQUEADO";
            }

            // An unchanged plan reports success without writing anything.
            if (!alterouRegistro())
            {
                return true;
            }

            return RegraPlanoDeInsumoParceiro.SalvarOuAtualizarPlanoDeInsumoParceiro(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro, emMemoria);
            
        }

        /// <summary>
        /// Form with showAlert: with it, the validation messages this save adds stay in
        /// RegraGeral.mensagensValidacao for the screen to show; without it they are dropped.
        /// </summary>
        public static bool SalvarOuAtualizar(bool deveFinalizar, bool emMemoria = false, bool showAlert = false)
        {
            // Counting messages first lets only the ones added during this call be removed. For
            // example, with 2 messages before and 1 added, RemoveRange(2, 1) leaves the earlier
            // two.
            int mensagensAntes = RegraGeral.mensagensValidacao?.Count ?? 0;
            bool salvo = SalvarOuAtualizar(deveFinalizar, emMemoria);
            if (!showAlert && (RegraGeral.mensagensValidacao?.Count ?? 0) > mensagensAntes)
                RegraGeral.mensagensValidacao.RemoveRange(mensagensAntes, RegraGeral.mensagensValidacao.Count - mensagensAntes);
            return salvo;
        }

        public static bool SalvarOuAtualizarPlanoDeInsumoParceiro(PlanoDeInsumoParceiro _planoDeInsumoParceiro, bool emMemoria = false)
        {
            // The persisted path lets the repository decide between insert and update, and adds a
            // message when it fails.
            if (!emMemoria)
            {
                if (!planoDeInsumoParceiroDAO.Salvar(_planoDeInsumoParceiro))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar o Plano de Insumo.");
                    return false;
                }
            }
            else
            {
                // An ID of 0 marks a plan not yet in memory: it gets the next ID for
                // PLANODEINSUMOPARCEIRO, is flagged novo, and is appended, with the list created
                // if needed.
                if (_planoDeInsumoParceiro.IDPlanoDeInsumoParceiro == 0)
                {
                    _planoDeInsumoParceiro.IDPlanoDeInsumoParceiro = DralaTra.getInstance().getNextID("PLANODEINSUMOPARCEIRO");

                    _planoDeInsumoParceiro.novo = true;
                    if (RegraAtendimento.atendimento.listPlanoDeInsumoParceiro == null)
                    {
                        RegraAtendimento.atendimento.listPlanoDeInsumoParceiro = new List<PlanoDeInsumoParceiro>() { _planoDeInsumoParceiro };
                    }
                    else
                    {
                        RegraAtendimento.atendimento.listPlanoDeInsumoParceiro.Add(_planoDeInsumoParceiro);
                    }
                }
                else
                {
                    // Editing requires the list to exist already. The old entry with the same ID
                    // is swapped for this object, and the list is reordered by ID so the swap does
                    // not move the plan to the end. When no entry matches, Remove gets null and
                    // returns false, and the plan is simply appended.
                    _planoDeInsumoParceiro.alterado = true;
                    RegraAtendimento.atendimento.listPlanoDeInsumoParceiro.Remove(RegraAtendimento.atendimento.listPlanoDeInsumoParceiro.Where(s => s.IDPlanoDeInsumoParceiro == _planoDeInsumoParceiro.IDPlanoDeInsumoParceiro).FirstOrDefault());
                    RegraAtendimento.atendimento.listPlanoDeInsumoParceiro.Add(_planoDeInsumoParceiro);
                    RegraAtendimento.atendimento.listPlanoDeInsumoParceiro = RegraAtendimento.atendimento.listPlanoDeInsumoParceiro.OrderBy(s => s.IDPlanoDeInsumoParceiro).ToList();
                }
            }
            return true;
        }

        public static bool alterouRegistro()
        {
            // Comparing with != true treats a null item or billing-request list the same as one
            // with no flagged entries.
            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro?.Any(x => x.alterado || x.novo || x.excluido) != true 
                && RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListSolicitacaoFaturamento?.Any(x => x.alterado || x.novo || x.excluido) != true)
            {
                PlanoDeInsumoParceiro existente = RegraAtendimento.atendimento.listPlanoDeInsumoParceiro?.Where(x => x.IDPlanoDeInsumoParceiro == RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro).FirstOrDefault();
                // A plan missing from the attendance list is treated as changed, so it gets saved.
                if (existente == null)
                {
                    return true;
                }

                // With no flagged children, the result depends entirely on the plan type's Equals
                // against the stored entry.
                return !existente.Equals(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro);
            }

            return true;
        }

        /// <summary>
        /// Without a package, or with a first payment on the package base date, the factor is 1.
        /// </summary>
        public static decimal getTaxaAjuste(PacotePlanoDeInsumo pacotePlanoDeInsumo, DateTime dataPrimeiroPagamento)
        {
            if (pacotePlanoDeInsumo == null)
            {
                return 1;
            }

            // TimeSpan.Days counts whole days, truncated toward zero, and the division treats
            // every month as 30 days.
            int dias = (dataPrimeiroPagamento - pacotePlanoDeInsumo.DataBase).Days;

            if (dias == 0)
            {
                return 1;
            }

            double meses = dias / 30d;

            decimal pc = pacotePlanoDeInsumo.PercentualCorrecao.GetValueOrDefault();
            decimal pa = pacotePlanoDeInsumo.PercentualAntecipacao.GetValueOrDefault();

            // A later payment compounds the correction percent per month, and an earlier one uses
            // the anticipation percent with a negative exponent. For example, 60 days with
            // PercentualCorrecao 1 gives 1.01^2 = 1.0201, and -30 days with PercentualAntecipacao
            // 2 gives 1.02^-1, about 0.98039. A null percent counts as 0 and gives a factor of 1.
            // The result goes to RegraGeral.ajustaValor with 10.
            if (dias > 0)
            {
                return RegraGeral.ajustaValor((decimal)Math.Pow((double)(1 + (pc / 100)), meses), 10);
            }
            else
            {
                return RegraGeral.ajustaValor((decimal)Math.Pow((double)(1 + (pa / 100)), meses), 10);
            }
        }

        public static bool permiteSolicitarFaturamento()
        {
            // A billing request is allowed only for plans whose Situacao is APROVADO or BLOQUEADO.
            if (!"APROVADO".Equals(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Situacao)
                && !"BLOQUEADO".Equals(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Situacao)
                )
            {
                RegraGeral.AddMensagemValidacao("Plano de Insumos " + RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Situacao + "! Não pode ser efetuado a Solicitação de Faturamento.");
                return false;
            }

            return true;
        }

        public static bool validaDataFinalDeSemanaOuFeriado(DateTime? data, long? IDFilial)
        {
            if (!data.HasValue)
            {
                return true;
            }

            // Weekends are rejected for any branch, before the holiday lookup.
            switch (data.Value.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    {
                        RegraGeral.AddMensagemValidacao("A data selecionada é um Domingo.");
                        return false;
                    }
                case DayOfWeek.Saturday:
                    {
                        RegraGeral.AddMensagemValidacao("A data selecionada é um Sábado.");
                        return false;
                    }
            }

            // Without a branch, only the weekend rule applies.
            if (!IDFilial.HasValue)
            {
                return true;
            }

            // Each branch's holidays are read from the repository once, on first use, and nothing
            // in this class reloads them.
            if (!cacheFeriadosPorFiilal.ContainsKey((decimal)IDFilial.Value))
            {
                cacheFeriadosPorFiilal.Add((decimal)IDFilial.Value, feriadoDAO.getFeriadosPorFilial(IDFilial.Value));
            }

            // Contains compares whole DateTime values, time part included.
            if (cacheFeriadosPorFiilal[(decimal)IDFilial.Value].Contains(data.Value))
            {
                RegraGeral.AddMensagemValidacao("A data selecionada é um Feriado.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The cache is keyed by branch ID converted to decimal, is shared by all plans, and is not
        /// cleared by limparMemoria.
        /// </summary>
        public static Dictionary<decimal, List<DateTime>> cacheFeriadosPorFiilal = new Dictionary<decimal, List<DateTime>>();
    }
}
