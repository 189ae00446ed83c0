using System;
using System.Collections;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.utils;
using Contexto = CRM.DAO.Contexto;

namespace com.pelnedex.crm.activities.pedidovenda
{
    /// <summary>
    /// Header of a sales order of the open visit (RegraAtendimento): the order of the extra
    /// "idPedidoVenda", or a new one, held in RegraPedidoVendaNegociacao.pedidoVenda. Billing and
    /// delivery places of the partner, negotiation type, price table, payment condition (of that
    /// table and type), season, delivery date and due date are picked here; saving stores the
    /// header, and the menu opens its products (ConsultaPedidoVendaProdutoActivity), due dates
    /// (ConsultaPedidoVendaVencimentoActivity), note (PedidoVendaObservacaoActivity) and, for a
    /// barter order, the barter terms (PedidoVendaNegociacaoTrocaActivity); finishing validates and
    /// closes the order. A finished order is only shown.
    /// </summary>
    [Activity(Label = "PedidoVendaNegociacaoActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class PedidoVendaNegociacaoActivity : CRMActivity
    {
        private EditText ovTXT_LocalFaturamento => FindViewById<EditText>(Resource.Id.ovTXT_PedidoVendaLocalFaturamento);
        private EditText ovTXT_LocalEntrega => FindViewById<EditText>(Resource.Id.ovTXT_PedidoVendaLocalEntrega);
        private EditText ovTXT_TipoNegociacao => FindViewById<EditText>(Resource.Id.ovTXT_PedidoVendaTipoNegociacao);
        private EditText ovTXT_TabelaDePreco => FindViewById<EditText>(Resource.Id.ovTXT_PedidoVendaTabelaDePreco);
        private EditText ovTXT_CondicaoDePagamento => FindViewById<EditText>(Resource.Id.ovTXT_PedidoVendaCondicaoDePagamento);
        private EditText ovTXT_Safra => FindViewById<EditText>(Resource.Id.ovTXT_PedidoVendaSafra);
        private EditText ovTXT_DataEntrega => FindViewById<EditText>(Resource.Id.ovTXT_PedidoVendaDataEntrega);
        private EditText ovTXT_DataVencimento => FindViewById<EditText>(Resource.Id.ovTXT_PedidoVendaDataVencimento);

        private PedidoVenda pedidoVenda => RegraPedidoVendaNegociacao.pedidoVenda;
        private bool bloqueado => pedidoVenda.finalizado;

        public PedidoVendaNegociacaoActivity() : base(Resource.String.pedidovenda_negociacao, string.Empty, false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.pedido_venda_negociacao);

            var idPedidoVenda = Intent.GetStringExtra("idPedidoVenda");
            RegraPedidoVendaNegociacao.pedidoVenda = string.IsNullOrEmpty(idPedidoVenda)
                ? new PedidoVenda { idAtendimento = RegraAtendimento.atendimento.idAtendimento, dataCadastro = Contexto.Instance.DataHoraAtual }
                : await PedidoVendaRepository.Instance.GetPedidoVendaAsync(Convert.ToInt64(idPedidoVenda));

            PreencheTela();

            ovTXT_LocalFaturamento.Click += OvTXT_LocalFaturamento_Click;
            ovTXT_LocalEntrega.Click += OvTXT_LocalEntrega_Click;
            ovTXT_TipoNegociacao.Click += OvTXT_TipoNegociacao_Click;
            ovTXT_TabelaDePreco.Click += OvTXT_TabelaDePreco_Click;
            ovTXT_CondicaoDePagamento.Click += OvTXT_CondicaoDePagamento_Click;
            ovTXT_Safra.Click += OvTXT_Safra_Click;
            ovTXT_DataEntrega.Click += (s, e) => AbreData(ovTXT_DataEntrega, data => pedidoVenda.dataEntrega = data);
            ovTXT_DataVencimento.Click += (s, e) => AbreData(ovTXT_DataVencimento, data => pedidoVenda.dataDeVencimentoPedido = data);
        }

        private void PreencheTela()
        {
            ovTXT_LocalFaturamento.Text = pedidoVenda.localFaturamento;
            ovTXT_LocalEntrega.Text = pedidoVenda.localEntrega;
            ovTXT_TipoNegociacao.Text = pedidoVenda.tipoNegociacao;
            ovTXT_TabelaDePreco.Text = pedidoVenda.tabelaDePreco;
            ovTXT_CondicaoDePagamento.Text = pedidoVenda.condicaoDePagamento;
            ovTXT_Safra.Text = pedidoVenda.safra;
            ovTXT_DataEntrega.Text = pedidoVenda.dataEntrega?.ToShortDateString();
            ovTXT_DataVencimento.Text = pedidoVenda.dataDeVencimentoPedido?.ToShortDateString();

            foreach (var campo in new[] { ovTXT_LocalFaturamento, ovTXT_LocalEntrega, ovTXT_TipoNegociacao, ovTXT_TabelaDePreco, ovTXT_CondicaoDePagamento, ovTXT_Safra, ovTXT_DataEntrega, ovTXT_DataVencimento })
                campo.Enabled = !bloqueado;
        }

        private void Seleciona(string titulo, IList lista, View sender, Action<object> escolhido)
        {
            abreSeletorPopup(titulo, lista, sender, (s1, e1) =>
            {
                escolhido(lista[e1.Position]);
                PreencheTela();
            });
        }

        private async void OvTXT_LocalFaturamento_Click(object sender, EventArgs e)
        {
            var locais = await SeletorRepository.LocalFaturamentoPorParceiroAsync(RegraAtendimento.atendimento.idParceiro);
            Seleciona(GetString(Resource.String.pedidovenda_local_faturamento), locais, (View)sender, o =>
            {
                var local = (domain.local.Local)o;
                pedidoVenda.idLocalFaturamento = local.idLocal;
                pedidoVenda.localFaturamento = local.descricao;
            });
        }

        private async void OvTXT_LocalEntrega_Click(object sender, EventArgs e)
        {
            var locais = await SeletorRepository.LocalEntregaFaturamentoPorParceiroAsync(RegraAtendimento.atendimento.idParceiro);
            Seleciona(GetString(Resource.String.pedidovenda_local_entrega), locais, (View)sender, o =>
            {
                var local = (domain.local.Local)o;
                pedidoVenda.idLocalEntrega = local.idLocal;
                pedidoVenda.localEntrega = local.descricao;
            });
        }

        private async void OvTXT_TipoNegociacao_Click(object sender, EventArgs e)
        {
            var tipos = await SeletorRepository.TipoNegociacaoAsync();
            Seleciona(GetString(Resource.String.pedidovenda_tipo_negociacao), tipos, (View)sender, o =>
            {
                var tipo = (domain.tiponegociacao.TipoNegociacao)o;
                pedidoVenda.idTipoNegociacao = tipo.idTipoNegociacao;
                pedidoVenda.tipoNegociacao = tipo.descricao;
                // The payment condition depends on the negotiation type.
                pedidoVenda.idCondicaoDePagamento = null;
                pedidoVenda.condicaoDePagamento = null;
            });
        }

        private async void OvTXT_TabelaDePreco_Click(object sender, EventArgs e)
        {
            var tabelas = await SeletorRepository.TabelaPrecoPorVendedor();
            Seleciona(GetString(Resource.String.pedidovenda_tabela_preco), tabelas, (View)sender, async o =>
            {
                var tabela = (domain.tabelapreco.TabelaDePreco)o;
                // Items outside the new table are removed from the order first.
                if (pedidoVenda.idPedidoVenda != -1)
                {
                    var removidos = await RegraPedidoVendaNegociacao.RemoverItensForaDaTabela(tabela);
                    if (!string.IsNullOrEmpty(removidos))
                        DroidUtils.MostraMensagem(removidos);
                }
                pedidoVenda.idTabelaDePreco = tabela.IDTabelaDePreco;
                pedidoVenda.tabelaDePreco = tabela.Descricao;
                pedidoVenda.idCondicaoDePagamento = null;
                pedidoVenda.condicaoDePagamento = null;
                PreencheTela();
            });
        }

        private async void OvTXT_CondicaoDePagamento_Click(object sender, EventArgs e)
        {
            if (pedidoVenda.idTabelaDePreco == null || pedidoVenda.idTipoNegociacao == null)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.pedidovenda_tabela_tipo_antes));
                return;
            }

