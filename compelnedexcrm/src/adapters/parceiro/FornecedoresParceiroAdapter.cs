using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.parceirofornecedor;
using CRM.DAO;
using CRM.Regras.regras;
using Java.Lang;
using System.Collections.Generic;
using static Android.Views.ViewGroup;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class FornecedoresParceiroAdapter : BaseAdapter<ParceiroFornecedor>
    {
        private string FORNECEDOR_EXIBIRTIPOFORNECEDOR = "0";
        private string FORNECEDOR_EXIBIRSAFRA = "0";
        private string FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO = "2";

        private Activity context;

        public override ParceiroFornecedor this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return items[position].IDFornecedor;
        }

        public List<ParceiroFornecedor> items { get; set; }

        public FornecedoresParceiroAdapter(Activity context, List<ParceiroFornecedor> list)
        {
            this.context = context;
            items = list;
            ConfiguracoesBO configuracao = new ConfiguracoesBO();
            FORNECEDOR_EXIBIRTIPOFORNECEDOR = configuracao.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBIRTIPOFORNECEDOR) ?? "0";
            FORNECEDOR_EXIBIRSAFRA = configuracao.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBIRSAFRA) ?? "0";
            FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO = configuracao.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO) ?? "2";
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ParceiroFornecedor item = this[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.fragment_parceiro_distribuidor_listcustom, null);
            }
            view.FindViewById<TextView>(Resource.Id.txtdescricao).Text = item.Descricao;

            if (FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO == "2")
            {
                view.FindViewById<TextView>(Resource.Id.txtclasseprodutotitle).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.txtclasseproduto).Visibility = ViewStates.Gone;
            }
            if (FORNECEDOR_EXIBIRTIPOFORNECEDOR != "0")
            {
                view.FindViewById<TextView>(Resource.Id.txttiporepresentante).Text = item.TipoFornecedor;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.txttiporepresentantetitle).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.txttiporepresentante).Visibility = ViewStates.Gone;
            }
            view.FindViewById<TextView>(Resource.Id.txtclasseproduto).Text = item.ClasseDeProduto;
            if (FORNECEDOR_EXIBIRSAFRA != "0")
            {
                view.FindViewById<TextView>(Resource.Id.txtsafra).Text = item.Safra;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.txtsafratitle).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.txtsafra).Visibility = ViewStates.Gone;
            }
            view.FindViewById<TextView>(Resource.Id.txtvigencia).Text = (item.DataInicioVigencia?.ToShortDateString() ?? "INDETERMINADO") + " até " + (item.DataFimVigencia?.ToShortDateString() ?? "INDETERMINADO");
            view.FindViewById<TextView>(Resource.Id.txtparticipacao).Text = string.Format("{0} %", item.PercentualParticipacao);

            return view;
        }
    }
}
