using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.planodeinsumo;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.planosafra
{
    public class PlanoSafraAdapter : BaseAdapter<PlanoDeInsumo>
    {
        Activity context;
        List<PlanoDeInsumo> items { get; set; }
        private System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);
        private Boolean ExibirVolume;
        private Boolean ExibiPotencialCompra;
       
        public PlanoSafraAdapter(Activity context, List<PlanoDeInsumo> list) : base()
        {
            this.context = context;
            this.items = list;

            ExibirVolume = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool(arquitetura.cm.geral.DCConfiguracao.PLANOSAFRA_EXIBIRCOLUNAPOTENCIALVOLUME, "1");
            ExibiPotencialCompra = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool(arquitetura.cm.geral.DCConfiguracao.PLANOSAFRA_OCULTARPOTENCIAISEMREAL, "1");
        }

        public override PlanoDeInsumo this[int position]
        {
            get { return items[position]; }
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
            PlanoDeInsumo item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.activity_planosafra_cultura_item, null);

            convertView.FindViewById<TextView>(Resource.Id.ovTxt_Safra).Text = item.safra_descricao;
            convertView.FindViewById<TextView>(Resource.Id.ovTxt_Area).Text = this[position].area.ToMetros() + " " + MobileContext.Instance.getUnidadeMedidaAreaConfig();
            convertView.FindViewById<TextView>(Resource.Id.ovTxt_DataAtendimento).Text = (this[position].DataAtendimento == null) ? string.Empty : this[position].DataAtendimento.Value.ToShortDateString();
            convertView.FindViewById<TextView>(Resource.Id.ovTxt_Usuario).Text = this[position].Usuario;
            convertView.FindViewById<TextView>(Resource.Id.ovTxt_Tonelada).Text = string.Format(DCConfiguracoesMascaraNumerica.GetNumberFormatter(2), "{0:0.00}", this[position].volumeTON) + " TON";
            if (!ExibirVolume)
            {
                convertView.FindViewById<TextView>(Resource.Id.ovTxt_Tonelada).Visibility = ViewStates.Gone;
            }
            convertView.FindViewById<TextView>(Resource.Id.ovTxt_NivelTec).Text = item.nivelTec_descricao;
            convertView.FindViewById<TextView>(Resource.Id.ovTxt_TipoParceiro).Text = item.TipoParceiro_descricao;
            if (ExibiPotencialCompra)
            {
                convertView.FindViewById<TextView>(Resource.Id.ovTxt_PotencialCompra).Visibility = ViewStates.Gone;
            }
            convertView.FindViewById<TextView>(Resource.Id.ovTxt_PotencialCompra).Text = (this[position].potencialDeCompraTotal != null) ? string.Format(configMonetaria, "{0:C}", this[position].potencialDeCompraTotal) : null;

            return convertView;
        }
    }
}
