/*
 * Opens the planting form screen. It reads the partner, attendance, activity-flow and planting IDs
 * from the launching intent, and makes the form read-only when the planting's linked flow tracking
 * is concluded. It then loads parameters and configuration that set required fields and unit
 * labels, and prepares validation over the form elements. Next it wires click and focus handlers
 * to the inputs. Last, it applies the planting configuration, checks for images and, for a new
 * planting with harvest and property chosen, fetches the decendios.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.utils;
using Microcharts;
using System;
using System.Linq;
using static Android.Content.ClipData;
using static Android.Views.View;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.plantio
{
    public partial class PlantioActivity : CRMActivity
    {
        protected async override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, the method stops before any layout is set or any
            // handler is attached.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.plantioAcitivity);
            ovTXT_DataHoraUltimaAtualizacao.Text = Drarator.Commom.TZ.TXT_ULTIMAATUALIZACAO();
            IDParceiro = Intent.GetLongExtra("idParceiro", 0);
            IDAtendimento = Intent.GetLongExtra("idAtendimento", 0);
            IDFluxoDeAtividadeAcompanhamento = Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1);
            IDFluxoDeAtividadeEtapa = Intent.GetLongExtra("IDFluxoDeAtividadeEtapa", -1);

            // The intent's planting ID is used only when IDPlantio has no value yet. Both 0 and -1
            // are then turned into null, which marks a planting with no saved record.
            if (!IDPlantio.HasValue)
                IDPlantio = Intent.GetLongExtra("idPlantio", 0);
            if (IDPlantio == -1 || IDPlantio == 0)
                IDPlantio = null;

            // The fallback runs only when neither an attendance ID nor a flow-tracking ID came in
            // (-1 is the missing default). It then takes the current attendance's ID, or 0 when
            // none is active.
            if (IDAtendimento == 0 && IDFluxoDeAtividadeAcompanhamento == -1)
                IDAtendimento = RegraAtendimento.atendimento != null ? RegraAtendimento.atendimento.idAtendimento : 0;

            // Only an existing planting that is still editable is looked up in the activity flow,
            // keyed by the Plantio activity and the planting ID.
            if (IDPlantio != null && !SomenteLeitura)
            {
                FluxoDeAtividadeAcompanhamento = await RecuperaFluxoDeAtividadeAcompanhamentoAsync(IDFluxoDeAtividadeAcompanhamento, new FluxoDeAtividadeAcompanhamentoAtividade() { Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Plantio, IDChave = IDPlantio.Value });
                // When a tracking record exists, SomenteLeitura becomes true only if its Situacao
                // is Concluido.
                if (FluxoDeAtividadeAcompanhamento != null)
                    SomenteLeitura = FluxoDeAtividadeAcompanhamento?.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Concluido;
            }

            // The property becomes required only when the branch parameter is exactly "1". A
            // missing or other value leaves it optional.
            requerPropriedade = "1".Equals(DataUtils.GetParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", CRM.DAO.Contexto.Instance.IDFilial));
            ovTXT_Propriedade.attr_isRequired = requerPropriedade;

            adicionandoimagem = false;
            FormElements = el.ItensMenu(ovTBL_Parent);
            fv.PrepareValidation(FormElements, SomenteLeitura);

            // Each label placeholder is swapped for the configured unit symbol for area,
            // productivity, sowing or sowing area. Labels without a placeholder are left
            // unchanged.
            foreach (var item in FormElements)
            {
                if (item.Label.Text.Contains("MEDIDA_AREA"))
                    item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig());

                if (item.Label.Text.Contains("MEDIDA_PRODUTIVIDADE"))
                    item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla);

                if (item.Label.Text.Contains("MEDIDA_SEMEADURA"))
                    item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_SEMEADURA", MobileContext.Instance.getUnidadeDeMedidaSemeadura().sigla);

                if (item.Label.Text.Contains("MEDIDA_SEMEADURAAREA"))
                    item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_SEMEADURAAREA", MobileContext.Instance.getUnidadeDeMedidaSemeaduraArea().sigla);
            }

            // The spacing label takes the symbol of the unit whose ID is stored in configuration,
            // and "M" when none is set. A non-numeric stored value makes Convert.ToInt64 throw.
            string cfgEspacamentoLinhaId = new ConfiguracoesBO(null, null).GetConfiguracao(DCConfiguracao.ESPACAMENTO)?.Valor;
            if (!string.IsNullOrEmpty(cfgEspacamentoLinhaId))
                ovLBL_Espacamento.Text = GetString(Resource.String.lbl_CM_Espacamento).Replace("MEDIDA_ESPACAMENTO", new UnidadeDeMedidaBO(null, null).Get(Convert.ToInt64(cfgEspacamentoLinhaId)).Sigla);
            else
                ovLBL_Espacamento.Text = GetString(Resource.String.lbl_CM_Espacamento).Replace("MEDIDA_ESPACAMENTO", "M");

            this.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = this.configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES, "1");

            Inicializa();

            ovTXT_Safra.Click += ovTXT_Safra_Click;
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;

            ovTXT_PlanoCultivo.Click += ovTXT_PlanoCultivo_Click;
            ovTXT_Cultivar.Click += ovTXT_Cultivar_Click;
            ovTXT_NivelTecnologico.Click += ovTXT_NivelTecnologico_Click;

            // Planting area and expected productivity share one focus-change handler.
            ovTXT_AreaPlantio.FocusChange += ovTXT_AreaPlantio_FocusChange;
            ovTXT_ProdutividadePrevista.FocusChange += ovTXT_AreaPlantio_FocusChange;

            ovTXT_TipoPlantio.Click += ovTXT_TipoPlantio_Click;

            ovTXT_AreaTalhao.Click += ovTXT_AreTalhao_Click;

            ovTXT_Stand.Click += ovTXT_Stand_Click;

            ovTXT_EstadioFenologico.Click += ovTXT_EstadioFenologico_Click;
            // Both yes/no fields use the same selector handler, told apart by the field name
            // passed as a string.
            ovTXT_Irrigado.Click += (s1, e1) =>
            {
                OvTXT_SeletorSimNao_Click(s1, e1, "ovTXT_Irrigado");
            };
            ovTXT_PossuiSeguro.Click += (s1, e1) =>
            {
                OvTXT_SeletorSimNao_Click(s1, e1, "ovTXT_PossuiSeguro");
            };
            AjustaCamposDeAcordoComConfigPlantio();
            ValidaSeExisteImagem();

            // Decendios are fetched only when harvest and property are both selected at this point
            // and the planting is null or new.
            if (safraSelecionado != null && propriedadeSelecionado != null)
            {
                if (plantio == null || plantio.novo)
                    BuscaDecendiosPorSafraEPropriedade(safraSelecionado.idSafra, propriedadeSelecionado.idPropriedade);
            }
        }
    }
}
