using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades;
using CRM.DAO.dao;

namespace com.pelnedex.crm.adapters.parceiro
{
    class MaquinaAdapter : ArrayAdapter<Maquina>
    {
        Activity context = null;

        public List<Maquina> items { get; set; }

        public MaquinaAdapter(Activity context, List<Maquina> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }
        
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var numberFormatInfo = DCConfiguracoesMonetarias.GetNumberFormatter();
            var item = items[position];
            var view = convertView;

            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.linha_maquina, null);

            view.FindViewById<TextView>(Resource.Id.ovTXT_Maquina).Text = item.produto;
            view.FindViewById<TextView>(Resource.Id.ovTXT_MaquinaAno).Text = "Ano: " + item.ano;
            view.FindViewById<TextView>(Resource.Id.ovTXT_MaquinaValor).Text = string.Format(numberFormatInfo, "{0:C}", item.valor);
            view.FindViewById<LinearLayout>(Resource.Id.ovLayout_Concorrencia).Visibility = ViewStates.Gone;

            var ovImagem = view.FindViewById<ImageView>(Resource.Id.ovIMG_Maquinas);

            var maquina = new CRM.Entidades.entidades.Maquina();
            maquina.IDProduto = item.idProduto;
            var produtoClasse = new ProdutoClasseDAO(null).GetVinculoProdutoClassePorIDProduto(maquina.IDProduto.Value);
            AssociaIcones(ovImagem, produtoClasse);

            return view;
        }

        private static void AssociaIcones(ImageView icone, CRM.Entidades.entidades.ClasseDeProduto produtoClasse)
        {
            switch (produtoClasse?.Icone)
            {
                case "utilitarios.png":
                    icone.SetImageResource(Resource.Drawable.utilitarios);
                    return;
                case "G00001 - Trator.png":
                    icone.SetImageResource(Resource.Drawable.G00001___Trator);
                    return;
                case "G00004 - Implemento.png":
                    icone.SetImageResource(Resource.Drawable.G00004___Implemento);
                    return;
                case "G00005 - Colheitadeira.png":
                    icone.SetImageResource(Resource.Drawable.G00005___Colheitadeira);
                    return;
                case "G00006 - Empilhadeira.png":
                    icone.SetImageResource(Resource.Drawable.G00006___Empilhadeira);
                    return;
                case "G00007 - Escavadeira.png":
                    icone.SetImageResource(Resource.Drawable.G00007___Escavadeira);
                    return;
                case "G00008 - Transbordo.png":
                    icone.SetImageResource(Resource.Drawable.G00008___Transbordo);
                    return;
                case "G00009 - Plataforma.png":
                    icone.SetImageResource(Resource.Drawable.G00009___Plataforma);
                    return;
                case "G00010 - Rolo Compactador.png":
                    icone.SetImageResource(Resource.Drawable.G00010___Rolo_Compactador);
                    return;
                case "G00011 - Agricultura de Precisao.png":
                    icone.SetImageResource(Resource.Drawable.G00011___Agricultura_de_Precisao);
                    return;
                case "G00012 - Autopropelido.png":
                    icone.SetImageResource(Resource.Drawable.G00012___Autopropelido);
                    return;
                case "G00013 - Pa Carregadeira.png":
                    icone.SetImageResource(Resource.Drawable.G00013___Pa_Carregadeira);
                    return;
                case "G00014 - Mini Carregadeira.png":
                    icone.SetImageResource(Resource.Drawable.G00014___Mini_Carregadeira);
                    return;
                case "G00015 - Gerador.png":
                    icone.SetImageResource(Resource.Drawable.G00015___Gerador);
                    return;
                case "G00016 - Trator de Esteira.png":
                    icone.SetImageResource(Resource.Drawable.G00016___Trator_de_Esteira);
                    return;
                case "G00017 - Automotriz.png":
                    icone.SetImageResource(Resource.Drawable.G00017___Automotriz);
                    return;
                case "G00018 - Motoniveladora.png":
                    icone.SetImageResource(Resource.Drawable.G00018___Motoniveladora);
                    return;
                case "G00019 - Consorcio.png":
                    icone.SetImageResource(Resource.Drawable.G00019___Consorcio);
                    return;
                case "G00020 - Retroescavadeira.png":
                    icone.SetImageResource(Resource.Drawable.G00020___Retroescavadeira);
                    return;
                case "G00021 - Manipulador Telescopio.png":
                    icone.SetImageResource(Resource.Drawable.G00021___Manipulador_Telescopio);
                    return;
                case "G00022 - Colhedora.png":
                    icone.SetImageResource(Resource.Drawable.G00022___Colhedora);
                    return;
                case "G00027 - Escavadeira de Pneus.png":
                    icone.SetImageResource(Resource.Drawable.G00027___Escavadeira_de_Pneus);
                    return;
                case "G00028 - Mini Escavadeira.png":
                    icone.SetImageResource(Resource.Drawable.G00028___Mini_Escavadeira);
                    return;
                case "G00030 - Fresadora de Asfalto.png":
                    icone.SetImageResource(Resource.Drawable.G00030___Fresadora_de_Asfalto);
                    return;
                case "G00031 - Vibro Acabadora.png":
                    icone.SetImageResource(Resource.Drawable.G00031___Vibro_Acabadora);
                    return;
                case "G00033 - Utilitarios.png":
                    icone.SetImageResource(Resource.Drawable.G00033___Utilitarios);
                    return;
                case "G00034 - Armazenamento.png":
                    icone.SetImageResource(Resource.Drawable.G00034___Armazenamento);
                    return;
                default:
                    icone.SetImageResource(Resource.Drawable.logo);
                    break;
            }
        }
    }
}
