using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using System.Collections;
using Newtonsoft.Json;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.services;

namespace com.pelnedex.crm.adapters.atendimento
{
    public class AtendimentoAdapter : ArrayAdapter<Atendimento>
    {
		private Activity context;
        public List<Atendimento> items {get;set;}		
		
		public AtendimentoAdapter(Activity context, List<Atendimento> list) : base(context, Android.Resource.Layout.SimpleListItem1, list) 
		{
			this.context = context;
			items = list;
		}
		
		public override void AddAll (System.Collections.ICollection collection)
		{
			base.AddAll (collection);
			items.AddRange (collection.Cast<Atendimento >());
		}
		
        public override  int Count {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId (int position)
		{
			return position;
		}
		
		 public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var item = items [position];
			var view = convertView;
			if (view == null)
            {
                view = context.LayoutInflater.Inflate (Resource.Layout.atendimentoItemAdapter, null);
            }
			
            TextView txt11 = view.FindViewById<TextView>(Resource.Id.ovTXT_DataInicial);
            TextView txt12 = view.FindViewById<TextView>(Resource.Id.ovTXT_NomeParceiro);
            TextView txt13 = view.FindViewById<TextView>(Resource.Id.ovTXT_TipoDeAtendimento);
            TextView txt14 = view.FindViewById<TextView>(Resource.Id.ovTXT_InicioAtendimento);
            TextView txt15 = view.FindViewById<TextView>(Resource.Id.ovTXT_Atividades);

            txt11.Text = item.dataInicio.ToShortDateString();
            txt12.Text = item.parceiro_nome;
            txt13.Text = item.tipo_atendimento_descricao;
            txt14.Text = item.horaInicio;
            txt15.Text = item.Atividades;

            return view;		
		}
	}
	
}
