using System;
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.activities.servicoatendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using System.Linq;

namespace com.pelnedex.crm.adapters.servicoatendimento {
    public class ServicoAtendimentoListViewAdapter : BaseAdapter<ServicoAtendimento> {
        Activity context;
        private bool EmFluxo;
        public List<ServicoAtendimento> items { get; set; }

        public ServicoAtendimentoListViewAdapter(Activity context, List<ServicoAtendimento> list, bool EmFluxo = false) {
            this.context = context;
            this.items = list;
            this.EmFluxo = EmFluxo;
        }

        public override ServicoAtendimento this[int position] {
            get { return items[position]; }
        }

        public override int Count {
            get { return items.Count; }
        }

        public override long GetItemId(int position) {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            var item = this[position];

            View _inflate = convertView;
            if (_inflate == null) {
                _inflate = context.LayoutInflater.Inflate(2131428298, null);

            }

            var txtTempo = _inflate.FindViewById<TextView>(2131302895);
            var txtTitulo = _inflate.FindViewById<TextView>(2131302925);
            var txtPropriedade = _inflate.FindViewById<TextView>(2131302927);
            var txtResponsavel = _inflate.FindViewById<TextView>(2131302926);
            var ImageIcon = _inflate.FindViewById<TextView>(2131304100);
            var txtImageCount = _inflate.FindViewById<TextView>(2131304101);
            var txtLidoBem = _inflate.FindViewById<CheckedTextView>(2131303847);
            var txtQuilometragem = _inflate.FindViewById<TextView>(2131302898);
            var txtValorQuilometragem = _inflate.FindViewById<TextView>(2131302928);
            var txtParaCobranca = _inflate.FindViewById<TextView>(2131302918);
            ImageIcon.Typeface = Typefaces.get(context, "fonts/fontawesome-webfont.ttf");
            txtImageCount.Typeface = Typefaces.get(context, "fonts/fontawesome-webfont.ttf");

            List<ServicoAtendimentoImagem> listImagens;
            string ImageText = "";
            if (EmFluxo)
            {
                if (item.idServicoAtendimento != null)
                    item.listServicoAtendimentoImagem = InserirServicoAtendimentoActivity.ListServicoFluxo.Where(x => x.idServicoAtendimento == item.idServicoAtendimento).FirstOrDefault().listServicoAtendimentoImagem;
            }
            else
            {
                if (item.idServicoAtendimento != null)
                {
                    item.listServicoAtendimentoImagem = RegraAtendimento.atendimento.listServicoAtendimento.Where(x => x.idServicoAtendimento == item.idServicoAtendimento).FirstOrDefault().listServicoAtendimentoImagem;
                }
            }
            listImagens = (item.listServicoAtendimentoImagem ?? new List<ServicoAtendimentoImagem>()).Where(x => !x.excluido).ToList();


            if (item.QuantidaDeImagemObrigatoria > 0)
            {
                for (int i = 0; i < item.QuantidaDeImagemObrigatoria; i++)
                {
                    ImageText += FAUtil.GetCheatSheet("picture-o") + " ";

                    int maxIndex = listImagens.Count >= item.QuantidaDeImagemObrigatoria ? item.QuantidaDeImagemObrigatoria : listImagens.Count;
                    if (listImagens != null && i == maxIndex - 1)
                    {
                        ImageIcon.Text = ImageText;
                        ImageText = "";
                    }
                }

                txtImageCount.Text = ImageText;
                ImageIcon.Visibility = ViewStates.Visible;
                txtImageCount.Visibility = ViewStates.Visible;
            }
            else
            {
                txtImageCount.Text = ImageText;
                ImageIcon.Visibility = ViewStates.Invisible;
                txtImageCount.Visibility = ViewStates.Invisible;
            }
            txtTempo.Visibility = item.tempo.IsNullOrEmpty() ? ViewStates.Gone : ViewStates.Visible;
            txtQuilometragem.Visibility = item.RequerQuilometragem ? ViewStates.Visible : ViewStates.Gone;
            txtTitulo.Text = item.servico_descricao.PrimeiraLetraMaiuscula();
            if (!string.IsNullOrEmpty(item.propriedade_descricao) && !string.IsNullOrEmpty(item.local_descricao))
                txtPropriedade.Text = string.Format("{0} - {1}", item.propriedade_descricao, item.local_descricao);
            else
                txtPropriedade.Text = !string.IsNullOrEmpty(item.propriedade_descricao) ? item.propriedade_descricao : item.local_descricao;

            txtResponsavel.Text = item.tempo;
            txtValorQuilometragem.Text = item.Quilometragem.ToString();
            txtLidoBem.Visibility = item.leidobem ? ViewStates.Visible : ViewStates.Gone;
            
            var config = new CRM.Regras.regras.ConfiguracoesBO(null, null);
            if (config.GetConfiguracaoBool(DCConfiguracao.SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO, "1", null, null))
                txtParaCobranca.Text = item.ParaCobranca == 1 ? context.GetString(2131561482) + ": " + item.Pedido : "";
            

            return _inflate;
        }
    }
}
