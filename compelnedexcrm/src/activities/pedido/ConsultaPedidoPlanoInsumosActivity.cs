/*
 * Lists the supply plans for the current attendance date, optionally narrowed by a chosen partner
 * and harvest. Both filter fields open a popup selector whose list is loaded on a background task.
 * Picking an entry stores it in a field, writes its description into the clicked field and
 * re-queries. PreencheListPedidoPlanoInsumo passes the selected harvest and partner ids, which are
 * null until chosen, and an empty result shows the empty layout and clears the adapter.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.contracts.planodeinsumo;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.pedido
{
    [Activity(Label = "ConsultaPedidoPlanoInsumosActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden
            | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaPedidoPlanoInsumosActivity : CRMActivity
    {

        private List<domain.planodeinsumo.PlanoDeInsumo> listPlanoDeInsumo;
        /// <summary>
        /// The current harvest and partner filters; each is null until the user picks one and is
        /// only replaced by a later pick.
        /// </summary>
        private Safra safra;
        private Parceiro parceiro;
        /// <summary>
        /// Filled for the popup and loaded again on every click of its field.
        /// </summary>
        private List<Parceiro> listParceiros;
        private List<Safra> listSeletorSafras;

        private ListView ovLV_PedidoPlanoInsumo => FindViewById<ListView>(Resource.Id.ovLV_PedidoPlanoInsumo);
        private EditText ovTXT_Parceiro => FindViewById<EditText>(Resource.Id.ovTXT_Parceiro);
        private EditText ovTXT_Safra => FindViewById<EditText>(Resource.Id.ovTXT_Safra);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.emptyRootLayout);

        private IPlanoDeInsumoRepository planoDeInsumoRep = PlanoDeInsumoRepository.Instance;
        public ConsultaPedidoPlanoInsumosActivity() : base(Resource.String.ConsultaPedidoPlanoInsumos, "", true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.consultaPedidoPlanoInsumos);

            // The first load runs before any selection, so both optional ids are null.
            PreencheListPedidoPlanoInsumo();

            ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
            ovTXT_Safra.Click += OvTXT_Safra_Click;
        }

        private async void OvTXT_Parceiro_Click(object sender, EventArgs e)
        {
            // The partner query runs through ExecuteTask, and the popup opens only once it
            // completes.
            listParceiros = await DroidUtils.ExecuteTask(() =>
          ParceiroRepository.Instance.findParceirosDoUsuarioSuperior());

            // The title is the context's naming for producers, built from the Parceiro string.
            abreSeletorPopup(
                MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro)),
                listParceiros, sender as View,
                (s1, e1) =>
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    // The chosen partner becomes the filter for every later refresh, together with
                    // any chosen harvest.
                    this.parceiro = item.Cast<Parceiro>();
                    (sender as EditText).Text = this.parceiro.descricao;
                    PreencheListPedidoPlanoInsumo();
                    return;
                }, () => DBNull.Value, null, null);
        }

        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {

            // Harvests come from the selector repository and are loaded the same way as partners.
            listSeletorSafras = await DroidUtils.ExecuteTask(() =>
            arquitetura.seletores.SeletorRepository.Safras());

            abreSeletorPopup(
              Resource.String.Safra,
              listSeletorSafras, sender as View,
              (s1, e1) =>
              {
                  var item = e1.Parent.GetItemAtPosition(e1.Position);
                  this.safra = item.Cast<Safra>();
                  (sender as EditText).Text = this.safra.descricao;
                  PreencheListPedidoPlanoInsumo();
                  return;
              }, () => DBNull.Value, null, null);
        }

        private void PreencheListPedidoPlanoInsumo()
        {

            // The date always comes from the attendance in RegraAtendimento; a harvest or partner
            // not yet chosen is passed as null.
            listPlanoDeInsumo = planoDeInsumoRep.findPlanoDeInsumoPorDataAtendimentoESafraEParceiro(
                    RegraAtendimento.atendimento.dataInicio, safra?.idSafra, this.parceiro?.idParceiro);

            if (listPlanoDeInsumo != null && listPlanoDeInsumo.Count() > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_PedidoPlanoInsumo.Adapter = new PedidoPlanoInsumosAdapter(this, listPlanoDeInsumo);
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
                // Clearing the adapter stops rows from an earlier filter from staying on screen
                // beside the empty layout.
                ovLV_PedidoPlanoInsumo.Adapter = null;
            }
        }
    }
}
