using System.CodeDom.Compiler;
using System.Linq;
namespace com.pelnedex.crm.adapters.maquinaavenda {
	public class MaquinaAVendaAdapter : Android.Widget.ArrayAdapter<global::com.pelnedex.crm.domain.maquina.Maquina> {

		private Android.App.Activity context { get; set; }

		public MaquinaAVendaAdapter (Android.App.Activity context, System.Collections.Generic.List<global::com.pelnedex.crm.domain.maquina.Maquina> list) : base (context, global::Android.Resource.Layout.SimpleListItem1, list) {
			this.context = context;
			items = list;

		}

		// Adiciona uma collection no fim da lista.
		public override void AddAll (System.Collections.ICollection collection) {
			base.AddAll (collection);
			items.AddRange (collection.Cast<global::com.pelnedex.crm.domain.maquina.Maquina> ());
		}

		// The GetCount method just returns the count of the items list.
		public override global::System.Int32 Count {
			get {
				return items.Count;
			}
		}

		private System.Collections.Generic.List<global::com.pelnedex.crm.domain.maquina.Maquina> items { get; set; }

		public override long GetItemId (global::System.Int32 position) {
			return position;
		}

		private global::com.pelnedex.crm.contracts.maquinaavenda.IMaquinasVendaRepository maquinaVendaDAO {
			get; set;
		} = global::com.pelnedex.crm.arquitetura.repository.maquinaavenda.MaquinasVendaRepository.Instance;

