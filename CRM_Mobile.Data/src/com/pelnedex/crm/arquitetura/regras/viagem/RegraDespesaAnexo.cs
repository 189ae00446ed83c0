/*
 * Checks, saves and removes attachment images for trip expenses, working either through the
 * ViagemRepository or on the trip loaded at RegraViagem.viagem, as the emMemoria flag selects. The
 * find, save and delete methods catch exceptions, report them through DCUtils.EnviaInsights and
 * return a failure tuple carrying the exception message. The size checks read the TAMANHO_IMAGEM
 * setting and fall back to 100 when it is missing. The pixel check reads TAMANHO_IMAGEM_PIXEL. The
 * two validators count an expense's non-deleted attachments against the Despesa's minimum. The
 * in-memory mode needs RegraViagem.viagem and its listDespesaViagem to be loaded first.
 */
using PCLStorage;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.dctablename;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.despesa;
using com.pelnedex.crm.domain.despesaanexo;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.viagem;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using com.pelnedex.crm.domain.configuracao;

namespace com.pelnedex.crm.arquitetura.regras.viagem
{
    public class RegraDespesaAnexo
    {
        /// <summary>
        /// Shared repository used by the find, save and delete paths; the validators call
        /// ViagemRepository.Instance directly.
        /// </summary>
        private static ViagemRepository _repViagem = ViagemRepository.Instance;

