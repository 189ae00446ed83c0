/*
 * Finds, saves and deletes partner images (ParceiroImagem) through ParceiroRepository or, when
 * emMemoria is true, in listImagem of the partner held in RegraParceiro.parceiro. It also checks
 * image size limits read from ConfiguracaoRepository. In memory mode, new images get a DralaTra ID
 * and novo, edits get alterado, and deletions set excluido and drop the image data. Saved images
 * get an "/is_{id}" suffix on imagemReferencia. The record methods report exceptions through
 * DCUtils.EnviaInsights as failure tuples, while the size methods fall back to defaults when the
 * setting cannot be read.
 */
using PCLStorage;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;


using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.parceiroimagem;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;

namespace com.pelnedex.crm.arquitetura.regras.parceiroimagem
{

    public class RegraParceiroImagem
    {
        #region [BANCO_SQLITE]
        /// <summary>
        /// Static repository used by the database path of the record methods.
        /// </summary>
        static ParceiroRepository _repParceiro = ParceiroRepository.Instance;
        #endregion

        /// <summary>
        /// Returns (image or null, found, feedback). The database path loads every image of the
        /// current partner and filters by ID. The memory path has no null check on listImagem, so a
        /// null list throws and comes back as (null, false, message).
        /// </summary>
        public static Tuple<ParceiroImagem, bool, string> FindParceiroImagem(long idParceiroImagem, bool emMemoria = false)
        {
            string feedback = "Registro não encontrado";

            ParceiroImagem retorno = null;
            try
            {
                if (!emMemoria)
                    retorno = _repParceiro.GetParceiroImagem(RegraParceiro.parceiro.idParceiro).Where(c => c.idParceiroImagem == idParceiroImagem).FirstOrDefault();
                else
                    retorno = RegraParceiro.parceiro.listImagem.Where(s => s.idParceiroImagem == idParceiroImagem).FirstOrDefault();
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindParceiroImagem");
                return new Tuple<ParceiroImagem, bool, string>(retorno, false, e.Message);
            }

            return new Tuple<ParceiroImagem, bool, string>(retorno, retorno != null, retorno != null ? null : feedback);
        }

        public static Tuple<bool, string> SalvarOuAtualizar(ParceiroImagem parceiroImagem, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    // Database path: ID 0 inserts and any other ID updates, without checking that
                    // the row exists.
                    if (parceiroImagem.idParceiroImagem == 0)
                        _repParceiro.insertParceiroImagem(parceiroImagem);
                    else
                        _repParceiro.updateParceiroImagem(parceiroImagem);
                }
                else
                {
                    // Memory path: after either branch below, imagemReferencia gets "/is_{id}"
                    // appended unless it already ends with it. For example, "fotos" with ID 7
                    // becomes "fotos/is_7", saving again leaves it as is, and a null reference
                    // becomes "/is_7". New IDs are assigned first, so the suffix uses the new ID.
                    if (parceiroImagem.idParceiroImagem == 0)
                    {
                        // ID secundário para controle dos registros offline
                        parceiroImagem.idParceiroImagem = DralaTra.getInstance().getNextID("PARCEIROIMAGEM");
                        parceiroImagem.novo = true;

                        if (RegraParceiro.parceiro.listImagem == null)
                            RegraParceiro.parceiro.listImagem = new List<ParceiroImagem>() { parceiroImagem };
                        else
                            RegraParceiro.parceiro.listImagem.Add(parceiroImagem);
                    }
                    else
                    {
                        // excluido is not reset here, so editing an image already marked deleted
                        // keeps it deleted.
                        parceiroImagem.alterado = true;

                        // Swaps the entry with the same ID for the new object; with no match,
                        // Remove(null) removes nothing and the image is appended.
                        RegraParceiro.parceiro.listImagem.Remove(RegraParceiro.parceiro.listImagem.Where(s => s.idParceiroImagem == parceiroImagem.idParceiroImagem).FirstOrDefault());
                        RegraParceiro.parceiro.listImagem.Add(parceiroImagem);
                        RegraParceiro.parceiro.listImagem = RegraParceiro.parceiro.listImagem.OrderBy(s => s.idParceiroImagem).ToList();

                    }

                    // Controle para deixar o id único na maior parte do tempo
                    if (parceiroImagem.imagemReferencia?.EndsWith(string.Format("/is_{0}", parceiroImagem.idParceiroImagem)) != true)
                        parceiroImagem.imagemReferencia = string.Format("{0}/is_{1}", parceiroImagem.imagemReferencia, parceiroImagem.idParceiroImagem);
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(true, null);
        }