		public override Android.Views.View GetView (global::System.Int32 position, Android.Views.View convertView, Android.Views.ViewGroup parent) {
			var item = items [position];

			global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter ();

			ViewHolder holder;
			if (convertView == null) {
				holder = new ViewHolder ();
				convertView = Android.Views.LayoutInflater.From (context).Inflate (Resource.Layout.list_maquina_venda_item, null, false);
				holder.ovTXT_Produto = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Produto);
				holder.ovTXT_Ano = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Ano);
				holder.ovTXT_Horimetro = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Horimetro);
				holder.ovTXT_Preco = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Valor);
				holder.ovTXT_Cliente = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Cliente);
				holder.ovTXT_Grupo = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_Grupo);
				holder.ovTXT_ValorAno = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_ValorAno);
				holder.ovTXT_ValorHorimetro = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_ValorHorimetro);
				holder.ovTXT_ValorPreco = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_ValorValor);
				holder.ovTXT_ValorCliente = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_ValorCliente);
				holder.ovTXT_ValorGrupo = convertView.FindViewById<Android.Widget.TextView> (Resource.Id.ovTXT_ValorGrupo);
				convertView.Tag = holder;
			}
			else
				holder = (ViewHolder)convertView.Tag;

			holder.ovTXT_Produto.Text = item.produto;
			holder.ovTXT_Ano.Text = Android.App.Application.Context.Resources.GetString (Resource.String.pd_nav_frgm_rw_painel_informacoes_maquina_ano) + ":";
			holder.ovTXT_Horimetro.Text = Android.App.Application.Context.Resources.GetString (Resource.String.label_horimetro) + ":";
			holder.ovTXT_Preco.Text = Android.App.Application.Context.Resources.GetString (Resource.String.valor) + ":";
			holder.ovTXT_Cliente.Text = Android.App.Application.Context.Resources.GetString (Resource.String.cliente) + ":";
			holder.ovTXT_Grupo.Text = Android.App.Application.Context.Resources.GetString (Resource.String.label_grupo) + ":";
			holder.ovTXT_ValorAno.Text = item.ano.ToString ();
			holder.ovTXT_ValorHorimetro.Text = (string.IsNullOrEmpty (item.HorimetroMaquina) ? item.horimetro.ToString () : item.HorimetroMaquina);
			holder.ovTXT_ValorPreco.Text = string.Format ("{0:C}", item.valor);
			holder.ovTXT_ValorCliente.Text = item.NomeParceiro;
			holder.ovTXT_ValorGrupo.Text = item.DescricaoGrupo;

			//Adicona o ícone posicionado na frente do produto

			Android.Widget.ImageView icone = convertView.FindViewById<Android.Widget.ImageView> (Resource.Id.ovImg_Icone);

			var produto = new CRM.Entidades.entidades.Maquina ();
			produto.IDProduto = item.idProduto;
			var _produtoClasse = new CRM.DAO.dao.ProdutoClasseDAO (null, null).GetVinculoProdutoClassePorIDProduto (produto.IDProduto.Value);
			AssociaIcones (icone, _produtoClasse);

			return convertView;
		}

        private static void AssociaIcones(Android.Widget.ImageView icone, CRM.Entidades.entidades.ClasseDeProduto produtoClasse)
        {
			switch (produtoClasse.Icone)
			{
				case "utilitarios.png":
					icone.SetImageResource(Resource.Drawable.utilitarios);
					break;
				case "G00001 - Trator.png":
					icone.SetImageResource(Resource.Drawable.G00001___Trator);
					break;
				case "G00004 - Implemento.png":
					icone.SetImageResource(Resource.Drawable.G00004___Implemento);
					break;
				case "G00005 - Colheitadeira.png":
					icone.SetImageResource(Resource.Drawable.G00005___Colheitadeira);
					break;
				case "G00006 - Empilhadeira.png":
					icone.SetImageResource(Resource.Drawable.G00006___Empilhadeira);
					break;
				case "G00007 - Escavadeira.png":
					icone.SetImageResource(Resource.Drawable.G00007___Escavadeira);
					break;
				case "G00008 - Transbordo.png":
					icone.SetImageResource(Resource.Drawable.G00008___Transbordo);
					break;
				case "G00009 - Plataforma.png":
					icone.SetImageResource(Resource.Drawable.G00009___Plataforma);
					break;
				case "G00010 - Rolo Compactador.png":
					icone.SetImageResource(Resource.Drawable.G00010___Rolo_Compactador);
					break;
				case "G00011 - Agricultura de Precisao.png":
					icone.SetImageResource(Resource.Drawable.G00011___Agricultura_de_Precisao);
					break;
				case "G00012 - Autopropelido.png":
					icone.SetImageResource(Resource.Drawable.G00012___Autopropelido);
					break;
				case "G00013 - Pa Carregadeira.png":
					icone.SetImageResource(Resource.Drawable.G00013___Pa_Carregadeira);
					break;
				case "G00014 - Mini Carregadeira.png":
					icone.SetImageResource(Resource.Drawable.G00014___Mini_Carregadeira);
					break;
				case "G00015 - Gerador.png":
					icone.SetImageResource(Resource.Drawable.G00015___Gerador);
					break;
				case "G00016 - Trator de Esteira.png":
					icone.SetImageResource(Resource.Drawable.G00016___Trator_de_Esteira);
					break;
				case "G00017 - Automotriz.png":
					icone.SetImageResource(Resource.Drawable.G00017___Automotriz);
					break;
				case "G00018 - Motoniveladora.png":
					icone.SetImageResource(Resource.Drawable.G00018___Motoniveladora);
					break;
				case "G00019 - Consorcio.png":
					icone.SetImageResource(Resource.Drawable.G00019___Consorcio);
					break;
				case "G00020 - Retroescavadeira.png":
					icone.SetImageResource(Resource.Drawable.G00020___Retroescavadeira);
					break;
				case "G00021 - Manipulador Telescopio.png":
					icone.SetImageResource(Resource.Drawable.G00021___Manipulador_Telescopio);
					break;
				case "G00022 - Colhedora.png":
					icone.SetImageResource(Resource.Drawable.G00022___Colhedora);
					break;
				case "G00027 - Escavadeira de Pneus.png":
					icone.SetImageResource(Resource.Drawable.G00027___Escavadeira_de_Pneus);
					break;
				case "G00028 - Mini Escavadeira.png":
					icone.SetImageResource(Resource.Drawable.G00028___Mini_Escavadeira);
					break;
				case "G00030 - Fresadora de Asfalto.png":
					icone.SetImageResource(Resource.Drawable.G00030___Fresadora_de_Asfalto);
					break;
				case "G00031 - Vibro Acabadora.png":
					icone.SetImageResource(Resource.Drawable.G00031___Vibro_Acabadora);
					break;
				case "G00033 - Utilitarios.png":
					icone.SetImageResource(Resource.Drawable.G00033___Utilitarios);
					break;
				case "G00034 - Armazenamento.png":
					icone.SetImageResource(Resource.Drawable.G00034___Armazenamento);
					break;
				default:
					icone.SetImageResource(Resource.Drawable.ic_tipo_produto);
					break;
			}
		}

		internal class ViewHolder : Java.Lang.Object {
			internal Android.Widget.TextView ovTXT_Produto;

			internal Android.Widget.TextView ovTXT_Ano;

			internal Android.Widget.TextView ovTXT_Horimetro;

			internal Android.Widget.TextView ovTXT_Preco;

			internal Android.Widget.TextView ovTXT_Cliente;

			internal Android.Widget.TextView ovTXT_Grupo;

			internal Android.Widget.TextView ovTXT_ValorAno;

			internal Android.Widget.TextView ovTXT_ValorHorimetro;

			internal Android.Widget.TextView ovTXT_ValorPreco;

			internal Android.Widget.TextView ovTXT_ValorCliente;

			internal Android.Widget.TextView ovTXT_ValorGrupo;
		}
	}
}