        /// <summary>
        /// Returns the attachment, whether it was found, and an error message that is null on
        /// success. In memory it scans the attachment list of every trip expense whose
        /// idDespesaViagem matches and stops at the first hit.
        /// </summary>
        public static Tuple<DespesaAnexo, bool, string> FindDespesaAnexo(long idDespesaViagem, long idDespesaAnexo, bool emMemoria = false)
        {
            string msgErro = "Registro não encontrado";
            DespesaAnexo despesaAnexo = null;
            try
            {
                if (!emMemoria)
                    despesaAnexo = _repViagem.findAnexosDespesa(idDespesaViagem).Where(c => c.idDespesaAnexo == idDespesaAnexo).FirstOrDefault();
                else
                {
                    foreach (List<DespesaAnexo> despesa in RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == idDespesaViagem).Select(c => c.listDespesaAnexo))
                    {
                        despesaAnexo = despesa.Where(s => s.idDespesaAnexo == idDespesaAnexo).FirstOrDefault();
                        if (despesaAnexo != null) break;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindDespesaAnexo");
                return Tuple.Create(despesaAnexo, false, ex.Message);
            }

            // A miss returns (null, false, "Registro não encontrado"); a hit returns (attachment,
            // true, null).
            return Tuple.Create(despesaAnexo, (despesaAnexo != null ? true : false), despesaAnexo != null ? null : msgErro);
        }

        /// <summary>
        /// A null imagem is rejected before anything is stored. In the database path, an id of 0
        /// means insert and any other id means update.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(DespesaAnexo despesaAnexo, bool emMemoria = false)
        {
            try
            {
                if (despesaAnexo.imagem == null)
                {
                    return Tuple.Create(false, "Não foi encontrado imagem de DespesaAnexo.");
                }

                if (!emMemoria)
                {
                    if (despesaAnexo.idDespesaAnexo == 0)
                        _repViagem.insertAnexoDespesa(despesaAnexo);
                    else
                        _repViagem.updateAnexoDespesa(despesaAnexo);
                }
                else
                {
                    // If no trip expense matches, d is null, so the next access to d throws and
                    // the catch returns false with the exception message.
                    DespesaViagem d = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == despesaAnexo.idDespesaViagem).FirstOrDefault();

                    if (despesaAnexo.idDespesaAnexo == 0)
                    {                        
                        // A new in-memory record gets its id here, before the reference suffix
                        // below is built from it. It is also flagged novo.
                        despesaAnexo.idDespesaAnexo = DralaTra.getInstance().getNextID("DESPESAANEXO");
                        despesaAnexo.novo = true;

                        if (d.listDespesaAnexo == null)
                            d.listDespesaAnexo = new List<DespesaAnexo>() { despesaAnexo };
                        else
                            d.listDespesaAnexo.Add(despesaAnexo);
                    }
                    else
                    {
                        despesaAnexo.alterado = true;

                        // Troca a imagem antiga pela nova... Busca a relacionada na memória e atribui o valor da despesa vinda na atualização.
                        d.listDespesaAnexo.Remove(d.listDespesaAnexo.Where(s => s.idDespesaAnexo == despesaAnexo.idDespesaAnexo).FirstOrDefault());
                        d.listDespesaAnexo.Add(despesaAnexo);
                        // The replacement is appended and then re-sorted by id so it returns to
                        // its place. For example, ids [3,5,7] become [3,7,5] after replacing 5 and
                        // then [3,5,7] again.
                        d.listDespesaAnexo = d.listDespesaAnexo.OrderBy(s => s.idDespesaAnexo).ToList();
                    }

                    // The reference gets "/is_" and the id appended on an in-memory save unless it
                    // already ends with them; the id must already be set
                    // here, which the branch above ensures for new records.
                    string sufixoReferencia = String.Format("/is_{0}", despesaAnexo.idDespesaAnexo);
                    // For example, a reference "x" with id 12 becomes "x/is_12", and a second save
                    // leaves it unchanged. A null reference becomes "/is_12", because
                    // concatenating null yields the suffix alone.
                    if (despesaAnexo.imagemReferencia == null || !despesaAnexo.imagemReferencia.EndsWith(sufixoReferencia))
                        despesaAnexo.imagemReferencia = despesaAnexo.imagemReferencia + sufixoReferencia;
                    // Every in-memory save sets alterado, so new records carry both novo and
                    // alterado.
                    despesaAnexo.alterado = true;

                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return Tuple.Create(false, ex.Message);
            }

            return Tuple.Create(true, (string)null);
        }

        /// <summary>
        /// In the database path, success means at least one row was deleted. In memory the
        /// attachment stays in its list: it is flagged excluido and its imagem is cleared.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idDespesaViagem, long idDespesaAnexo, bool emMemoria = false)
        {
            string msgErro = "Registro não encontrado";
            bool retorno = false;

            try
            {
                if (!emMemoria)
                    retorno = _repViagem.deleteAnexoDespesa(idDespesaAnexo) > 0 ? true : false;
                else
                {
                    // Only the first matching expense's list is searched. If no expense matches,
                    // FirstOrDefault yields null, the next Where throws, and the catch returns a
                    // failure.
                    DespesaAnexo despesaAnexo = RegraViagem.viagem.listDespesaViagem.Where(c => c.idDespesaViagem == idDespesaViagem).Select(c => c.listDespesaAnexo).FirstOrDefault().Where(s => s.idDespesaAnexo == idDespesaAnexo).FirstOrDefault();
                    if (despesaAnexo != null)
                    {
                        retorno = (despesaAnexo != null ? true : false);
                        if (retorno)
                        {
                            despesaAnexo.excluido = true;
                            // Clearing imagem also matters for ValidaImagensDespesa, which can
                            // drop attachments without an image before counting.
                            despesaAnexo.imagem = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return Tuple.Create(false, ex.Message);
            }

            return Tuple.Create(retorno, retorno ? null : msgErro);
        }

        /// <summary>
        /// Returns the limit in bytes, unlike the two TamanhoImagemPermitido variants, which return
        /// kilobytes.
        /// </summary>
        public async static Task<int> GetTamanhoImagemPermitidoAsync()
        {
            int tamanhoMaximoKB = 100 * 1024;
            try
            {
                string configValor = (await ConfiguracaoRepository.Instance.GetConfiguracaoAsync(DCConfiguracao.TAMANHO_IMAGEM))?.valor;

                if (configValor != null)
                {
                    // The setting is read a second time here, after the first read has confirmed
                    // it has a value.
                    Configuracao config = await ConfiguracaoRepository.Instance.GetConfiguracaoAsync(DCConfiguracao.TAMANHO_IMAGEM);
                    tamanhoMaximoKB = Convert.ToInt32(config?.valor);
                    // This value is multiplied by 1024, unlike the other two checks, which return
                    // the setting unchanged: a setting of 100 yields 102,400 here. When the
                    // setting is missing or not numeric, the default of 100 KB is returned in
                    // bytes as well.
                    tamanhoMaximoKB = tamanhoMaximoKB * 1024;
                }
            }
            catch { }

            return tamanhoMaximoKB;
        }

        /// <summary>
        /// Compares whole kilobytes against the setting and returns (allowed, limit in KB).
        /// </summary>
        public async static Task<Tuple<bool, int>> TamanhoImagemPermitidoAsync(long? tamanhoImagemBytes, string pathImagem = null)
        {
            int tamanhoMaximoDefaultKB = 100;
            int tamanhoMaximoKB = tamanhoMaximoDefaultKB;
            try
            {
                // A missing setting falls back to the default of 100. A non-numeric value throws
                // in Convert, and tamanhoMaximoKB keeps 100.
                string configValor = (await ConfiguracaoRepository.Instance.GetConfiguracaoAsync(DCConfiguracao.TAMANHO_IMAGEM))?.valor ?? tamanhoMaximoDefaultKB.ToString();
                tamanhoMaximoKB = Convert.ToInt32(configValor);
            }
            catch { }

            // Without a size, the file at pathImagem is opened and its Length is used. This
            // happens outside the try, so failures reach the caller.
            tamanhoImagemBytes = tamanhoImagemBytes ?? (await DCUtils.AbrirArquivo(pathImagem)).Length;

            // Integer division truncates, so with a limit of 100 an image of 103,000 bytes gives
            // 100 and passes, while 103,424 bytes gives 101 and fails.
            if ((tamanhoImagemBytes.Value / 1024) > tamanhoMaximoKB)
            {
                return Tuple.Create(false, tamanhoMaximoKB);
            }

            return Tuple.Create(true, tamanhoMaximoKB);
        }

        /// <summary>
        /// Synchronous-settings variant that compares in bytes. With a limit of 100 it rejects
        /// 103,000 bytes, which the kilobyte variant above accepts. It returns the limit in KB.
        /// </summary>
        public async static Task<Tuple<bool, int>> TamanhoImagemPermitido(long? tamanhoImagem, string pathImagem = null)
        {
            int tamanhoMaximoKB = 100;
            try
            {
                tamanhoMaximoKB = Convert.ToInt32(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM)?.valor ?? tamanhoMaximoKB.ToString());
            }
            catch { }

            // Pego os bytes da configuração por isso o calculo abaixo.
            int tamanhoMaximoBT = tamanhoMaximoKB * 1024;

            // As in the async variant, a null size makes the file be opened here, outside the try.
            tamanhoImagem = tamanhoImagem ?? (await DCUtils.AbrirArquivo(pathImagem)).Length;

            if (tamanhoImagem > tamanhoMaximoBT)
            {
                return Tuple.Create(false, tamanhoMaximoKB);
            }

            return Tuple.Create(true, tamanhoMaximoKB);
        }

        // Pego a quantidade de pixel permitida rego definida nas configurações. Sempre deve existir esta configuração. Caso não, retorno null.
        public static int? TamanhoImagemMaximoPixelPermitido()
        {
            int? tamanhoMaximoPixelPermitido = null;
            try
            {
                // A missing setting passes null to Convert.ToInt32, which gives 0 and becomes null
                // below. A non-numeric value throws, and the result stays null.
                tamanhoMaximoPixelPermitido = Convert.ToInt32(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PIXEL)?.valor);

                // Se retornar 0 do banco de dados, a configuração como se não existisse. 
                tamanhoMaximoPixelPermitido = tamanhoMaximoPixelPermitido == 0 ? (int?)null : tamanhoMaximoPixelPermitido;
            }
            catch{ }

            return tamanhoMaximoPixelPermitido;
        }

        /// <summary>
        /// Returns false only when the expense requires attachments, fewer than the minimum remain,
        /// and the trip allows changes. In that case a message is shown. With permitirAlteracao
        /// false it returns true even when too few attachments remain.
        /// </summary>
        public static bool ValidaImagensDespesa(DespesaViagem despesaViagem, bool ValidaAPartirDaViagem = false)
        {
            // Desta maneira, é muito importante manter o código que gerencia esta lista de despesaAnexo tanto quanto despesa para funcionar em memória, pq busco em memória diretamente da viagem a lista (despesas/anexo).
            Despesa despesa = ViagemRepository.Instance.findDespesaPorID(despesaViagem.idDespesa);
            List<DespesaAnexo> listaDespesasAnexo =  null;

            // The list is written back onto despesaViagem, so the filtering below changes the
            // caller's object too.
            despesaViagem.listDespesaAnexo = despesaViagem.listDespesaAnexo ?? ViagemRepository.Instance.findAnexosDespesa(despesaViagem.idDespesaViagem);

            //BUSCA SOMENTE OS ANEXOS QUE IRÃO SER ENVIADOS NA VIAGEM
            if (DCTableNameRepository.Instance.SelectByTableName("DESPESAANEXO").limiteDiasEnvioCampoImagem == null)
            {
                // With no sending-day limit configured, attachments without an image are dropped.
                // This includes those whose image Excluir cleared in memory.
                despesaViagem.listDespesaAnexo = despesaViagem.listDespesaAnexo.Where(x => x.imagem != null).ToList();
            }
           
            //BUSCAR OS ANEXOS DA MESMA DESPESA VIAGEM
            if (despesaViagem.listDespesaAnexo != null)
            {
                listaDespesasAnexo = despesaViagem.listDespesaAnexo.Where(c => c.idDespesaViagem == despesaViagem.idDespesaViagem && c.excluido == false).ToList();
            }

            if (despesa.ObrigarAnexos == 1)
            {
                // For example, with QuantidadeMinimaImagem 2 and one non-deleted attachment, the
                // count 1 is below 2 and the check fails.
                if (listaDespesasAnexo == null || listaDespesasAnexo.Count() < despesa.QuantidadeMinimaImagem)
                {
                    if (RegraViagem.viagem.permitirAlteracao)
                    {
                        // The message key depends on whether validation started from the trip. The
                        // minimum count is passed as the message argument.
                        string mensagem = ValidaAPartirDaViagem ? "TRDZ_MSG_Viagem_Despesa_AnexoObrigatorio" : "TRDZ_MSG_Viagem_Informarimagens_Minimas";
                        DCUtils.MostraMensagem(string.Empty, mensagem, DCMessagePosition.CENTER, despesa.QuantidadeMinimaImagem.ToString());

                        return false;
                    }
                }
            }          

            return true;
        }

        /// <summary>
        /// Always reloads the attachments from the repository and overwrites
        /// despesaViagem.listDespesaAnexo. It skips the image filter and the permitirAlteracao
        /// check, and MostraMensagem can suppress the message.
        /// </summary>
        public static bool ValidaImagensDespesaIOS(DespesaViagem despesaViagem, bool MostraMensagem = true)
        {
            // Desta maneira, é muito importante manter o código que gerencia esta lista de despesaAnexo tanto quanto despesa para funcionar em memória, pq busco em memória diretamente da viagem a lista (despesas/anexo).
            Despesa despesa = ViagemRepository.Instance.findDespesaPorID(despesaViagem.idDespesa);
            List<DespesaAnexo> listaDespesasAnexo = null;

            despesaViagem.listDespesaAnexo = ViagemRepository.Instance.findAnexosDespesa(despesaViagem.idDespesaViagem);

            //BUSCAR OS ANEXOS DA MESMA DESPESA VIAGEM
            if (despesaViagem.listDespesaAnexo != null)
            {
                listaDespesasAnexo = despesaViagem.listDespesaAnexo.Where(c => c.idDespesaViagem == despesaViagem.idDespesaViagem && c.excluido == false).ToList();
            }

            // The null case is handled separately so the Count call in the next check never runs
            // on a null list.
            if (despesa.ObrigarAnexos == 1 && listaDespesasAnexo == null)
            {
                if (MostraMensagem)
                {
                    DCUtils.MostraMensagem(string.Empty, "É necessário informar ao menos " + despesa.QuantidadeMinimaImagem.ToString() + " imagens!" , DCMessagePosition.CENTER);
                }

                return false;
            }

            // Same rule as ValidaImagensDespesa, for example failing with one attachment when two
            // are required.
            if (despesa.ObrigarAnexos == 1 && listaDespesasAnexo.Count() < despesa.QuantidadeMinimaImagem)
            {
                if (MostraMensagem)
                {
                    DCUtils.MostraMensagem(string.Empty, "É necessário informar ao menos " + despesa.QuantidadeMinimaImagem.ToString() + " imagens!", DCMessagePosition.CENTER);
                }

                return false;
            }        

            return true;
        }

    }
}
