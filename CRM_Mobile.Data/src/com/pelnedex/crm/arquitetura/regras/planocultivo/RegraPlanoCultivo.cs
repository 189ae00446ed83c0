/*
 * Business rules for a visit's cultivation plans (PlanoPlantio). Plans are saved, deleted and
 * looked up either through PlanoPlantioRepository or, when emMemoria is true, in the list held on
 * the shared static RegraAtendimento.atendimento. In-memory changes set the novo, alterado or
 * excluido flags on the plan instead of writing to the repository. The other helpers back a
 * plan-editing form: they check the planted area against the plot's area for a season, check that
 * planting is not after harvest, compute expected production and harvest date, and read the
 * seeding unit from configuration. Deletion first runs pendency checks through
 * RegraAtendimento.ValidaPendencias, and most methods turn exceptions into a failure tuple
 * carrying the exception message.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.arquitetura.repository.unidadedemedida;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.talhao;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.cultivar;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.configuracao;

namespace com.pelnedex.crm.arquitetura.regras.planocultivo
{
    /// <summary>
    /// Rotinas referente a cultura, talhao e cultivar de um planoCultivo
    /// </summary>
    public class RegraPlanoCultivo
    {
        /// <summary>
        /// Single repository instance shared by every static method here, except
        /// AtualizaAreaRestante, which reads PlanoPlantioRepository.Instance directly.
        /// </summary>
        private static PlanoPlantioRepository planoPlantioRep = PlanoPlantioRepository.Instance;
        
        /// <summary>
        /// Salvar ou atualiza PlanoPlantio
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(PlanoPlantio planoPlantio, bool emMemoria = false, bool? novo = null)
        {
            // Returns (true, null) on success; any exception is reported through
            // DCUtils.EnviaInsights and comes back as (false, exception message).
            try
            {
                if (emMemoria == false)
                {
                    // When novo is given, it overrides the id test: true forces an insert even
                    // with a nonzero id, and false forces an update even when the id is 0. When
                    // novo is null, an id of 0 means insert.
                    if (novo ?? (planoPlantio.idPlanoPlantio == 0))
                    {
                        // The id returned by the insert is written back onto the same object so
                        // the caller sees it. Null unit ids are sent as 0, and semente becomes 1
                        // only when it is true, so both null and false give 0.
                        planoPlantio.idPlanoPlantio = (long)planoPlantioRep.insertPlanoPlantio(
                        planoPlantio.idSafra,
                        planoPlantio.idTalhao,
                        planoPlantio.area,
                        planoPlantio.idUnidadeDeMedidaArea == null ? 0 : (long)planoPlantio.idUnidadeDeMedidaArea,
                        planoPlantio.produtividadePrevista,
                        (long)planoPlantio.idAtendimento,
                        planoPlantio.idTipoPlantio,
                        planoPlantio.observacao,
                        planoPlantio.dataPlantio,
                        planoPlantio.dataColheita,
                        planoPlantio.idCultivar,
                        planoPlantio.descricao,
                        planoPlantio.idUnidadeDeMedidaProdutividade.GetValueOrDefault(),
                        planoPlantio.semente == true ? 1 : 0,
                        planoPlantio.semeadura,
                        planoPlantio.idUnidadeDeMedidaSemeadura.GetValueOrDefault(),
                        planoPlantio.idUnidadeDeMedidaSemeaduraArea.GetValueOrDefault(),
                        planoPlantio.espacamento,
                        planoPlantio.idUnidadeDeMedidaEspacamento.GetValueOrDefault(),
                        planoPlantio.loteSemente,
                        planoPlantio.subloteSemente,
                        planoPlantio.numeroNotaSemente,
                        planoPlantio.quantidadeSemente,
                        planoPlantio.dataVencimentoSemente,
                        planoPlantio.idParceiroArrendatario,
                        planoPlantio.quantidadeProducao,
                        planoPlantio.percentualProducao,
                        planoPlantio.valorArrendamento,
                        planoPlantio.dataFlorada,
                        planoPlantio.espacamentoNaLinha,
                        planoPlantio.idUnidadeDeMedidaQtdProd.GetValueOrDefault());
                    }
                    else
                    {
                        // The update sends fewer fields than the insert: season, plot, area, the
                        // unit ids and the visit id are not passed, so they cannot be changed
                        // through this path.
                        planoPlantioRep.updatePlanoPlantio(
                            planoPlantio.idPlanoPlantio,
                            planoPlantio.produtividadePrevista,
                            planoPlantio.idTipoPlantio,
                            planoPlantio.observacao,
                            planoPlantio.dataPlantio,
                            planoPlantio.dataColheita,
                            planoPlantio.idCultivar,
                            planoPlantio.descricao,
                            planoPlantio.semente == true ? 1 : 0,
                            planoPlantio.semeadura,
                            planoPlantio.espacamento,
                            planoPlantio.loteSemente,
                            planoPlantio.subloteSemente,
                            planoPlantio.numeroNotaSemente,
                            planoPlantio.quantidadeSemente,
                            planoPlantio.dataVencimentoSemente,
                            planoPlantio.idParceiroArrendatario,
                            planoPlantio.quantidadeProducao,
                            planoPlantio.percentualProducao,
                            planoPlantio.valorArrendamento,
                            planoPlantio.dataFlorada,
                            planoPlantio.espacamentoNaLinha);
                    }
                }
                else
                {
                    // In memory, an id of 0 marks a new plan. It takes the next id from the
                    // "TALHAO" sequence and is flagged novo so it can be told apart from stored
                    // plans.
                    if (planoPlantio.idPlanoPlantio == 0)
                    {
                        planoPlantio.idPlanoPlantio = DralaTra.getInstance().getNextID("TALHAO");
                        planoPlantio.novo = true;
                    
                        // The visit's list is created on the first in-memory insert; the update
                        // branch below creates it too when it is still missing.
                        if (RegraAtendimento.atendimento.listPlanoPlantio == null)
                        {
                            RegraAtendimento.atendimento.listPlanoPlantio = new List<PlanoPlantio>();
                            RegraAtendimento.atendimento.listPlanoPlantio.Add(planoPlantio);
                        }
                        else
                        {
                            RegraAtendimento.atendimento.listPlanoPlantio.Add(planoPlantio);
                        }
                    }
                    else
                    {
                        // For an existing plan, any entry with the same id is removed before the
                        // edited object is added, so the list never holds two entries for one id.
                        // List.Remove on a null result (no match) changes nothing. The list is
                        // then sorted again by id.
                        planoPlantio.alterado = true;
                        if (RegraAtendimento.atendimento.listPlanoPlantio == null)
                            RegraAtendimento.atendimento.listPlanoPlantio = new List<PlanoPlantio>();
                        RegraAtendimento.atendimento.listPlanoPlantio.Remove(RegraAtendimento.atendimento.listPlanoPlantio.Where(s => s.idPlanoPlantio == planoPlantio.idPlanoPlantio).FirstOrDefault());
                        RegraAtendimento.atendimento.listPlanoPlantio.Add(planoPlantio);
                        RegraAtendimento.atendimento.listPlanoPlantio = RegraAtendimento.atendimento.listPlanoPlantio.OrderBy(s => s.idPlanoPlantio).ToList();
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

        /// <summary>
        /// Validações para excluir PlanoPlantio
        /// </summary>
        public static Tuple<bool, string> Excluir(long idPlanoPlantio, bool emMemoria = false)
        {
            // Returned as the message only when nothing was deleted or flagged, in either mode.
            string mensagemRetorno = "Registro não encontrado";
            bool registrosAfetados = false;

            try
            {
                string msgRetorno = string.Empty;
                // The reference check runs before both modes. If any linked record blocks
                // deletion, its message is returned and nothing is deleted or flagged.
                if (!ValidaReferenciasPlanoCultivo(idPlanoPlantio, out msgRetorno))
                {
                    return new Tuple<bool, string>(false, msgRetorno);
                }

                if (emMemoria == false)
                {
                    // In repository mode, success is whatever deletePlanoPlantio reports.
                    registrosAfetados = planoPlantioRep.deletePlanoPlantio(idPlanoPlantio);
                }
                else
                {
                    // In memory, the plan stays in the list and is only flagged excluido. A null
                    // list or an id not found in it gives (false, "Registro não encontrado").
                    if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                    {
                        PlanoPlantio planoPlantio = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => s.idPlanoPlantio == idPlanoPlantio).FirstOrDefault();
                        registrosAfetados = planoPlantio != null;
                        if (registrosAfetados)
                        {
                            planoPlantio.excluido = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(registrosAfetados, registrosAfetados ? null : mensagemRetorno);
        }

        /// <summary>
        /// Consulta de PlantioCultivo pelo id do parceiro 
        /// </summary>
        public static Tuple<PlanoPlantio, bool, string> FindPlanoPlantio(long idParceiro, long? idPlanoPlantio, long? idVinculoImobiliario, bool emMemoria = false)
        {
            string mensagemRetorno = "Registro não encontrado";
            PlanoPlantio planoPlantio = null;

            try
            {
                // The repository may return several rows; only the first is used.
                if (emMemoria == false)
                {
                    planoPlantio = planoPlantioRep.findPlanoPlantio(idParceiro, idPlanoPlantio, idVinculoImobiliario).FirstOrDefault();
                }
                else
                {
                    // The in-memory search matches on id only, so idParceiro and
                    // idVinculoImobiliario are ignored there. The repository is queried only when
                    // the list itself is null, not when the id is missing from a list that exists.
                    if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                    {
                        planoPlantio = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => s.idPlanoPlantio == idPlanoPlantio).FirstOrDefault();
                    }
                    else
                    {
                        planoPlantio = planoPlantioRep.findPlanoPlantio(idParceiro, idPlanoPlantio, idVinculoImobiliario).FirstOrDefault();
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindPlanoPlantio");
                return new Tuple<PlanoPlantio, bool, string>(planoPlantio, false, e.Message);
            }

            // The bool is true exactly when a plan was found, and the message is set only when it
            // was not.
            return new Tuple<PlanoPlantio, bool, string>(planoPlantio, planoPlantio != null, planoPlantio != null ? null : mensagemRetorno);
        }


        /// <summary>
        /// The partner's cultivation plan with no property link.
        /// </summary>
        public static Task<Tuple<PlanoPlantio, bool, string>> FindPlanoPlantioAsync(long idParceiro, long? idPlanoPlantio)
        {
            // Delegates with no property link and emMemoria false, so it always queries the
            // repository.
            return FindPlanoPlantioAsync(idParceiro, idPlanoPlantio, null);
        }

        /// <summary>
        /// Async counterpart of FindPlanoPlantio with the same branches and return shape, and the
        /// same error text sent to EnviaInsights. Only the repository calls are awaited.
        /// </summary>
        public static async Task<Tuple<PlanoPlantio, bool, string>> FindPlanoPlantioAsync(long idParceiro, long? idPlanoPlantio, long? idVinculoImobiliario, bool emMemoria = false)
        {
            string mensagemRetorno = "Registro não encontrado";
            PlanoPlantio planoPlantio = null;

            try
            {
                var l = new List<PlanoPlantio>();
                if (emMemoria == false)
                {
                    l = await planoPlantioRep.findPlanoPlantioAsync(idParceiro, idPlanoPlantio, idVinculoImobiliario);
                    planoPlantio = l.FirstOrDefault();
                }
                else
                {
                    if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                    {
                        planoPlantio = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => s.idPlanoPlantio == idPlanoPlantio).FirstOrDefault();
                    }
                    else
                    {
                        l = await planoPlantioRep.findPlanoPlantioAsync(idParceiro, idPlanoPlantio, idVinculoImobiliario);
                        planoPlantio = l.FirstOrDefault();
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindPlanoPlantio");
                return new Tuple<PlanoPlantio, bool, string>(planoPlantio, false, e.Message);
            }

            return new Tuple<PlanoPlantio, bool, string>(planoPlantio, planoPlantio != null, planoPlantio != null ? null : mensagemRetorno);
        }

        /// <summary>
        /// In memory, a plan given by id counts with its area as edited in the visit, plus the
        /// other plans of the plot and season.
        /// </summary>
        public static Tuple<decimal, string> FindAreaTotalPlanosPlantio(long idParceiro, long idSafra, long idTalhao, long? idPlanoPlantio, bool emMemoria = false)
        {
            // Stays 0 unless a lookup succeeds. On an exception, whatever total was reached so far
            // is returned along with the message, and nothing is sent to EnviaInsights.
            decimal areaTotalPlantio = 0;
            try
            {
                if (emMemoria == false)
                {
                    areaTotalPlantio = planoPlantioRep.findAreaTotalPlanosPlantio(idParceiro, idSafra, idTalhao, idPlanoPlantio);
                }
                else
                {
                    // Example: a plan edited in the visit to area 30, with a repository total of
                    // 50 for the given id, gives 80. The visit list and a matching plan are both
                    // expected to exist on this branch.
                    if(idPlanoPlantio != null)
                    {
                        var planoPlantioEdit = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => s.idTalhao == idTalhao &&
                                                                                                        s.idSafra == idSafra &&
                                                                                                        s.idPlanoPlantio == idPlanoPlantio).FirstOrDefault();
                        areaTotalPlantio = planoPlantioEdit.area;

                        areaTotalPlantio += planoPlantioRep.findAreaTotalPlanosPlantio(idParceiro, idSafra, idTalhao, idPlanoPlantio);
                    }
                    else
                    {
                        // With no plan id, only the repository total counts, so new plans held in
                        // memory add nothing.
                        areaTotalPlantio = planoPlantioRep.findAreaTotalPlanosPlantio(idParceiro, idSafra, idTalhao, null);
                    }
                }
            }
            catch (Exception e)
            {
                return new Tuple<decimal, string>(areaTotalPlantio, e.Message);
            }

            return new Tuple<decimal, string>(areaTotalPlantio, null);
        }

        /// <summary>
        /// Expected production, the area times productivity per area unit, formatted by ToKG.
        /// Example: area "10" and productivity "3" give 30, formatted. Returns null when either
        /// text is null or empty.
        /// </summary>
        public static string AtualizaProducao(string areaPlantioTxt, string produtividadePrevistaTxt)
        {
            if (!string.IsNullOrEmpty(areaPlantioTxt) && !string.IsNullOrEmpty(produtividadePrevistaTxt))
            {
                decimal area = areaPlantioTxt.ToDecimal().Value;
                decimal producao = produtividadePrevistaTxt.ToDecimal().Value;

                return (producao * area).ToKG();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true, with areaRestante 0, whenever the plot, the season or the area text is
        /// missing, so incomplete input is not reported as too large.
        /// </summary>
        public static bool ValidaArea(long idParceiro, long? idPlanoPlantio, string areaPlantioTxt, Talhao talhaoSelecionado, Safra safraSelecionado, out decimal areaRestante)
        {
            if (talhaoSelecionado != null && !string.IsNullOrEmpty(areaPlantioTxt) && safraSelecionado != null)
            {
                var areaTotalPlanoPlantio = planoPlantioRep.findAreaTotalPlanosPlantio(idParceiro, safraSelecionado.idSafra, talhaoSelecionado.idTalhao, idPlanoPlantio);
                // Total of the plot's plans for the season from the repository, plus the typed
                // area. Example: plot 100, existing total 70 and typed 40 give 110, which is over
                // 100, so the method returns false with areaRestante 30.
                decimal areaSomada = (areaTotalPlanoPlantio + areaPlantioTxt.ToDecimal()).GetValueOrDefault();
                decimal areaTalhao = talhaoSelecionado.area;

                if (areaTalhao < areaSomada)
                {

                    var areaTotalPlanoPlantioRestante = planoPlantioRep.findAreaTotalPlanosPlantio(idParceiro, safraSelecionado.idSafra, talhaoSelecionado.idTalhao, idPlanoPlantio);
                    areaRestante = talhaoSelecionado.area - areaTotalPlanoPlantioRestante;

                    // If the existing plans already exceed the plot, the remaining area is
                    // reported as 0 rather than a negative number.
                    if (areaRestante < 0)
                        areaRestante = 0;

                    return false;
                }
            }

            areaRestante = 0;
            return true;
        }

        /// <summary>
        /// Returns false only when both texts parse and planting falls strictly after harvest.
        /// Equal dates pass, and a text that does not parse also passes.
        /// </summary>
        public static bool ValidaData(string previsaoColheitaTxt, string previsaoPlantioTxt)
        {
            var previsaoColheita = DCExtension.ParseDateTime(previsaoColheitaTxt);
            
            if (previsaoColheita != null)
            {
                var previsaoPlantio = DCExtension.ParseDateTime(previsaoPlantioTxt);

                if(previsaoPlantio != null)
                {
                    if (previsaoPlantio.Value > previsaoColheita.Value)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The season is only tested for null. The seeding unit comes from the SEMEADURA
        /// configuration entry, whose value is used as a unit-of-measure id: its sigla is returned
        /// and the id goes out through idUMSemeadura.
        /// </summary>
        public static string AtualizaUnidadeMedidaSafra(Safra safraSelecionado, out long idUMSemeadura)
        {
            if (safraSelecionado != null)
            {
                string umSemeadura = null;
                string semeaduraEstrBra = null;
                
                try
                {
                    // A failure reading the configuration is swallowed and leaves the value null,
                    // which takes the else branch below.
                    semeaduraEstrBra = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SEMEADURA)?.valor;
                }
                catch{ }

                // Only a non-empty configured value reaches this branch. If it does not convert to
                // a number, the exception is not caught here.
                if(semeaduraEstrBra != "" && semeaduraEstrBra != null)
                {
                    // Pega a unidade de medida da semeadura colocada nas configurações
                    
                    umSemeadura = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(Convert.ToInt32(semeaduraEstrBra), string.Empty)?.sigla;
                    
                    idUMSemeadura = Convert.ToInt64(semeaduraEstrBra);
                }
                else
                {
                    // With a null or empty value, the same lookups run inside try blocks.
                    // Convert.ToInt64 returns 0 for null and throws for an empty string, which the
                    // catch also turns into 0, so the id is 0 in both cases.
                    try
                    {
                        umSemeadura = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(Convert.ToInt32(semeaduraEstrBra), string.Empty)?.sigla;
                    }
                    catch { }
                        
                    try
                    {
                        idUMSemeadura = Convert.ToInt64(semeaduraEstrBra);
                    }
                    catch { idUMSemeadura = 0; }
                }
                
                return umSemeadura;
            }
            else
            {
                idUMSemeadura = 0;
                return null;
            }

        }

        /// <summary>
        /// Expected harvest date is the planting date plus the cultivar's ciclo in days. For
        /// example, a ciclo of 120 gives planting plus 120 days. Returns null when there is no
        /// cultivar or the planting text is null or empty.
        /// </summary>
        public static DateTime? CalculaDataPrevisaoColheita(Cultivar cultivarSelecionado, string previsaoPlantioTxt )
        {
            if ((cultivarSelecionado != null) && (previsaoPlantioTxt.IsNullOrEmpty() == false))
            {
                var param = previsaoPlantioTxt.ParseDateTime();

                return param.Value.AddDays((double)cultivarSelecionado.ciclo.Value);
            }
            return null;
        }

        /// <summary>
        /// Area of the plot still free for the season, after the plans counted by the repository
        /// for this plan id. Returns null when no plot is selected. When a plot is given, a season
        /// is expected too, since its idSafra is read.
        /// </summary>
        public static decimal? AtualizaAreaRestante(long idParceiro, long? idPlanoPlantio, Talhao talhaoSelecionado, Safra safraSelecionada)
        {
            decimal reservadoPlano;
            decimal? restantePlano = null;
            if (talhaoSelecionado != null)
            {
                decimal areaTotalPlanoPlantio = PlanoPlantioRepository.Instance.findAreaTotalPlanosPlantio(idParceiro, safraSelecionada.idSafra, talhaoSelecionado.idTalhao, idPlanoPlantio);
                // Example: a plot of 50 with 60 already planned gives -10, which the next step
                // raises to 0.
                reservadoPlano = talhaoSelecionado.area - areaTotalPlanoPlantio;
                if (reservadoPlano < 0)
                    reservadoPlano = 0;

                if (reservadoPlano > 0)
                {
                    restantePlano = reservadoPlano;
                }
                else
                {
                    restantePlano = 0;
                }
            }
            return restantePlano;
        }

        /// <summary>
        /// Runs seven pendency checks in a fixed order: visit, attendance, soil sample, diesel oil,
        /// technical plan, leaf and organic matter. It stops at the first one that fails, and that
        /// check's message is passed back through msgRetorno.
        /// </summary>
        private static bool ValidaReferenciasPlanoCultivo(long idPlanoPlantio, out string msgRetorno)
        {
            msgRetorno = string.Empty;
            
            //Visita
            if (RegraAtendimento.ValidaPendencias(DCEnums.Atendimento.planocultivo, DCEnums.Atendimento.visita, idPlanoPlantio, out msgRetorno) == false)
            {
                return false;
            }

            //Atendimento
            if (RegraAtendimento.ValidaPendencias(DCEnums.Atendimento.planocultivo, DCEnums.Atendimento.atendimento, idPlanoPlantio, out msgRetorno) == false)
            {
                return false;
            }

            //Amostra de solo
            if (RegraAtendimento.ValidaPendencias(DCEnums.Atendimento.planocultivo, DCEnums.Atendimento.amostrasolo, idPlanoPlantio, out msgRetorno) == false)
            {
                return false;
            }

            //Óleo diesel
            if (RegraAtendimento.ValidaPendencias(DCEnums.Atendimento.planocultivo, DCEnums.Atendimento.oleodiesel, idPlanoPlantio, out msgRetorno) == false)
            {
                return false;
            }

            //planotecnico
            if (RegraAtendimento.ValidaPendencias(DCEnums.Atendimento.planocultivo, DCEnums.Atendimento.planotecnico, idPlanoPlantio, out msgRetorno) == false)
            {
                return false;
            }

            //Folha
            if (RegraAtendimento.ValidaPendencias(DCEnums.Atendimento.planocultivo, DCEnums.Atendimento.folha, idPlanoPlantio, out msgRetorno) == false)
            {
                return false;
            }

            //Matéria Orgânica
            if (RegraAtendimento.ValidaPendencias(DCEnums.Atendimento.planocultivo, DCEnums.Atendimento.materiaorganica, idPlanoPlantio, out msgRetorno) == false)
            {
                return false;
            }
            
            // All seven checks passed. msgRetorno keeps whatever the last ValidaPendencias call
            // wrote to it.
            return true;
        }
    }
}
