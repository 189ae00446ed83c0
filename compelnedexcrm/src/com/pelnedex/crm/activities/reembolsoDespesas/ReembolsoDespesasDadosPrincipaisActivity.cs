using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.container.SolicitacaoReembolsoDespesa;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas
{
    /// <summary>
    /// The reimbursement request picked in ReembolsoDespesasListagemActivity
    /// (ReembolsoDespesasController.SolicitacaoSelecionada): its activity data and the way to its
    /// expenses, products and speakers, which the list screens edit in
    /// ReembolsoDespesasController.ContainerReembolsoDespesas; saving stores the request with them.
    /// </summary>
    [Activity(Label = "ReembolsoDespesasDadosPrincipaisActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ReembolsoDespesasDadosPrincipaisActivity : CRMActivity
    {
        private TextView ovTXT_Parceiro => FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
        private TextView ovTXT_Cultura => FindViewById<TextView>(Resource.Id.ovTXT_Cultura);
        private TextView ovTXT_Atividade => FindViewById<TextView>(Resource.Id.ovTXT_Atividade);
        private TextView ovTXT_DataAtividade => FindViewById<TextView>(Resource.Id.ovTXT_DataAtividade);
        private TextView ovTXT_Situacao => FindViewById<TextView>(Resource.Id.ovTXT_Situacao);

        public ReembolsoDespesasDadosPrincipaisActivity() : base(Resource.String.reembolso_despesas_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.reembolso_despesas_dados_principais);

            ContainerListagemSolicitacaoReembolso selecionada = ReembolsoDespesasController.SolicitacaoSelecionada;
            ovTXT_Parceiro.Text = selecionada?.ParceiroNome;
            ovTXT_Cultura.Text = selecionada?.CulturaDescricao;
            ovTXT_Atividade.Text = selecionada?.AtividadeDescricao;
            ovTXT_DataAtividade.Text = selecionada?.DataAtividade.ToShortDateString();
            ovTXT_Situacao.Text = selecionada?.SituacaoDescricao;

            ReembolsoDespesasController.ContainerReembolsoDespesas = CarregarSolicitacao(selecionada);
        }

        /// <summary>The stored request with its general part, expenses, products and speakers.</summary>
        private static ContainerReembolsoDespesas CarregarSolicitacao(ContainerListagemSolicitacaoReembolso selecionada)
        {
            var container = new ContainerReembolsoDespesas() { Geral = new SolicitacaoReembolsoGeral() };
            if (selecionada?.IDSolicitacaoReembolso == null)
                return container;

            long id = selecionada.IDSolicitacaoReembolso.Value;
            container.SolicitacaoReembolso = new SolicitacaoReembolsoDAO().Get(id);
            container.Geral = new SolicitacaoReembolsoGeralDAO().GetGeralByIDSolicitacaoReembolso(id) ?? new SolicitacaoReembolsoGeral() { IDSolicitacaoReembolso = id };
            if (container.Geral.IDSolicitacaoReembolsoGeral > 0)
            {
                long idGeral = container.Geral.IDSolicitacaoReembolsoGeral;
                container.Geral.Despesas = new SolicitacaoReembolsoDespesasDAO().GetSolicitacaoReembolsoDespesasByGeral(idGeral);
                // Each expense with its marketing expense, whose description its card shows.
                var despesasMarketingDAO = new DespesasMarketingDAO();
                container.Geral.Despesas.ForEach(d => d.DespesasEntidade = d.IDDespesaMarketing.HasValue ? despesasMarketingDAO.Get(d.IDDespesaMarketing.Value) : null);
                container.Geral.Produtos = new SolicitacaoReembolsoProdutosDAO().GetListProdutosByGeral(idGeral);
                container.Geral.Palestrantes = new SolicitacaoReembolsoPalestrantesDAO().GetPalestrantesByIDSolicitacaoReembolsoGeral(idGeral);
            }
            return container;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.reembolso_despesas_dados_principais_menu, menu);
            menu.FindItem(Resource.Id.menu_save).SetVisible(!ReembolsoDespesasController.IsVisualizando);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_reembolso_despesas:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ReembolsoDespesasDespesasListagemActivity)), 0);
                    break;
                case Resource.Id.menu_reembolso_produtos:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ReembolsoDespesasProdutosListagemActivity)), 0);
                    break;
                case Resource.Id.menu_reembolso_palestrantes:
                    DroidUtils.AbreActivity(new Intent(this, typeof(ReembolsoDespesasPalestrantesListagemActivity)), 0);
                    break;
                case Resource.Id.menu_save:
                    Salvar();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Stores the general part and then its lists; rows removed on the list screens are removed
        /// from storage too.
        /// </summary>
        private void Salvar()
        {
            var container = ReembolsoDespesasController.ContainerReembolsoDespesas;
            if (container?.SolicitacaoReembolso == null)
                return;
            try
            {
                var geral = container.Geral;
                geral.IDSolicitacaoReembolso = container.SolicitacaoReembolso.IDSolicitacaoReembolso;
                if (geral.IDSolicitacaoReembolsoGeral <= 0)
                    geral.IDSolicitacaoReembolsoGeral = DralaTraController.Instance.GetNextID("SOLICITACAOREEMBOLSOGERAL", "IDSOLICITACAOREEMBOLSOGERAL");
                new SolicitacaoReembolsoGeralDAO().Salvar(geral);

                var despesasDAO = new SolicitacaoReembolsoDespesasDAO();
                foreach (var antiga in despesasDAO.GetSolicitacaoReembolsoDespesasByGeral(geral.IDSolicitacaoReembolsoGeral))
                    if (!geral.Despesas.Exists(x => x.IDSolicitacaoReembolsoDespesas == antiga.IDSolicitacaoReembolsoDespesas))
                        despesasDAO.Remover(antiga.IDSolicitacaoReembolsoDespesas);
                foreach (var despesa in geral.Despesas)
                {
                    despesa.IDSolicitacaoReembolsoGeral = geral.IDSolicitacaoReembolsoGeral;
                    despesa.IDSolicitacaoReembolso = geral.IDSolicitacaoReembolso;
                    if (despesa.IDSolicitacaoReembolsoDespesas <= 0)
                        despesa.IDSolicitacaoReembolsoDespesas = DralaTraController.Instance.GetNextID("SOLICITACAOREEMBOLSODESPESAS", "IDSOLICITACAOREEMBOLSODESPESAS");
                    despesasDAO.Salvar(despesa);
                }

                var produtosDAO = new SolicitacaoReembolsoProdutosDAO();
                foreach (var antigo in produtosDAO.GetListProdutosByGeral(geral.IDSolicitacaoReembolsoGeral))
                    if (!geral.Produtos.Exists(x => x.IDSolicitacaoReembolsoProdutos == antigo.IDSolicitacaoReembolsoProdutos))
                        produtosDAO.Remover(antigo.IDSolicitacaoReembolsoProdutos);
                foreach (var produto in geral.Produtos)
                {
                    produto.IDSolicitacaoReembolsoGeral = geral.IDSolicitacaoReembolsoGeral;
                    if (produto.IDSolicitacaoReembolsoProdutos <= 0)
                        produto.IDSolicitacaoReembolsoProdutos = DralaTraController.Instance.GetNextID("SOLICITACAOREEMBOLSOPRODUTOS", "IDSOLICITACAOREEMBOLSOPRODUTOS");
                    produtosDAO.Salvar(produto);
                }

                var palestrantesDAO = new SolicitacaoReembolsoPalestrantesDAO();
                foreach (var antigo in palestrantesDAO.GetPalestrantesByIDSolicitacaoReembolsoGeral(geral.IDSolicitacaoReembolsoGeral))
                    if (!geral.Palestrantes.Exists(x => x.IDSolicitacaoReembolsoPalestrantes == antigo.IDSolicitacaoReembolsoPalestrantes))
                        palestrantesDAO.Remover(antigo.IDSolicitacaoReembolsoPalestrantes);
                foreach (var palestrante in geral.Palestrantes)
                {
                    palestrante.IDSolicitacaoReembolsoGeral = geral.IDSolicitacaoReembolsoGeral;
                    if (palestrante.IDSolicitacaoReembolsoPalestrantes <= 0)
                        palestrante.IDSolicitacaoReembolsoPalestrantes = DralaTraController.Instance.GetNextID("SOLICITACAOREEMBOLSOPALESTRANTES", "IDSOLICITACAOREEMBOLSOPALESTRANTES");
                    palestrantesDAO.Salvar(palestrante);
                }

                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
