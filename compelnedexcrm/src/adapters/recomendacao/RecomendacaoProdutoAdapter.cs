/*
 * Lists product recommendations, one row per Recomendacao, showing date, product class, product,
 * area, dose and computed volume. The recommendation configuration is read once, when the adapter
 * is built. If its type is Aeronave, volume is worked out per tank from tank capacity, quantity
 * and flow; otherwise it is quantity times area. The adapter keeps its own reference to the
 * caller's list beside the base ArrayAdapter storage. AddAll appends to both, while Count and
 * GetView read only that reference.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using Recomendacao = com.pelnedex.crm.domain.recomendacao.Recomendacao;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.domain.recomendacao;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.recomendacao
{
    public class RecomendacaoProdutoAdapter : ArrayAdapter<Recomendacao>
    {

        Activity context;
        ConfiguradorDeRecomendacao ConfiguradorDeRecomendacao;
        /// <summary>
        /// Same list instance the caller passed, so AddAll also grows the caller's list.
        /// </summary>
        List<Recomendacao> items { get; set; }

        public RecomendacaoProdutoAdapter(Activity context, List<Recomendacao> list) :
            base(context, global::Android.Resource.Layout.SimpleListItem1, list)
        {
            // Loaded once per adapter. A null result falls through to the non-aircraft volume
            // formula in GetView.
            ConfiguradorDeRecomendacao = new ConfiguradorDeRecomendacaoBO().GetByIDGrupoEmpresarial();
            this.context = context;
            items = list;
        }

        /// <summary>
        /// Appends to the base storage and to the own list. Count and GetView use only the own
        /// list, so items added only through the base class would not be shown.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<Recomendacao>());
        }
        public override int Count
        {
            get { return items.Count; }
        }
        public override long GetItemId(int position)
        {
            return (long)position;
        }
        /// <summary>
        /// Each label combines a localized resource string with the item's values. Quantities use
        /// "n2", which gives group separators and two decimals in the current culture.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Recomendacao item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.row_recomendacao_produto, null);


            TextView _txtVw_DataRecomendacao = convertView.FindViewById<TextView>(Resource.Id.recomendacao_produto_txt_data);
            TextView _txtVw_ClasseProduto = convertView.FindViewById<TextView>(Resource.Id.recomendacao_produto_txt_classeproduto);
            TextView _txtVw_Produto = convertView.FindViewById<TextView>(Resource.Id.recomendacao_produto_txt_produto);
            TextView _txtVw_Area = convertView.FindViewById<TextView>(Resource.Id.recomendacao_produto_txt_area);
            TextView _txtVw_Quantidade = convertView.FindViewById<TextView>(Resource.Id.recomendacao_produto_txt_quantidade);
            TextView _txtVw_Volume = convertView.FindViewById<TextView>(Resource.Id.recomendacao_produto_txt_volume);

            // The date is printed in the current culture's short date pattern.
            _txtVw_DataRecomendacao.Text = $"{Application.Context.GetString(Resource.String.recomendacao_produto_dataRecomendacao)}: {item.dataRecomendacao.ToShortDateString()}";
            _txtVw_ClasseProduto.Text = $"{Application.Context.GetString(Resource.String.produto_classe)}: {item.classeProduto_descricao}";
            _txtVw_Produto.Text = item.produto_descricao;
            _txtVw_Area.Text = $"{Application.Context.GetString(Resource.String.recomendacao_produto_area)}: {item.area.ToString("n2")} {item.unidadeMedidaArea_descricao}";
            // The unit of quantity is given per unit of area, with the word "Por" written as
            // literal text.
            _txtVw_Quantidade.Text = $"{Application.Context.GetString(Resource.String.recomendacao_produto_quantidade)}: {item.quantidade.ToString("n2")} {item.unidadeMedida_descricaoQtDest} Por {item.unidadeMedidaArea_descricao}";
            if (ConfiguradorDeRecomendacao?.TipoRecomendacao == TipoDeRecomendacaoEnum.Aeronave)
            {
                // Example: capacity 600, quantity 2 and flow 40 give 600 × 2 / 40 = 30.00 per
                // tank. A missing capacity counts as 0 and gives 0, while a missing flow counts as
                // 1.
                _txtVw_Volume.Text = $"{Application.Context.GetString(Resource.String.recomendacao_produto_volume)} {(item.capacidadeTanque.GetValueOrDefault() * item.quantidade / item.vazaoTanque.GetValueOrDefault(1)).ToString("n2")} {item.unidadeMedida_descricaoQtDest}/{TZ.TXT_TANQUE()}";
            }
            else
            {
                // Example: quantity 2.5 over area 10 gives 25.00 in the quantity unit.
                _txtVw_Volume.Text = $"{Application.Context.GetString(Resource.String.recomendacao_produto_volume)}: {(item.quantidade * item.area).ToString("n2")} {item.unidadeMedida_descricaoQtDest}";
            }

            return convertView;
        }
    }

}
