using Android.App;
using Android.Widget;
using Android.Views;
using System;
using System.Collections.Generic;
using CRM.Entidades.enums;
using System.Linq;
using CRM.Entidades.entidades;
using Java.Lang;
using com.pelnedex.crm.arquitetura.cm.geral;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class ParceiroAvalistaAdapter : ArrayAdapter<ParceiroAvalista>
    {
        Activity context;
        public List<ParceiroAvalista> items { get; set; }

        public ParceiroAvalistaAdapter(Activity context, List<ParceiroAvalista> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<ParceiroAvalista>());
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        private List<string> RegimeDescricao = new List<string>
        {
            TZ.TXT_COMUNHAO_PARCIAL_BENS(),
            TZ.TXT_PARTICIPACAO_FINAL_AQUESTOS(),
            TZ.TXT_SEPARACAO_TOTAL_BENS(),
            TZ.TXT_COMUNHAO_TOTAL_BENS()
        };


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ParceiroAvalista avalista = items[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.listitem_parceiro_avalista, null);
            }

            TextView ovTXT_AvalistaNome = view.FindViewById<TextView>(Resource.Id.ovTXT_AVALISTANOME);
            TextView ovTXT_AvalistaCpfCnpj = view.FindViewById<TextView>(Resource.Id.ovTXT_AVALISTACPFCNPJ);
            TextView ovTXT_FonoNomeConjuge = view.FindViewById<TextView>(Resource.Id.ovTXT_FonoNomeConjuge);
            TextView ovTXT_AcsNomeConjuge = view.FindViewById<TextView>(Resource.Id.ovTXT_AcsNomeConjuge);
            TextView ovTXT_RegimeCasamento = view.FindViewById<TextView>(Resource.Id.ovTXT_RegimeCasamento);
            TextView ovTXT_FonoAvalistaTelefone = view.FindViewById<TextView>(Resource.Id.ovTXT_AvalistaTelefone);
            TextView ovTXT_NumeroMatriculaCooperado = view.FindViewById<TextView>(Resource.Id.ovTXT_NumeroMatriculaCooperado);
            TextView ovTXT_AvalistaSituacao = view.FindViewById<TextView>(Resource.Id.ovTXT_AVALISTASITUACAO);
            TextView ovTXT_AvalistaEnderco = view.FindViewById<TextView>(Resource.Id.ovTXT_AVALISTAENDERECO);

            ovTXT_FonoNomeConjuge.Visibility = Android.Views.ViewStates.Visible;
            ovTXT_AcsNomeConjuge.Visibility = Android.Views.ViewStates.Visible;
            ovTXT_RegimeCasamento.Visibility = Android.Views.ViewStates.Visible;
            ovTXT_FonoAvalistaTelefone.Visibility = Android.Views.ViewStates.Visible;
            ovTXT_NumeroMatriculaCooperado.Visibility = Android.Views.ViewStates.Visible;
            ovTXT_AvalistaSituacao.Visibility = Android.Views.ViewStates.Visible;

            string DescricaoCPF = MobileContext.Instance.getNomenclaturaCPF();
            string DescricaoCPFCNPJ = MobileContext.Instance.getNomenclaturaCPFCNPJ();

            if (avalista.AvalistaTipoPessoa == TipoDePessoaEnum.PESSOA_FISICA)
            {
                if (!string.IsNullOrEmpty(avalista.AvalistaNomeConjuge) && !string.IsNullOrWhiteSpace(avalista.AvalistaNomeConjuge))
                {
                    ovTXT_AvalistaNome.Text = avalista.AvalistaNome;
                    ovTXT_AvalistaCpfCnpj.Text = string.Format("{0}: {1}", DescricaoCPFCNPJ, Convert.ToString(avalista.AvalistaCPFCNPJ));

                    ovTXT_FonoNomeConjuge.Text = "Nome Cônjuge: " + avalista.AvalistaNomeConjuge;
                    ovTXT_AcsNomeConjuge.Text = string.Format("{0} Cônjuge: {1}", DescricaoCPF, Convert.ToString(avalista.AvalistaCpfConjuge));
                    ovTXT_RegimeCasamento.Text = "Regime de Casamento: " + avalista.AvalistaRegimeCasamentoDescricao;

                    ovTXT_FonoAvalistaTelefone.Text = "Telefone: " + avalista.AvalistaTelefone;

                    ovTXT_NumeroMatriculaCooperado.Visibility = ViewStates.Gone;

                    ovTXT_AvalistaSituacao.Text = TZ.TXT_SITUACAO() + ": " + avalista.AvalistaSituacaoDescricao;
                    ovTXT_AvalistaEnderco.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovTXT_AvalistaNome.Text = avalista.AvalistaNome;
                    ovTXT_AvalistaCpfCnpj.Text = string.Format("{0}: {1}", DescricaoCPFCNPJ, Convert.ToString(avalista.AvalistaCPFCNPJ));

                    ovTXT_NumeroMatriculaCooperado.Text = "Número  Matrícula Cooperado: " + Convert.ToString(avalista.AvalistaNumeroMatricula);

                    ovTXT_FonoNomeConjuge.Visibility = ViewStates.Gone;
                    ovTXT_AcsNomeConjuge.Visibility = ViewStates.Gone;
                    ovTXT_RegimeCasamento.Visibility = ViewStates.Gone;
                    ovTXT_FonoAvalistaTelefone.Visibility = ViewStates.Gone;
                    ovTXT_AvalistaSituacao.Text = TZ.TXT_SITUACAO() + ": " + avalista.AvalistaSituacaoDescricao;
                    ovTXT_AvalistaEnderco.Visibility = ViewStates.Gone;

                }
            }

            else
            {
                ovTXT_AvalistaNome.Text = avalista.AvalistaNome;
                ovTXT_AvalistaCpfCnpj.Text = string.Format("{0}: {1}", DescricaoCPFCNPJ, Convert.ToString(avalista.AvalistaCPFCNPJ));

                ovTXT_FonoNomeConjuge.Visibility = ViewStates.Gone;
                ovTXT_AcsNomeConjuge.Visibility = ViewStates.Gone;
                ovTXT_RegimeCasamento.Visibility = ViewStates.Gone;

                ovTXT_NumeroMatriculaCooperado.Text = "Número  Matrícula Cooperado: " + Convert.ToString(avalista.AvalistaNumeroMatricula);
                ovTXT_FonoAvalistaTelefone.Text = "Telefone: " + avalista.AvalistaTelefone;

                ovTXT_AvalistaSituacao.Text = TZ.TXT_SITUACAO() + ": " + avalista.AvalistaSituacaoDescricao;
            }



            return view;
        }
    }
}
