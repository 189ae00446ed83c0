/*
 * Holds the rules for one partner plan item, kept in the static itemPlanoDeInsumoParceiro. The
 * rules cover due-date validation, pricing in both directions, and saving or deleting. Saving and
 * deleting go either through the repository or through the in-memory item list of
 * RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro. Every member is static, so a caller sets the
 * current item first; the validation and calculation methods then read and overwrite its fields in
 * place. calculaValores works from table price, discount and quantity down to the net total, and
 * calculaValoresReverso starts from the net total and derives the rest; both finish their
 * discounts through calculaValoresDescontosExtras. Failed validations add a message through
 * RegraGeral and return false.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.domain.planoinsumos;
using CRM_Mobile.Domain;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.regras.planoinsumos
{
    public class RegraItemPlanoDeInsumoParceiro
    {
        public static PlanoDeInsumoParceiroRepository planoDeInsumoParceiroDAO = PlanoDeInsumoParceiroRepository.Instance;
        /// <summary>
        /// Repository singletons shared by all callers; itemPlanoDeInsumoParceiroDAO does the
        /// existence check, the persistent delete and the persistent save below.
        /// </summary>
        public static ItemPlanoDeInsumoParceiroRepository itemPlanoDeInsumoParceiroDAO = ItemPlanoDeInsumoParceiroRepository.Instance;

        /// <summary>
        /// The item being edited. Every validation and calculation method without an item parameter
        /// reads and writes this one shared instance, so it must be set before they run.
        /// </summary>
        public static ItemPlanoDeInsumoParceiro itemPlanoDeInsumoParceiro { get; set; }
        /// <summary>
        /// True when there is no current item or when the repository reports no record with its id.
        /// Each read queries the repository again. The "not before today" checks in the date
        /// validations apply only when this is true.
        /// </summary>
        public static bool novoItemPlanoDeInsumoParceiro
        {
            get
            {
                if (itemPlanoDeInsumoParceiro == null)
                    return true;

                return !itemPlanoDeInsumoParceiroDAO.existe(itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro);
            }
        }

        /// <summary>
        /// Checks the first due date, then the second. Precondition: a current item and
        /// RegraAtendimento.atendimento are set. It stops at the first failing rule, so one call
        /// adds at most one message.
        /// </summary>
        public static bool validaDataPagamentoItensPlanoDeInsumoParceiro()
        {
            if (!validaDataPagamentoDataAtendimento(itemPlanoDeInsumoParceiro.DataPagamento))
                return false;

            // A missing second due date needs no further checks.
            if (itemPlanoDeInsumoParceiro.DataSegundoPagamento == null)
                return true;

            if (itemPlanoDeInsumoParceiro.DataSegundoPagamento < RegraAtendimento.atendimento.dataInicio)
            {
                RegraGeral.AddMensagemValidacao("A Data do Segundo Vencimento não pode ser anterior à Data de Início do Atendimento.");
                return false;
            }

            // If DataPagamento is null this lifted comparison is false, so the second date is not
            // checked against the first.
            if (itemPlanoDeInsumoParceiro.DataSegundoPagamento < itemPlanoDeInsumoParceiro.DataPagamento)
            {
                RegraGeral.AddMensagemValidacao("A Data do Segundo Vencimento não pode ser anterior à Data do 1.º Vencimento.");
                return false;
            }

            // Compares with the date part of the current time, so a second due date equal to today
            // passes. Only new items are held to this rule, so stored items whose dates are
            // already past still validate.
            if (novoItemPlanoDeInsumoParceiro && itemPlanoDeInsumoParceiro.DataSegundoPagamento.Value < Contexto.Instance.DataHoraAtual.Date)
            {
                RegraGeral.AddMensagemValidacao("A Data do Segundo Vencimento não pode ser anterior à data de hoje.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null dates pass. Example: with attendance start on day 10 and today on day 12, a date on
        /// day 11 fails for a new item because it is before today, but it passes for a stored item.
        /// </summary>
        public static bool validaDataPagamentoDataAtendimento(DateTime? dataPagamento)
        {
            if (dataPagamento == null)
                return true;

            if (dataPagamento < RegraAtendimento.atendimento.dataInicio)
            {
                RegraGeral.AddMensagemValidacao("A Data do Primeiro Vencimento não pode ser anterior à Data de Início do Atendimento.");
                return false;
            }

            //de regras para Novo Item do Plano Insumo
            if (novoItemPlanoDeInsumoParceiro && dataPagamento < Contexto.Instance.DataHoraAtual.Date)
            {
                RegraGeral.AddMensagemValidacao("A Data do Primeiro Vencimento não pode ser anterior à data de hoje.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the current item is cleared; plan-level state kept in RegraPlanoDeInsumoParceiro
        /// stays as it is.
        /// </summary>
        public static void limparMemoria()
        {
            itemPlanoDeInsumoParceiro = null;
        }

        /// <summary>
        /// SalvarOuAtualizar uses this result to skip writing an item whose list entry is
        /// unchanged.
        /// </summary>
        public static bool alterouRegistro()
        {
            // Looks up the stored copy by IDItemPlanoDeInsumoParceiro, the item id, and takes the
            // first match. If there is no list or nothing is found, the item counts as changed.
            ItemPlanoDeInsumoParceiro itemPlanoDeInsumoParceiroOriginal = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro?.Where(x => x.IDItemPlanoDeInsumoParceiro == itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro).FirstOrDefault();
            if (itemPlanoDeInsumoParceiroOriginal == null)
                return true;

            return !itemPlanoDeInsumoParceiroOriginal.Equals(itemPlanoDeInsumoParceiro);
        }


        /// <summary>
        /// Excluir
        /// </summary>
        public static bool excluir(ItemPlanoDeInsumoParceiro itemPlanoDeInsumoParceiro, bool emMemoria = false)
        {
            bool sucesso = false;

            // Works on the argument, not on the static current item, because the parameter has the
            // same name. The persistent path deletes by id only and leaves the in-memory list as
            // it is.
            if (!emMemoria)
            {
                sucesso = itemPlanoDeInsumoParceiroDAO.Excluir(itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro);
            }
            else
            {
                // The in-memory path flags the matching entry as excluido instead of removing it,
                // so the entry stays in ListItemPlanoDeInsumoParceiro. A null list or no id match
                // returns false.
                if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro != null)
                {
                    ItemPlanoDeInsumoParceiro itemPlanoDeInsumoParceiroExcluir = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro.Where(s => s.IDItemPlanoDeInsumoParceiro == itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro).FirstOrDefault();
                    sucesso = itemPlanoDeInsumoParceiroExcluir != null;
                    if (sucesso)
                    {
                        itemPlanoDeInsumoParceiroExcluir.excluido = true;
                    }
                }
            }

            return sucesso;
        }

        public static bool permiteEditarItemPlanoDeInsumo()
        {
            // Items have no edit rule of their own; the plan-level check decides, called with
            // false.
            return RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false);
        }

        /// <summary>
        /// Writes the current item into the plan's in-memory list only (emMemoria true), never to
        /// the repository. An unchanged item returns true with nothing written.
        /// </summary>
        public static bool SalvarOuAtualizar()
        {
            if (!alterouRegistro())
                return true;

            return SalvarOuAtualizarItemPlanoDeInsumoParceiro(itemPlanoDeInsumoParceiro, true);
        }

        /// <summary>
        /// SalvarOuAtualizarItemPlanoDeInsumoParceiro
        /// </summary>
        public static bool SalvarOuAtualizarItemPlanoDeInsumoParceiro(ItemPlanoDeInsumoParceiro _itemPlanoDeInsumoParceiro, bool emMemoria = false)
        {
            // A negative net total blocks saving in either mode; a null ValorTotalLiquido compares
            // false and passes. This message goes through DCUtils.MostraMensagem by key, unlike
            // the RegraGeral messages elsewhere.
            if (_itemPlanoDeInsumoParceiro.ValorTotalLiquido < 0)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_PlanoInsumos_ItemComValorMenorQueZero");
                return false;
            }

            // The persistent path writes through the repository and leaves the in-memory list
            // untouched.
            if (!emMemoria)
            {
                if (!itemPlanoDeInsumoParceiroDAO.Salvar(_itemPlanoDeInsumoParceiro))
                {
                    RegraGeral.AddMensagemValidacao("Não foi possível salvar o Item do Plano de Insumo.");
                    return false;
                }
            }
            else
            {
                PlanoDeInsumoParceiro planoDeInsumoParceiro = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro;
                // Id 0 or -1 marks an item not yet in the list. Such an item gets the next id for
                // ITEMPLANODEINSUMOPARCEIRO from DralaTra, is flagged novo and is appended, and
                // the list is created on first use.
                if (_itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro == 0 || _itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro == -1)
                {
                    _itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro = DralaTra.getInstance().getNextID("ITEMPLANODEINSUMOPARCEIRO");
                    _itemPlanoDeInsumoParceiro.novo = true;
                    if (planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro == null)
                    {
                        planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro = new List<ItemPlanoDeInsumoParceiro>() { _itemPlanoDeInsumoParceiro };
                    }
                    else
                    {
                        planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro.Add(_itemPlanoDeInsumoParceiro);
                    }
                }
                else
                {
                    // For an existing id, the item is flagged alterado and the list entry with
                    // that id is swapped for this instance.
                    _itemPlanoDeInsumoParceiro.alterado = true;
                    planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro.Remove(planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro.Where(s => s.IDItemPlanoDeInsumoParceiro == _itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro).FirstOrDefault());
                    planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro.Add(_itemPlanoDeInsumoParceiro);
                    // Re-sorting by id returns the swapped entry to its former place instead of
                    // the end: ids 3, 5, 8 become 3, 8, 5 after editing 5, then 3, 5, 8 again.
                    // OrderBy builds a new list, so the plan's list reference changes.
                    planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro = planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro.OrderBy(s => s.IDItemPlanoDeInsumoParceiro).ToList();
                }
            }
            return true;
        }

        /// <summary>
        /// Forward pricing of the current item. Table price minus the commercial discount gives the
        /// practised unit price, and times quantity that gives the acquired total. Adjusting for
        /// the due date against pacotePlanoDeInsumo.DataBase gives the calculated total, and the
        /// extra discounts give the net total. Requires the current item and
        /// RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo to be set.
        /// </summary>
        public static void calculaValores()
        {
            int deg = 100;
            int fim = 1;
            // Each derived value is reset to null before it is recomputed, so a value from earlier
            // input does not survive once its source becomes null.
            itemPlanoDeInsumoParceiro.ValorDescontoComercial = null;

            if (itemPlanoDeInsumoParceiro.PercentualDescontoComercial != null)
            {
                // Example: table price 100 and 10 percent give a discount of 10, and then a
                // practised price of 90.
                itemPlanoDeInsumoParceiro.ValorDescontoComercial = itemPlanoDeInsumoParceiro.ValorUnitarioTabela * (itemPlanoDeInsumoParceiro.PercentualDescontoComercial / deg);
                itemPlanoDeInsumoParceiro.ValorDescontoComercial = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorDescontoComercial);
            }

            itemPlanoDeInsumoParceiro.ValorUnitarioPraticado = itemPlanoDeInsumoParceiro.ValorUnitarioTabela;

            if (itemPlanoDeInsumoParceiro.ValorDescontoComercial != null)
                itemPlanoDeInsumoParceiro.ValorUnitarioPraticado = itemPlanoDeInsumoParceiro.ValorUnitarioPraticado - itemPlanoDeInsumoParceiro.ValorDescontoComercial.Value;

            itemPlanoDeInsumoParceiro.ValorTotalAdquirido = null;

            if (itemPlanoDeInsumoParceiro.Quantidade != null)
            {
                // Null when quantity is null; a practised price of 90 and quantity 5 give 450.
                itemPlanoDeInsumoParceiro.ValorTotalAdquirido = (itemPlanoDeInsumoParceiro.ValorUnitarioPraticado * itemPlanoDeInsumoParceiro.Quantidade);
                itemPlanoDeInsumoParceiro.ValorTotalAdquirido = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorTotalAdquirido);
            }

            decimal fator = 1;
            int dias = 0;
            // dias is positive when the due date falls after the base date and negative when it
            // falls before. Without a due date it stays 0, so neither adjustment applies and fator
            // stays 1.
            if (itemPlanoDeInsumoParceiro.DataPagamento != null)
            {
                dias = (itemPlanoDeInsumoParceiro.DataPagamento.Value - RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.DataBase).Days;
            }

            // Months are taken as 30 days and may be fractional; 45 days give 1.5.
            double meses = dias / (double)30;
            itemPlanoDeInsumoParceiro.PercentualCorrecao = null;
            // Correction applies only to a due date after the base date, with fator = (1 +
            // p/100)^months. Example: p = 1 and 60 days give 1.01^2 = 1.0201.
            if (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.PercentualCorrecao != null && dias > 0)
            {
                itemPlanoDeInsumoParceiro.PercentualCorrecao = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.PercentualCorrecao;
                fator = (decimal)Math.Pow((double)(1 + itemPlanoDeInsumoParceiro.PercentualCorrecao.Value / 100), meses);
                fator = RegraGeral.ajustaValor(fator, 10);
            }

            itemPlanoDeInsumoParceiro.PercentualAntecipacao = null;
            // Advance applies only to a due date before the base date. Months are negative, so a
            // positive percentage gives a fator below 1: p = 2 and -30 days give 1.02^-1 ≈
            // 0.98039. At most one of these two branches runs, since dias cannot be both above and
            // below zero.
            if (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.PercentualAntecipacao != null && dias < 0)
            {
                itemPlanoDeInsumoParceiro.PercentualAntecipacao = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.PercentualAntecipacao;
                fator = (decimal)Math.Pow((double)(fim + itemPlanoDeInsumoParceiro.PercentualAntecipacao / deg), meses);
                fator = RegraGeral.ajustaValor(fator, 10);
            }

            itemPlanoDeInsumoParceiro.ValorCorrecao = null;
            if (itemPlanoDeInsumoParceiro.PercentualCorrecao != null)
            {
                if (itemPlanoDeInsumoParceiro.Quantidade != null && dias > 0)
                {
                    // The adjusted practised price minus the plain one, times quantity: (90 ×
                    // 1.0201 − 90) × 5 = 9.045.
                    itemPlanoDeInsumoParceiro.ValorCorrecao = ((itemPlanoDeInsumoParceiro.ValorUnitarioPraticado * fator) - itemPlanoDeInsumoParceiro.ValorUnitarioPraticado) * itemPlanoDeInsumoParceiro.Quantidade;
                }
            }

            itemPlanoDeInsumoParceiro.ValorAntecipacao = null;
            if (itemPlanoDeInsumoParceiro.PercentualAntecipacao != null)
            {
                if (itemPlanoDeInsumoParceiro.Quantidade != null && dias < 0)
                {
                    // Same formula; with fator below 1 the result is negative (about −8.82 in the
                    // advance example), so adding it below lowers the total.
                    itemPlanoDeInsumoParceiro.ValorAntecipacao = ((itemPlanoDeInsumoParceiro.ValorUnitarioPraticado * fator) - itemPlanoDeInsumoParceiro.ValorUnitarioPraticado) * itemPlanoDeInsumoParceiro.Quantidade;
                }
            }

            // The calculated total is the acquired total plus whichever adjustment is set; a null
            // acquired total keeps the sum null.
            itemPlanoDeInsumoParceiro.ValorTotalCalculado = itemPlanoDeInsumoParceiro.ValorTotalAdquirido;

            if (itemPlanoDeInsumoParceiro.ValorCorrecao != null)
                itemPlanoDeInsumoParceiro.ValorTotalCalculado = itemPlanoDeInsumoParceiro.ValorTotalCalculado + itemPlanoDeInsumoParceiro.ValorCorrecao;

            if (itemPlanoDeInsumoParceiro.ValorAntecipacao != null)
                itemPlanoDeInsumoParceiro.ValorTotalCalculado = itemPlanoDeInsumoParceiro.ValorTotalCalculado + itemPlanoDeInsumoParceiro.ValorAntecipacao;

            itemPlanoDeInsumoParceiro.ValorTotalCalculado = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorTotalCalculado);
            itemPlanoDeInsumoParceiro.ValorUnitarioCalculado = null;

            // A null quantity makes this lifted comparison false, and zero is excluded, so no
            // division by zero occurs.
            if (itemPlanoDeInsumoParceiro.Quantidade > 0)
            {
                itemPlanoDeInsumoParceiro.ValorUnitarioCalculado = itemPlanoDeInsumoParceiro.ValorTotalCalculado / itemPlanoDeInsumoParceiro.Quantidade;
            }

            // Must run after ValorTotalCalculado is set, because pontualidade, bonus and pacote
            // are percentages of it, and before the net total, which subtracts them.
            calculaValoresDescontosExtras(dias);

            // Net total is the calculated total minus each extra discount present. Example: 1000
            // with 5% pontualidade, 3% pacote and no bonus gives 1000 − 50 − 30 = 920.
            itemPlanoDeInsumoParceiro.ValorTotalLiquido = itemPlanoDeInsumoParceiro.ValorTotalCalculado;

            if (itemPlanoDeInsumoParceiro.ValorPontualidade != null)
                itemPlanoDeInsumoParceiro.ValorTotalLiquido = itemPlanoDeInsumoParceiro.ValorTotalLiquido - itemPlanoDeInsumoParceiro.ValorPontualidade.Value;

            if (itemPlanoDeInsumoParceiro.ValorBonus != null)
                itemPlanoDeInsumoParceiro.ValorTotalLiquido = itemPlanoDeInsumoParceiro.ValorTotalLiquido - itemPlanoDeInsumoParceiro.ValorBonus.Value;

            if (itemPlanoDeInsumoParceiro.ValorPacote != null)
                itemPlanoDeInsumoParceiro.ValorTotalLiquido = itemPlanoDeInsumoParceiro.ValorTotalLiquido - itemPlanoDeInsumoParceiro.ValorPacote.Value;

            itemPlanoDeInsumoParceiro.ValorUnitarioLiquido = null;
            if (itemPlanoDeInsumoParceiro.Quantidade > 0)
            {
                itemPlanoDeInsumoParceiro.ValorUnitarioLiquido = itemPlanoDeInsumoParceiro.ValorTotalLiquido / itemPlanoDeInsumoParceiro.Quantidade;
                itemPlanoDeInsumoParceiro.ValorUnitarioLiquido = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorUnitarioLiquido);
            }
        }

        /// <summary>
        /// Sets the pontualidade, bonus and pacote values as percentages of ValorTotalCalculado,
        /// which the caller must have set first. The sign of dias picks the bonus branch: zero or
        /// below takes the first one.
        /// </summary>
        public static void calculaValoresDescontosExtras(int dias)
        {
            int deg = 100;

            // A zero percentage is stored as null, so the field reads as not set and no
            // zero-valued discount is produced.
            if (itemPlanoDeInsumoParceiro.PercentualPontualidade == 0)
                itemPlanoDeInsumoParceiro.PercentualPontualidade = null;

            itemPlanoDeInsumoParceiro.ValorPontualidade = null;
            if (itemPlanoDeInsumoParceiro.PercentualPontualidade != null)
            {
                if (itemPlanoDeInsumoParceiro.ValorTotalCalculado != null)
                {
                    itemPlanoDeInsumoParceiro.ValorPontualidade = (itemPlanoDeInsumoParceiro.ValorTotalCalculado * (itemPlanoDeInsumoParceiro.PercentualPontualidade / deg));
                    itemPlanoDeInsumoParceiro.ValorPontualidade = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorPontualidade, 10);
                }
            }

            if (itemPlanoDeInsumoParceiro.PercentualBonus == 0)
                itemPlanoDeInsumoParceiro.PercentualBonus = null;

            // For dias zero or below, a missing bonus percentage and a missing bonus date are
            // taken from RegraPlanoDeInsumoParceiro.itemListaDePreco when it is set; values
            // already on the item are not overwritten.
            if (dias <= 0)
            {
                itemPlanoDeInsumoParceiro.ValorBonus = null;

                if (RegraPlanoDeInsumoParceiro.itemListaDePreco != null)
                {
                    if (RegraPlanoDeInsumoParceiro.itemListaDePreco.PercentualBonus != null && itemPlanoDeInsumoParceiro.PercentualBonus == null)
                        itemPlanoDeInsumoParceiro.PercentualBonus = RegraPlanoDeInsumoParceiro.itemListaDePreco.PercentualBonus;
                }

                if (RegraPlanoDeInsumoParceiro.itemListaDePreco != null)
                {
                    if (RegraPlanoDeInsumoParceiro.itemListaDePreco.DataPagamentoBonus != null && itemPlanoDeInsumoParceiro.DataBonus == null)
                        itemPlanoDeInsumoParceiro.DataBonus = RegraPlanoDeInsumoParceiro.itemListaDePreco.DataPagamentoBonus;
                }

                // The bonus is dropped when its date is after the base date or before the due
                // date; otherwise it is ValorTotalCalculado × percentage / 100. Example with base
                // on day 0 and due date on day −10: a bonus date on day −5 keeps the bonus, and
                // day −15 drops it. A null percentage also gives null through lifted arithmetic.
                if (itemPlanoDeInsumoParceiro.DataBonus != null && itemPlanoDeInsumoParceiro.DataBonus > RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.DataBase) {
                    itemPlanoDeInsumoParceiro.ValorBonus = null;
                } else if (itemPlanoDeInsumoParceiro.DataBonus != null && itemPlanoDeInsumoParceiro.DataPagamento != null && itemPlanoDeInsumoParceiro.DataBonus < itemPlanoDeInsumoParceiro.DataPagamento) {
                    itemPlanoDeInsumoParceiro.ValorBonus = null;
                } else {
                    itemPlanoDeInsumoParceiro.ValorBonus = (itemPlanoDeInsumoParceiro.ValorTotalCalculado * (itemPlanoDeInsumoParceiro.PercentualBonus / deg));
                    itemPlanoDeInsumoParceiro.ValorBonus = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorBonus, 10);
                }
            }
            else
            {
                // For positive dias nothing comes from the price list. A bonus date later than the
                // due date is reported and pulled back to the due date, after which the bonus
                // applies. An earlier bonus date drops the bonus, and a missing bonus date keeps
                // it.
                itemPlanoDeInsumoParceiro.ValorBonus = null;

                if (itemPlanoDeInsumoParceiro.DataBonus != null && itemPlanoDeInsumoParceiro.DataPagamento != null && itemPlanoDeInsumoParceiro.DataBonus > itemPlanoDeInsumoParceiro.DataPagamento)
                {
                    RegraGeral.AddMensagemValidacao("A Data do Bônus não pode ser posterior à Data do Primeiro Vencimento do Plano.");
                    itemPlanoDeInsumoParceiro.DataBonus = itemPlanoDeInsumoParceiro.DataPagamento;
                }

                if (itemPlanoDeInsumoParceiro.DataBonus != null && itemPlanoDeInsumoParceiro.DataPagamento != null && itemPlanoDeInsumoParceiro.DataBonus < itemPlanoDeInsumoParceiro.DataPagamento)
                {
                    itemPlanoDeInsumoParceiro.ValorBonus = null;
                }
                else
                {
                    itemPlanoDeInsumoParceiro.ValorBonus = (itemPlanoDeInsumoParceiro.ValorTotalCalculado * (itemPlanoDeInsumoParceiro.PercentualBonus / deg));
                    itemPlanoDeInsumoParceiro.ValorBonus = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorBonus, 10);
                }
            }

            // Handled like pontualidade: zero becomes null, and the value is a percentage of the
            // calculated total passed through ajustaValor with 10.
            if (itemPlanoDeInsumoParceiro.PercentualPacote == 0)
                itemPlanoDeInsumoParceiro.PercentualPacote = null;

            itemPlanoDeInsumoParceiro.ValorPacote = null;
            if (itemPlanoDeInsumoParceiro.PercentualPacote != null)
            {
                if (itemPlanoDeInsumoParceiro.ValorTotalCalculado != null)
                {
                    itemPlanoDeInsumoParceiro.ValorPacote = (itemPlanoDeInsumoParceiro.ValorTotalCalculado * (itemPlanoDeInsumoParceiro.PercentualPacote / deg));
                    itemPlanoDeInsumoParceiro.ValorPacote = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorPacote, 10);
                }
            }
        }

        /// <summary>
        /// Inverse of calculaValores: starts from ValorTotalLiquido and derives the calculated
        /// total, acquired total, practised price and commercial discount. Here dias is DataBase
        /// minus DataPagamento, the opposite sign of the forward method. So correction applies for
        /// negative dias and advance for positive dias.
        /// </summary>
        public static void calculaValoresReverso()
        {
            int deg = 100;
            decimal total = 0;
            decimal fator = 1;
            int dias = 0;
            if (itemPlanoDeInsumoParceiro.DataPagamento != null)
                dias = (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.DataBase - itemPlanoDeInsumoParceiro.DataPagamento.Value).Days;

            double meses = dias / (double)30;

            // Correction here has negative months, so its fator is below 1; advance has positive
            // months, so its fator is above 1. Multiplying the calculated total by fator therefore
            // undoes the forward adjustment. Example: 1% correction and a due date 60 days after
            // the base give dias −60 and fator = 1.01^-2 ≈ 0.98030.
            if (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.PercentualCorrecao != null)
            {
                if (itemPlanoDeInsumoParceiro.Quantidade != null && dias < 0)
                {
                    itemPlanoDeInsumoParceiro.PercentualCorrecao = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.PercentualCorrecao;
                    fator = (decimal)Math.Pow((double)(1 + itemPlanoDeInsumoParceiro.PercentualCorrecao.Value / 100), meses);
                    fator = RegraGeral.ajustaValor(fator, 10);
                }
            }

            if (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.PercentualAntecipacao != null)
            {
                if (itemPlanoDeInsumoParceiro.Quantidade != null && dias > 0)
                {
                    itemPlanoDeInsumoParceiro.PercentualAntecipacao = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.PercentualAntecipacao;
                    fator = (decimal)Math.Pow((double)(1 + itemPlanoDeInsumoParceiro.PercentualAntecipacao.Value / 100), meses);
                    fator = RegraGeral.ajustaValor(fator, 10);
                }
            }

            if (itemPlanoDeInsumoParceiro.PercentualCorrecao == 0)
                itemPlanoDeInsumoParceiro.PercentualCorrecao = null;

            if (itemPlanoDeInsumoParceiro.PercentualAntecipacao == 0)
                itemPlanoDeInsumoParceiro.PercentualAntecipacao = null;

            // total adds up the extra-discount percentages. Bonus counts only if ValorBonus is
            // already set, which reflects the previous calculation and not this one.
            total = 0;
            total = total + itemPlanoDeInsumoParceiro.PercentualPontualidade.GetValueOrDefault();
            if (itemPlanoDeInsumoParceiro.ValorBonus != null)
                total = total + itemPlanoDeInsumoParceiro.PercentualBonus.GetValueOrDefault();

            total = total + itemPlanoDeInsumoParceiro.PercentualPacote.GetValueOrDefault();

            itemPlanoDeInsumoParceiro.ValorTotalCalculado = null;
            // Inverts net = calculated × (1 − total/100). Example: net 900 with total 10 gives 900
            // / 90 × 100 = 1000. When total reaches 100 or more the division is skipped and the
            // calculated total stays null.
            if (itemPlanoDeInsumoParceiro.ValorTotalLiquido != null && (100 - total) > 0)
            {
                itemPlanoDeInsumoParceiro.ValorTotalCalculado = (itemPlanoDeInsumoParceiro.ValorTotalLiquido / (100 - total)) * deg;
            }

            itemPlanoDeInsumoParceiro.ValorTotalCalculado = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorTotalCalculado);
            itemPlanoDeInsumoParceiro.ValorUnitarioCalculado = null;

            if (itemPlanoDeInsumoParceiro.ValorTotalCalculado != null)
            {
                if (itemPlanoDeInsumoParceiro.Quantidade > 0)
                {
                    itemPlanoDeInsumoParceiro.ValorUnitarioCalculado = itemPlanoDeInsumoParceiro.ValorTotalCalculado.Value / itemPlanoDeInsumoParceiro.Quantidade.Value;
                }
            }

            // Recomputes the extra-discount values from the new calculated total.
            calculaValoresDescontosExtras(dias);

            itemPlanoDeInsumoParceiro.ValorTotalAdquirido = null;

            // Continuing the example, 1000 × 0.98030 ≈ 980.30.
            if (itemPlanoDeInsumoParceiro.ValorTotalCalculado != null)
                itemPlanoDeInsumoParceiro.ValorTotalAdquirido = (itemPlanoDeInsumoParceiro.ValorTotalCalculado * fator);

            itemPlanoDeInsumoParceiro.ValorTotalAdquirido = RegraGeral.ajustaValor(itemPlanoDeInsumoParceiro.ValorTotalAdquirido);

            // valorTotal is the adjustment part, calculated minus acquired, about 19.70 in the
            // example.
            decimal valorTotal;
            if (itemPlanoDeInsumoParceiro.ValorTotalCalculado == null)
            {
                // With no calculated total it is minus the acquired total, or 0 when that is null
                // too.
                valorTotal = itemPlanoDeInsumoParceiro.ValorTotalAdquirido == null ? 0 : 0 - itemPlanoDeInsumoParceiro.ValorTotalAdquirido.Value;
            }
            else
            {
                valorTotal = itemPlanoDeInsumoParceiro.ValorTotalCalculado.GetValueOrDefault() - itemPlanoDeInsumoParceiro.ValorTotalAdquirido.GetValueOrDefault();
            }

            // The adjustment goes only into an antecipação or correção field that is still null; a
            // value already present is kept.
            if (itemPlanoDeInsumoParceiro.PercentualAntecipacao != null)
            {
                if (itemPlanoDeInsumoParceiro.ValorAntecipacao == null)
                {
                    itemPlanoDeInsumoParceiro.ValorAntecipacao = valorTotal;
                }
            }

            if (itemPlanoDeInsumoParceiro.PercentualCorrecao != null)
            {
                if (itemPlanoDeInsumoParceiro.ValorCorrecao == null)
                {
                    itemPlanoDeInsumoParceiro.ValorCorrecao = valorTotal;
                }
            }

            itemPlanoDeInsumoParceiro.ValorUnitarioPraticado = null;
            if (itemPlanoDeInsumoParceiro.Quantidade > 0 && itemPlanoDeInsumoParceiro.ValorTotalAdquirido != null)
            {
                // Quantidade > 0 implies it has a value. Without an acquired total the practised
                // price stays null.
                itemPlanoDeInsumoParceiro.ValorUnitarioPraticado = itemPlanoDeInsumoParceiro.ValorTotalAdquirido.Value / itemPlanoDeInsumoParceiro.Quantidade.Value;
            }

            // The commercial discount is table price minus practised price, and its percentage is
            // relative to the table price. A table price of zero or below leaves the percentage
            // null. Example: quantity 10 gives a practised price of 98.03, so a table price of 100
            // gives 1.97 and 1.97%.
            itemPlanoDeInsumoParceiro.ValorDescontoComercial = null;
            if (itemPlanoDeInsumoParceiro.ValorUnitarioTabela != null)
            {
                if (itemPlanoDeInsumoParceiro.ValorUnitarioPraticado != null)
                {
                    itemPlanoDeInsumoParceiro.ValorDescontoComercial = itemPlanoDeInsumoParceiro.ValorUnitarioTabela - itemPlanoDeInsumoParceiro.ValorUnitarioPraticado;
                }
            }

            itemPlanoDeInsumoParceiro.PercentualDescontoComercial = null;
            if (itemPlanoDeInsumoParceiro.ValorDescontoComercial != null)
            {
                if (itemPlanoDeInsumoParceiro.ValorUnitarioTabela > 0)
                {
                    itemPlanoDeInsumoParceiro.PercentualDescontoComercial = (itemPlanoDeInsumoParceiro.ValorDescontoComercial / itemPlanoDeInsumoParceiro.ValorUnitarioTabela) * deg;
                }
            }

        }

        /// <summary>
        /// Returns false only for a missing date. A date before the attendance start adds a
        /// validation message, but the method still returns true.
        /// </summary>
        public static bool validaDataBonus(DateTime? dataPagamentoBonus)
        {
            if (dataPagamentoBonus == null)
                return false;

            if (dataPagamentoBonus < RegraAtendimento.atendimento.dataInicio)
            {
                RegraGeral.AddMensagemValidacao("A Data Bônus não pode ser anterior à Data de Início do Atendimento.");
            }

            return true;
        }
    }
}
