using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.activities.insumo
{
    /// <summary>
    /// The products of the plan's input package ("idPacote"), to add to the input plan: choosing
    /// one opens the input screen (EditarInsumoActivity) with the product, its package dose and
    /// the plan's area filled in, and the plan's extras passed on. Each input saved there makes
    /// this screen return Ok, so the plan's list is read again.
    /// </summary>
    [Activity(Label = "InserirInsumoPacoteActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class InserirInsumoPacoteActivity : CRMActivity
    {
        private EditText ovTXT_BuscaProdutoPacote => FindViewById<EditText>(Resource.Id.ovTXT_BuscaProdutoPacote);
        private ListView ovLV_ProdutosPacote => FindViewById<ListView>(Resource.Id.ovLV_ProdutosPacote);
        private TextView ovTXT_SemProdutosPacote => FindViewById<TextView>(Resource.Id.ovTXT_SemProdutosPacote);

        private List<Produto> produtosDoPacote = new List<Produto>();
        private List<Produto> produtosExibidos = new List<Produto>();
        private bool incluiuInsumo;

        public InserirInsumoPacoteActivity() : base(Resource.String.insumo_pacote_titulo, "")
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.inserir_insumo_pacote);

            long idPacote;
            if (long.TryParse(Intent.GetStringExtra("idPacote"), out idPacote))
                produtosDoPacote = ProdutoRepository.Instance.findProdutosDoPacote(idPacote, string.Empty) ?? new List<Produto>();

            ovTXT_BuscaProdutoPacote.TextChanged += (s, e) => PreencheLista();
            ovLV_ProdutosPacote.ItemClick += OvLV_ProdutosPacote_ItemClick;
            PreencheLista();
        }

        private void PreencheLista()
        {
            string busca = ovTXT_BuscaProdutoPacote.Text?.Trim().ToUpper() ?? string.Empty;
            produtosExibidos = produtosDoPacote
                .Where(p => busca.Length == 0 || (p.descricao ?? string.Empty).ToUpper().Contains(busca))
                .ToList();
            var linhas = produtosExibidos
                .Select(p => p.descricao + (p.dose.HasValue ? " - " + p.dose.Value.ToString("N3") + " " + p.um_sigla : string.Empty))
                .ToList();
            ovLV_ProdutosPacote.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, linhas);
            ovTXT_SemProdutosPacote.Visibility = produtosExibidos.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OvLV_ProdutosPacote_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var produto = produtosExibidos[e.Position];
            var intent = new Intent(this, typeof(EditarInsumoActivity));
            foreach (var extra in new[] { "idPlanoInsumo", "idParceiro", "idNivelTec", "idPacote", "idSafra", "areaPlano" })
                intent.PutExtra(extra, Intent.GetStringExtra(extra));
            intent.PutExtra("idProduto", produto.idProduto.ToString());
            intent.PutExtra("produto_descricao", produto.descricao);
            if (produto.dose.HasValue)
                intent.PutExtra("dose", produto.dose.Value.ToString(CultureInfo.CurrentCulture));
            intent.PutExtra("area", Intent.GetStringExtra("areaPlano"));
            StartActivityForResult(intent, 0);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok)
            {
                incluiuInsumo = true;
                SetResult(Result.Ok);
            }
        }

        public override void OnBackPressed()
        {
            if (incluiuInsumo)
                SetResult(Result.Ok);
            base.OnBackPressed();
        }
    }
}
