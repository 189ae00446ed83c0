/*
 * Builds a three-tab screen for one service request. It reads the request id and situation from
 * the launching intent, creates three fragments that each get that id, and registers them in a
 * pager adapter. It then adds one action bar tab per page. Clicks on a tab's parent view go to
 * TabSolicitacao_Click, which selects the tab and records the pager's current page and the clicked
 * tab type. Fragments, adapter pages and tabs are all added in the same order, so a tab's index,
 * its pager position and its enum value are treated as the same number.
 */
using Android.App;
using Android.OS;
using Android.Views;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Threading.Tasks;
using com.pelnedex.crm.adapters._geral;

namespace com.pelnedex.crm.activities.execucaodeservicos
{
    /// <summary>
    /// With orientation, screen size and keyboard changes handled here, rotating the device does
    /// not recreate the activity, so OnCreate and the fragments it builds are not rerun.
    /// </summary>
    [Activity(Label = "SolicitacaoDeServicosPrincipalActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SolicitacaoDeServicosPrincipalActivity : CRMActivity
    {
        internal global::com.pelnedex.crm.utils.componentes.CustomViewPager viewPager;
        internal ViewPagerAdapter viewPagerAdapter;
        public static event EventHandler<CRM.Entidades.enums.SolicicataoDeServicoTabTipo> tabSolicitacao_Click;
        /// <summary>
        /// Holds the pager position read at click time, cast back to the tab enum.
        /// </summary>
        public CRM.Entidades.enums.SolicicataoDeServicoTabTipo PageSelectedAnterior;
        public CRM.Entidades.enums.SolicicataoDeServicoTabTipo PageSelecionada;
        public static IMenu iMenu;
        internal global::com.pelnedex.crm.com.pelnedex.crm.fragments.solicitacaodeservicos.SolicitacaoFragment solicitacaoFragment;
        internal global::com.pelnedex.crm.com.pelnedex.crm.fragments.solicitacaodeservicos.ServicoFragment servicoFragment;
        private global::com.pelnedex.crm.com.pelnedex.crm.fragments.solicitacaodeservicos.SolicitacaoPecasFragment SolicitacaoPecasFragment;
        public long IDSolicitacao;
        public CRM.Entidades.enums.SSSolicitacao_Situacao? Situacao;
        /// <summary>
        /// Static, so one SSServicoImagem value is shared by every instance of this activity and by
        /// any code that reaches the nested class.
        /// </summary>
        internal static class SSSolicitacaoImagemController
        {
            internal static CRM.Entidades.entidades.SSServicoImagem SSServicoImagem;
        }

        public SolicitacaoDeServicosPrincipalActivity() : base(2131561639, "", true, false)
        {
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing "idSolicitacao" extra becomes a null string, which Convert.ToInt64 turns
            // into 0; a non-numeric string throws.
            IDSolicitacao = Convert.ToInt64(Intent.GetStringExtra("idSolicitacao"));
            // The text is parsed as a long and narrowed to int before the enum cast, so a missing
            // extra yields the enum's 0 value.
            Situacao = (CRM.Entidades.enums.SSSolicitacao_Situacao)(int)Convert.ToInt64(Intent.GetStringExtra("Situacao"));
            SetContentView(Resource.Layout.activity_execucaodeservicos_principal);

            // Tabs mode is set before any AddTab call below.
            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;

            viewPager = FindViewById<global::com.pelnedex.crm.utils.componentes.CustomViewPager>(Resource.Id.viewPager);
            // The listener gets this ActionBar, so swiping between pages is reported to the action
            // bar's tabs.
            viewPager.AddOnPageChangeListener(new global::com.pelnedex.crm.activities.avaliacaodemaquinausada.AvaliacaoDeMaquinaUsadaItemActivity.ViewPageListenerForActionBar(ActionBar));

            viewPagerAdapter = new ViewPagerAdapter(SupportFragmentManager);
            viewPager.Adapter = viewPagerAdapter;

            solicitacaoFragment = new global::com.pelnedex.crm.com.pelnedex.crm.fragments.solicitacaodeservicos.SolicitacaoFragment(IDSolicitacao);
            servicoFragment = new global::com.pelnedex.crm.com.pelnedex.crm.fragments.solicitacaodeservicos.ServicoFragment(IDSolicitacao);
            SolicitacaoPecasFragment = new global::com.pelnedex.crm.com.pelnedex.crm.fragments.solicitacaodeservicos.SolicitacaoPecasFragment(IDSolicitacao);

            viewPagerAdapter.AddFragment(solicitacaoFragment, GetString(Resource.String.CaracteristicaEquipamento));
            viewPagerAdapter.AddFragment(servicoFragment, GetString(Resource.String.ServicosTab));
            viewPagerAdapter.AddFragment(SolicitacaoPecasFragment, GetString(Resource.String.Pecas));
            // With three pages, a limit of 2 keeps every fragment alive whichever page is showing:
            // from page 0, pages 1 and 2 are retained.
            viewPager.OffscreenPageLimit = 2;
            viewPagerAdapter.NotifyDataSetChanged();

            // Tab titles match the adapter titles above, and the order is the same, so tab i shows
            // fragment i.
            ActionBar.AddTab(ViewPagerExtensions.GetViewPageTab(viewPager, ActionBar, GetString(Resource.String.CaracteristicaEquipamento), false));
            ActionBar.AddTab(ViewPagerExtensions.GetViewPageTab(viewPager, ActionBar, GetString(Resource.String.ServicosTab), false));
            ActionBar.AddTab(ViewPagerExtensions.GetViewPageTab(viewPager, ActionBar, GetString(Resource.String.Pecas), false));

            ((View)ActionBar.GetTabAt(0).CustomView.Parent).Click += async (sender, e) => await TabSolicitacao_Click(sender, e, CRM.Entidades.enums.SolicicataoDeServicoTabTipo.Solicitacao);
            ((View)ActionBar.GetTabAt(1).CustomView.Parent).Click += async (sender, e) => await TabSolicitacao_Click(sender, e, CRM.Entidades.enums.SolicicataoDeServicoTabTipo.Servico);
            ((View)ActionBar.GetTabAt(2).CustomView.Parent).Click += async (sender, e) => await TabSolicitacao_Click(sender, e, CRM.Entidades.enums.SolicicataoDeServicoTabTipo.SolicitacaoPecas);
        }

        /// <summary>
        /// Example: clicking the Servico tab passes that enum, whose int value is used as the tab
        /// index. Then viewPager.CurrentItem is cast to the same enum and stored.
        /// </summary>
        private async Task TabSolicitacao_Click(object sender, EventArgs e, CRM.Entidades.enums.SolicicataoDeServicoTabTipo solicitacaoTabTipo)
        {
            DroidUtils.SelectTab(this, ActionBar, (int)solicitacaoTabTipo);
            PageSelectedAnterior = (CRM.Entidades.enums.SolicicataoDeServicoTabTipo)viewPager.CurrentItem;
            PageSelecionada = solicitacaoTabTipo;
        }
    }
}
