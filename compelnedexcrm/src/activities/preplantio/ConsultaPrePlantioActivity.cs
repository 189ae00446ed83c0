/*
 * Lists the pre-planting records of the current service's partner and lets the user filter them by
 * one of that partner's properties, open a record, or add a new one. PreencheListaPrePlantio is
 * the single reload path: it reads the partner ID from RegraAtendimento.atendimento and the
 * property in propriedadeSelecionada (null means no filter), then rebinds the list and toggles the
 * empty panel. It runs after the layout is set in OnCreate, after a property is picked or cleared
 * in the popup, and on every activity result.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras;
using CRM.Regras.exception;
using CRM.Regras.regras;
using com.pelnedex.crm.adapters.preplantio;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System.Linq;

namespace com.pelnedex.crm.activities.preplantio
{
    [Activity(Label = "ConsultaPrePlantioActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaPrePlantioActivity : CRMActivity
    {
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they only resolve after
        /// SetContentView in OnCreate has set the list layout.
        /// </summary>
        private ListView ovLV_PrePlantio { get { return this.FindViewById<ListView>(Resource.Id.ovLV_PrePlantio); } }
        private TextView ovTXT_Propriedade { get { return this.FindViewById<TextView>(Resource.Id.ovTXT_Propriedade); } }
        private LinearLayout ovLL_empty { get { return this.FindViewById<LinearLayout>(Resource.Id.ovLL_empty); } }

        private List<ContainerBuscaListagemPrePlantio> ListaPrePlantio;

        private ContainerBuscaListagemPrePlantio prePlantio = null;

        Propriedade propriedadeSelecionada;

        /// <summary>
        /// Evaluated once when the activity object is constructed, from the static current service;
        /// it only controls whether the add menu item is visible.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaPrePlantioActivity() : base(Resource.Layout.Activity_ConsultaPrePlantio, "")
        {
        }
        protected override async void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // When the base class is already closing the activity, no layout is set and nothing is
            // loaded.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.Activity_Layout_Lista_ConsultaPrePlantio);

            // The click handlers are attached only after the first load finishes, so taps on the
            // list or the property field before then are not handled.
            await PreencheListaPrePlantio();

            ovLV_PrePlantio.ItemClick += ovLV_PrePlantio_ItemClick;
            ovTXT_Propriedade.Click += OvTXT_Propriedade_Click;
        }

        private async void OvTXT_Propriedade_Click(object sender, EventArgs e)
        {
            // The popup's list holds the partner's properties; a null service gives
            // Convert.ToInt64(null), which is 0.
            var listaPropriedades = await DroidUtils.EditText<List<Propriedade>>(async () => await new PropriedadeBO().GetListPorParceiroAsync(Convert.ToInt64(RegraAtendimento.atendimento?.idParceiro), null, true, true, false, true, -1, true), sender);

            abreSeletorPopupLimitado(GetString(Resource.String.SelecioneUm), listaPropriedades, (View)sender,
                async (object s1, AdapterView.ItemClickEventArgs e1) =>
                {

                    // The picked item is replaced by re-querying the partner's properties by its
                    // ID; FirstOrDefault can leave null here, and the reload is then unfiltered.
                    this.propriedadeSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<Propriedade>();
                    ((EditText)sender).Text = propriedadeSelecionada.descricao;

                    var listaPropriedade = await new PropriedadeBO().GetListPorParceiroAsync(Convert.ToInt64(RegraAtendimento.atendimento?.idParceiro), this.propriedadeSelecionada.IDPropriedade , true, true, false, true, -1, true);

                    this.propriedadeSelecionada = listaPropriedade.FirstOrDefault();

                    await PreencheListaPrePlantio();

                }, (descricao) => new PropriedadeBO().GetListPorParceiro(Convert.ToInt64(RegraAtendimento.atendimento?.idParceiro), null, true, true, false, true, false).Where(p => p.DescricaoLocal.ToUpper().Contains(descricao.ToUpper())).ToList(), null, async (object ev, DialogClickEventArgs ar) =>
                {
                    // The clear callback drops the filter, so the reload lists every pre-planting
                    // record of the partner.
                    this.propriedadeSelecionada = null;
                    await PreencheListaPrePlantio();
                });


        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_add, menu);

            // The add item is hidden when retroactive editing of the service is not allowed.
            menu.FindItem(Resource.Id.menu_add_registro).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Resource.Id.menu_add_registro)
            {
                Intent _intent = new Intent(this, typeof(PrePlantioActivity));

                // Request code 0 is never checked; OnActivityResult reloads the list for any
                // request or result.
                this.StartActivityForResult(_intent, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_PrePlantio_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Java.Lang.Object obj = e.Parent.GetItemAtPosition(e.Position);
            prePlantio = obj.Cast<ContainerBuscaListagemPrePlantio>();

            Intent intent = new Intent(this, typeof(PrePlantioActivity));
            // Passing the record's ID makes PrePlantioActivity open that record, while the menu
            // path sends no ID.
            intent.PutExtra("IDPrePlantio", prePlantio.IDPrePlantio);

            DroidUtils.AbreActivity(intent);
        }

        private async Task PreencheListaPrePlantio()
        {
            // The dialog is dismissed in finally, so it closes on success, on a caught
            // business-rule error and on any other exception, which still propagates.
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.loading_grey);
            tpd.Show();

            try
            {

                // Unlike the popup queries, this reads atendimento without a null check.
                this.ListaPrePlantio = await new PrePlantioBO().GetPrePlantiosAsync(Convert.ToInt64(RegraAtendimento.atendimento.idParceiro), propriedade: this.propriedadeSelecionada?.IDPropriedade);

                PrePlantioAdapter adapter = new PrePlantioAdapter(this, ListaPrePlantio);
                ovLV_PrePlantio.Adapter = adapter;
                // The empty panel is shown only when the new adapter has no rows.
                if (ovLV_PrePlantio.Adapter.Count > 0)
                    ovLL_empty.Visibility = ViewStates.Gone;
                else
                    ovLL_empty.Visibility = ViewStates.Visible;
            }
            catch (RegraNegocioException RNEx)
            {
                DCUtils.MostraMensagem(RNEx.Message, DCMessagePosition.Bottom);
            }
            finally
            {
                tpd.Dismiss();
            }

        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The list is reloaded before the base handler runs, whatever the request or result
            // code.
            await PreencheListaPrePlantio();
            base.OnActivityResult(requestCode, resultCode, data);
        }

    }
}