            var condicoes = await SeletorRepository.findCondicaoPagamentoVendedorPorTabelaPrecoPedidoVenda(Contexto.Instance.DataHoraAtual, pedidoVenda.idTabelaDePreco.Value, pedidoVenda.idTipoNegociacao.Value);
            Seleciona(GetString(Resource.String.pedidovenda_condicao_pagamento), condicoes, (View)sender, o =>
            {
                var condicao = (domain.condicaopagamento.CondicaoDePagamento)o;
                pedidoVenda.idCondicaoDePagamento = condicao.idCondicaoPagamento;
                pedidoVenda.condicaoDePagamento = condicao.descricao;
                pedidoVenda.troca = condicao.troca;
            });
        }

        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {
            var safras = await SeletorRepository.SafrasAsync();
            Seleciona(GetString(Resource.String.pedidovenda_safra), safras, (View)sender, async o =>
            {
                var safra = (domain.safra.Safra)o;
                pedidoVenda.iDSafra = safra.idSafra;
                pedidoVenda.safra = safra.descricao;
                pedidoVenda.areaPlanoSafra = await RegraPedidoVendaNegociacao.GetAreaPlanoSafra(safra.idSafra, RegraAtendimento.atendimento.idParceiro);
            });
        }

        private void AbreData(EditText campo, Action<DateTime?> atribui)
        {
            var data = campo.Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            new DatePickerDialog(this, (picker, arg) =>
            {
                campo.Text = arg.Date.ToShortDateString();
                atribui(arg.Date);
            }, data.Year, data.Month - 1, data.Day).Show();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.pedidovenda_negociacao, menu);
            menu.FindItem(Resource.Id.pedidovenda_menu_salvar).SetVisible(!bloqueado);
            menu.FindItem(Resource.Id.pedidovenda_menu_finalizar).SetVisible(!bloqueado);
            menu.FindItem(Resource.Id.pedidovenda_menu_excluir).SetVisible(!bloqueado);
            menu.FindItem(Resource.Id.pedidovenda_menu_troca).SetVisible(pedidoVenda.troca);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.pedidovenda_menu_salvar:
                    Salvar(false);
                    break;
                case Resource.Id.pedidovenda_menu_finalizar:
                    Salvar(true);
                    break;
                case Resource.Id.pedidovenda_menu_excluir:
                    abreConfirmacao(Resource.String.Confirmacao, Resource.String.pedidovenda_excluir_pergunta, (s, a) =>
                    {
                        if (pedidoVenda.idPedidoVenda == -1 || RegraPedidoVendaNegociacao.ExcluirPedidoVenda(pedidoVenda.idPedidoVenda))
                            Finish();
                    }, (s, a) => { });
                    break;
                case Resource.Id.pedidovenda_menu_produtos:
                    AbreComPedidoSalvo(() =>
                    {
                        var intent = new Intent(this, typeof(ConsultaPedidoVendaProdutoActivity));
                        intent.PutExtra("idTabelaPreco", pedidoVenda.idTabelaDePreco?.ToString());
                        intent.PutExtra("idCondicaoDePagamento", pedidoVenda.idCondicaoDePagamento?.ToString());
                        intent.PutExtra("dataVencimento", pedidoVenda.dataDeVencimentoPedido?.ToString());
                        return intent;
                    });
                    break;
                case Resource.Id.pedidovenda_menu_vencimentos:
                    AbreComPedidoSalvo(() => new Intent(this, typeof(ConsultaPedidoVendaVencimentoActivity)));
                    break;
                case Resource.Id.pedidovenda_menu_observacao:
                    AbreComPedidoSalvo(() => new Intent(this, typeof(PedidoVendaObservacaoActivity)));
                    break;
                case Resource.Id.pedidovenda_menu_troca:
                    AbreComPedidoSalvo(() => new Intent(this, typeof(PedidoVendaNegociacaoTrocaActivity)));
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The detail screens work on the stored order, so an unsaved header is saved (without the
        /// finishing checks) before one of them opens.
        /// </summary>
        private async void AbreComPedidoSalvo(Func<Intent> intent)
        {
            if (!bloqueado && !await RegraPedidoVendaNegociacao.SalvarPedidoVenda(pedidoVenda, false))
                return;
            StartActivityForResult(intent(), 0);
        }

        private async void Salvar(bool finalizar)
        {
            if (await RegraPedidoVendaNegociacao.SalvarPedidoVenda(pedidoVenda, finalizar, finalizar))
            {
                if (finalizar)
                {
                    SetResult(Result.Ok);
                    Finish();
                }
                else
                    DroidUtils.MostraMensagem(GetString(Resource.String.pedidovenda_salvo));
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            PreencheTela();
        }
    }
}
