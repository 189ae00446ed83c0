/*
 * Business rules for inspection records (Vistoria), exposed as static methods over singleton
 * repositories. Save, delete and find each take an emMemoria flag: when false they go to the
 * repository, and when true they work on the listVistoria of RegraAtendimento.atendimento, which
 * must already be set. Failures are reported through DCUtils.EnviaInsights and returned as a tuple
 * of success flag and message instead of being thrown. GetVariaveisVistoria combines several
 * repository queries with GetProdutividadePlano to fill an OcorrenciaVistoria with productivity
 * and harvest figures.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.vistoria;
using com.pelnedex.crm.domain;
using System.Linq;
using com.pelnedex.crm.domain.vistoria;
using Newtonsoft.Json;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.arquitetura.regras;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.ocorrenciavistoria;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;

namespace com.pelnedex.crm.arquitetura.regras.vistoria
{
	public class RegraVistoria
    {

        /// <summary>
        /// Repositories are the shared Instance singletons, held statically, so every method of
        /// this class goes through the same objects.
        /// </summary>
        static VistoriaRepository _repVistoria = VistoriaRepository.Instance;
        static PlantioColheitaRepository _repPlantioColheita = PlantioColheitaRepository.Instance;
        static PlanoDeInsumoRepository _repPlanoDeInsumo = PlanoDeInsumoRepository.Instance;
        static VinculoImobiliarioRepository _repVinculoImobiliario = VinculoImobiliarioRepository.Instance;
        /// <summary>
        /// Not-found message returned by FindVistoria and FindPrevisaoColheita; Excluir declares a
        /// local variable of the same name that hides it.
        /// </summary>
        static string mensagemRetorno = "Registro não encontrado";

        /// <summary>
        /// With emMemoria false the repository decides insert or update from novo. In memory, a
        /// non-null novo overrides the id check; with novo null the record is new when idVistoria
        /// is null, 0 or -1. Example: novo null and id 0 takes the new path, but novo false and id
        /// 0 takes the update path.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(Vistoria vistoria, bool emMemoria = false, bool? novo = null)
        {
            try
            {
                if (emMemoria == false)
                    _repVistoria.Salvar(vistoria, novo);
                else
                {
                    //Cenário novo            
                    if (novo ?? (vistoria.idVistoria == null || vistoria.idVistoria == 0 || vistoria.idVistoria == -1))
                    {
                        // The id comes from DralaTra getNextID with "VISTORIA" and is set before
                        // the record enters the list, so lookups by id in FindVistoria and Excluir
                        // can find it.
                        vistoria.idVistoria = DralaTra.getInstance().getNextID("VISTORIA") ;

                        vistoria.novo = true;

                        // The list is created lazily when the first new record arrives.
                        if (RegraAtendimento.atendimento.listVistoria == null)
                            RegraAtendimento.atendimento.listVistoria = new List<Vistoria>() { vistoria };
                        else
                            RegraAtendimento.atendimento.listVistoria.Add(vistoria);
                    }
                    else
                    {
                        // The update path reads listVistoria without a null check, so a null list
                        // throws here and the catch returns false with the exception message.
                        vistoria.alterado = true;
                        // Replaces the entry with the same id. When none exists, FirstOrDefault
                        // gives null, Remove(null) returns false, and the record is still added.
                        RegraAtendimento.atendimento.listVistoria.Remove(RegraAtendimento.atendimento.listVistoria.Where(s => s.idVistoria == vistoria.idVistoria).FirstOrDefault());
                        RegraAtendimento.atendimento.listVistoria.Add(vistoria);
                        // Re-sorts by id into a new list that is assigned back to the shared
                        // field.
                        RegraAtendimento.atendimento.listVistoria = RegraAtendimento.atendimento.listVistoria.OrderBy(s => s.idVistoria).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(true, null);
        }


        /// <summary>
        /// With emMemoria true this is a soft delete: the record stays in listVistoria with
        /// excluido set. The result is false with the local not-found message when the list is null
        /// or no record has the id.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idVistoria, bool emMemoria = false)
        {
            string mensagemRetorno = "Registro não encontrado";
            bool retorno = false;
            try
            {
                if (emMemoria == false)
                    retorno = _repVistoria.Excluir(idVistoria);
                else
                {
                    if (RegraAtendimento.atendimento.listVistoria != null)
                    {
                        Vistoria vistoria = RegraAtendimento.atendimento.listVistoria.Where(s => s.idVistoria == idVistoria).FirstOrDefault();
                        retorno = vistoria != null;

                        if (retorno)
                            vistoria.excluido = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }

            return new Tuple<bool, string>(retorno, retorno ? null : mensagemRetorno);
        }

        /// <summary>
        /// A null vistoria is replaced by an empty one. Missing ids become -1 for the repository
        /// query, and idSafra 0 or idVinculoImobiliario 0 are also sent as -1. The partner falls
        /// back to the current atendimento's idParceiro.
        /// </summary>
        public static OcorrenciaVistoria GetVariaveisVistoria(Vistoria vistoria)
        {
            vistoria = vistoria ?? new Vistoria();
            var idTalhao = vistoria.idTalhao ?? -1;

            var prod = _repVistoria.ProdutividadeProdutor(
                vistoria.IDParceiro ?? RegraAtendimento.atendimento.idParceiro,
                vistoria.idSafra == 0 ? -1 : vistoria.idSafra,
                vistoria.idVinculoImobiliario == null || vistoria.idVinculoImobiliario == 0 ? -1 : vistoria.idVinculoImobiliario,
                vistoria.idTalhao ?? -1,
                vistoria.idVistoria ?? -1,
                vistoria.produtividadeDoProdutor,
                vistoria.area,
                vistoria.IDTalhaoFisico ?? -1,
                vistoria.IDVariedade ?? -1);

            // idTalhao was already defaulted to -1, so GetProdutividadePlano receives a non-null
            // talhão and always gets past its null guard, falling to the partner-based lookups.
            decimal produtividadePlano = GetProdutividadePlano(idTalhao,
                vistoria.IDParceiro ?? RegraAtendimento.atendimento.idParceiro,
                vistoria.idSafra,
                vistoria.idVinculoImobiliario);

            var ocorrenciaVistoria = new OcorrenciaVistoria()
            {
                ProdutividadePlano = produtividadePlano,
                Area = prod.Area,
                AreaPlantio = prod.AreaPlantio,
                ProdutividadeCalculada = prod.ProdutividadeCalculada,
                ProdutividadeAtual = prod.ProdutividadeAtual,
                ProdutividadeAnterior = prod.ProdutividadeAnterior,
                ProdutividadeTotal = prod.ProdutividadeTotal
            };

            // The forecast uses the atendimento's idParceiro even when vistoria.IDParceiro is set.
            ocorrenciaVistoria.PrevisaoColheita = _repVistoria.GetPrevisaoColheita(vistoria.idVinculoImobiliario, idTalhao, RegraAtendimento.atendimento.idParceiro, vistoria.idSafra, vistoria.idVistoria ?? -1);
            // The last-germination value is stored as its ToString text.
            ocorrenciaVistoria.DataUltimaGerminacao = _repVistoria.GetValorUltimaGerminacao(vistoria.idSafra, vistoria.idVinculoImobiliario, idTalhao).ToString();
            ocorrenciaVistoria.VariacaoProdutividade = prod.VariacaoProdutividade;
            ocorrenciaVistoria.ProdutividadeProdutor = prod.ProdutividadeProdutor;

            return ocorrenciaVistoria;
        }

        /// <summary>
        /// In memory, a found record is marked bloqueado unless it is the most recently registered
        /// among non-deleted records with a dataCadastro that share its safra, propriedade and
        /// IDTalhaoFisico. Example: with two such records, the one registered earlier comes back
        /// blocked and the later one unblocked.
        /// </summary>
        public static Tuple<Vistoria, bool, string> FindVistoria(long idVistoria, bool emMemoria = false)
        {
            Vistoria vistoria = null;
            try
            {
                if (emMemoria == false) //Se não for em memória, busca do banco de dados
                    vistoria = _repVistoria.FindVistoria(idVistoria);
                else //Se for em memória, busca a informação em memória
                {
                    if (RegraAtendimento.atendimento.listVistoria != null)
                    {
                        vistoria = RegraAtendimento.atendimento.listVistoria.Where(s => s.idVistoria == idVistoria).FirstOrDefault();

                        if (vistoria != null)
                        {
                            // Reset on every lookup so a flag left from an earlier call doesn't
                            // persist when the group has shrunk.
                            vistoria.bloqueado = false;

                            //Vistorias que possuem o mesmo talhão na mesma propriedade e safra
                            var list = RegraAtendimento.atendimento.listVistoria.Where(s => (!s.excluido && s.dataCadastro != null 
                                                                                    && s.idSafra == vistoria.idSafra && s.idPropriedade == vistoria.idPropriedade)
                                                                                    && s.IDTalhaoFisico == vistoria.IDTalhaoFisico);

                            // With zero or one matching record nothing is blocked; the query is
                            // enumerated again for the count and for the ordering.
                            if (list.Count() > 1)
                            {
                                if (list.OrderByDescending(s => s.dataCadastro).FirstOrDefault().idVistoria != idVistoria)
                                    vistoria.bloqueado = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindVistoria");
                return new Tuple<Vistoria, bool, string>(vistoria, false, ex.Message);
            }
            // A null record yields false with the shared not-found message; an exception instead
            // returns whatever was found so far with the exception text.
            return new Tuple<Vistoria, bool, string>(vistoria, vistoria != null, vistoria != null ? null : RegraVistoria.mensagemRetorno);
        }

        /// <summary>
        /// A null idVistoria is passed to the repository as -1; success means the repository
        /// returned a date.
        /// </summary>
        public static Tuple<DateTime?, bool, string> FindPrevisaoColheita(long idPropriedade, long? idTalhao, long idParceiro, long idSafra, long? idVistoria)
        {
            DateTime? dataPrevisao = null;
            try
            {
                dataPrevisao = _repVistoria.findPrevisaoColheita(idPropriedade, idTalhao, idParceiro, idSafra, idVistoria == null ? -1 : idVistoria.Value);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindPrevisaoColheita");
                return new Tuple<DateTime?, bool, string>(dataPrevisao, false, ex.Message);
            }
            return new Tuple<DateTime?, bool, string>(dataPrevisao, dataPrevisao != null, dataPrevisao != null ? null : RegraVistoria.mensagemRetorno);
        }

        /// <summary>
        /// A null talhão gives 0. A talhão other than -1 looks up by talhão. Otherwise the lookup
        /// is by partner, safra and property when vínculo and safra are set and not -1, else by
        /// partner and safra. If no branch applies the result stays 0. Example: talhão -1, vínculo
        /// 5, safra 3 uses the partner, safra and property lookup.
        /// </summary>
        public static decimal GetProdutividadePlano(long? IDTalhao, long? IDParceiro, long? IDSafra, long? IDVinculoImobiliario)
        {
            decimal produtividadePlano = 0;

            if (IDTalhao != null)
            {
                //JÁ TEM NA PLANTIO E COLHEITA
                if (IDTalhao != null && IDTalhao != -1)
                    produtividadePlano = _repPlantioColheita.GetProdutividadePlanoPorTalhao((long)IDTalhao);

                else if (IDVinculoImobiliario != null && IDVinculoImobiliario != -1 && IDSafra != null && IDSafra != -1)
                    produtividadePlano = _repPlanoDeInsumo.GetProdutividadePlanoPorParceiroSafraEPropriedade((long)IDParceiro, (long)IDSafra, (long)IDVinculoImobiliario);

                else if (IDParceiro != null && IDSafra != null && IDSafra != -1)
                    produtividadePlano = _repPlanoDeInsumo.GetProdutividadePlanoPorParceiroESafra((long)IDParceiro, (long)IDSafra);
            }

            return produtividadePlano;
        }

        // Vistoria - Tela do Parceiro - Bussola - Não lista as propriedades vinculadas do Parceiro -
        public static Propriedade GetAreaDisponivel(long idParceiro, long idPropriedade)
        {
            // The repository receives idPropriedade first and idParceiro second, the reverse of
            // this method's parameter order.
            return _repVinculoImobiliario.GetAreasVinculadas(idPropriedade, idParceiro);
        }

        /// <summary>
        /// Delegates to the repository, passing the optional variety and physical-talhão filters
        /// through unchanged, nulls included.
        /// </summary>
        public static PlantioColheita GetDataInicioTerminoVistoria(long IDVinculoImobiliario, long IDSafra, long? IDVariedade = null, long? IDTalhaoFisico = null)
        {
            return _repVistoria.GetDataInicioTerminoVistoria(IDVinculoImobiliario, IDSafra, IDVariedade, IDTalhaoFisico);
        }
    }
}
