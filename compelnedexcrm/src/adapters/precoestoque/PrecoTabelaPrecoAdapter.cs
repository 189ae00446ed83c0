using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities.precoestoque;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.domain.tabelapreco;

using CRM.DAO;
using CRM.Entidades.container;
using CRM.Regras.regras;

namespace com.pelnedex.crm.adapters.precoestoque
{
    public class PrecoTabelaPrecoAdapter : ArrayAdapter<TabelaDePreco>
    {
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Produto;
            internal TextView ovTXT_Preco;
            internal TextView ovTXT_PrecoBase;
            internal TextView ovTXT_PrecoCooperado;
            internal TextView ovTXT_Tabela;
            internal TextView ovTXT_Similaridade;
            internal TableLayout ovTL_PrecoEstoque;
            internal TextView ovTXT_Custo;
            internal TextView ovTXT_Margem;
            internal TextView ovTXT_ValidoAte;
            internal TextView ovLBL_Preco;
            internal TextView ovLBL_PrecoBase;
            internal TextView ovLBL_PrecoCooperado;
            internal TextView ovLBL_Custo;
            internal TextView ovLBL_Margem;
        }

        private DateTime? DataVencimento;
        private bool SemVinculoTabelaTabela;
        private Activity context;
        private List<TabelaDePreco> items { get; set; }

        private bool consultaEstoqueTabelaPrecoEstoque = new UsuarioBO().Get(Contexto.Instance.IDUsuario).Consultaestoquetabelaprecoestoque == 1;
        private string TABELADEPRECO_EXIBIRDOLAR = new ConfiguracoesBO().GetValorConfiguracao(DCConfiguracao.TABELADEPRECO_EXIBIRDOLAR) ?? "0";
        private string CONSULTATABELAPRECO_EXIBIRCUSTO = new ConfiguracoesBO().GetValorConfiguracao(DCConfiguracao.CONSULTATABELAPRECO_EXIBIRCUSTO) ?? "0";
        private string CONSULTAPRODUTO_EXIBIR_MARGEM = new ConfiguracoesBO().GetValorConfiguracao(DCConfiguracao.CONSULTAPRODUTO_EXIBIR_MARGEM) ?? "0";
        private string CONSULTAPRODUTO_HABILITAR_DATAVENCIMENTO = new ConfiguracoesBO().GetValorConfiguracao(DCConfiguracao.CONSULTAPRODUTO_HABILITAR_DATAVENCIMENTO) ?? "0";
        private string CONSULTAPRODUTO_DESABILITAR_DESCTABELAPRECO = new ConfiguracoesBO().GetValorConfiguracao(DCConfiguracao.CONSULTAPRODUTO_DESABILITAR_DESCTABELAPRECO) ?? "0";

        private bool ExibeCustoTabelaPrecoPerfil = TabelaPrecoRepository.Instance.PossuiTabelaPrecoCustoPerfil();

