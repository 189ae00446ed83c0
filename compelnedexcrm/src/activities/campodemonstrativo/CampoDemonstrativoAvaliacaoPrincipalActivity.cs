using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using com.pelnedex.crm.adapters._geral;
using com.pelnedex.crm.fragments.campodemonstrativoavaliacao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// One evaluation of a demonstration field (extras "IDCampoDemonstrativo",
    /// "IDQuestionarioGeralAplicado", "IDQuestionarioGeral"): a page with the field's data and a
    /// page with the questionnaire, whose answers the menu saves (and saves and closes).
    /// </summary>
    [Activity(Label = "CampoDemonstrativoAvaliacaoPrincipalActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class CampoDemonstrativoAvaliacaoPrincipalActivity : CRMActivity
    {
        internal CustomViewPager viewPager;
        internal ViewPagerAdapter viewPagerAdapter;
        internal IMenu iMenu = null;

        internal List<ItemForm> elementForm = CRMActivity.FormElements;
        internal ElementsLayout elementsLayout = CRMActivity.el;
        internal FormValidation formValidation = CRMActivity.fv;

        public CampoDemonstrativoAvaliacaoPrincipalActivity() : base(Resource.String.campo_demonstrativo_avaliacao_titulo, "") { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.viewpager_activity);

            // A new evaluation starts editable and unchanged; the questionnaire page switches to
            // read-only when answering is not allowed.
            CampoDemonstrativoAvaliacaoController.ModoVisualizacao = false;
            CampoDemonstrativoAvaliacaoController.AlterouRegistro = false;

            viewPager = FindViewById<CustomViewPager>(Resource.Id.viewpager);
            viewPagerAdapter = new ViewPagerAdapter(SupportFragmentManager);
            viewPager.Adapter = viewPagerAdapter;
            viewPagerAdapter.AddFragment(new CampoDemonstrativoFragment(), GetString(Resource.String.campo_demonstrativo_avaliacao_dados));
            viewPagerAdapter.AddFragment(new CampoDemonstrativoAvaliacaoFragment(), GetString(Resource.String.campo_demonstrativo_avaliacao_titulo));
            viewPagerAdapter.NotifyDataSetChanged();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_campodemonstrativo_avaliacao, menu);
            iMenu = menu;
            menu.FindItem(Resource.Id.IMenuCampoDemonstrativoGravarPesquisa).SetVisible(!CampoDemonstrativoAvaliacaoController.ModoVisualizacao);
            menu.FindItem(Resource.Id.IMenuCampoDemonstrativoFinalizarPesquisa).SetVisible(!CampoDemonstrativoAvaliacaoController.ModoVisualizacao);
            menu.FindItem(Resource.Id.IMenuCampoDemonstrativoExibirImagem).SetVisible(CampoDemonstrativoAvaliacaoController.ExibeImagens);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.IMenuCampoDemonstrativoGravarPesquisa)
            {
                Gravar(false);
                return true;
            }
            if (item.ItemId == Resource.Id.IMenuCampoDemonstrativoFinalizarPesquisa)
            {
                Gravar(true);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Gravar(bool fechar)
        {
            if (CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado == null) return;
            var tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();
            try
            {
                await new QuestionarioGeralAplicadoBO().SalvarAsync(CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado);
                CampoDemonstrativoAvaliacaoController.AlterouRegistro = false;
                DroidUtils.MostraMensagem(GetString(Resource.String.campo_demonstrativo_avaliacao_salva));
                if (fechar)
                    Finish();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }
    }
}
