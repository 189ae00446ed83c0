using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using System.Collections;
using com.pelnedex.crm.domain.acompanhamentosafra;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.arquitetura.cm.geral;

using com.pelnedex.crm.activities.acompanhamentosafra;
using com.pelnedex.crm.arquitetura.repository.acompanhamentosafra;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.parceiro;

namespace com.pelnedex.crm.adapters.acompanhamentosafra
{
    #region [SafraDoAcompanhamentoAdapter (Adapter)]
    public class SafraDoAcompanhamentoAdapter : ArrayAdapter<SafraDoAcompanhamento>
    {
        private Activity context;
        private List<SafraDoAcompanhamento> items { get; set; }

        public SafraDoAcompanhamentoAdapter(Activity context, List<SafraDoAcompanhamento> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list) 
        {
            this.context = context;
            items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<SafraDoAcompanhamento>());
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SafraDoAcompanhamento item = items[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.safra_acompanhamento_item_adapter, null);

            TextView item_txtIdSafra = view.FindViewById<TextView>(Resource.Id.grid_telaSafraAcompanhamentoPrincipal_txtIdSafra);
            TextView item_txtSafra = view.FindViewById<TextView>(Resource.Id.grid_telaSafraAcompanhamentoPrincipal_txtSafra);
            TextView item_txtPercentualPlantio = view.FindViewById<TextView>(Resource.Id.grid_telaSafraAcompanhamentoPrincipal_txtPercentualPlantio);
            TextView item_txtPercentualColheita = view.FindViewById<TextView>(Resource.Id.grid_telaSafraAcompanhamentoPrincipal_txtPercentualColheita);
            TextView item_txtPercentualProdutividade = view.FindViewById<TextView>(Resource.Id.grid_telaSafraAcompanhamentoPrincipal_txtProdutividade);
            TextView item_txtObservacao = view.FindViewById<TextView>(Resource.Id.grid_telaSafraAcompanhamentoPrincipal_txtObservacao);
            TextView grid_telaSafraAcompanhamentoPrincipal_txtLbl_UniMedProdutividade = view.FindViewById<TextView>(Resource.Id.grid_telaSafraAcompanhamentoPrincipal_txtLbl_UniMedProdutividade);

            item_txtIdSafra.Text = item.idsafra.Value.ToString();
            item_txtSafra.Text = item.safra;
            item_txtPercentualPlantio.Text = item.percentualplantio != null ? item.percentualplantio.Value.ToString() : null;
            item_txtPercentualColheita.Text = item.percentualcolheita != null ? item.percentualcolheita.Value.ToString() : null;
            item_txtPercentualProdutividade.Text = item.produtividade != null ? item.produtividade.Value.ToString() : null;
            item_txtObservacao.Text = item.observacao;

            Safra safra = SafraRepository.Instance.findSafra_SafraDoAcompanhamento(item.idsafra.Value);
            grid_telaSafraAcompanhamentoPrincipal_txtLbl_UniMedProdutividade.Text = safra != null ? String.Format("{0} por {1}", safra.siglaUnidMedProdutividade, MobileContext.Instance.getUnidadeMedidaAreaConfig()) : String.Format("por {0}", MobileContext.Instance.getUnidadeMedidaAreaConfig());

            return view;
        }
    }
    #endregion

    #region [AcompanhamentoSafraAdapter (Adapter)]
    public class AcompanhamentoSafraAdapter : ArrayAdapter<AcompanhamentoSafra>
    {
        private Activity context;
        private List<AcompanhamentoSafra> items { get; set; }

        public AcompanhamentoSafraAdapter(Activity context, List<AcompanhamentoSafra> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<AcompanhamentoSafra>());
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            AcompanhamentoSafra item = items[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.condicoes_do_tempo_item_adapter, null);

            TextView arqcond_main_parceiro_item_txtData = view.FindViewById<TextView>(Resource.Id.arqcond_main_parceiro_item_txtData);
            TextView arqcond_main_parceiro_item_txtMm = view.FindViewById<TextView>(Resource.Id.arqcond_main_parceiro_item_txtMm);
            TextView arqcond_main_parceiro_item_txtTMin = view.FindViewById<TextView>(Resource.Id.arqcond_main_parceiro_item_txtTMin);
            TextView arqcond_main_parceiro_item_txtTMax = view.FindViewById<TextView>(Resource.Id.arqcond_main_parceiro_item_txtTMax);

            arqcond_main_parceiro_item_txtData.Text = item.dataCadastro.HasValue ? item.dataCadastro.Value.ToShortDateString() : string.Empty;
            arqcond_main_parceiro_item_txtMm.Text = item.quantidaDeChuva != null ? item.quantidaDeChuva.Value.ToString() : null;
            arqcond_main_parceiro_item_txtTMin.Text = item.temperaturaMinima != null ? item.temperaturaMinima.Value.ToString() : null;
            arqcond_main_parceiro_item_txtTMax.Text = item.temperaturaMaxima != null ? item.temperaturaMaxima.Value.ToString() : null;

            return view;
        }
    }
    #endregion

}
