/*
 * Shows the SafraDoAcompanhamento records that belong to the idacompanhamentosafra passed in the
 * launching Intent, and lets the user open, create or delete them. OnCreate reads the ids from the
 * Intent extras, wires the row click handlers and calls preencheListSafras, which loads rows
 * through SelecionaRegistros from the shared repository instance and picks a plain or endless
 * adapter. Rows and the new menu item open SafraDoAcompanhamentoActivity, and a result of
 * Result.Ok triggers a reload. A confirmed long press deletes through RegraSafraDoAcompanhamento
 * and reloads. The static _safrasDoAcompanhamento flag makes OnCreate go straight to the
 * new-record screen, and OnDestroy clears it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.acompanhamentosafra;
using com.pelnedex.crm.contracts.acompanhamentosafra;
using com.pelnedex.crm.domain.acompanhamentosafra;
using System.Collections.Generic;
using com.pelnedex.crm.adapters.acompanhamentosafra;
using com.pelnedex.crm.arquitetura.repository.acompanhamentosafra;
using com.pelnedex.crm.adapters.endless;
using System.Linq;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.acompanhamentosafra
{
    /// <summary>
    /// Keyboard and orientation changes are handled by the activity itself, so rotating does not
    /// rerun OnCreate, which would reload the list and could reopen the new-record screen.
    /// </summary>
    [Activity(Label = "SafraDoAcompanhamentoListaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation)]
    public class SafraDoAcompanhamentoListaActivity : CRMActivity
    {

        public SafraDoAcompanhamentoListaActivity() : base(Resource.Layout.actionbar_list, "", true, false) { }

        /// <summary>
        /// The view is looked up on every access rather than cached, so it returns null until
        /// SetContentView has run.
        /// </summary>
        private ListView ovLV_SafrasDoAcompanhamento { get { return FindViewById<ListView>(Resource.Id.L_V_SafrasDoAcompanhamento); } }
        private LinearLayout ovEmptyMessage { get { return FindViewById<LinearLayout>(Resource.Id.OV_MessageEmpty); } }


        private ISafraDoAcompanhamentoRepository safrasDoAcompanhamentoRep = SafraDoAcompanhamentoRepository.Instance;
        /// <summary>
        /// Stays null when the extra is missing or empty. NovaSafraDoAcompanhamento reads .Value,
        /// which throws InvalidOperationException in that case.
        /// </summary>
        private long? idAcompanhamentoSafra;
        private long? idSafraDoAcompanhamento;

        private List<SafraDoAcompanhamento> listSafraDoAcompanhamento = new List<SafraDoAcompanhamento>();

        private SafraDoAcompanhamento safradoAcompanhamento;

        /// <summary>
        /// Being static, the flag is shared by every instance of this activity and keeps its value
        /// until OnDestroy resets it.
        /// </summary>
        public static bool _safrasDoAcompanhamento = false;

        /// <summary>
        /// Holds the offset arguments of the last fetch. The same array is handed to
        /// InfinitoAdapter when paging is used.
        /// </summary>
        private object[] parametros;

        /// <summary>
        /// Holds the row last tapped, so a reload after returning can scroll back near it.
        /// </summary>
        private int ultimaPosicao = 0;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.act_safrasdoacompanhamento_lista);
            ovLV_SafrasDoAcompanhamento.ItemClick += ovLV_SafrasDoAcompanhamento_ItemClick;
            ovLV_SafrasDoAcompanhamento.ItemLongClick += ovLV_SafrasDoAcompanhamento_ItemLongClick;

            // Convert.ToInt64 throws FormatException if the extra is not a number.
            if (!Intent.GetStringExtra("idacompanhamentosafra").IsNullOrEmpty())
            {
                idAcompanhamentoSafra = Convert.ToInt64(Intent.GetStringExtra("idacompanhamentosafra"));
            }

            if (!Intent.GetStringExtra("idsafradoacompanhamento").IsNullOrEmpty())
            {
                idSafraDoAcompanhamento = Convert.ToInt64(Intent.GetStringExtra("idsafradoacompanhamento"));
            }

            // The list loads before the flag check, so it is already filled behind the new-record
            // screen when that screen closes.
            this.preencheListSafras();

            if (_safrasDoAcompanhamento == true)
            {
                NovaSafraDoAcompanhamento();
            }
        }

        private void NovaSafraDoAcompanhamento()
        {
            Intent i = new Intent(this, typeof(SafraDoAcompanhamentoActivity));
            i.PutExtra("idacompanhamentosafra", idAcompanhamentoSafra.Value.ToString());
            StartActivityForResult(i, 0);
        }

        void ovLV_SafrasDoAcompanhamento_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var listView = e.Parent;
            Java.Lang.Object obj = listView.GetItemAtPosition(e.Position);
            var mc = ObjectTypeHelper.Cast<SafraDoAcompanhamento>(obj);

            var c = SafraDoAcompanhamentoRepository.Instance;
            // The confirm handler deletes by the row's id, shows Item2 of the returned tuple as a
            // message and reloads the list. The cancel handler does nothing.
            abreConfirmacao(Resource.Drawable.Icone_Aviso, Resource.String.Deseja_facilitadornao_limite_amostra, new EventHandler<DialogClickEventArgs>((s1, e1) =>
            {
                var retorno = RegraSafraDoAcompanhamento.Excluir(mc.idsafradoacompanhamento);
                DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.Central);
                preencheListSafras();

            }), new EventHandler<DialogClickEventArgs>((s1, e1) =>
            {
            }), false, false);
        }

        void ovLV_SafrasDoAcompanhamento_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The position is saved before leaving, so preencheListSafras can restore it after a
            // reload.
            ultimaPosicao = e.Position;
            var listView = e.Parent;
            Java.Lang.Object obj = listView.GetItemAtPosition(e.Position);
            safradoAcompanhamento = ObjectTypeHelper.Cast<SafraDoAcompanhamento>(obj);
            Intent it = new Intent(this, typeof(SafraDoAcompanhamentoActivity));
            it.PutExtra("idacompanhamentosafra", safradoAcompanhamento.idacompanhamentosafra.ToString());
            it.PutExtra("idsafradoacompanhamento", safradoAcompanhamento.idsafradoacompanhamento.ToString());
            DroidUtils.AbreActivity(it, 0, null);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.menu_com_sincronizacao, menu);
            menu.FindItem(Resource.Id.action_labelEntidade).SetVisible(false);
            menu.FindItem(Resource.Id.action_new).SetVisible(true);
            menu.FindItem(Resource.Id.action_share).SetVisible(false);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_new:
                    NovaSafraDoAcompanhamento();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        ///     preencheListSafras
        ///     Retorna registros para a List
        /// </summary>
        private void preencheListSafras()
        {
            // Passing null resets the offset to 0, so every reload starts again from the first
            // page.
            SelecionaRegistros(null);
            SafraDoAcompanhamentoAdapter msafraDoAcompanhamentoAdapter = new SafraDoAcompanhamentoAdapter(this, listSafraDoAcompanhamento);
            // The first fetch returns at most 50 rows. With more than 40 rows, for example 50, the
            // list gets an InfinitoAdapter with page size 50 that can call SelecionaRegistros for
            // further pages. With 40 rows or fewer, the plain adapter is used.
            if (listSafraDoAcompanhamento.Count() > 40)
            {
                var endlessAdapter = new InfinitoAdapter<SafraDoAcompanhamento>(msafraDoAcompanhamentoAdapter, 50, SelecionaRegistros, parametros, null);
                ovLV_SafrasDoAcompanhamento.Adapter = endlessAdapter;
            }
            else
            {
                ovLV_SafrasDoAcompanhamento.Adapter = msafraDoAcompanhamentoAdapter;
            }


            // The count is read from whichever adapter was just assigned, so the empty message
            // matches what the list shows.
            if (ovLV_SafrasDoAcompanhamento.Adapter.Count > 0)
            {
                ovEmptyMessage.Visibility = ViewStates.Gone;
            }
            else
            {
                ovEmptyMessage.Visibility = ViewStates.Visible;
            }
            // The list only scrolls back when the saved row is past 10. For example, after tapping
            // row 25 and returning with Ok, row 25 is selected 500 ms later, once the new adapter
            // has had time to populate the list.
            if (ultimaPosicao > 10)
            {
                ovLV_SafrasDoAcompanhamento.PostDelayed(() =>
                {
                    ovLV_SafrasDoAcompanhamento.SetSelection(ultimaPosicao);
                }, 500);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only Result.Ok reloads. A cancelled edit leaves the list and its scroll position
            // untouched.
            if (resultCode == Result.Ok)
            {
                preencheListSafras();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clearing the flag means the next opening of this screen shows the list without
            // launching the new-record screen.
            _safrasDoAcompanhamento = false;
        }

        private List<SafraDoAcompanhamento> SelecionaRegistros(params object[] param)
        {
            // A null or empty argument becomes {0}, which means offset 0. Any other argument is
            // stored as given, and its first element must convert with Convert.ToInt32.
            if (param == null || param.Length == 0)
            {
                parametros = new object[] { 0 };
            }
            else
            {
                parametros = param;
            }

            // The fetch asks the repository for 50 rows from the offset held in parametros, and
            // replaces the list field instead of appending to it.
            this.listSafraDoAcompanhamento = safrasDoAcompanhamentoRep.findSafraDoAcompanhamento_Acompanhamento(idAcompanhamentoSafra, Convert.ToInt32(parametros[0]), 50);

            return listSafraDoAcompanhamento;
        }

    }
}
