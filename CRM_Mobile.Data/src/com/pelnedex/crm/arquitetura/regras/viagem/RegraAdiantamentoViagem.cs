/*
 * Checks an advance's value and date against a trip's arrival date, then saves or flags it for
 * deletion either through the repositories or only in the in-memory list
 * RegraViagem.viagem.listAdiantamentoViagem. ValidaAdiantamento reports failure by showing a
 * message, while ValidaAdiantamentoViagem returns the text in a tuple. SalvarOuAtualizar and
 * Excluir both take emMemoria to pick the path. An id of 0 or -1 marks a record not yet stored.
 * Persisting writes an Adiantamento first and then the AdiantamentoViagem that carries its id.
 */
using System;
using com.pelnedex.crm.arquitetura.repository.adiantamentoviagem;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.adiantamentoviagem;
using System.Linq;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.repository.adiantamento;
using com.pelnedex.crm.domain.adiantamento;

namespace com.pelnedex.crm.arquitetura.regras.viagem
{
    public class RegraAdiantamentoViagem
    {
        /// <summary>
        /// Shared repository for AdiantamentoViagem records, used by both the save and delete
        /// paths.
        /// </summary>
        private static AdiantamentoViagemRepository adiantamentoRep = AdiantamentoViagemRepository.Instance;

        public static Boolean ValidaAdiantamento(AdiantamentoViagem adiantamentoViagem, DateTime? dataChegada)
        {
            // A null valor compares false here, so it passes this check.
            if (adiantamentoViagem.valor <= 0)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Adiantamento_Mensagem_ValorDeveSerMaiorQueZero", DCMessagePosition.CENTER);
                return false;
            }
            if (dataChegada != null)
            {
                // Only the date parts are compared, so an advance at 18:00 on the arrival day
                // still passes against an 08:00 arrival.
                if (adiantamentoViagem.data.Date > dataChegada.Value.Date)
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Adiantamento_DataMaiorDataChegadaViagem", DCMessagePosition.CENTER);
                    return false;
                }
            }

