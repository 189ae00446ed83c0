using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.avaliacaodemaquinausada;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.avaliacaodemaquinausada
{
    /// <summary>
    /// The technical evaluation's questionnaires of the machine evaluation held in
    /// AvaliacaoDeMaquinaUsadaController: one page a technical item of the evaluation's
    /// configurator (the item's product is the part evaluated), page "INDICE" (zero-based, as
    /// text) first. Each page lists the parts and services the evaluator priced for it
    /// (AvaliacaoDeMaquinaUsadaProdutoAdapter); adding or tapping one opens
    /// AvaliacaoDeMaquinaUsadaItemActivity. Moving on from a page records it as answered (the
    /// finalisation requires every page answered). With "visualizar" = "1" nothing is changed.
    /// </summary>
    [Activity(Label = "AvaliacaoDeMaquinaUsadaQuestionarioActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class AvaliacaoDeMaquinaUsadaQuestionarioActivity : CRMActivity
    {
        private TextView ovTXT_Questionario => FindViewById<TextView>(Resource.Id.ovTXT_Questionario);
        private TextView ovTXT_ProdutoAvaliado => FindViewById<TextView>(Resource.Id.ovTXT_ProdutoAvaliado);
        private ListView ovLV_Produtos => FindViewById<ListView>(Resource.Id.ovLV_Produtos);
        private TextView ovTXT_SemProdutos => FindViewById<TextView>(Resource.Id.ovTXT_SemProdutos);
        private TextView ovTXT_TotalProdutos => FindViewById<TextView>(Resource.Id.ovTXT_TotalProdutos);
        private Button ovBT_AdicionarProduto => FindViewById<Button>(Resource.Id.ovBT_AdicionarProduto);
        private Button ovBT_QuestionarioAnterior => FindViewById<Button>(Resource.Id.ovBT_QuestionarioAnterior);
        private Button ovBT_QuestionarioProximo => FindViewById<Button>(Resource.Id.ovBT_QuestionarioProximo);

        private bool Visualizar;
        private int Indice;
        private AvaliacaoTecnicaAplicada AvaliacaoTecnicaAplicada;
        private List<ConfiguradorAvaliacaoTecnicaItem> Questionarios = new List<ConfiguradorAvaliacaoTecnicaItem>();
        private List<AvaliacaoTecnicaItemAplicado> Respondidos = new List<AvaliacaoTecnicaItemAplicado>();
        private List<AvaliacaoTecnicaItemProdutoAplicado> Produtos = new List<AvaliacaoTecnicaItemProdutoAplicado>();

        public AvaliacaoDeMaquinaUsadaQuestionarioActivity() : base(Resource.String.AvaliacaoTecnica, "")
        {
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.avaliacaodemaquinausada_questionario);

            Visualizar = "1".Equals(Intent.GetStringExtra("visualizar"));
            int.TryParse(Intent.GetStringExtra("INDICE"), out Indice);

            ovBT_AdicionarProduto.Click += OvBT_AdicionarProduto_Click;
            ovBT_QuestionarioAnterior.Click += async (s, e) => await MudaQuestionario(Indice - 1);
            ovBT_QuestionarioProximo.Click += OvBT_QuestionarioProximo_Click;
            ovLV_Produtos.ItemClick += OvLV_Produtos_ItemClick;
            ovBT_AdicionarProduto.Visibility = Visualizar ? ViewStates.Gone : ViewStates.Visible;

            var avaliacao = AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada;
            var avaliacaoTecnicaAplicadaBO = new AvaliacaoTecnicaAplicadaBO();
            AvaliacaoTecnicaAplicada = Visualizar
                ? await avaliacaoTecnicaAplicadaBO.GetPorAvaliacaoMaquinaAsync(avaliacao.IDAvaliacaoMaquinaAplicada)
                : avaliacaoTecnicaAplicadaBO.GetOuIniciaPorAvaliacaoMaquina(avaliacao.IDAvaliacaoMaquinaAplicada);
            Questionarios = new ConfiguradorAvaliacaoTecnicaItemDAO().GetListConfiguradorAvaliacaoTecnicaItem(avaliacao.IDConfiguradorAvaliacao);

            if (Questionarios.Count == 0)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.avaliacao_questionario_sem_itens));
                Finish();
                return;
            }

            await MudaQuestionario(Math.Min(Math.Max(Indice, 0), Questionarios.Count - 1));
        }

        /// <summary>
        /// The answered questionnaire of the current page; null while the page was not answered.
        /// </summary>
        private AvaliacaoTecnicaItemAplicado QuestionarioAtual => Indice < Respondidos.Count ? Respondidos[Indice] : null;

        private async Task MudaQuestionario(int novoIndice)
        {
            if (novoIndice < 0 || novoIndice >= Questionarios.Count)
                return;
            Indice = novoIndice;

            var questionario = Questionarios[Indice];
            ovTXT_Questionario.Text = GetString(Resource.String.avaliacao_questionario_titulo, Indice + 1, Questionarios.Count);
            ovTXT_ProdutoAvaliado.Text = questionario.IDProduto.HasValue ? new ProdutoBO().Get(questionario.IDProduto.Value)?.Descricao : string.Empty;
            ovBT_QuestionarioAnterior.Enabled = Indice > 0;
            ovBT_QuestionarioProximo.Text = GetString(Indice == Questionarios.Count - 1 ? Resource.String.avaliacao_questionario_concluir : Resource.String.avaliacao_questionario_proximo);

            await RecarregaLista();
        }

        /// <summary>
        /// Reads the current page's parts and services again (after an edit or a deletion).
        /// </summary>
        public async Task RecarregaLista()
        {
            var bo = new AvaliacaoTecnicaItemAplicadoBO();
            Respondidos = AvaliacaoTecnicaAplicada == null
                ? new List<AvaliacaoTecnicaItemAplicado>()
                : await Task.Run(() => bo.GetListAvaliacaoTecnicaItem(AvaliacaoTecnicaAplicada.IDAvaliacaoTecnicaAplicada));
            Produtos = QuestionarioAtual == null
                ? new List<AvaliacaoTecnicaItemProdutoAplicado>()
                : await Task.Run(() => bo.GetListProdutos(QuestionarioAtual.IDAvaliacaoTecnicaItemAplicado));

            ovLV_Produtos.Adapter = new AvaliacaoDeMaquinaUsadaProdutoAdapter(this, Produtos, !Visualizar);
            ovTXT_SemProdutos.Visibility = Produtos.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_TotalProdutos.Text = GetString(Resource.String.avaliacao_questionario_total, Produtos.Sum(p => p.ValorTotal).ToString("N2"));
        }

        /// <summary>
        /// Pages are answered in order: answering page i records the pages before it too.
        /// </summary>
        private AvaliacaoTecnicaItemAplicado RespondeQuestionarioAtual()
        {
            var bo = new AvaliacaoTecnicaItemAplicadoBO();
            while (Respondidos.Count <= Indice)
                Respondidos.Add(bo.Inserir(AvaliacaoTecnicaAplicada.IDAvaliacaoTecnicaAplicada));
            return Respondidos[Indice];
        }

        private void OvBT_AdicionarProduto_Click(object sender, EventArgs e)
        {
            if (Visualizar || AvaliacaoTecnicaAplicada == null)
                return;
            var questionario = RespondeQuestionarioAtual();
            var intent = new Intent(this, typeof(AvaliacaoDeMaquinaUsadaItemActivity));
            intent.PutExtra("IDAvaliacaoTecnicaItemAplicado", questionario.IDAvaliacaoTecnicaItemAplicado);
            intent.PutExtra("PermiteEditar", true);
            StartActivityForResult(intent, 0);
        }

        private void OvLV_Produtos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var produto = Produtos[e.Position];
            var intent = new Intent(this, typeof(AvaliacaoDeMaquinaUsadaItemActivity));
            intent.PutExtra("IdAvaliacaoTecnicaItemProdutoAplicado", produto.IDAvaliacaoTecnicaItemProdutoAplicado);
            intent.PutExtra("IDAvaliacaoTecnicaItemAplicado", produto.IDAvaliacaoTecnicaItemAplicado);
            intent.PutExtra("PermiteEditar", !Visualizar);
            StartActivityForResult(intent, 0);
        }

        private async void OvBT_QuestionarioProximo_Click(object sender, EventArgs e)
        {
            if (!Visualizar && AvaliacaoTecnicaAplicada != null)
                RespondeQuestionarioAtual();

            if (Indice == Questionarios.Count - 1)
            {
                SetResult(Result.Ok);
                Finish();
                return;
            }
            await MudaQuestionario(Indice + 1);
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            await RecarregaLista();
        }
    }
}
