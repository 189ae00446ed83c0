using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.container;
using static Drarator.Commom.TZ;

namespace com.pelnedex.crm.activities.consultas
{
    /// <summary>
    /// Search screen of the price and stock lookup: the user narrows it to a product and a branch
    /// (both optional), and each current price-table item the user may sell becomes a row with its
    /// price and the stock of that product in the branch. The filters and rows go to
    /// ConsultaDePrecoEEstoqueDeProdutosController for ListaDePrecoEEstoqueDeProdutosActivity,
    /// which lists them.
    /// </summary>
    [Activity(Label = "ConsultaDePrecoEEstoqueDeProdutosActivity")]
    public class ConsultaDePrecoEEstoqueDeProdutosActivity : CRMActivity
    {
        private EditText ovTXT_Produto => FindViewById<EditText>(Resource.Id.consultaprecoestoque_TXT_Produto);
        private EditText ovTXT_Filial => FindViewById<EditText>(Resource.Id.consultaprecoestoque_TXT_Filial);
        private Button ovBTN_Consultar => FindViewById<Button>(Resource.Id.consultaprecoestoque_BTN_Consultar);

        private PedidoRepository pedidoDAO = PedidoRepository.Instance;
        private Produto produto;
        private UsuarioFilial filial;

        public ConsultaDePrecoEEstoqueDeProdutosActivity() : base(MENU_CONSULTADEPRECOEESTOQUEDEPRODUTOS(new string[] { }), "ConsultaDePrecoEEstoqueDeProdutosActivity", false, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_consulta_preco_estoque_produtos);

            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovTXT_Filial.Click += OvTXT_Filial_Click;
            ovBTN_Consultar.Click += OvBTN_Consultar_Click;
        }

        private async void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            var lista = await DroidUtils.EditTextTask(() => pedidoDAO.findProdutosDoVendedor_ConsultaProdutoAsync(Contexto.Instance.DataHoraAtual.Date, null, false, null, null), sender);
            await abreSeletorPopupLimitadoAsync(GetString(Resource.String.label_informe_produto), lista, sender as View,
                (object s1, AdapterView.ItemClickEventArgs e1) =>
                {
                    produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                    ovTXT_Produto.Text = produto.descricao;
                },
                async delegate (string nome) { return await pedidoDAO.findProdutosDoVendedor_ConsultaProdutoAsync(Contexto.Instance.DataHoraAtual.Date, null, false, null, null, nome); },
                null,
                (object s1, DialogClickEventArgs e1) =>
                {
                    produto = null;
                    ovTXT_Produto.Text = string.Empty;
                });
        }

        private async void OvTXT_Filial_Click(object sender, EventArgs e)
        {
            var lista = await DroidUtils.EditTextTask(async delegate () { return await SeletorRepository.FiliaisDoUsuarioAsync(); }, sender);
            abreSeletorPopupLimitado(string.Format(GetString(Resource.String.label_informe_a_filial), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.consultaprecoestoque_filial))), lista, sender as View,
                (s1, e1) =>
                {
                    filial = ObjectTypeHelper.Cast<UsuarioFilial>(e1.Parent.GetItemAtPosition(e1.Position));
                    ovTXT_Filial.Text = filial.descricao;
                }, eventoLimpar: (s1, e1) =>
                {
                    filial = null;
                    ovTXT_Filial.Text = string.Empty;
                });
        }

        private async void OvBTN_Consultar_Click(object sender, EventArgs e)
        {
            ovBTN_Consultar.Enabled = false;
            try
            {
                var idsProdutos = produto != null ? new List<long> { produto.idProduto } : null;
                var tabelas = await pedidoDAO.findTabelaPrecoPorUsuarioProdutoCondicaoDePagamentoAsync(null, null, idsProdutos, null, null, null, false);

                var retorno = new List<ContainerBuscaPrecoEEstoque>();
                // The stock of a product is read once per payment term, since every table item of
                // that term shows the same stock.
                var estoques = new Dictionary<string, List<global::com.pelnedex.crm.domain.estoque.Estoque>>();
                foreach (var tabela in tabelas)
                {
                    string chave = tabela.IDProduto + "|" + tabela.IDCondicaoDePagamento;
                    if (!estoques.TryGetValue(chave, out var estoque))
                    {
                        estoque = await pedidoDAO.findEstoqueProdutoAsync(tabela.IDProduto, Contexto.Instance.DataHoraAtual.Date, tabela.IDCondicaoDePagamento, filial?.idFilial, true, null);
                        estoques[chave] = estoque;
                    }

                    decimal quantidade = estoque.Sum(x => x.quantidade ?? 0);
                    retorno.Add(new ContainerBuscaPrecoEEstoque
                    {
                        // these price tables carry no negotiation type: the row is a product's, not a machine's
                        PVTipoDeNegociacaoEntidade = new CRM.Entidades.entidades.PVTipoDeNegociacao(),
                        Produto = tabela.produto_descricao,
                        PVTabelaPreco = tabela.Descricao,
                        Filial = filial?.descricao ?? string.Join(", ", estoque.Select(x => x.filial_descricao).Where(x => !string.IsNullOrEmpty(x)).Distinct()),
                        ValorUnitario = tabela.preco,
                        ValorUnitarioNaoSocio = tabela.precoCooperado,
                        PorcentagemDescontoMaximoTabelaPrecoItem = tabela.descontoMaximo,
                        Quantidade = quantidade,
                        EstoqueReal = quantidade,
                        SaldoFisicoReal = quantidade,
                        SaldoDisponivelFisico = quantidade,
                        DataAtualizacao = estoque.Max(x => x.dataHoraAtualizacao)
                    });
                }

                ConsultaDePrecoEEstoqueDeProdutosController.parametros = new ContainerBuscaPrecoEEstoque
                {
                    Produto = produto?.descricao,
                    Filial = filial?.descricao
                };
                ConsultaDePrecoEEstoqueDeProdutosController.retorno = retorno;

                DroidUtils.AbreActivity(new Intent(this, typeof(ListaDePrecoEEstoqueDeProdutosActivity)), 0);
            }
            finally
            {
                ovBTN_Consultar.Enabled = true;
            }
        }
    }
}