        private System.Globalization.NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter();
        private System.Globalization.NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao());

        public PrecoTabelaPrecoAdapter(Activity context, List<TabelaDePreco> list, DateTime? dataVencimento, bool semVinculoTabelaTabela) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
            this.DataVencimento = dataVencimento;
            this.SemVinculoTabelaTabela = semVinculoTabelaTabela;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<TabelaDePreco>());
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TabelaDePreco item = items[position];
            ViewHolder holder;
            decimal valor;
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.consulta_estoque_view_holder, null, false);

                holder.ovTXT_Produto = convertView.FindViewById<TextView>(Resource.Id.txvProdutoDesc);
                holder.ovLBL_Preco = convertView.FindViewById<TextView>(Resource.Id.lblPreco);
                holder.ovTXT_Preco = convertView.FindViewById<TextView>(Resource.Id.txvPrecoValor);
                holder.ovLBL_PrecoBase = convertView.FindViewById<TextView>(Resource.Id.lblPrecoBase);
                holder.ovTXT_PrecoBase = convertView.FindViewById<TextView>(Resource.Id.txvPrecoBaseValor);
                holder.ovLBL_PrecoCooperado = convertView.FindViewById<TextView>(Resource.Id.lblPrecoCooperado);
                holder.ovTXT_PrecoCooperado = convertView.FindViewById<TextView>(Resource.Id.txvPrecoCooperadoValor);
                holder.ovTXT_Tabela = convertView.FindViewById<TextView>(Resource.Id.txvTabelaDesc);
                holder.ovTXT_Similaridade = convertView.FindViewById<TextView>(Resource.Id.txvSimilaridadeValor);
                holder.ovTL_PrecoEstoque = convertView.FindViewById<TableLayout>(Resource.Id.tlPrecoEstoque);
                holder.ovLBL_Custo = convertView.FindViewById<TextView>(Resource.Id.lblCusto);
                holder.ovTXT_Custo = convertView.FindViewById<TextView>(Resource.Id.txvCustoValor);
                holder.ovLBL_Margem = convertView.FindViewById<TextView>(Resource.Id.lblMargem);
                holder.ovTXT_Margem = convertView.FindViewById<TextView>(Resource.Id.txvMargemValor);
                holder.ovTXT_ValidoAte = convertView.FindViewById<TextView>(Resource.Id.txvValidoAteValor);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            valor = item.preco;
            if (item.preco <= 0)
            {
                valor = new TabelaDePrecoBO().GetPrecoByIdItemTabelaDePreco(item.idItemTabelaPreco);
            }

            if (item.Dolar && TABELADEPRECO_EXIBIRDOLAR.Equals("1"))
            {
                this.configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar));
            }


            string simboloMonetario = this.configMonetariaComPrefixo.CurrencySymbol.Trim();
            holder.ovLBL_Preco.Text = context.GetString(Resource.String.label_preco, simboloMonetario).Replace("SIMBOLO_MONETARIO", simboloMonetario);
            holder.ovLBL_PrecoBase.Text = context.GetString(Resource.String.label_precobase, simboloMonetario).Replace("SIMBOLO_MONETARIO", simboloMonetario);
            holder.ovTXT_PrecoBase.Text = String.Format(this.configMonetariaSemPrefixo, "{0:C}", valor);

            if (item.precoCooperado != null && item.precoCooperado > 0)
            {
                holder.ovLBL_PrecoCooperado.Text = context.GetString(Resource.String.label_precocooperado, simboloMonetario).Replace("SIMBOLO_MONETARIO", simboloMonetario);
                holder.ovTXT_PrecoCooperado.Text = String.Format(this.configMonetariaSemPrefixo, "{0:C}", item.precoCooperado);
            }
            else
            {
                holder.ovLBL_PrecoCooperado.Visibility = ViewStates.Gone;
                holder.ovTXT_PrecoCooperado.Visibility = ViewStates.Gone;
            }

            holder.ovLBL_Custo.Text = context.GetString(Resource.String.label_custo, simboloMonetario).Replace("SIMBOLO_MONETARIO", simboloMonetario);
            holder.ovTXT_Custo.Text = String.Format(this.configMonetariaSemPrefixo, "{0:C}", item.custo);

            holder.ovLBL_Margem.Text = context.GetString(Resource.String.label_margem);
            holder.ovTXT_Margem.Text = (valor != 0 ? ((valor - item.custo) / valor * 100).ToString("n2") + "%" : 0.ToString("n2") + "%");

            if (item.custo <= 0 || !("1".Equals(this.CONSULTAPRODUTO_EXIBIR_MARGEM)))
            {
                holder.ovLBL_Margem.Visibility = ViewStates.Gone;
                holder.ovTXT_Margem.Visibility = ViewStates.Gone;
            }
            else
            {
                holder.ovLBL_Margem.Visibility = ViewStates.Visible;
                holder.ovTXT_Margem.Visibility = ViewStates.Visible;
            }

            if (!"1".Equals(this.CONSULTAPRODUTO_HABILITAR_DATAVENCIMENTO))
            {
                holder.ovTXT_PrecoBase.Visibility = ViewStates.Invisible;
                holder.ovLBL_PrecoBase.Visibility = ViewStates.Invisible;
            }

            if (!(CONSULTATABELAPRECO_EXIBIRCUSTO.Equals("1") && ExibeCustoTabelaPrecoPerfil))
            {
                holder.ovLBL_Custo.Visibility = ViewStates.Gone;
                holder.ovTXT_Custo.Visibility = ViewStates.Gone;
            }

            if ("1".Equals(this.CONSULTAPRODUTO_DESABILITAR_DESCTABELAPRECO))
            {
                holder.ovTXT_Tabela.Visibility = ViewStates.Invisible;
            }

            if (!consultaEstoqueTabelaPrecoEstoque && !item.produtoDisponivel)
                holder.ovTXT_Produto.TextFormatted = Html.FromHtml(item.produto_descricao + " - <i>" + Android.App.Application.Context.Resources.GetString(Resource.String.produto_indisponivel) + "</i>");
            else
                holder.ovTXT_Produto.Text = item.produto_descricao;

            ContainerPedidoVendaParametroCalculoValorUnitario containerValorUnitario = new ContainerPedidoVendaParametroCalculoValorUnitario()
            {
                IDCondicaoDePagamento = item.IDCondicaoDePagamento ?? 0,
                IDTabelaDePreco = item.IDTabelaDePreco,
                IDProduto = item.IDProduto,
                ValorUnitario = valor,
                DataVencimento = this.DataVencimento,
                CasasDecimais = this.configMonetariaSemPrefixo.CurrencyDecimalDigits,
            };

            var valorUnitario = new PedidoVendaBO().CalculaValorUnitario(containerValorUnitario, false);

            if (this.SemVinculoTabelaTabela)
            {
                holder.ovTXT_Preco.Text = string.Empty;
                holder.ovTXT_Tabela.Text = Android.App.Application.Context.Resources.GetString(Resource.String.preco_unico);
            }
            else
            {
                holder.ovTXT_Preco.Text = String.Format(this.configMonetariaSemPrefixo, "{0:C}", valorUnitario);
                holder.ovTXT_Tabela.Text = item.Descricao;
            }

            holder.ovTXT_Similaridade.Text = item.produto_superior_descricao;
            holder.ovTXT_ValidoAte.Text = item.ValidoAte?.ToShortDateString() ?? "-";

            convertView.SetBackgroundColor(Color.Transparent);

            if (ConsultaPrecoEstoqueActivity.posicaoSelecionada != null)
            {
                if (ConsultaPrecoEstoqueActivity.posicaoSelecionada.Value == position)
                {
                    convertView.SetBackgroundColor(Color.LightGray);
                }
                else
                {
                    convertView.SetBackgroundColor(Color.Transparent);
                }
            }

            return convertView;
        }
    }
}
