using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Linq;

namespace com.pelnedex.crm.adapters.pedido
{
    class FreteAdapter : Android.Widget.BaseExpandableListAdapter
    {
        Android.App.Activity context;

        private System.Collections.Generic.List<PedidoFreteAgrupado> grupos { get; set; }
        private System.Collections.Generic.List<PedidoFrete> fretes { get; set; }

        public FreteAdapter(Android.App.Activity context, System.Collections.Generic.List<PedidoFrete> fretes)
        {
            this.context = context;
            this.fretes = fretes;

            grupos = fretes.GroupBy(frete => new { idagrupamento = frete.IDAgrupamento, agrupamento = frete.Agrupamento, tipofrete = frete.TipoFrete, idfilial = frete.IDFilial, filial = frete.Filial, idlocalentrega = frete.IDLocalEntrega, localentrega = frete.LocalEntrega, dataentrega = frete.DataEntrega }).Select(grupo => new PedidoFreteAgrupado
            {
                IDAgrupamento = grupo.Key.idagrupamento,
                Agrupamento = grupo.Key.agrupamento,
                IDFilial = grupo.Key.idfilial,
                Filial = grupo.Key.filial,
                DataEntrega = grupo.Key.dataentrega,
                IDLocalEntrega = grupo.Key.idlocalentrega,
                LocalEntrega = grupo.Key.localentrega,
                IDVinculoLocalFilial = grupo.First().IDVinculoLocalFilial,
                Distancia = grupo.First().Distancia,
                Peso = grupo.Sum(g => g.Peso),
                Volume = grupo.Sum(g => g.Volume),
                ValorItem = grupo.Sum(g => g.ValorItem),
                TipoFrete = Convert.ToInt32(grupo.Key.tipofrete),
                IDTabelaPrecoFrete = grupo.First().IDTabelaPrecoFrete,
                IDFaixaPrecoFrete = grupo.First().IDFaixaPrecoFrete,
                Valor = grupo.Sum(g => g.Valor),
                ValorCalculado = grupo.Sum(g => g.ValorCalculado)
            }).ToList();
        }

        public override int GroupCount
        {
            get { return grupos.Count; }
        }

        public override bool HasStableIds
        {
            get { return true; }
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new global::com.pelnedex.crm.utils.JavaObject<PedidoFrete>(fretes.Where(pf => pf.IDAgrupamento == (groupPosition + 1)).ElementAt(childPosition));
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return fretes.Where(pf => pf.IDAgrupamento == (groupPosition + 1)).ElementAt(childPosition).IDPedidoFrete;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return fretes.Where(pf => pf.IDAgrupamento == (groupPosition + 1)).Count();
        }

        public override Android.Views.View GetChildView(int groupPosition, int childPosition, bool isLastChild, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            PedidoFrete frete = fretes.Where(pf => pf.IDAgrupamento == (groupPosition + 1)).ElementAt(childPosition);

            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_lista_frete_item, null);

            var txtProduto = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_item_TXT_descricao);
            var txtPeso = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_item_TXT_peso);
            var txtVolume = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_item_TXT_volume);
            var txtValor = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_item_valor);

            txtProduto.Text = frete.Produto;
            txtPeso.Text = string.Format("{0}kg", frete.Peso.ToNumero(3));
            txtVolume.Text = string.Format("{0}m³", frete.Volume.GetValueOrDefault().ToNumero(3));
            txtValor.Text = string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL_BRASIL)), "{0:C}", frete.Valor.HasValue? frete.Valor.Value : 0);

            return view;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new global::com.pelnedex.crm.utils.JavaObject<PedidoFreteAgrupado>(grupos.ElementAt(groupPosition));
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition + 1;
        }

        public override Android.Views.View GetGroupView(int groupPosition, bool isExpanded, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            PedidoFreteAgrupado grupo = grupos.Where(pfa => pfa.IDAgrupamento == (groupPosition + 1)).FirstOrDefault();

            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_lista_frete_grupo, null);

            var txtTipo = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_grupo_TXT_tipo);
            var txtDescricao = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_grupo_TXT_descricao);
            var txtEmPrevisao = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_grupo_TXT_emprevisao);
            var txtPeso = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_grupo_TXT_peso);
            var txtVolume = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_grupo_TXT_volume);
            var txtValor = view.FindViewById<Android.Widget.TextView>(Resource.Id.listaFrete_grupo_TXT_valor);

            txtTipo.Text = ((DCTipoFrete)grupo.TipoFrete).ToDescription();
            txtDescricao.Text = string.Format("de {0} até {1} ({2}km)", grupo.Filial, grupo.LocalEntrega, grupo.Distancia.HasValue? grupo.Distancia.GetValueOrDefault().ToNumero(3) : null);
            txtEmPrevisao.TextFormatted = Android.Text.Html.FromHtml(string.Format("em <b>{0}</b>", grupo.DataEntrega.HasValue? grupo.DataEntrega.GetValueOrDefault().ToShortDateString() : null));
            txtPeso.Text = string.Format("{0}kg", grupo.Peso.ToNumero(3));
            txtVolume.Text = string.Format("{0}m³", grupo.Volume.HasValue? grupo.Volume.GetValueOrDefault().ToNumero(3) : null);
            txtValor.Text = string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL_BRASIL)), "{0:C}", grupo.Valor.Value);

            return view;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }
}
