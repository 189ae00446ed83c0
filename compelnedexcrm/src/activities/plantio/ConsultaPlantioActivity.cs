/*
 * Lists the plantings of the partner tied to the current attendance, optionally filtered by a
 * chosen property, and opens PlantioActivity to add or edit one. The partner and attendance ids
 * are read from the shared RegraAtendimento.atendimento rather than from the Intent.
 * PreencheListPlantio reloads that shared object's listPlantio from the repository and rebuilds
 * the list adapter. It runs on creation, whenever a property is picked or cleared in the popup
 * selector, and whenever a launched activity returns a result, so the list picks up changes made
 * elsewhere.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters.plantio;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.planocolheita;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.contracts.usuario;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.produtor;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.utils;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.plantio
{
    [Activity(Label = "ConsultaPlantioActivity")]
    public class ConsultaPlantioActivity : CRMActivity
    {
        IPlantioColheitaRepository plantioColheitaRep = PlantioColheitaRepository.Instance;
        private long idParceiro, idAtendimento;
        /// <summary>
        /// Evaluated once when the activity object is constructed, from the shared attendance; it
        /// later decides whether the add-new menu item is visible.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// Recomputed on every read; used only to fill the placeholder in the MSG_020 message.
        /// </summary>
        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.NomeClassificacaoProdutor)
        );

        /// <summary>
        /// These view properties call FindViewById on every access, so they only resolve after
        /// SetContentView has run in OnCreate.
        /// </summary>
        private EditText ovTXT_Propriedade => FindViewById<EditText>(Resource.Id.ovTXT_Propriedade);
        private ListView ovLV_Plantio => FindViewById<ListView>(Resource.Id.ovLV_Plantio);
        private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ovLL_empty);

        private Propriedade propriedadeSelecionado;
        private List<Propriedade> listSelectorPropriedade;
        private Plantio plantio;
        public ConsultaPlantioActivity() : base(Resource.String.telaConsultaAtendimento, "", true)
        {
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity reports true, layout, list loading and event wiring are all
            // skipped.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.activity_cerquilha_footer);
            #region Recuperar parametros da Intent
            idParceiro = RegraAtendimento.atendimento.idParceiro;
            idAtendimento = RegraAtendimento.atendimento.idAtendimento;
            #endregion Recuperar parametros da Intent
            // Loaded before the handlers are attached; with no property selected yet, every
            // non-deleted planting is shown.
            PreencheListPlantio();
            #region Eventos
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
            ovLV_Plantio.ItemClick += ovLV_Plantio_ItemClick;
            #endregion
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate(Resource.Menu.menu_all, menu);
            // Adding a planting is offered only when the attendance rule allows retroactive
            // editing.
            menu.FindItem(Resource.Id.menu_btn_incluir_novo).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_btn_incluir_novo:
                    {
                        var listParceiroDoUsuario = ParceiroRepository.Instance.findParceirosDoUsuario(idParceiro, count: false);
                        // With no partners returned for this partner id, a message is shown and
                        // the editing screen is not opened.
                        if (listParceiroDoUsuario.Count == 0)
                        {
                            DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.MSG_020), nomenclaturaParceiro));
                            break;
                        }
                        #region Abrir PlantioActivity para edição
                        var intent = new Intent(this, typeof(PlantioActivity));
                        intent.PutExtra("idParceiro", idParceiro);
                        intent.PutExtra("idAtendimento", idAtendimento);
                        // Request code 0 is not checked on return; OnActivityResult refreshes the
                        // list for any code or result.
                        StartActivityForResult(intent, 0);

                        #endregion Abrir PlantioActivity para edição
                        break;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }
        private void ovLV_Plantio_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            plantio = ObjectTypeHelper.Cast<Plantio>(e.Parent.GetItemAtPosition(e.Position));
            var intent = new Intent(this, typeof(PlantioActivity));
            intent.PutExtra("idParceiro", idParceiro);
            intent.PutExtra("idAtendimento", idAtendimento);
            // An existing planting is opened with its idPlantio in addition to the partner and
            // attendance ids sent for a new one.
            intent.PutExtra("idPlantio", plantio.idPlantio.Value);
            DroidUtils.AbreActivity(intent);
            return;
        }
        private async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            var propriedadeRep = PropriedadeRepository.Instance;

            // Properties are fetched only while the cached list is null or empty, so later clicks
            // reuse it; an empty result is fetched again on the next click.
            if ((listSelectorPropriedade ?? new List<Propriedade>()).Count == 0)
            {
                listSelectorPropriedade = await DroidUtils.ExecuteTask(() => propriedadeRep
                        .findPropriedadesDoParceiro(idParceiro));
            }
            abreSeletorPopup<DBNull>(Resource.String.txt_propriedade, listSelectorPropriedade, (View)sender,
                evento: (object s1, AdapterView.ItemClickEventArgs e1) =>
                {
                    Java.Lang.Object propriedadeSelecionadoObj = e1.Parent.GetItemAtPosition(e1.Position);
                    propriedadeSelecionado = ObjectTypeHelper.Cast<Propriedade>(propriedadeSelecionadoObj);
                    ((EditText)sender).Text = propriedadeSelecionado.descricao;
                    PreencheListPlantio();
                },
                function: () => DBNull.Value,
                eventoFechar: null,
                eventoLimpar: (object s1, DialogClickEventArgs e1) =>
                {
                    // Clearing the selection removes the property filter, so the reload shows all
                    // non-deleted plantings again.
                    propriedadeSelecionado = null;
                    PreencheListPlantio();
                }
            )
                ;
        }
        private void PreencheListPlantio()
        {
            // Null when no property is selected, which switches the adapter below to the
            // unfiltered branch.
            decimal? idPropriedadeSelecionado = propriedadeSelecionado
                        ?.vi_idVinculoImobiliario;

            var atendimento = RegraAtendimento.atendimento;
            // Overwrites the shared attendance's planting list on every call, so other code
            // reading it sees the fresh data.
            atendimento.listPlantio = plantioColheitaRep
                            .findPlantioDoParceiro(idParceiro);

            // Deleted plantings are always hidden; for example, a selected property with
            // vi_idVinculoImobiliario 7 keeps only plantings whose idVinculoImobiliario is 7.
            var plantioAdapter = new PlantioAdapter(this, idPropriedadeSelecionado.HasValue ? RegraAtendimento.atendimento.listPlantio
                .Where(s => !s.excluido && s.idVinculoImobiliario == idPropriedadeSelecionado.Value).ToList()
                : RegraAtendimento.atendimento.listPlantio.Where(s => !s.excluido).ToList());
            ovLV_Plantio.Adapter = plantioAdapter;
            // The empty-state layout is shown only when the filtered adapter has no rows.
            if (ovLV_Plantio.Adapter.Count > 0)
            {
                ovLL_empty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovLL_empty.Visibility = ViewStates.Visible;
            }
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Reloads before the base call so that edits made in PlantioActivity appear as soon as
            // it returns.
            PreencheListPlantio();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
