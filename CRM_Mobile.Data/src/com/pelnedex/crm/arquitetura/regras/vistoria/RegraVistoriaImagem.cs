/*
 * Handles inspection images for the current attendance, either through
 * OcorrenciaVistoriaRepository or in the listVistoria collection cached on
 * RegraAtendimento.atendimento. Saving, finding and deleting each take an emMemoria flag that
 * picks the store. Whenever the cached path adds, replaces or flags an image, it also keeps the
 * image's ordem and flags up to date. Failures are reported through DCUtils.EnviaInsights and
 * returned as a false flag with the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.ocorrenciavistoria;
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.vistoria;
using static com.pelnedex.crm.utils.enuns.DCEnums;

namespace com.pelnedex.crm.arquitetura.regras.vistoria
{
    public class RegraVistoriaImagem
    {
        /// <summary>
        /// Repository instance shared by every persisted operation in this class.
        /// </summary>
        private static OcorrenciaVistoriaRepository _repOcorrenciaVistoria = OcorrenciaVistoriaRepository.Instance;

        /// <summary>
        /// Throws when no inspection has this id, and returns null when the inspection has no image
        /// list.
        /// </summary>
        public static List<OcorrenciaVistoriaImagem> GetListVistoriaImagem(long? idVistoria)
        {
            return RegraAtendimento.atendimento.listVistoria.Where(s => s.idVistoria == idVistoria).FirstOrDefault().listVistoriaImagem;
        }

        public static Tuple<bool, string> SalvarOuAtualizar(OcorrenciaVistoriaImagem ocorrenciaVistoriaImagem, bool emMemoria = false, bool? novo = null)
        {
            try
            {
                if (!emMemoria)
                {
                    // An explicit novo wins. When novo is null, the image is new only if
                    // idVistoriaImagem is null or -1. For example, novo null with a null id gives
                    // -1 == -1, so the image is inserted.
                    if ((novo ?? (ocorrenciaVistoriaImagem.idVistoriaImagem ?? -1) == -1))
                    {
                        ocorrenciaVistoriaImagem.novo = true;
                        _repOcorrenciaVistoria.SalvarImagem(ocorrenciaVistoriaImagem, TipoEventoOcorrenciaVistoria.VISTORIA);
                    }
                    else
                    {
                        // If only the order changed, just ordem is updated; any other change
                        // rewrites the image, ordem and observacao.
                        if (ocorrenciaVistoriaImagem.alteradoOrdem && !ocorrenciaVistoriaImagem.alterado)
                        {
                            _repOcorrenciaVistoria.updateOcorrenciaVistoriaOrdem(ocorrenciaVistoriaImagem.idVistoriaImagem.Value, ocorrenciaVistoriaImagem.ordem, "VISTORIA");
                        }
                        else
                        {
                            _repOcorrenciaVistoria.updateOcorrenciaVistoriaImagem(ocorrenciaVistoriaImagem.idVistoriaImagem.Value, ocorrenciaVistoriaImagem.imagem, ocorrenciaVistoriaImagem.ordem, "VISTORIA", ocorrenciaVistoriaImagem.observacao);
                        }
                    }
                }
                else
                {
                    // If the inspection is not cached, tmInspec is null and the next accesses
                    // throw; the catch turns that into a failed result.
                    Vistoria tmInspec = RegraAtendimento.atendimento.listVistoria.Where(s => s.idVistoria == ocorrenciaVistoriaImagem.idVistoria)?.FirstOrDefault();
                    if (ocorrenciaVistoriaImagem.idVistoriaImagem == null)
                    {
                        // In memory, a null id means a new image, so it gets a fresh id from the
                        // VISTORIAIMAGEM sequence.
                        ocorrenciaVistoriaImagem.idVistoriaImagem = DralaTra.getInstance().getNextID("VISTORIAIMAGEM");
                        ocorrenciaVistoriaImagem.novo = true;

                        if (tmInspec.listVistoriaImagem == null)
                        {
                            ocorrenciaVistoriaImagem.ordem = 0;
                            tmInspec.listVistoriaImagem = new List<OcorrenciaVistoriaImagem>() { ocorrenciaVistoriaImagem };
                        }
                        else
                        {
                            // New images go to the end of the order. With ordens 0, 1 and 4 the
                            // new one gets 5; an empty list gives 0.
                            ocorrenciaVistoriaImagem.ordem = tmInspec.listVistoriaImagem.Count == 0 ? 0 : tmInspec.listVistoriaImagem.Max(s => s.ordem) + 1;
                            tmInspec.listVistoriaImagem.Add(ocorrenciaVistoriaImagem);
                        }
                    }
                    else
                    {
                        // The replaced image moves to the end of the order. With remaining ordens
                        // 0 and 2 it gets 3. If it was the only image, Max over the nullable
                        // selector yields null, which ?? turns into 0, so ordem becomes 1.
                        ocorrenciaVistoriaImagem.alterado = true;
                        tmInspec.listVistoriaImagem.Remove(tmInspec.listVistoriaImagem.Where(s => s.idVistoriaImagem == ocorrenciaVistoriaImagem.idVistoriaImagem)?.FirstOrDefault());
                        ocorrenciaVistoriaImagem.ordem = (tmInspec.listVistoriaImagem?.Max(s => s?.ordem) ?? 0) + 1;
                        tmInspec.listVistoriaImagem.Add(ocorrenciaVistoriaImagem);
                        // Sorting is by id first, so ordem only decides the position between
                        // entries that share an id.
                        tmInspec.listVistoriaImagem = tmInspec.listVistoriaImagem.OrderBy(s => s.idVistoriaImagem).ThenBy(s => s.ordem).ToList();
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, e.Message);
            }
            return new Tuple<bool, string>(true, null);
        }

        public static Tuple<OcorrenciaVistoriaImagem, bool, string> FindOcorrenciaVistoriaImagem(long idVistoria, long idVistoriaImagem, bool emMemoria = false)
        {
            string erroNaoEncontrado = "Registro não encontrado";
            OcorrenciaVistoriaImagem result = null;
            try
            {
                if (!emMemoria)
                {
                    // Loads every image of the inspection through GetImagensSafra and filters by
                    // id on the client.
                    result = _repOcorrenciaVistoria.GetImagensSafra(TipoEventoOcorrenciaVistoria.VISTORIA, idVistoria)
                        .Where(x => x.idVistoriaImagem == idVistoriaImagem).FirstOrDefault();
                }
                else
                {
                    // A missing inspection or a null image list leaves result null, which is
                    // reported as "not found".
                    List<OcorrenciaVistoriaImagem> lista = RegraAtendimento.atendimento.listVistoria.Where(w => w.idVistoria == idVistoria).Select(s => s.listVistoriaImagem).FirstOrDefault();
                    if (lista != null)
                        result = lista.Where(s => s.idVistoriaImagem == idVistoriaImagem).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindOcorrenciaVistoriaImagem");
                return new Tuple<OcorrenciaVistoriaImagem, bool, string>(result, false, e.Message);
            }
            return new Tuple<OcorrenciaVistoriaImagem, bool, string>(result, result != null, result != null ? null : erroNaoEncontrado);
        }

        public static Tuple<bool, string> Excluir(long idServicoAtendimentoImagem, bool emMemoria = false)
        {
            string erroNaoEncontrado = "Registro não encontrado";
            var result = false;
            try
            {
                if (!emMemoria)
                {
                    // Success means at least one row was deleted.
                    result = _repOcorrenciaVistoria.deleteOcorrenciaVistoriaImagem(idServicoAtendimentoImagem, "VISTORIA") > 0;
                }
                else
                {
                    // Searches every cached inspection's image list and matches the id against
                    // idVistoriaImagem. Only the first match is flagged excluido, it stays in its
                    // list, and the search stops there.
                    foreach (List<OcorrenciaVistoriaImagem> item in RegraAtendimento.atendimento.listVistoria.Where(s => s.listVistoriaImagem != null).Select(s => s.listVistoriaImagem))
                    {
                        var removed = item.Where(s => s.idVistoriaImagem == idServicoAtendimentoImagem).FirstOrDefault();
                        if (removed != null)
                        {
                            result = removed != null;
                            if (!result)
                                break;
                            removed.excluido = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }
            return new Tuple<bool, string>(result, result ? null : erroNaoEncontrado);
        }
    }
}
