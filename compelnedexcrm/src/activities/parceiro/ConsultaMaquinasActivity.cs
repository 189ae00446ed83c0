/*
 * Lists the machines of the partner held in RegraParceiro.parceiro and opens a detail screen for a
 * tapped machine. The partner's machine lists are loaded from the machine repository only when
 * they are still null, then sorted, filtered and shown. OnCreate sets the layout, reads the origin
 * flag and fills the list. OnActivityResult fills it again whenever a child screen returns. The
 * menu starts screens for adding a machine or a machine potential.
 */
using System;
using System.Linq;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.contracts.maquina;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.utils;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaMaquinas")]
    public class ConsultaMaquinasActivity : CRMActivity
    {
        /// <summary>
        /// Read from the "origemOportunidade" extra in OnCreate and passed on unchanged to every
        /// machine screen opened from a row.
        /// </summary>
        Boolean OrigemOIportunidade;

        #region Controles
        ListView ovLV_Maquinas { get { return FindViewById<ListView>(Resource.Id.ovLV_Maquinas); } }
        LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.LLEmptyList); } }
        #endregion

        IMaquinaRepository maquinaDAO = global::com.pelnedex.crm.arquitetura.repository.maquina.MaquinaRepository.Instance;

        public ConsultaMaquinasActivity() : base(Resource.String.menu_principal, "")
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Stops setup before any view is touched when FechandoActivity reports true.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.list_maquinas);

            OrigemOIportunidade = this.Intent.GetBooleanExtra("origemOportunidade", false);

            ovLV_Maquinas.ItemClick += ovLV_Maquinas_ItemClick;

            preencheListMaquinas();
        }

        private void ovLV_Maquinas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked row's object is cast back to Maquina so its id can be sent to the detail
            // screen.
            var item = ObjectTypeHelper.Cast<Maquina>(e.Parent.GetItemAtPosition(e.Position));

            var intent = new Intent(this, typeof(MaquinaActivity));
            intent.PutExtra("idMaquina", item.idMaquina.ToString());
            intent.PutExtra("origemOportunidade", this.OrigemOIportunidade);

            DroidUtils.AbreActivity(intent, 0);
        }

        public void preencheListMaquinas()
        {
            // Each list is loaded only while it is null, so it works as a cache on the shared
            // partner object, and an empty result is kept rather than fetched again.
            if (RegraParceiro.parceiro.listMaquina == null)
                RegraParceiro.parceiro.listMaquina = maquinaDAO.GetMaquinas(RegraParceiro.parceiro.idParceiro);

            if (RegraParceiro.parceiro.listParceiroMaquina == null)
                RegraParceiro.parceiro.listParceiroMaquina = maquinaDAO.GetMaquinasDoParceiro(RegraParceiro.parceiro.idParceiro);

            // The empty view depends on the unfiltered count, so if every machine is excluded or
            // not current, the list has no rows while the empty view stays hidden.
            if (RegraParceiro.parceiro.listMaquina.Count() > 0)
            {
                // The sorted copy replaces the shared list, so other readers of it also see
                // machines ordered by idMaquina.
                RegraParceiro.parceiro.listMaquina = RegraParceiro.parceiro.listMaquina.OrderBy(x => x.idMaquina).ToList<Maquina>();
                this.ovEmpty.Visibility = ViewStates.Gone;
                // Only machines of this partner that are not excluded and are current (Vigente
                // true) reach the adapter.
                ovLV_Maquinas.Adapter = new MaquinaAdapter(this,
                    RegraParceiro.parceiro.listMaquina.Where(s => s.idParceiro == RegraParceiro.parceiro.idParceiro && s.excluido == false && s.Vigente == true).ToList());
            }
            else
                this.ovEmpty.Visibility = ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Runs for every request and result code and rebuilds the adapter from the cached
            // lists, which are not fetched again here.
            preencheListMaquinas();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.consultamaq_potenc_maq_actions, menu);

            // Both actions are made visible explicitly after inflating.
            var newItem = menu.FindItem(Resource.Id.maisMaq);
            newItem.SetVisible(true);

            var newThing = menu.FindItem(Resource.Id.maisPotMaq);
            newThing.SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.maisMaq:
                    {
                        var myIntent = new Intent(this, typeof(MaquinaActivity));
                        // Both menu actions use request code 0, and OnActivityResult does not tell
                        // them apart.
                        this.StartActivityForResult(myIntent, 0);
                    }
                    break;
                case Resource.Id.maisPotMaq:
                    {
                        var intentPotencial = new Intent(this, typeof(PotencialMaquinaActivity));
                        // The partner id is sent as a string, not as a number.
                        intentPotencial.PutExtra("idParceiro", RegraParceiro.parceiro.idParceiro.ToString());
                        this.StartActivityForResult(intentPotencial, 0);

                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }


    }
}
