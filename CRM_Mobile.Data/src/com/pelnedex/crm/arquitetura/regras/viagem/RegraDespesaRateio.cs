/*
 * Manages how a travel expense's cost is split into shares (rateio) by person and business area,
 * either in the database through ViagemRepository or in the trip held in RegraViagem.viagem. In
 * memory, shares are not written but flagged novo, alterado or excluido; SalvarOuAtualizarRateio
 * later replays those flags through SalvarOuAtualizar and Excluir. AdicionarRateio and
 * RedistribuirDespesaRateio split the expense value equally, round it to the currency's decimal
 * digits and put the rounding remainder on the last active share so the total matches, which the
 * Valida methods then check exactly. Many methods first load the stored shares when the in-memory
 * share list is null. The tuple-returning methods report exceptions through DCUtils.EnviaInsights
 * and return the exception message instead of throwing.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.areadenegocio;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.areadenegocio;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.viagem;
using OsmSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.regras.viagem
{
    /// <summary>
    /// Every member except SalvarOuAtualizarRateio is static and works on the shared
    /// RegraViagem.viagem, so an instance holds no state of its own.
    /// </summary>
    public class RegraDespesaRateio
    {
        /// <summary>
        /// Cached repository singleton for the database paths; the validation methods call
        /// ViagemRepository.Instance directly instead.
        /// </summary>
        private static ViagemRepository viagemDAO = ViagemRepository.Instance;

        /// <summary>
        /// Returns the share, a found flag and either null or "Registro não encontrado"; an
        /// exception gives a null share, false and the exception message. With emMemoria the share
        /// lists of the in-memory expenses with this id are searched in order, and shares flagged
        /// excluido are still found because they stay in the lists.
        /// </summary>
        public static Tuple<RateioDespesaViagem, bool, string> FindDespesaRateio(long idDespesaViagem, long IDRateioDespesaViagem, bool emMemoria = false)
        {
            try
            {
                RateioDespesaViagem despesa = null;
                if (!emMemoria)
                {
                    // Database path: loads all shares of the expense and picks the one with the
                    // share id.
                    despesa = viagemDAO.findRateiosDespesa(idDespesaViagem)
                        .Where(c => c.IDRateioDespesaViagem == IDRateioDespesaViagem)
                        .FirstOrDefault();
                }
                else 
                {
                    foreach (var listRateioDespesa in RegraViagem.viagem.listDespesaViagem
                                                                        .Where(c => c.idDespesaViagem == idDespesaViagem)
                                                                        .Select(c => c.listRateioDespesaViagem))
                    {
                        // The variable is reassigned on each pass, so the break keeps a later
                        // expense with the same id from overwriting a match with null.
                        despesa = listRateioDespesa.Where(s => s.IDRateioDespesaViagem == IDRateioDespesaViagem).FirstOrDefault();
                        if (despesa != null) { break; }
                    }
                }
                return new Tuple<RateioDespesaViagem, bool, string>(despesa, despesa != null, despesa != null ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindDespesaRateio");
                return new Tuple<RateioDespesaViagem, bool, string>(null, false, ex.Message);
            }
        }

        /// <summary>
        /// An IDRateioDespesaViagem of 0 marks a new share: it is inserted in the database or, in
        /// memory, appended under a generated id. Any other id is an update. Returns (true, null)
        /// on success and (false, message) after reporting an exception.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(RateioDespesaViagem despesaRateio, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    if (despesaRateio.IDRateioDespesaViagem == 0)
                    {
                        viagemDAO.insertRateioDespesa(despesaRateio);
                    }
                    else
                    {
                        viagemDAO.updateRateioDespesa(despesaRateio);
                    }
                }
                else
                {
                    // The parent expense is found through the share's IDDespesaViagem, so that id
                    // must be set before the call, as SalvarOuAtualizarRateio and AdicionarRateio
                    // do.
                    DespesaViagem despesa = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == despesaRateio.IDDespesaViagem).FirstOrDefault();
                    if (despesaRateio.IDRateioDespesaViagem == 0)
                    {
                        // The generated id lets later finds, replacements and exclusions target
                        // the share, while novo stays true so SalvarOuAtualizarRateio can later
                        // send it to the database as an insert.
                        despesaRateio.IDRateioDespesaViagem = DralaTra.getInstance().getNextID("RATEIODESPESAVIAGEM");
                        despesaRateio.novo = true;
                        despesaRateio.excluido = false;
                        // An expense that has never had shares may have no list yet.
                        if (despesa.listRateioDespesaViagem == null)
                        {
                            despesa.listRateioDespesaViagem = new List<RateioDespesaViagem>() { despesaRateio };
                        }
                        else
                        {
                            despesa.listRateioDespesaViagem.Add(despesaRateio);
                        }
                    }
                    else
                    {
                        // The stored entry with the same id is swapped for the passed object and
                        // flagged alterado for a later database update; if no entry matches,
                        // Remove does nothing and the share is simply added.
                        despesaRateio.alterado = true;
                        despesa.listRateioDespesaViagem.Remove(despesa.listRateioDespesaViagem.Where(s => s.IDRateioDespesaViagem == despesaRateio.IDRateioDespesaViagem).FirstOrDefault());
                        despesa.listRateioDespesaViagem.Add(despesaRateio);
                        // Re-sorting puts the replaced share back in id order instead of leaving
                        // it at the end, so the share that is last in list order, which gets the
                        // rounding remainder, does not change.
                        despesa.listRateioDespesaViagem = despesa.listRateioDespesaViagem.OrderBy(s => s.IDRateioDespesaViagem).ToList();
                    }
                }
                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }
        

        /// <summary>
        /// Replays the flags of one expense's shares, with salvarEmMemoria choosing the target:
        /// excluido shares go to Excluir, novo and alterado shares go to SalvarOuAtualizar, and
        /// shares with no flag are skipped. Only a failed save stops the loop, and it returns false
        /// with a null message. A failed Excluir does not stop the loop and does not change the
        /// final (true, null).
        /// </summary>
        public Tuple<bool, string> SalvarOuAtualizarRateio(DespesaViagem despesaViagem, bool salvarEmMemoria = false)
        {
            try
            {
                Tuple<bool, string> salvo = new Tuple<bool, string>(true, null);
                foreach (var despesaRateio in despesaViagem.listRateioDespesaViagem.Where(s => s.novo || s.alterado || s.excluido))
                {
                    if (despesaRateio.excluido)
                    {
                        salvo = Excluir(despesaViagem.idDespesaViagem, despesaRateio.IDRateioDespesaViagem, salvarEmMemoria);
                    }
                    else
                    {
                        // A novo share is sent with id 0 so SalvarOuAtualizar takes its insert
                        // path; for example, a share that got id 57 in memory is inserted as a new
                        // row, not updated as id 57.
                        despesaRateio.IDRateioDespesaViagem = despesaRateio.novo ? 0 : despesaRateio.IDRateioDespesaViagem;
                        // The parent id comes from the expense, so the saved share points to it
                        // and, in memory, SalvarOuAtualizar finds the right parent list.
                        despesaRateio.IDDespesaViagem = despesaViagem.idDespesaViagem;

                        salvo = SalvarOuAtualizar(despesaRateio, salvarEmMemoria);

                        if (!salvo.Item1)
                        {
                            return new Tuple<bool, string>(salvo.Item1, null);
                        }
                    }
                }
                return new Tuple<bool, string>(true, null);
            }

            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizarRateio");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }
        
        //metodo que remonta o rateio da despesa, excluindo os já existentes
        public static void RemontarDespesaRateio(DespesaViagem despesa)
        {
            // When the non-excluded in-memory copy of the expense has no share list, or is not
            // found, the stored shares are loaded onto the passed expense. If the passed expense
            // is that in-memory object, AdicionarRateio then finds no active share and builds a
            // new equal split. If rateioManual is set, it returns early and every share stays
            // excluded.
            if (RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == despesa.idDespesaViagem && c.excluido == false)
                                                        .Select(c => c.listRateioDespesaViagem)
                                                        .FirstOrDefault() == null)
            {
                despesa.listRateioDespesaViagem = viagemDAO.findRateiosDespesa(despesa.idDespesaViagem);
            }

            // Shares are only flagged, not removed, so SalvarOuAtualizarRateio can delete them
            // from the database later.
            despesa.listRateioDespesaViagem.ForEach(s => { s.excluido = true; });
            AdicionarRateio(despesa, true);    
        }

        //metodo que reseta o rateio da despesa
        public static void ResetarRateio(DespesaViagem despesa)
        {
            // Uses the same loading step as RemontarDespesaRateio. Each share is then excluded in
            // memory through Excluir, which looks it up by its own IDDespesaViagem and id in
            // RegraViagem.viagem. No new shares are created and the results are ignored.
            if (RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == despesa.idDespesaViagem && c.excluido == false)
                                                        .Select(c => c.listRateioDespesaViagem)
                                                        .FirstOrDefault() == null)
            {
                despesa.listRateioDespesaViagem = viagemDAO.findRateiosDespesa(despesa.idDespesaViagem);
            }

            despesa.listRateioDespesaViagem.ForEach(s => { Excluir(s.IDDespesaViagem, s.IDRateioDespesaViagem, true); });    
        }
        
        //metodo que redistribui o rateio da despesa
        public static void RedistribuirDespesaRateio(DespesaViagem despesa)
        {
            // The active shares of the in-memory copy are changed, but the amount divided is the
            // passed expense's valor.
            var despesaAux = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == despesa.idDespesaViagem).FirstOrDefault();
            if (despesaAux.listRateioDespesaViagem != null)
            {
                // With no active share there is nothing to split and nothing changes.
                if (despesaAux.listRateioDespesaViagem.Where(s => s.excluido == false).Count() > 0)
                {
                    NumberFormatInfo formatoMoeda = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PADRAO), TipoMonetario.VIAGEM);
                    var rateiosValidos = despesaAux.listRateioDespesaViagem.Where(s1 => s1.excluido == false);
                    // Equal part rounded to the currency's decimal digits, with midpoints rounded
                    // away from zero. For example, valor 100 over 3 shares with 2 digits gives
                    // 33.33 each and a percentage of 33.33.
                    var valorDivido = Math.Round(despesa.valor / rateiosValidos.Count(), formatoMoeda.NumberDecimalDigits, MidpointRounding.AwayFromZero);
                    var percentualDivido = valorDivido / despesa.valor * 100;
                    // Every active share is overwritten with the equal value, including one
                    // entered by hand.
                    foreach (var rateioDespesa in rateiosValidos) { rateioDespesa.ValorRateio = valorDivido; rateioDespesa.PercentualRateio = percentualDivido; }

                    var rateioDespesasValidos = despesaAux.listRateioDespesaViagem.Where(s1 => s1.excluido == false);
                    var ultimoRateioDespesa = rateioDespesasValidos.Last();

                    var rateioDespesasValidosNaoExcluidos = despesaAux.listRateioDespesaViagem.Where(s1 => s1.excluido == false);
                    var rateioSomadosAteOMomento = rateioDespesasValidosNaoExcluidos.Sum(o => o.ValorRateio);
                    // The difference can be positive or negative. In the example the sum is 99.99,
                    // so the last active share becomes 33.34; with 6 shares each is 16.67, the sum
                    // is 100.02 and the last becomes 16.65. Either way the total equals valor
                    // exactly, as ValidaValorDespesaRateio requires.
                    var diferenca = despesa.valor - rateioSomadosAteOMomento;

                    var rateioValidos = despesaAux.listRateioDespesaViagem.Where(s1 => s1.excluido == false);
                    var ultimoRateioValido = rateioValidos.Last();
                    ultimoRateioValido.ValorRateio += diferenca;
                    // Only the last share's percentage is recomputed, from its corrected value.
                    ultimoRateioValido.PercentualRateio = ultimoRateioValido.ValorRateio / despesa.valor * 100;
                }
            }
        }

        /// <summary>
        /// Builds an automatic equal split, saved in memory, for an expense with no active shares.
        /// Returns false when the expense is not in the in-memory trip, when no occupant qualifies,
        /// or when no share could be saved. Returns true without changes when rateioManual is set
        /// or active shares already exist.
        /// </summary>
        public static bool AdicionarRateio(DespesaViagem despesa, bool emMemoria = true)
        {

            var despesaAux = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == despesa.idDespesaViagem).FirstOrDefault();
            if (despesaAux == null)
            {
                return false;
            }

            //se eu marquei o "Ratear Manual" eu retorno true e nao faço nenhuma acao
            if (despesa.rateioManual)
            {
                return true;
            }

            //caso a variavel "listRateioDespesaViagem" nao tenha itens
            if (RegraViagem.viagem.listDespesaViagem
                        .Where(c => c.idDespesaViagem == despesa.idDespesaViagem && c.excluido == false)
                        .Select(c => c.listRateioDespesaViagem)
                        .FirstOrDefault() == null)
            {
                // The loaded list is attached to the in-memory expense, so the checks below and
                // SalvarOuAtualizar work on it.
                despesaAux.listRateioDespesaViagem = viagemDAO.findRateiosDespesa(despesa.idDespesaViagem);
            }

            //se ja possui itens de rateio, nao adiciono nem faco nada
            if (despesaAux.listRateioDespesaViagem != null)
            {
                if (despesaAux.listRateioDespesaViagem
                                .Where(s => s.excluido == false)
                                .Count() > 0)
                {
                    return true;
                }
            }

            //busca os profissionais que tem somente 1 area de negocio e exibe no rateio
            var profissionaisRateioAuto = GetOcupantesViagem()
                                             .Where(o => o.Qtd_AreaNegocio == 1)
                                             .ToList();

            if (profissionaisRateioAuto == null || profissionaisRateioAuto.Count == 0)  { return false; }

            NumberFormatInfo formatoMoeda = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PADRAO), TipoMonetario.VIAGEM);
            // The divisor counts the qualifying occupants before the area lookup below, so a
            // person skipped there still lowers each part. The remainder step then moves the
            // missing amount to the last share: with valor 100 and two occupants each part is 50,
            // and if only one is saved it ends at 100 and 100%.
            var valorDivido = Math.Round(despesa.valor / profissionaisRateioAuto.Count(), formatoMoeda.NumberDecimalDigits, MidpointRounding.AwayFromZero);
            var percentualDivido = valorDivido / despesa.valor * 100;
            
            foreach (var pessoa in profissionaisRateioAuto)
            {
                // A share is created only when this lookup returns exactly one area, and that
                // area's id and description are copied into it.
                var abc = AreaDeNegocioRepository.Instance.GetAreaNegocioPorDescricao(pessoa.Id, string.Empty);

                if(abc.Count == 1)
                {
                    // The share is saved in memory with id 0, so it gets a generated id and is
                    // appended to the list.
                    SalvarOuAtualizar(new RateioDespesaViagem()
                    {
                        IDDespesaViagem = despesa.idDespesaViagem,
                        novo = true,
                        IDUsuario = pessoa.Id,
                        Usuario = pessoa.Usuario,
                        IDAreaDeNegocio = abc.Select(s => s.IDAreaDeNegocio).FirstOrDefault(),
                        AreaDeNegocio = abc.Select(s => s.Descricao).FirstOrDefault(),
                        PercentualRateio = percentualDivido,
                        ValorRateio = valorDivido
                    }, true);
                }
            }

            // If no share was saved above, which happens when no person passed the
            // abc.Count == 1 check, false is returned.
            if (despesaAux.listRateioDespesaViagem == null || !despesaAux.listRateioDespesaViagem.Any(s1 => s1.excluido == false)) { return false; }
            // Same remainder correction as in RedistribuirDespesaRateio: the gap between valor and
            // the sum of the rounded parts goes to the last active share.
            var rateioDespesasValidos = despesaAux.listRateioDespesaViagem.Where(s1 => s1.excluido == false);
            var ultimoRateioDespesa = rateioDespesasValidos.Last();

            var rateioDespesasValidosNaoExcluidos = despesaAux.listRateioDespesaViagem.Where(s1 => s1.excluido == false);
            var rateioSomadosAteOMomento = rateioDespesasValidosNaoExcluidos.Sum(o => o.ValorRateio);
            var diferenca = despesa.valor - rateioSomadosAteOMomento;

            var rateioValidos = despesaAux.listRateioDespesaViagem.Where(s1 => s1.excluido == false);
            var ultimoRateioValido = rateioValidos.Last();
            ultimoRateioValido.ValorRateio += diferenca;
            ultimoRateioValido.PercentualRateio = ultimoRateioValido.ValorRateio / despesa.valor * 100;

            return true;
        }

        /// <summary>
        /// In the database, the row is deleted and the call succeeds when at least one row was
        /// affected. In memory, the share stays in the list with excluido set, so filters on
        /// excluido skip it and SalvarOuAtualizarRateio can delete it later. A missing share
        /// returns false with "Registro não encontrado". An expense id with no match, or a null
        /// share list, raises an exception that comes back as the message.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idDespesaViagem, long IDRateioDespesaViagem, bool emMemoria = false)
        {
            try
            {
                bool deletado = false;
                if (!emMemoria)
                {
                    deletado = viagemDAO.deleteRateioDespesa(IDRateioDespesaViagem) > 0;
                }
                else
                {
                    // Only the first in-memory expense with this id is searched, whether or not it
                    // is excluded.
                    var rateioDespesa = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == idDespesaViagem)
                                                                                .Select(c => c.listRateioDespesaViagem)
                                                                                .FirstOrDefault()
                                                                                .Where(s => s.IDRateioDespesaViagem == IDRateioDespesaViagem)
                                                                                .FirstOrDefault();

                    if (rateioDespesa != null)
                    {
                        deletado = rateioDespesa != null;
                        if (deletado)
                        {
                            rateioDespesa.excluido = true;
                        }
                    }
                }
                return new Tuple<bool, string>(deletado, deletado ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }

        }

        /// <summary>
        /// A null expense counts as valid. Otherwise the active shares must sum exactly to valor,
        /// or a message is shown by resource key and false is returned. For example, 33.33, 33.33
        /// and 33.34 pass against 100, while three shares of 33.33 fail.
        /// </summary>
        public static bool ValidaValorDespesaRateio(DespesaViagem despesa)
        {
            if (despesa == null) { return true; }

            if(RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == despesa.idDespesaViagem && c.excluido == false)
                                                        .Select(c => c.listRateioDespesaViagem)
                                                        .FirstOrDefault() == null)
            {
                // The shares are loaded onto the passed expense, whose list the sum below reads;
                // when the in-memory list exists, the passed expense's own list is used unchanged.
                despesa.listRateioDespesaViagem = ViagemRepository.Instance.findRateiosDespesa(despesa.idDespesaViagem);
            }
            
            if (despesa.listRateioDespesaViagem
                .Where(s => s.excluido == false)
                .Sum(s => s.ValorRateio) != despesa.valor)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_RateioDespesaViagem_ValorTotalRateiosDiferenteValorDespesa");
                return false;

            }
            return true;
        }

        /// <summary>
        /// Same check as ValidaValorDespesaRateio, but shows a literal Portuguese message instead
        /// of a resource key.
        /// </summary>
        public static bool ValidaValorDespesaRateioIOS(DespesaViagem despesa)
        {
            if (despesa == null) { return true; }

            if (RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == despesa.idDespesaViagem && c.excluido == false)
                                                        .Select(c => c.listRateioDespesaViagem)
                                                        .FirstOrDefault() == null)
            {
                despesa.listRateioDespesaViagem = ViagemRepository.Instance.findRateiosDespesa(despesa.idDespesaViagem);
            }

            if (despesa.listRateioDespesaViagem
                .Where(s => s.excluido == false)
                .Sum(s => s.ValorRateio) != despesa.valor)
            {
                DCUtils.MostraMensagem("O Valor Total dos Rateios está diferente do valor da despesa.");
                return false;

            }
            return true;
        }

        /// <summary>
        /// Checks each non-excluded expense of the trip and stops at the first problem with a
        /// message and false: either no occupants, or no active share for that expense. Returns
        /// true when all pass or the trip has no expenses. Shares loaded here are only inspected,
        /// not attached.
        /// </summary>
        public static bool ConseguiuRatearAutomatico()
        {
            foreach (var despesa in RegraViagem.viagem.listDespesaViagem)
            {
                if (!despesa.excluido)
                {
                    // The occupant list is rebuilt for every expense, and only its count is used.
                    if ((GetOcupantesViagemMulti()?.Count ?? 0) == 0)
                    {
                        DCUtils.MostraMensagem("TRDZ_MSG_RateioDespesaViagem_RateioSemProfissionais");
                        return false;
                    }
                    else
                    {
                        var listaRateio = RegraViagem.viagem.listDespesaViagem
                                                            .Where(c => c.idDespesaViagem == despesa.idDespesaViagem && c.excluido == false)
                                                            .Select(c => c.listRateioDespesaViagem)
                                                            .FirstOrDefault();

                        //busca no banco de dados caso a viagem nao possua lancamento de rateio
                        if (listaRateio == null)
                        {
                            listaRateio = viagemDAO.findRateiosDespesa(despesa.idDespesaViagem);
                        }

                        if (listaRateio.Where(s => s.excluido == false).Count() == 0)
                        {
                            // The expense description is appended, so the message names the
                            // expense that lacks shares.
                            DCUtils.MostraMensagem("TRDZ_MSG_RateioDespesaViagem_NecessarioRateioParaDespesa " + despesa.despesa_descricao + ".");
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same as ConseguiuRatearAutomatico, with literal Portuguese messages instead of resource
        /// keys.
        /// </summary>
        public static bool ConseguiuRatearAutomaticoIOS()
        {
            foreach (var despesa in RegraViagem.viagem.listDespesaViagem)
            {
                if (!despesa.excluido)
                {
                    if ((GetOcupantesViagemMulti()?.Count ?? 0) == 0)
                    {
                        DCUtils.MostraMensagem("Rateio sem Profissionais Configurado.");
                        return false;
                    }
                    else
                    {
                        var listaRateio = RegraViagem.viagem.listDespesaViagem
                                                            .Where(c => c.idDespesaViagem == despesa.idDespesaViagem && c.excluido == false)
                                                            .Select(c => c.listRateioDespesaViagem)
                                                            .FirstOrDefault();

                        //busca no banco de dados caso a viagem nao possua lancamento de rateio
                        if (listaRateio == null)
                        {
                            listaRateio = viagemDAO.findRateiosDespesa(despesa.idDespesaViagem);
                        }

                        if (listaRateio.Where(s => s.excluido == false).Count() == 0)
                        {
                            DCUtils.MostraMensagem("É necessário Rateio para a Despesa: " + despesa.despesa_descricao + ".");
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the occupants of the current trip's request as selector items, sorted by
        /// Usuario. Without a trip the list is empty; without an idViagemRequisicao, only the
        /// current user is listed. The current user from MobileContext is added when missing, so
        /// with a trip the list has at least one entry. Unlike GetOcupantesViagem, the added user's
        /// Qtd_AreaNegocio is not filled in.
        /// </summary>
        public static List<CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IMultiSeletor> GetOcupantesViagemMulti()
        {
            List<CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IMultiSeletor> ocupantes = new List<CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IMultiSeletor>();
            if (RegraViagem.viagem != null)
            {
                List<Ocupanteviagem> listOcupantes = RegraViagem.viagem.idViagemRequisicao.HasValue
                                                        ? ViagemRepository.Instance.FindOcupantes(RegraViagem.viagem.idViagemRequisicao.Value)
                                                        : new List<Ocupanteviagem>();

                // Whether the user is present is decided by user id alone.
                if (listOcupantes.Count == 0 || listOcupantes.Where(o => o.Id == MobileContext.Instance.getIdUsuario()).Count() == 0)
                {
                    Ocupanteviagem itemUsuario = new Ocupanteviagem();
                    itemUsuario.Id = MobileContext.Instance.getIdUsuario();
                    itemUsuario.Usuario = MobileContext.Instance.getUsuarioNome();
                    itemUsuario.Login = MobileContext.Instance.getUsuarioLogin();
                    listOcupantes.Add(itemUsuario);
                }

                // Ocupanteviagem items are added directly, so that type implements the selector
                // interface.
                ocupantes.AddRange(listOcupantes.OrderBy(o => o.Usuario));
            }
            return ocupantes;
        }
        /// <summary>
        /// Builds the same occupant list as GetOcupantesViagemMulti, but unsorted and typed as
        /// Ocupanteviagem; AdicionarRateio filters it on Qtd_AreaNegocio. When the current user has
        /// to be added, their business-area count is read with a scalar query so that filter can
        /// use it.
        /// </summary>
        public static List<Ocupanteviagem> GetOcupantesViagem()
        {
            List<Ocupanteviagem> ocupantes = new List<Ocupanteviagem>();
            if (RegraViagem.viagem != null)
            {
                ocupantes = RegraViagem.viagem.idViagemRequisicao.HasValue
                                ? ViagemRepository.Instance.FindOcupantes(RegraViagem.viagem.idViagemRequisicao.Value)
                                : new List<Ocupanteviagem>();

                if (ocupantes.Count == 0 || ocupantes.Where(o => o.Id == MobileContext.Instance.getIdUsuario()).Count() == 0)
                {
                    Ocupanteviagem itemUsuario = new Ocupanteviagem();
                    itemUsuario.Id = MobileContext.Instance.getIdUsuario();
                    itemUsuario.Usuario = MobileContext.Instance.getUsuarioNome();
                    itemUsuario.Login = MobileContext.Instance.getUsuarioLogin();
                    // Counts the user's links to active business areas; COALESCE treats a null
                    // ATIVO as inactive, and the ? parameter is bound to the user id.
                    itemUsuario.Qtd_AreaNegocio = ViagemRepository.Instance
                                                          .ExecuteScalar<int>(@"SELECT COUNT(1) 
                                                                                  FROM USUARIOAREADENEGOCIO 
                                                                                   INNER JOIN AREADENEGOCIO USING (IDAREADENEGOCIO)
                                                                                WHERE IDUSUARIO = ?
                                                                                  AND COALESCE(AREADENEGOCIO.ATIVO, 0) = 1", itemUsuario.Id);

                    ocupantes.Add(itemUsuario);
                }
            }
            return ocupantes;
        }
    }

}
