/*
 * Lists the current partner's contacts from RegraParceiro.parceiro.listContato, loading them from
 * the contact repository only when that list is null. OnCreate sets the layout, wires the row
 * click and fills the list. The Novo menu item starts ContatoActivity for a result, and every
 * returning result refills the list. Tapping a row opens ContatoActivity with the contact's
 * idContato passed as a string extra.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.contato;
using com.pelnedex.crm.arquitetura.repository.contato;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;


namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaContatoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaContatoActivity : CRMActivity
    {
        IContatoRepository contatoDAO = ContatoRepository.Instance;
        /// <summary>
        /// These properties look the view up on each access and depend on SetContentView having
        /// already run.
        /// </summary>
        ListView ovLV_Contatos => FindViewById<ListView>(Resource.Id.ovLV_Contatos);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        public ConsultaContatoActivity() : base(Resource.String.consulta_contato, _habilitaMenu: false, _habilitaFotos: false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // If FechandoActivity is true, OnCreate stops before the layout exists.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.frm_contato_cabec);
            ovLV_Contatos.ItemClick += ovLV_Contatos_ItemClick;
            preencheListContatos();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false when FechandoActivity is true means no menu is shown.
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.salvar_form, menu);
            // Novo is shown only when the partner's bloquearEdicao is false.
            menu.FindItem(Resource.Id.ovMnu_Novo).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMnu_Novo)
            {
                Intent intent = new Intent(this, typeof(ContatoActivity));
                // Request code 0 is never compared; OnActivityResult refills the list for any
                // result.
                StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_Contatos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Contato contato = e.Parent.GetItemAtPosition(e.Position).Cast<Contato>();
            Intent intent = new Intent(this, typeof(ContatoActivity));
            intent.PutExtra("idContato", contato.idContato.ToString());
            DroidUtils.AbreActivity(intent);
        }

        public void preencheListContatos()
        {
            // The query happens only while the cache is null, so an already loaded list, even an
            // empty one, is reused.
            if (RegraParceiro.parceiro.listContato == null)
                RegraParceiro.parceiro.listContato = contatoDAO.findContatos(RegraParceiro.parceiro.idParceiro);

            // The count includes contacts marked excluido, but the adapter receives only those
            // with excluido false.
            if (RegraParceiro.parceiro.listContato.Count() > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_Contatos.Adapter = new ContatoAdapter(this, RegraParceiro.parceiro.listContato.Where(s => !s.excluido).ToList());
            }
            else
                ovEmpty.Visibility = ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // This refill runs even when the child screen was cancelled.
            preencheListContatos();
        }
    }
}
