using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using com.pelnedex.crm.adapters._geral;
using com.pelnedex.crm.adapters.oportunidade;
using com.pelnedex.crm.com.pelnedex.crm.fragments.oportunidade;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// Read-only view of one opportunity (extra "idOportunidade"), in three tabs: its main data,
    /// its products with their competitors, and its reason for not closing. The main-data tab
    /// asks this screen to fill all three once its view exists.
    /// </summary>
    [Activity(Label = "ConsultaOportunidadeVisualizarActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaOportunidadeVisualizarActivity : CRMActivity
    {
        public long IDOportunidade => IDOportunidadeAberta;

        // The opportunity being viewed, also read by the product detail screen it opens.
        public static long IDOportunidadeAberta { get; private set; } = -1;

        Android.Support.V4.View.ViewPager viewPager;
        ViewPagerAdapter viewPagerAdapter;

        OportunidadeDadosPrincipaisFragment dadosPrincipaisFragment;
        OportunidadeDadosProdutosEConcorrentesFragment dadosProdutosFragment;
        OportunidadeDadosMotivoDeNaoFechamentoFragment dadosMotivoFragment;

        public ConsultaOportunidadeVisualizarActivity() : base(Resource.String.lbl_oportunidade, "", true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_oportunidade_paginas);

            IDOportunidadeAberta = Intent.GetLongExtra("idOportunidade", -1);

            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;

            viewPager = FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.ovVP_Oportunidade);
            viewPager.AddOnPageChangeListener(new ViewOportunidadePageListenerForActionBar(ActionBar));

            viewPagerAdapter = new ViewPagerAdapter(SupportFragmentManager);
            viewPager.Adapter = viewPagerAdapter;

            dadosPrincipaisFragment = new OportunidadeDadosPrincipaisFragment();
            dadosProdutosFragment = new OportunidadeDadosProdutosEConcorrentesFragment();
            dadosMotivoFragment = new OportunidadeDadosMotivoDeNaoFechamentoFragment();

            viewPagerAdapter.AddFragment(dadosPrincipaisFragment, GetString(Resource.String.principal));
            viewPagerAdapter.AddFragment(dadosProdutosFragment, GetString(Resource.String.menu_item_action_produtos));
            viewPagerAdapter.AddFragment(dadosMotivoFragment, GetString(Resource.String.TXT_MOTIVONAOFECHAMENTO));

            // All three pages stay alive, so each keeps what it loaded when the user switches tabs.
            viewPager.OffscreenPageLimit = 3;
            viewPagerAdapter.NotifyDataSetChanged();

            ActionBar.AddTab(viewPager.GetOportunidadeViewPageTab(ActionBar, GetString(Resource.String.principal)));
            ActionBar.AddTab(viewPager.GetOportunidadeViewPageTab(ActionBar, GetString(Resource.String.menu_item_action_produtos)));
            ActionBar.AddTab(viewPager.GetOportunidadeViewPageTab(ActionBar, GetString(Resource.String.TXT_MOTIVONAOFECHAMENTO)));
        }

        /// <summary>
        /// Fills the main data, then the products and the reason. The callback receives true once
        /// all three are done, false when one of them failed (its message is shown).
        /// </summary>
        public async Task PreencheTelas(Action<bool> callBack)
        {
            bool preencheu = true;
            try
            {
                await dadosPrincipaisFragment.PreencheTela(this);
                await dadosProdutosFragment.PreencheTela(ok => preencheu &= ok);
                await dadosMotivoFragment.PreencheTela(ok => preencheu &= ok);
            }
            catch (Exception e)
            {
                preencheu = false;
                DroidUtils.MostraMensagem(e.Message);
            }
            finally
            {
                callBack(preencheu);
            }
        }
    }
}