            return true;
        }

        public static Tuple<bool, string> ValidaAdiantamentoViagem(decimal? valor, DateTime data, DateTime? dataChegada)
        {
            // Same rules as ValidaAdiantamento, but nothing is shown. The message comes back
            // instead, and a null valor passes because the lifted comparison is false.
            if (valor <= 0)
            {
                return new Tuple<bool, string>(false, "O valor do Adiantamento deve ser maior que 0(zero).");
            }
            if (dataChegada != null)
            {
                if (data.Date > dataChegada.Value.Date)
                {
                    return new Tuple<bool, string>(false, "A Data de Adiantamento não pode ser maior que a Data de Chegada da Viagem.");
                }
            }
            return new Tuple<bool, string>(true, string.Empty);
        }

        public static Tuple<bool, string> SalvarOuAtualizar(AdiantamentoViagem adiantamentoViagem, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    //Cria objeto adiantamento
                    Adiantamento adiantamento = new Adiantamento();
                    // The persistent path first builds and saves the base Adiantamento from the
                    // AdiantamentoViagem's fields.
                    adiantamento.idAdiantamento = adiantamentoViagem.idAdiantamento;
                    adiantamento.valor = adiantamentoViagem.valor.Value;
                    adiantamento.data = adiantamentoViagem.data;
                    adiantamento.idUsuario = adiantamentoViagem.idUsuario;
                    adiantamento.dataInicioVigencia = adiantamentoViagem.dataInicioVigencia;
                    adiantamento.dataFimVigencia = adiantamentoViagem.dataFimVigencia;
                    bool sucessoAdiantamento = AdiantamentoRepository.Instance.Salvar(adiantamento);
                    if (!sucessoAdiantamento)
                    {
                        return new Tuple<bool, string>(false, "Erro ao Salvar Adiantamento!");
                    }
                    // The id read from the saved Adiantamento is copied back, so any id set while
                    // saving links the two records.
                    adiantamentoViagem.idAdiantamento = adiantamento.idAdiantamento;
                    // An id of 0 or -1 means the AdiantamentoViagem has never been stored, so it
                    // is inserted; any other id is updated.
                    if (adiantamentoViagem.idAdiantamentoViagem == 0 || adiantamentoViagem.idAdiantamentoViagem == -1)
                    {
                        if (!adiantamentoRep.Salvar(adiantamentoViagem, DCTipoOperacao.INCLUSAO))
                        {
                            return new Tuple<bool, string>(false, "Erro ao Salvar Adiantamento!");
                        }
                    }
                    else
                    {
                        if (!adiantamentoRep.Salvar(adiantamentoViagem, DCTipoOperacao.ALTERAR))
                        {
                            return new Tuple<bool, string>(false, "Erro ao Salvar Adiantamento!");
                        }
                    }
                }
                else
                {
                    if (adiantamentoViagem.idAdiantamentoViagem == 0 || adiantamentoViagem.idAdiantamentoViagem == -1)
                    {
                        // In memory, a new record gets its id from getNextID and the novo flag, so
                        // it is no longer treated as new if saved again.
                        adiantamentoViagem.idAdiantamentoViagem = DralaTra.getInstance().getNextID("ADIANTAMENTOVIAGEM");
                        adiantamentoViagem.novo = true;

                        if (RegraViagem.viagem.listAdiantamentoViagem == null)
                        {
                            RegraViagem.viagem.listAdiantamentoViagem = new System.Collections.Generic.List<AdiantamentoViagem>() { adiantamentoViagem };
                        }
                        else
                        {
                            RegraViagem.viagem.listAdiantamentoViagem.Add(adiantamentoViagem);
                        }
                    }
                    else
                    {
                        // An existing record is flagged alterado and replaces the entry with the
                        // same idAdiantamentoViagem. If none matches, Remove gets null and does
                        // nothing, so the record is simply added.
                        adiantamentoViagem.alterado = true;
                        var obj = RegraViagem.viagem.listAdiantamentoViagem.Where(s => s.idAdiantamentoViagem == adiantamentoViagem.idAdiantamentoViagem).FirstOrDefault();
                        RegraViagem.viagem.listAdiantamentoViagem.Remove(obj);
                        RegraViagem.viagem.listAdiantamentoViagem.Add(adiantamentoViagem);
                        // The list is rebuilt sorted by data after each replacement; appended new
                        // records are not re-sorted.
                        RegraViagem.viagem.listAdiantamentoViagem = RegraViagem.viagem.listAdiantamentoViagem.OrderBy(s => s.data).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null list on the update path, is logged and returned
                // as a failure carrying its message.
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar Adiantamento");
                return new Tuple<bool, string>(false, ex.Message);
            }

            // Success carries a null message, not string.Empty as in ValidaAdiantamentoViagem.
            return new Tuple<bool, string>(true, null);
        }

        public static Tuple<bool, string> Excluir(long idAdiantamento, bool emMemoria = false)
        {
            string msg = "Registro não encontrado";
            bool sucesso = false;
            try
            {
                // An id of -1 never reaches the repository, even when emMemoria is false, because
                // such a record exists only in memory.
                if (!emMemoria && idAdiantamento != -1)
                {
                    sucesso = adiantamentoRep.Remover(idAdiantamento);
                }
                else
                {
                    if (RegraViagem.viagem.listAdiantamentoViagem != null)
                    {
                        // The in-memory lookup matches on idAdiantamento, not
                        // idAdiantamentoViagem.
                        var item = RegraViagem.viagem.listAdiantamentoViagem.Where(s => s.idAdiantamento == idAdiantamento).FirstOrDefault();
                        // Success when the item is found, or when listAdiantamentoViagem is empty. The
                        // item is only flagged excluido, not removed, so it stays in the list.
                        sucesso = RegraViagem.viagem.listAdiantamentoViagem.Count() == 0 || item != null;
                        if (item != null)
                        {
                            item.excluido = true;
                        }
                    }
                    else
                    {
                        // With no list at all there is nothing to flag, so this counts as success.
                        sucesso = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir Adiantamento");
                return new Tuple<bool, string>(false, ex.Message);
            }

            // The "Registro não encontrado" text is returned only on failure; success carries
            // null.
            return new Tuple<bool, string>(sucesso, sucesso ? null : msg);

        }
    }
}
