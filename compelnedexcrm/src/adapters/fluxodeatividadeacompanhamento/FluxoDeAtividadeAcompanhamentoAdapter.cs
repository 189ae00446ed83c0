/*
 * Binds a list of follow-up search results to list rows, one row per entry, for the consultation
 * screen. The adapter keeps its own list in itens, which Count and GetView read, and AddAll
 * appends to both the base adapter and that list. GetView builds every row from scratch. It
 * colours a rounded partner header according to the entry's situation and fills the labels from
 * the entry. The end date, plot, planted area and Safra labels are left empty when the entry has
 * no value for them.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using com.pelnedex.crm.utils;
using CRM.Entidades.enums;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;
using Android.Support.V4.Content;

namespace com.pelnedex.crm.adapters.FluxoDeAtividadeAcompanhamento
{
    class FluxoDeAtividadeAcompanhamentoAdapter : ArrayAdapter<ContainerBuscaFluxoDeAtividadeAcompanhamento>
    {
        ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity context;

        /// <summary>
        /// Backing list that Count and GetView index. It is the same list instance passed to the
        /// constructor, so later changes the caller makes to that list show up here.
        /// </summary>
        List<ContainerBuscaFluxoDeAtividadeAcompanhamento> itens { get; set; }

        public FluxoDeAtividadeAcompanhamentoAdapter(ConsultaFluxoDeAtividadeAcompanhamentoPrincipalActivity context, List<ContainerBuscaFluxoDeAtividadeAcompanhamento> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        /// <summary>
        /// The new entries go to itens as well as to the base adapter, because Count and GetView
        /// read only itens. Without the second step, added entries would never be displayed.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<ContainerBuscaFluxoDeAtividadeAcompanhamento>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// The row position doubles as its id, so an id stays stable only while the list order does
        /// not change.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            
            // A new row view is inflated on every call and convertView is not reused, so no label
            // text or colour from a previous entry can carry over.
            convertView = LayoutInflater.From(context).Inflate(Resource.Layout.ListItemBuscaFluxoDeAtividadeAcompanhamento, null, false);

            var ovLL_Parceiro = convertView.FindViewById<TableRow>(Resource.Id.ovLL_Parceiro);
            var ovLBL_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Parceiro);
            var ovLBL_Situacao = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Situacao);
            var ovLBL_Propriedade = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Propriedade);
            var ovLBL_DataInicio = convertView.FindViewById<TextView>(Resource.Id.ovLBL_DataInicio);
            var ovLBL_Termino = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Termino);
            var ovLBL_Area = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Area);
            var ovLBL_TalhaoFisico = convertView.FindViewById<TextView>(Resource.Id.ovLBL_TalhaoFisico);
            var ovLBL_AreaPlantio = convertView.FindViewById<TextView>(Resource.Id.ovLBL_AreaPlantio);
            var ovLBL_Safra = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Safra);

            GradientDrawable shape0 = new GradientDrawable();
            shape0.SetShape(ShapeType.Rectangle);

            // The corner radius is 8 units, converted to pixels by DroidUtils.ToPixels.
            shape0.SetCornerRadius((float)DroidUtils.ToPixels(8));
            // Entries in calibration get a be_branco header with be_branco_neve situation text.
            // All other entries get a white header with be_preto text. Both branches set the
            // background and the text colour, so every row ends up with one of the two schemes.
            if (item.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.EmCalibracao)
            {
                shape0.SetColor(ContextCompat.GetColor(context, Resource.Color.be_branco));
                ovLL_Parceiro.SetBackgroundDrawable(shape0);
                ovLBL_Situacao.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.be_branco_neve)));
            }
            else
            {
                shape0.SetColor(Color.White);
                ovLL_Parceiro.SetBackgroundDrawable(shape0);
                ovLBL_Situacao.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.be_preto)));
            }

            ovLBL_Parceiro.Text = item.Parceiro.ToString();
            ovLBL_Situacao.Text = item.SituacaoDescricao;
            ovLBL_Propriedade.Text = item.Propriedade.ToString();
            ovLBL_DataInicio.Text = item.DataInicio.ToShortDateString();
            // The label is cleared first. The branch below sets it only when an expected end date
            // exists, giving "Previsão Término" followed by the short date.
            ovLBL_Termino.Text = null;
            if (item.DataTermino != null)
                ovLBL_Termino.Text = "Previsão Término " + item.DataTermino.Value.ToShortDateString();
            else
                ovLBL_Termino.Text = null;
            // The area is shown as the localized label, the value and the suffix HA. For example,
            // an area of 12 gives the label followed by "12 HA".
            ovLBL_Area.Text = TZ.TXT_AREA() + " " + item.Area.ToString() + " HA";
            // The null-conditional leaves the label empty for an entry without a plot instead of
            // throwing. Safra below works the same way.
            ovLBL_TalhaoFisico.Text = item.TalhaoFisico?.ToString();
            // The planted area is optional; without it the label stays empty.
            if (item.AreaPlantio != null)
                ovLBL_AreaPlantio.Text = TZ.TXT_AREAPLANTIO() + " " + item.AreaPlantio.Value.ToString() + " HA";
            else
                ovLBL_AreaPlantio.Text = null;
            
            ovLBL_Safra.Text = item.Safra?.ToString();

            return convertView;
        }
    }
}
