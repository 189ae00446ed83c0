/*
 * Click and focus handlers for the planting screen's plot fields: physical plot area, stand
 * (population) and phenological stage. Each click handler gets a list of choices and opens it with
 * abreSeletorPopup. Picking an item stores the object in a shared field and writes its text into
 * the tapped EditText, and the clear action resets the related fields. Picking a plot also
 * rebuilds form validation, refreshes planting area and, for a new planting, may call
 * GetVerificaVinculoComFluxo. Losing focus on planting area recalculates production, and a helper
 * formats the last-update label.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.safra;
using Android.Content;
using System.Text;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.arquitetura.seletores;
using Drarator.Commom;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.domain.cultivar;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.stand;
using com.pelnedex.crm.domain.estadio;

namespace com.pelnedex.crm.activities.plantio
{
    public partial class PlantioActivity : CRMActivity
    {
        private async void ovTXT_AreTalhao_Click(object sender, EventArgs e)
        {
            // Plots are looked up by the chosen property's idVinculoImobiliario, so without a
            // property only a required-field message naming the property field is shown.
            if (propriedadeSelecionado != null)
            {
                // The plot list is fetched only when null or empty, so it is reused across taps
                // until the clear action sets it to null. The fetch goes through
                // DroidUtils.ExecuteTask and is awaited inside this async void handler.
                if ((this.ListSeletorAreaTalhao ?? new List<TalhaoFisico>()).Count == 0)
                    this.ListSeletorAreaTalhao = await DroidUtils.ExecuteTask(() => PlantioColheitaRepository.Instance.findGetTalhoesAreaPlantio(this.IDParceiro, this.propriedadeSelecionado.idVinculoImobiliario));


                // The arguments are title, items, anchor view, selection handler, a factory
                // returning DBNull.Value, null, and the clear handler.
                this.abreSeletorPopup<DBNull>(TZ.TXT_PLANTIO_AREATALHAO(), this.ListSeletorAreaTalhao, (View)sender, (s1, e1) =>
                {
                    var obj = e1.Parent.GetItemAtPosition(e1.Position);
                    this.talhaoFisicoSelecionado = ObjectTypeHelper.Cast<TalhaoFisico>(obj);
                    ((TextView)((EditText)sender)).Text = this.talhaoFisicoSelecionado.Nome;

                    // A new plot rebuilds the form elements and reruns PrepareValidation, and the
                    // cultivation plan field is disabled.
                    FormElements = el.ItensMenu(ovTBL_Parent, false, false, false);
                    fv.PrepareValidation(FormElements, SomenteLeitura, true, null);
                    this.ovTXT_PlanoCultivo.Enabled = false;

                    // Both area helpers get 0 and true after a plot is picked.
                    PreencheAreaPlantio(0,true);
                    AtualizaAreaPlantio(0, true);
                    if (this.safraSelecionado != null && this.propriedadeSelecionado != null)
                    {
                        if (this.plantio == null || plantio.novo)
                        {
                            // GetVerificaVinculoComFluxo runs only when a safra and property are
                            // set, the planting is absent or new, and
                            // IDFluxoDeAtividadeAcompanhamento is -1.
                            if(IDFluxoDeAtividadeAcompanhamento == -1)
                            {
                                GetVerificaVinculoComFluxo(this.safraSelecionado.idSafra, this.propriedadeSelecionado.idVinculoImobiliario, talhaoFisicoSelecionado?.IDTalhaoFisico);
                            }   
                        }
                    }
                    // The cultivar list and selection are dropped after every plot pick.
                    this.listSelectorCultivar = null;
                    this.cultivarSelecionado = null;

                }, () =>
                {
                    return DBNull.Value;
                },
                    null,
                        (s1, e1) =>
                        {
                            // Clearing resets the plan, planting area, cultivar and plot, and
                            // re-enables the plan and plot fields.
                            this.listSelectorPlanoCultivo = null;
                            this.planoCultivoSelecionado = null;

                            this.listSelectorPlanoCultivo = null;
                            ovTXT_PlanoCultivo.Text = null;
                            this.ovTXT_PlanoCultivo.Enabled = true;

                            this.ovTXT_AreaPlantio.Text = null;

                            this.listSelectorCultivar = null;
                            this.cultivarSelecionado = null;

                            // Setting the cached plot list to null forces a fresh repository fetch
                            // on the next tap.
                            this.ListSeletorAreaTalhao = null;
                            this.ovTXT_AreaTalhao.Text = null;
                            this.ovTXT_AreaTalhao.Enabled = true;
                            
                            this.talhaoFisicoSelecionado = null;

                            // Planting area is refilled with 0 and true once the plot is gone.
                            PreencheAreaPlantio(0, true);

                        });
            }
            else
                DCUtils.MostraMensagem(string.Empty, this.GetString(Resource.String.CV_0005_preencher_campo_obrigatorio, this.GetString(Resource.String.CV_Titulo_CAMPO_PROPRIEDADE)));

        }

        private void ovTXT_Stand_Click(object sender, EventArgs e)
        {
            // Stands are read again on every tap, with no caching and no prerequisite field.
            this.listSeletorStand = SeletorRepository.Instance.Stands();
            this.abreSeletorPopup<DBNull>(Resource.String.pln_selecao_populacao_plantio, this.listSeletorStand, (View)sender, (EventHandler<AdapterView.ItemClickEventArgs>)((s1, e1) =>
            {
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                standSelecionado = ObjectTypeHelper.Cast<Stand>(obj);
                ((TextView)((EditText)sender)).Text = standSelecionado.descricao;
            }), () => DBNull.Value, null, (EventHandler<DialogClickEventArgs>)((s1, e1) =>
            {
                standSelecionado = null;
            }));
        }
        private void ovTXT_EstadioFenologico_Click(object sender, EventArgs e)
        {
            // Stages are looked up by the safra id, so a safra must be chosen first, otherwise a
            // required-field message names the safra.
            if (this.safraSelecionado != null)
            {
                this.listSeletorEstadio = SeletorRepository.Instance.Estagios(this.safraSelecionado.idSafra);
                this.abreSeletorPopup<DBNull>(Resource.String.SelectorEstadioTitle, this.listSeletorEstadio, (View)sender, (EventHandler<AdapterView.ItemClickEventArgs>)((s1, e1) =>
                {
                    var obj = e1.Parent.GetItemAtPosition(e1.Position);
                    // The field shows the stage as its sigla and descricao joined by " - ".
                    estadioSelecionado = ObjectTypeHelper.Cast<Estadio>(obj);
                    ((TextView)((EditText)sender)).Text = String.Format("{0} - {1}", estadioSelecionado.sigla, estadioSelecionado.descricao);
                }), () => DBNull.Value, null, (EventHandler<DialogClickEventArgs>)((s1, e1) =>
                {
                    estadioSelecionado = null;
                }));
            }
            else
                DCUtils.MostraMensagem(string.Empty, this.GetString(Resource.String.CV_0005_preencher_campo_obrigatorio, this.GetString(Resource.String.CV_0003_safra)));
        }
        
        private void ovTXT_AreaPlantio_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Production is recalculated only when the area field loses focus, not while it is
            // being edited.
            if (!e.HasFocus)
            {
                AtualizaProducao();
            }
        }
        private string GetUltimaAtualizacao(DateTime time)
        {
            // A default DateTime counts as no value, so the label then ends at ": " with no time
            // appended.
            DateTime timeEmpty = new DateTime();

            string UltimaAtualizacao = TZ.TXT_ULTIMAATUALIZACAO() + ": ";
            if (time != timeEmpty)
            {
                // Set times are formatted as day/month/year and 24-hour hours:minutes.
                UltimaAtualizacao += time.ToString("dd/MM/yyyy HH:mm");
            }
            return UltimaAtualizacao;
        }
    }
}
