using System;
using System.Collections.Generic;

using Android;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.arquitetura.cm.geral;
using static com.pelnedex.crm.activities.oportunidade.ConsultaFunil;

namespace com.pelnedex.crm.adapters.oportunidade
{
    class ListFunilAdapter : ArrayAdapter
    {
        ConsultaFunil context;
        List<itFunil> items { get; set; } 

        public override int Count => items.Count;

        public ListFunilAdapter(ConsultaFunil context,List<itFunil> items) : base(context, Resource.Layout.consultafunil_fragment_item, items)
        {
            this.context = context;
            this.items = items;
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        protected string getFormat(string value)
        {
            if(!DateTime.TryParse(value, out _))
            {
                if(!decimal.TryParse(value,out _))
                {
                    return value;
                }

                return decimal.Parse(value).ToMoeda();
            }
            
            return DateTime.Parse(value).ToShortDateString();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.consultafunil_fragment_item, null);

            var tableRow = convertView.FindViewById<TableRow>(Resource.Id.consultafunilfragment_item_rowlinha);
            tableRow.SetBackgroundColor(item.cor ?? Color.Transparent);
            
            var item_empresa = convertView.FindViewById<TextView>(Resource.Id.consultafrgitem_txtlinha1);
            var item_valor = convertView.FindViewById<TextView>(Resource.Id.consultafrgitem_txtlinha2);
            var item_contato = convertView.FindViewById<TextView>(Resource.Id.consultafrgitem_txtlinha3);
            var item_cidade = convertView.FindViewById<TextView>(Resource.Id.consultafrgitem_txtlinha4);
            var item_dia = convertView.FindViewById<TextView>(Resource.Id.consultafrgitem_txtlinha5);
            var item_possuiMaquinaUsada = convertView.FindViewById<ImageView>(Resource.Id.consultafrgitem_possuiMaquinaUsada);
            var item_mostrarIconePretencaoFutura = convertView.FindViewById<ImageView>(Resource.Id.consultafrgitem_mostrarIconePretencaoFutura);
            var item_cor = convertView.FindViewById<ImageView>(Resource.Id.consultafrgitem_cor);
            var item_iconeservico = convertView.FindViewById<LinearLayout>(Resource.Id.consultafrgitem_iconeservico);
            var item_iconeservicolinear = convertView.FindViewById<LinearLayout>(Resource.Id.consultafrgitem_iconeservicolinear);
            var linear_situacao = convertView.FindViewById<LinearLayout>(Resource.Id.consultafrgitem_iconepedido_linear);
            var consultafrgitem = convertView.FindViewById<TextView>(Resource.Id.consultafrgitem);

            item_iconeservicolinear.RemoveAllViews();

            item_possuiMaquinaUsada.Visibility = (item.possuiMaquinaUsada ?? 0) != 0 ? ViewStates.Visible : ViewStates.Gone;
            item_mostrarIconePretencaoFutura.Visibility = item.mostrarIconePretencaoCompraFutura ? ViewStates.Visible : ViewStates.Gone;

            //TEXTO LINHA1
            if (item.txtLinha1.IsNullOrEmpty())
            {
                item_empresa.Visibility = ViewStates.Gone;
            }
            else
            {
                item_empresa.Text = item.txtLinha1;
                item_empresa.Visibility = ViewStates.Visible;
            }

            //TEXTO LINHA2
            if (item.txtLinha2.IsNullOrEmpty())
            {
                item_valor.Visibility = ViewStates.Gone;
            }
            else
            {
                item_valor.Text = getFormat(item.txtLinha2);
                item_valor.Visibility = ViewStates.Visible;
            }

            //TEXTO LINHA3
            if (item.txtLinha3.IsNullOrEmpty())
            {
                item_contato.Visibility = ViewStates.Gone;
            }
            else
            {
                item_contato.Text = getFormat(item.txtLinha3);
                item_contato.Visibility = ViewStates.Visible;
            }

            //TEXTO LINHA4
            if (item.txtLinha4.IsNullOrEmpty())
            {
                item_cidade.Visibility = ViewStates.Gone;
            }
            else
            {
                item_cidade.Text = getFormat(item.txtLinha4);
                item_cidade.Visibility = ViewStates.Visible;
            }

            //TEXTO LINHA5
            if (item.txtLinha5.IsNullOrEmpty())
            {
                item_dia.Visibility = ViewStates.Gone;
            }
            else
            {
                item_dia.Text = getFormat(item.txtLinha5);
                item_dia.Visibility = ViewStates.Visible;
            }

            //ICONES DE SERVICO

            if (item.CorFarol != null)
            {
                if (item.CorFarol != Color.ParseColor("#efefef"))
                {
                    if ((int)Android.OS.Build.VERSION.SdkInt > 19)
                    {
                        item_cor.SetBackgroundDrawable(context.Resources.GetDrawable(Resource.Drawable.farol));
                        item_cor.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(item.CorFarol.Value);
                        item_cor.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        item_cor.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    item_cor.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                item_cor.Visibility = ViewStates.Gone;
            }

            if (item.iconesServicos != null)
            {
                foreach (var itemservico in item.iconesServicos)
                {

                    var layoutParams = new LinearLayout.LayoutParams(-2, -2);
                    layoutParams.LeftMargin = 10;
                    layoutParams.RightMargin = 10;
                    var _fafont = new TextView(context);
                    _fafont.LayoutParameters = layoutParams;
                    _fafont.TextSize = 14f;
                    _fafont.SetTextColor(context.Resources.GetColor(Resource.Color.primary_dark));
                    _fafont.Text = FAUtil.GetCheatSheet(itemservico.icone);
                    _fafont.SetTypeface(utils.Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
                    item_iconeservicolinear.AddView(_fafont);
                }
            }

            // ICONES DE PEDIDO

            if (item.possuiPVPedido)
            {
                item_iconeservico.Visibility = ViewStates.Visible;
                linear_situacao.LayoutParameters = new TableRow.LayoutParams(-2, -1, 0.1f);
            }
            else
            {
                item_iconeservico.Visibility = ViewStates.Gone;
                linear_situacao.LayoutParameters = new TableRow.LayoutParams(-2, -1, 0.2f);
            }

            var iconeSituacao = consultafrgitem;
            switch (ConsultaFunil._Filtros.Situacao.idSituacaoOportunidade.ToString())
            {
                case "0":
                    iconeSituacao.Text = FAUtil.GetCheatSheet("check");
                    linear_situacao.SetBackgroundColor(context.Resources.GetColor(Resource.Color.aberto));
                    break;
                case "1":
                    iconeSituacao.Text = FAUtil.GetCheatSheet("thumbs-o-up");
                    linear_situacao.SetBackgroundColor(context.Resources.GetColor(Resource.Color.concluida_ganha));
                    break;
                case "2":
                    iconeSituacao.Text = FAUtil.GetCheatSheet("thumbs-o-down");
                    linear_situacao.SetBackgroundColor(context.Resources.GetColor(Resource.Color.concluida_perdida));
                    break;
                case "3":
                    iconeSituacao.Text = FAUtil.GetCheatSheet("trash-o");
                    linear_situacao.SetBackgroundColor(context.Resources.GetColor(Resource.Color.excluida));
                    break;
            }
            iconeSituacao.SetTypeface(utils.Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);

            return convertView;
        }
    }
}
