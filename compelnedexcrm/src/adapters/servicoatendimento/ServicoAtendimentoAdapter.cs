using System;
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.DAO;

namespace com.pelnedex.crm.adapters.servicoatendimento
{

    public class ServicoAtendimentoAdapter : BaseAdapter<ServicoAtendimento>
    {

        Activity context;
        static bool EXIBIR_SAFRA_SERVICO { get; set; }
        List<ServicoAtendimento> items { get; set; }

        public ServicoAtendimentoAdapter(Activity context, List<ServicoAtendimento> list)
        {
            this.context = context;
            items = list;
            try
            {
                EXIBIR_SAFRA_SERVICO = "1".Equals(DataUtils.GetParameterValue("EXIBIR_SAFRA_SERVICO", Contexto.Instance.IDFilial));
            }
            catch
            {
                EXIBIR_SAFRA_SERVICO = false;
            }
        }

        public override ServicoAtendimento this[int position]
        {
            get
            {
                return items[position];
            }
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
            var item = this[position];
            View _inflate = convertView;
            if (_inflate == null)
            {
                _inflate = context.LayoutInflater.Inflate(2131428297, null);
            }
            var txtTitulo = _inflate.FindViewById<TextView>(2131302925);
            var cbCheck = _inflate.FindViewById<CheckBox>(2131302892);
            var txtSafra = _inflate.FindViewById<CheckedTextView>(2131302891);
            var txtVisitaMedica = _inflate.FindViewById<CheckedTextView>(2131302890);
            var txtLidoBem = _inflate.FindViewById<CheckedTextView>(2131302889);
            var ImageIcon = _inflate.FindViewById<TextView>(2131304100);
            var txtImageCount = _inflate.FindViewById<TextView>(2131304101);
            ImageIcon.Typeface = Typefaces.get(context, "fonts/fontawesome-webfont.ttf");
            txtImageCount.Typeface = Typefaces.get(context, "fonts/fontawesome-webfont.ttf");


            string ImageText = "";
            if (item.QuantidaDeImagemObrigatoria > 0)
            {
                for (int i = 0; i < item.QuantidaDeImagemObrigatoria; i++)
                {
                    ImageText += FAUtil.GetCheatSheet("picture-o") + " ";
                    if (item.listServicoAtendimentoImagem != null && i == item.listServicoAtendimentoImagem.Count - 1)
                    {
                        ImageIcon.Text = ImageText;
                        ImageText = "";
                    }
                }

                ImageIcon.Visibility = ViewStates.Visible;
                txtImageCount.Visibility = ViewStates.Visible;
            }

            txtImageCount.Text = ImageText;

            txtTitulo.Text = item.servico_descricao.PrimeiraLetraMaiuscula();
            cbCheck.Checked = item.check;

            txtVisitaMedica.Visibility = item.requerOportunidade ? ViewStates.Visible : ViewStates.Gone;
            txtSafra.Visibility = EXIBIR_SAFRA_SERVICO && item.requerSafra ? ViewStates.Visible : ViewStates.Gone;
            txtLidoBem.Visibility = item.leidobem ? ViewStates.Visible : ViewStates.Invisible;

            return _inflate;
        }
    }
}
