/*
 * Lists four kinds of stock records (VistoriaSilagemEstoque, VistoriaRacaoEstoque,
 * VistoriaFenoEstoque and VistoriaPreSecadoEstoque) tied to one IDVistoriaRebanhoLeiteiro. Each
 * kind has its own ListView and add button, and each opens its own editor activity to add or edit
 * an entry. OnCreate reads the id from the intent, styles the add buttons, then awaits
 * PreencheTela, which shows a progress dialog while the four Preenche methods run one after
 * another. Each Preenche method fetches its records from a BO class, stores them in its list field
 * and binds an adapter on the UI thread. The click handlers, attached only after that first load,
 * read those list fields by position, and onEvent and OnActivityResult repeat the load.
 */
using System;


using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Android.Graphics;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// Declaring these configuration changes keeps Android from recreating the activity on rotation
    /// or keyboard changes, so OnCreate and its data load do not run again for them.
    /// </summary>
    [Activity(Label = "ConsultaEstoqueVistoriaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaEstoqueVistoriaActivity : CRMActivity, VistoriaSilagemEstoqueAdapter.EventListener, VistoriaRacaoEstoqueAdapter.EventListener, VistoriaFenoEstoqueAdapter.EventListener, VistoriaPreSecadoEstoqueAdapter.EventListener
    {
        /// <summary>
        /// Parsed once in OnCreate from a string extra; stays null if the extra is missing or
        /// empty, and then each Preenche method throws when it reads .Value.
        /// </summary>
        long? IDVistoriaRebanhoLeiteiro = null;

        /// <summary>
        /// Each view property calls FindViewById on every access instead of caching, so it only
        /// returns a view once SetContentView has run.
        /// </summary>
        ListView ovLV_SilagemEstoque => FindViewById<ListView>(Resource.Id.ovLV_SilagemEstoque);
        LinearLayout ovSilagemEstoqueEmpty => FindViewById<LinearLayout>(Resource.Id.ovSilagemEstoqueEmpty);
        TextView btn_AdcionarEstoqueSilagem => FindViewById<TextView>(Resource.Id.btn_AdcionarEstoqueSilagem);
        TextView btn_AdcionarEstoqueRacao => FindViewById<TextView>(Resource.Id.btn_AdcionarEstoqueRacao);
        ListView ovLV_RacaoEstoque => FindViewById<ListView>(Resource.Id.ovLV_RacaoEstoque);
        LinearLayout ovRacaoEstoqueEmpty => FindViewById<LinearLayout>(Resource.Id.ovRacaoEstoqueEmpty);
        TextView btn_AdcionarEstoqueFeno => FindViewById<TextView>(Resource.Id.btn_AdcionarEstoqueFeno);
        ListView ovLV_FenoEstoque => FindViewById<ListView>(Resource.Id.ovLV_FenoEstoque);
        LinearLayout ovFenoEstoqueEmpty => FindViewById<LinearLayout>(Resource.Id.ovFenoEstoqueEmpty);
        TextView btn_AdcionarEstoquePreSecado => FindViewById<TextView>(Resource.Id.btn_AdcionarEstoquePreSecado);
        ListView ovLV_PreSecadoEstoque => FindViewById<ListView>(Resource.Id.ovLV_PreSecadoEstoque);
        LinearLayout ovPreSecadoEstoqueEmpty => FindViewById<LinearLayout>(Resource.Id.ovPreSecadoEstoqueEmpty);

        /// <summary>
        /// Filled by the Preenche methods and read by the item-click handlers by position; each
        /// stays null until its first non-null fetch and keeps its previous contents when a later
        /// fetch returns null.
        /// </summary>
        List<VistoriaSilagemEstoque> listEstoqueSilagem;
        List<VistoriaRacaoEstoque> listEstoqueRacao;
        List<VistoriaFenoEstoque> listEstoqueFeno;
        List<VistoriaPreSecadoEstoque> listEstoquePreSecado;

        public ConsultaEstoqueVistoriaActivity() : base(Resource.Layout.ConsultaEstoqueVistoria, string.Empty, false, false)
        {
        }

        protected async override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // Checked right after base.OnCreate; when it returns true, the method stops before
                // any layout or data work.
                if (FechandoActivity())
                    return;

                SetContentView(Resource.Layout.ConsultaEstoqueVistoriaActivity);

                // The id travels as a string extra, which is why every handler below writes it
                // back with ToString; a non-numeric value makes Convert.ToInt64 throw into the
                // catch below.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));

                // Setting EmptyView lets the ListView show the empty placeholder itself whenever
                // its adapter has no rows.
                ovLV_SilagemEstoque.EmptyView = ovSilagemEstoqueEmpty;
                // The add buttons are TextViews showing the plus-square glyph from the bundled
                // icon font, tinted with the color DroidUtils derives from the current package
                // name; the same five lines repeat for each section.
                btn_AdcionarEstoqueSilagem.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarEstoqueSilagem.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                btn_AdcionarEstoqueSilagem.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_AdcionarEstoqueSilagem.SetTextSize(Android.Util.ComplexUnitType.Pt, 11);

                ovLV_RacaoEstoque.EmptyView = ovRacaoEstoqueEmpty;
                btn_AdcionarEstoqueRacao.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarEstoqueRacao.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                btn_AdcionarEstoqueRacao.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_AdcionarEstoqueRacao.SetTextSize(Android.Util.ComplexUnitType.Pt, 11);

                ovLV_FenoEstoque.EmptyView = ovFenoEstoqueEmpty;
                btn_AdcionarEstoqueFeno.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarEstoqueFeno.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                btn_AdcionarEstoqueFeno.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_AdcionarEstoqueFeno.SetTextSize(Android.Util.ComplexUnitType.Pt, 11);

                ovLV_PreSecadoEstoque.EmptyView = ovPreSecadoEstoqueEmpty;
                btn_AdcionarEstoquePreSecado.Text = FAUtil.GetCheatSheet("plus-square");
                btn_AdcionarEstoquePreSecado.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                btn_AdcionarEstoquePreSecado.SetTextColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, this));
                btn_AdcionarEstoquePreSecado.SetTextSize(Android.Util.ComplexUnitType.Pt, 11);

                // Awaited before the handlers are wired, so no row click can arrive before the
                // list field behind that row is filled.
                await PreencheTela();

                btn_AdcionarEstoqueSilagem.Click += Btn_AdcionarEstoqueSilagem_Click;
                btn_AdcionarEstoqueRacao.Click += Btn_AdcionarEstoqueRacao_Click;
                btn_AdcionarEstoqueFeno.Click += Btn_AdcionarEstoqueFeno_Click;
                btn_AdcionarEstoquePreSecado.Click += Btn_AdcionarEstoquePreSecado_Click;

                ovLV_SilagemEstoque.ItemClick += OvLV_SilagemEstoque_ItemClick;
                ovLV_RacaoEstoque.ItemClick += OvLV_RacaoEstoque_ItemClick;
                ovLV_FenoEstoque.ItemClick += OvLV_FenoEstoque_ItemClick;
                ovLV_PreSecadoEstoque.ItemClick += OvLV_PreSecadoEstoque_ItemClick;

            }
            catch (Exception ex)
            {
                // Any exception during setup, including a missing id or a failed fetch, is sent to
                // DCUtils.EnviaInsights and shown as a bottom message; handlers after the failing
                // step are then left unattached.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        private void OvLV_PreSecadoEstoque_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes the list field directly, which matches the rows because the
            // adapter was built from that same list.
            VistoriaPreSecadoEstoque vistoriaPreSecado = this.listEstoquePreSecado[e.Position];

            Intent it = new Intent(this, typeof(PreSecadoEstoqueActivity));
            it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
            // Editing sends both ids as strings; the add handler below sends only
            // IDVistoriaRebanhoLeiteiro, and that is the only difference between the two paths.
            it.PutExtra("IDPreSecadoEstoque", vistoriaPreSecado.IDVistoriaPreSecadoEstoque.ToString());
            DroidUtils.AbreActivity(it, 0);
        }

        private void Btn_AdcionarEstoquePreSecado_Click(object sender, EventArgs e)
        {
            Intent it = new Intent(this, typeof(PreSecadoEstoqueActivity));
            it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
            DroidUtils.AbreActivity(it, 0);
        }

        private void OvLV_FenoEstoque_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Same pattern as the PreSecado handler: position into listEstoqueFeno, then both ids
            // to FenoEstoqueActivity.
            VistoriaFenoEstoque vistoriaFeno = this.listEstoqueFeno[e.Position];

            Intent it = new Intent(this, typeof(FenoEstoqueActivity));
            it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
            it.PutExtra("IDFenoEstoque", vistoriaFeno.IDVistoriaFenoEstoque.ToString());
            DroidUtils.AbreActivity(it, 0);
        }

        private void Btn_AdcionarEstoqueFeno_Click(object sender, EventArgs e)
        {
            Intent it = new Intent(this, typeof(FenoEstoqueActivity));
            it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
            DroidUtils.AbreActivity(it, 0);
        }

        private void OvLV_RacaoEstoque_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            VistoriaRacaoEstoque vistoriaRacao = this.listEstoqueRacao[e.Position];

            Intent it = new Intent(this, typeof(RacaoEstoqueActivity));
            it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
            it.PutExtra("IDRacaoEstoque", vistoriaRacao.IDVistoriaRacaoEstoque.ToString());
            DroidUtils.AbreActivity(it, 0);
        }

        private void Btn_AdcionarEstoqueRacao_Click(object sender, EventArgs e)
        {
            Intent it = new Intent(this, typeof(RacaoEstoqueActivity));
            it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
            DroidUtils.AbreActivity(it, 0);
        }

        private void OvLV_SilagemEstoque_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            VistoriaSilagemEstoque vistoriaSilagem = this.listEstoqueSilagem[e.Position];

            Intent it = new Intent(this, typeof(SilagemEstoqueActivity));
            it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
            it.PutExtra("IDSilagemEstoque", vistoriaSilagem.IDVistoriaSilagemEstoque.ToString());
            DroidUtils.AbreActivity(it, 0);
        }

        private void Btn_AdcionarEstoqueSilagem_Click(object sender, EventArgs e)
        {
            Intent it = new Intent(this, typeof(SilagemEstoqueActivity));
            it.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
            DroidUtils.AbreActivity(it, 0);
        }

        async Task PreencheTela()
        {
            // The dialog stays up across all four fetches, which run one after another in the
            // order Silagem, Racao, Feno, PreSecado.
            var tpd = new TransparentProgressDialog(this, Resource.Drawable.rotate);
            tpd.Show();

            await PreencheEstoqueSilagem();
            await PreencheEstoqueRacao();
            await PreencheEstoqueFeno();
            await PreencheEstoquePreSecado();

            tpd.Dismiss();
        }

        async Task PreencheEstoquePreSecado()
        {
            // Reading .Value needs the id parsed in OnCreate.
            var resultado = await (new VistoriaPreSecadoEstoqueBO()).BuscarVistoriaPreSecadoEstoque(IDVistoriaRebanhoLeiteiro.Value);

            // A null result leaves the current list field and adapter untouched, so the section
            // keeps what it showed before.
            if (resultado == null)
                return;
            listEstoquePreSecado = resultado;

            IListAdapter adapter = new VistoriaPreSecadoEstoqueAdapter(this, listEstoquePreSecado, this);

            // Lists longer than 40 rows are wrapped in InfinitoAdapterAsync with 50 as its
            // argument; for example 41 records get wrapped, while 40 are bound straight to the
            // plain adapter.
            if (listEstoquePreSecado.Count > 40)
                adapter = new InfinitoAdapterAsync<VistoriaPreSecadoEstoque>(adapter, 50);

            // RunOnUiThread makes the adapter and visibility changes happen on the UI thread,
            // whatever thread the await resumed on.
            RunOnUiThread(() =>
            {
                ovLV_PreSecadoEstoque.Adapter = adapter;
                // The placeholder is hidden when there is no adapter or at least one row, and
                // shown only for an adapter with zero rows: Count 0 gives Visible, Count 3 gives
                // Gone.
                ovPreSecadoEstoqueEmpty.Visibility = (ovLV_PreSecadoEstoque.Adapter == null || ovLV_PreSecadoEstoque.Adapter.Count > 0) ? ViewStates.Gone : ViewStates.Visible;
            });

            // The list is then passed to DroidUtils.ExpandListViewEstoque; this call sits outside
            // the RunOnUiThread block.
            DroidUtils.ExpandListViewEstoque(ovLV_PreSecadoEstoque);
        }


        async Task PreencheEstoqueFeno()
        {
            // Same steps as PreencheEstoquePreSecado, applied to listEstoqueFeno and its ListView.
            var resultado = await (new VistoriaFenoEstoqueBO()).BuscarVistoriaFenoEstoque(IDVistoriaRebanhoLeiteiro.Value);

            if (resultado == null)
                return;
            listEstoqueFeno = resultado;

            IListAdapter adapter = new VistoriaFenoEstoqueAdapter(this, listEstoqueFeno, this);

            // Same 40-row threshold and wrapper argument as the other sections.
            if (listEstoqueFeno.Count > 40)
                adapter = new InfinitoAdapterAsync<VistoriaFenoEstoque>(adapter, 50);

            RunOnUiThread(() =>
            {
                ovLV_FenoEstoque.Adapter = adapter;
                ovFenoEstoqueEmpty.Visibility = (ovLV_FenoEstoque.Adapter == null || ovLV_FenoEstoque.Adapter.Count > 0) ? ViewStates.Gone : ViewStates.Visible;
            });

            DroidUtils.ExpandListViewEstoque(ovLV_FenoEstoque);
        }

        async Task PreencheEstoqueRacao()
        {
            // Same steps again for listEstoqueRacao; a null result keeps the previous ration rows.
            var resultado = await (new VistoriaRacaoEstoqueBO()).BuscarVistoriaRacaoEstoque(IDVistoriaRebanhoLeiteiro.Value);

            if (resultado == null)
                return;
            listEstoqueRacao = resultado;

            IListAdapter adapter = new VistoriaRacaoEstoqueAdapter(this, listEstoqueRacao, this);

            if (listEstoqueRacao.Count > 40)
                adapter = new InfinitoAdapterAsync<VistoriaRacaoEstoque>(adapter, 50);

            RunOnUiThread(() =>
            {
                ovLV_RacaoEstoque.Adapter = adapter;
                ovRacaoEstoqueEmpty.Visibility = (ovLV_RacaoEstoque.Adapter == null || ovLV_RacaoEstoque.Adapter.Count > 0) ? ViewStates.Gone : ViewStates.Visible;
            });

            DroidUtils.ExpandListViewEstoque(ovLV_RacaoEstoque);
        }

        async Task PreencheEstoqueSilagem()
        {

            // Same fetch, null check, wrap and bind steps, for listEstoqueSilagem.
            var resultado = await (new VistoriaSilagemEstoqueBO()).BuscarVistoriaSilagemEstoque(IDVistoriaRebanhoLeiteiro.Value);

            if (resultado == null)
                return;
            listEstoqueSilagem = resultado;

            IListAdapter adapter = new VistoriaSilagemEstoqueAdapter(this, listEstoqueSilagem, this);

            if (listEstoqueSilagem.Count > 40)
                adapter = new InfinitoAdapterAsync<VistoriaSilagemEstoque>(adapter, 50);

            RunOnUiThread(() =>
            {
                ovLV_SilagemEstoque.Adapter = adapter;
                ovSilagemEstoqueEmpty.Visibility = (ovLV_SilagemEstoque.Adapter == null || ovLV_SilagemEstoque.Adapter.Count > 0) ? ViewStates.Gone : ViewStates.Visible;
            });

            // This section uses DroidUtils.ExpandListViewVistoria, while the other three use
            // ExpandListViewEstoque.
            DroidUtils.ExpandListViewVistoria(ovLV_SilagemEstoque);
        }
        

        /// <summary>
        /// Callback for the four adapters' EventListener interfaces, each adapter having received
        /// this activity as its listener; data is not used, and the four sections reload in the
        /// same order as PreencheTela but without the progress dialog.
        /// </summary>
        public async Task onEvent(int data)
        {
            await PreencheEstoqueSilagem();
            await PreencheEstoqueRacao();
            await PreencheEstoqueFeno();
            await PreencheEstoquePreSecado();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Reloads all four sections whenever a result is delivered, for example after
            // returning from one of the editor activities opened above; the returned task is not
            // awaited, so base.OnActivityResult runs before the reload finishes.
            PreencheTela();

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