        public static Tuple<bool, string> Excluir(long idParceiroImagem, bool emMemoria = false)
        {
            string feedback = "Registro não encontrado";
            bool retorno = false;

            try
            {
                if (!emMemoria)
                {
                    // An ID with no stored row counts as already deleted and returns success;
                    // otherwise success needs at least one deleted row.
                    if (_repParceiro.GetParceiroImagemPorID(idParceiroImagem).Count > 0)
                        retorno = _repParceiro.deleteParceiroImagem(idParceiroImagem) > 0;
                    else
                        retorno = true;
                }
                else
                {
                    // There is no null check on listImagem, so a null list throws and is returned
                    // as failure. An unknown ID leaves retorno false.
                    var contato = RegraParceiro.parceiro.listImagem.Where(c => c.idParceiroImagem == idParceiroImagem).FirstOrDefault();
                    if (contato != null)
                    {
                        retorno = contato != null;

                        if (retorno)
                        {
                            // Soft delete keeps the record but releases the image content by
                            // nulling imagem.
                            contato.excluido = true;
                            contato.imagem = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(retorno, retorno ? null : feedback);
        }

        #region [TAMANHO_IMAGEM]
        /// <summary>
        /// Valida se a imagem está dentro do tamanho máximo permitido.
        /// </summary>
        /// <param name="tamanhoImagem">Tamanho em bt da imagem que será enviada.</param>
        /// <param name="pathImagem">Path da imagem para ser calculado o tamanho.</param>
        /// <returns>(Retorno, TamanhoMaximoKB)</returns>
        public static async Task<Tuple<bool, int>> TamanhoImagemPermitido(long? tamanhoImagem, string pathImagem = null)
        {
            int tamanhoMaximoKB = 100;

            // A missing or null setting value keeps the default limit.
            try
            {
                var valorConfiguracao = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PARCEIRO)?.valor;
                // A value Convert.ToInt32 cannot parse throws, and the empty catch leaves the 100
                // KB default in place.
                if (valorConfiguracao != null)
                    tamanhoMaximoKB = Convert.ToInt32(valorConfiguracao);
            }
            catch { }

            // Realiza a conversão para bytes
            int tamanhoMaximoBT = tamanhoMaximoKB * 1024;

            // With no size given, the file at pathImagem is opened read-only and its Length is
            // used; errors here are outside the try and reach the awaiting caller. With the
            // default, the limit is 102400 bytes: 102400 passes and 102401 returns (false, 100).
            tamanhoImagem = tamanhoImagem != null ? tamanhoImagem : (await DCUtils.AbrirArquivo(pathImagem, FileAccess.Read)).Length;
            if (tamanhoImagem > tamanhoMaximoBT)
                return new Tuple<bool, int>(false, tamanhoMaximoKB);

            // The KB limit is returned on both outcomes, so callers can show it.
            return new Tuple<bool, int>(true, tamanhoMaximoKB);
        }

        /// <summary>
        /// Buscar o tamanho máximo do lado da imagem em pixels para processamento da imagem.
        /// </summary>
        /// <returns>Tamanho máximo em pixel</returns>
        public static int? TamanhoImagemMaximoPixelPermitido()
        {
            int? tamanho = null;

            try
            {
                // A missing setting reaches Convert.ToInt32 as null, gives 0 and is mapped to
                // null. A lookup or conversion error returns the still-null value, so null means
                // no pixel limit.
                tamanho = Convert.ToInt32(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.TAMANHO_IMAGEM_PIXEL)?.valor);
                if (tamanho == 0)
                    return null;
            }
            catch { return tamanho; }

            return tamanho;
        }
        #endregion


    }
}
