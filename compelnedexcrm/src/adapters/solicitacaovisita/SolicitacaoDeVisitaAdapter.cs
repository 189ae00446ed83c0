using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.entidades;
using System.Linq;

namespace com.pelnedex.crm.adapters.solicitacaovisita
{
    public class SolicitacaoDeVisitaAdapter : ArrayAdapter<SolicitacaoDeVisita>
    {
        Activity context;
        public List<SolicitacaoDeVisita> items { get; set; }

        public SolicitacaoDeVisitaAdapter(Activity context, List<SolicitacaoDeVisita> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.items.AddRange(collection.Cast<SolicitacaoDeVisita>());
        }

        public override Int32 Count
        {
            get { return items.Count; }
        }

        public override Int64 GetItemId(Int32 position)
        {
            return (position);
        }

        public override View GetView(Int32 position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            var view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.ItemListaSolicitacaoDeVisita, null);
            }

            view.FindViewById<TextView>(Resource.Id.ovTXT_NomeParceiro).Text = item.NomeParceiro;
            view.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoPropriedade).Text = item.DescricaoPropriedade;

            view.FindViewById<TextView>(Resource.Id.ovTXT_DataHoraCadastro).Text = item.DataCadastro?.ToString("dd/MM/yyyy") +
                                                                                   " : " + 
                                                                                   item.DataCadastro?.ToString("HH:mm");

            view.FindViewById<TextView>(Resource.Id.ovTXT_Endereco).Text = item.Endereco;

            if (item.Datahoradesejada != null)
            {
                view.FindViewById<TextView>(Resource.Id.ovTXT_DataHoraDesejada).Text = item.Datahoradesejada?.ToString("dd/MM/yyyy") +
                                                                                       " : " + 
                                                                                       item.Datahoradesejada?.ToString("HH:mm");
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.ovTXT_DataHoraDesejada).Text = null;
            }

            if (MobileContext.Instance.getNomenclaturaProdutor("Parceiro") != null)
            {
                view.FindViewById<TextView>(Resource.Id.ovTXT_NomeAgroNegocio).Text = MobileContext.Instance.getNomenclaturaProdutor(context.GetString(Resource.String.strAgronegocio));
            }
            return view;
        }
    }
}
