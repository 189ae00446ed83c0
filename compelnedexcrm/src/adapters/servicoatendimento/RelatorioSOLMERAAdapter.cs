using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.servicoatendimento
{
    public class RelatorioSOLMERAAdapter : BaseAdapter<ServicoAtendimento>
    {

        Activity context;

        List<ServicoAtendimento> items { get; set; }

        public RelatorioSOLMERAAdapter(Activity context, List<ServicoAtendimento> list)
        {
            this.context = context;
            items = list;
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
                _inflate = context.LayoutInflater.Inflate(2131428293, null);
            }
            var cbCheck = _inflate.FindViewById<CheckBox>(2131302696);
            var txtServico = _inflate.FindViewById<TextView>(2131302704);
            var txtPropriedade = _inflate.FindViewById<TextView>(2131302705);
            var txtSafra = _inflate.FindViewById<TextView>(2131302706);
            var txtData = _inflate.FindViewById<TextView>(2131302703);
            var txtResponsavel = _inflate.FindViewById<TextView>(2131302707);


            txtServico.Text = item.servico_descricao;
            txtPropriedade.Text = $": {item.propriedade_descricao}";
            txtSafra.Text = $": {item.safra_descricao}";
            txtData.Text = item.dataAtendimento.Value.ToShortDateString();
            txtResponsavel.Text = item.usuario_nome;
            cbCheck.Checked = item.check;


            return _inflate;
        }
    }
}
