using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.dadoshistorico;
using Java.Interop;
using System.Globalization;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.configuracao;
using static Android.OS.Build;

namespace com.pelnedex.crm.adapters.dadoshistorico
{
    public class DadosHistoricoAdapter : BaseAdapter<DadosHistorico>
    {
        private Activity context;
        private List<DadosHistorico> items { get; set; }

        private Configuracao NOMENCLATURA_ANO_ATUAL = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_ANO_ATUAL);
        private Configuracao NOMENCLATURA_ANO_SEGUNDO = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_ANO_SEGUNDO);
        private Configuracao NOMENCLATURA_ANO_TERCEIRO = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_ANO_TERCEIRO);

        public DadosHistoricoAdapter(Activity context, List<DadosHistorico> list)
        {
            this.context = context;
            this.items = list;
        }

        public override DadosHistorico this[int position]
        {
            get { return this.items[position]; }
        }

        public override int Count
        {
            get { return this.items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            NumberFormatInfo numberFormat = DCConfiguracoesMonetarias.GetNumberFormatter();
            DadosHistorico item = this[position];
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.dadoshistorico_viewmodel, null);

            TextView txtDescricao = convertView.FindViewById<TextView>(Resource.Id.txtDescricao);
            TextView txtValorPrimeiroAno = convertView.FindViewById<TextView>(Resource.Id.txtValorPrimeiroAno);
            TextView txtValorSegundoAno = convertView.FindViewById<TextView>(Resource.Id.txtValorSegundoAno);
            TextView txtValorTerceiroAno = convertView.FindViewById<TextView>(Resource.Id.txtValorTerceiroAno);
            txtDescricao.Text = item.descricao;
            txtValorPrimeiroAno.Text = item.valorPrimeiroAno.HasValue ? string.Format(numberFormat, "{0:C}", item.valorPrimeiroAno.Value) : null;
            txtValorSegundoAno.Text = item.valorSegundoAno.HasValue ? string.Format(numberFormat, "{0:C}", item.valorSegundoAno.Value) : null;
            txtValorTerceiroAno.Text = item.valorTerceiroAno.HasValue ? string.Format(numberFormat, "{0:C}", item.valorTerceiroAno.Value) : null;

            TextView txtTituloPrimeiroAno = convertView.FindViewById<TextView>(Resource.Id.txtTituloPrimeiroAno);
            TextView txtTituloSegundoAno = convertView.FindViewById<TextView>(Resource.Id.txtTituloSegundoAno);
            TextView txtTituloTerceiroAno = convertView.FindViewById<TextView>(Resource.Id.txtTituloTerceiroAno);

            if (NOMENCLATURA_ANO_ATUAL != null && NOMENCLATURA_ANO_ATUAL.valor != null && (!NOMENCLATURA_ANO_ATUAL.valor.Trim().Equals(string.Empty)))
                txtTituloPrimeiroAno.Text = NOMENCLATURA_ANO_ATUAL.valor;
            else
                txtTituloPrimeiroAno.Text = Drarator.Commom.TZ.TXT_ANO_ATUAL();

            if (NOMENCLATURA_ANO_SEGUNDO != null && NOMENCLATURA_ANO_SEGUNDO.valor != null && (!NOMENCLATURA_ANO_SEGUNDO.valor.Trim().Equals(string.Empty)))
                txtTituloSegundoAno.Text = NOMENCLATURA_ANO_SEGUNDO.valor;
            else
                txtTituloSegundoAno.Text = Drarator.Commom.TZ.TXT_ANO_SEGUNDO();

            if (NOMENCLATURA_ANO_TERCEIRO != null && NOMENCLATURA_ANO_TERCEIRO.valor != null && (!NOMENCLATURA_ANO_TERCEIRO.valor.Trim().Equals(string.Empty)))
                txtTituloTerceiroAno.Text = NOMENCLATURA_ANO_TERCEIRO.valor;
            else
                txtTituloTerceiroAno.Text = Drarator.Commom.TZ.TXT_ANO_TERCEIRO();

            return convertView;
        }
    }
}
