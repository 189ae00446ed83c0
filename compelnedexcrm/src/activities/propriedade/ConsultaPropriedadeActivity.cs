/*
 * Lists properties and opens the property editor for the tapped row. If a producer is chosen, the
 * list holds that producer's properties; if not, it is a paged list of all properties. OnCreate
 * reads the intent extras into idParceiro, nomeParceiro, listarPropriedadesEspecificas and
 * atualizarCoordenadas, then calls PreencheListPropriedades, which loads rows through
 * SelecionaRegistros and picks a plain or an endless adapter. Picking a producer in the popup
 * replaces idParceiro and reloads the list. When the static RegraParceiro.parceiro is set, its
 * listPropriedade is overwritten and becomes the list shown. BuscaCroquis fills static croqui
 * lists on PropriedadeActivity in the background, and OnDestroy empties them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;
using Propriedade = com.pelnedex.crm.domain.propriedade.Propriedade;

namespace com.pelnedex.crm.activities.propriedade
{
	[Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, Label = "ConsultaPropriedadeActivity")]
	public class ConsultaPropriedadeActivity : CRMActivity
	{
		private Parceiro parceiroSelecionado;
		/// <summary>
		/// Null means no producer is chosen, which switches SelecionaRegistros from the
		/// per-producer query to the paged query; it is set from the "idParceiro" extra or from the
		/// popup.
		/// </summary>
		private long? idParceiro;
		private string nomeParceiro;

		private PropriedadeRepository propriedadeDAO = PropriedadeRepository.Instance;
		private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;

		/// <summary>
		/// Passed as parametros[0], the first argument of findPropriedades; nothing here changes it
		/// from empty.
		/// </summary>
		private String order = String.Empty;
		private List<Parceiro> listParceiro;
		private List<Propriedade> listPropriedade;
		private System.Timers.Timer timerConsulta = new System.Timers.Timer();
		private bool atualizarCoordenadas;
		/// <summary>
		/// Holds { order, idParceiro, offset } and is handed to InfinitoAdapter together with
		/// SelecionaRegistros; a call without arguments rebuilds it with offset 0.
		/// </summary>
		private object[] parametros;
		/// <summary>
		/// Comma-separated ids from the "idPropriedade" extra; when non-empty, only those
		/// properties that lack coordinates are listed.
		/// </summary>
		private string listarPropriedadesEspecificas = string.Empty;

		public ConsultaPropriedadeActivity()
			: base(2131558990, "", true, false)
		{ }

        private CustomFormEditText ovTXT_Produtor => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produtor);
        private ListView ovLV_Propriedade => FindViewById<ListView>(Resource.Id.ovLV_Propriedade);
        private LinearLayout ovLV_empty => FindViewById<LinearLayout>(Resource.Id.ovLV_empty);
        private TextView ovLB_Produtor => FindViewById<TextView>(Resource.Id.ovLB_Produtor);

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (FechandoActivity())
				return;

			// The croqui load is started and not awaited, so it runs alongside the rest of
			// OnCreate.
			BuscaCroquis();
			SetContentView(Resource.Layout.consulta_propriedade);
			listParceiro = new List<Parceiro>();

			this.ovTXT_Produtor.Click += OvTXT_Produtor_Clicked;
			this.ovTXT_Produtor.Enabled = true;

			this.ovLV_Propriedade.ItemClick += this.ovLV_Propriedade_ItemClick;
			this.ovLB_Produtor.Text = MobileContext.Instance.getNomenclaturaProdutorAT(Start.currentActivity.GetString(Resource.String.gestao_parceiro_ProdutorPlural));

			if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
			{
				// Convert.ToInt64 throws FormatException if the extra is not numeric.
				this.idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
			}

			if (!Intent.GetStringExtra("nomeParceiro").IsNullOrEmpty())
				this.nomeParceiro = Intent.GetStringExtra("nomeParceiro");

			// The producer name is shown only when both the id and the name arrived.
			if ((this.idParceiro != null) && !this.nomeParceiro.IsNullOrEmpty())
				this.ovTXT_Produtor.Text = this.nomeParceiro;

			if (!Intent.GetStringExtra("idPropriedade").IsNullOrEmpty())
			{
				this.listarPropriedadesEspecificas = Intent.GetStringExtra("idPropriedade");
			}

			// Any non-empty value, even "false", turns coordinate updating on.
			this.atualizarCoordenadas = !Intent.GetStringExtra("atualizarCoordenadas").IsNullOrEmpty();			

			this.PreencheListPropriedades();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity())
				return false;

			MenuInflater.Inflate(Resource.Menu.AddMenu, menu);
			menu.FindItem(Resource.Id.action_add).SetVisible(true);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_add)
			{
				// Both null and -1 count as no producer, so adding is refused until one is chosen.
				if (this.idParceiro == null || this.idParceiro == -1)
				{
					DCUtils.MostraMensagem(Resource.String.msg_titulo_aviso, GetString(Resource.String.selecione_registro_mensagem, GetString(Resource.String.gestao_parceiro_Produtor)), DCMessagePosition.Bottom);
					return base.OnOptionsItemSelected(item);
				}

				String permitirIncluirPropriedade = "";

				// If reading the parameter throws, the message is shown and the value stays "",
				// which is not "0", so adding still goes ahead.
				try
				{
					permitirIncluirPropriedade = DataUtils.GetParameterValue("PERMITIR_INCLUSAO_PROPRIEDADE", Contexto.Instance.IDFilial, true);
				}
				catch (Exception ex)
				{
					DCUtils.MostraMensagem(Resource.String.msg_titulo_aviso, ex.Message, DCMessagePosition.Bottom);
				}

				// Only the exact value "0" blocks adding; null or any other value allows it.
				if (permitirIncluirPropriedade != null && permitirIncluirPropriedade.Equals("0"))
				{
					DCUtils.MostraMensagem(Resource.String.msg_titulo_aviso, Resource.String.incluir_propriedade_nao_permitido, DCMessagePosition.Bottom);
					return base.OnOptionsItemSelected(item);
				}

				var it = new Intent(this, typeof(PropriedadeActivity));
				it.PutExtra("idParceiro", this.idParceiro.ToString());

				// On return, OnActivityResult reloads the list only if DCStatics.salvouRegistro
				// was set.
				StartActivityForResult(it, 0);

			}
			return base.OnOptionsItemSelected(item);
		}

		private void ovLV_Propriedade_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			var propriedade = e.Parent.GetItemAtPosition(e.Position).Cast<Propriedade>();
			// Restricted rows, where restrito prints as "1", show a message and are not opened.
			if (propriedade.restrito.ToString() == "1")
			{
				DCUtils.MostraMensagem(String.Empty, GetString(Resource.String.propriedade_empresa_diferente), DCMessagePosition.Bottom);
				return;
			}

			var it = new Intent(this, typeof(PropriedadeActivity));
			it.PutExtra("idParceiro", propriedade.vi_idParceiro.ToString());
			it.PutExtra("nomeParceiro", propriedade.parceiro_nome.ToString());
			it.PutExtra("idVinculoImobiliario", propriedade.vi_idVinculoImobiliario.ToString());
			it.PutExtra("editaPropriedade", true);

			// The coordinate flag is forwarded only when this screen received it.
			if (this.atualizarCoordenadas)
				it.PutExtra("atualizarCoordenadas", "true");

			DroidUtils.AbreActivity(it);
		}

		/// <summary>
		/// Returns listPropriedade and also serves as the page loader of InfinitoAdapter, which
		/// calls it with parametros. With a producer, offset is forced to 0 and that producer's
		/// properties are fetched. Without one, findPropriedades(order, null, offset, 50) is
		/// called.
		/// </summary>
		private List<Propriedade> SelecionaRegistros(params object[] param)
		{
			if (param == null || param.Length == 0)
			{
				parametros = new object[] { order, this.idParceiro, 0 };
			}
			else
			{
				parametros = param;
			}

			if (this.idParceiro != null)
			{
				parametros[1] = this.idParceiro;
				parametros[2] = 0;
				this.listPropriedade = this.propriedadeDAO.findPropriedadesDoParceiro(Convert.ToInt64(this.idParceiro), true, true);
			}

			if (RegraParceiro.parceiro != null)
			{
				if (this.idParceiro != null)
				{
					RegraParceiro.parceiro.listPropriedade = this.propriedadeDAO.findPropriedadesDoParceiro(Convert.ToInt64(this.idParceiro), true, true);
				}
				else
				{
					// Example: the default array { "", null, 0 } gives findPropriedades("", null,
					// 0, 50). The 50 matches the 50 given to InfinitoAdapter.
					RegraParceiro.parceiro.listPropriedade = this.propriedadeDAO.findPropriedades((string)parametros[0], null, (int)parametros[2], 50);
				}
			}
			else if (this.idParceiro == null)
			{
				this.listPropriedade = this.propriedadeDAO.findPropriedades((string)parametros[0], null, (int)parametros[2], 50);
			}

			// Keeps a property only if its id is in the list and its latitude or longitude is
			// empty. Example: with "12,15", property 12 with no latitude stays, property 15 with
			// both coordinates is dropped, and property 20 is dropped.
			if (!string.IsNullOrEmpty(this.listarPropriedadesEspecificas))
			{
				var origem = RegraParceiro.parceiro != null ? RegraParceiro.parceiro.listPropriedade : this.listPropriedade;
				var filtrada = origem.Where(w => (string.IsNullOrEmpty(w.latitude) || string.IsNullOrEmpty(w.longitude)) && this.listarPropriedadesEspecificas.Split(',').Contains(w.idPropriedade.ToString())).ToList();
				if (RegraParceiro.parceiro != null)
					RegraParceiro.parceiro.listPropriedade = filtrada;
				else
					this.listPropriedade = filtrada;
			}

			// When the shared producer in RegraParceiro is set, the returned list comes from it.
			if (RegraParceiro.parceiro != null)
				this.listPropriedade = RegraParceiro.parceiro.listPropriedade;

			return this.listPropriedade;
		}


		public void PreencheListPropriedades()
		{
			// The passed null becomes a null params array, so parametros is rebuilt from order and
			// idParceiro with offset 0.
			this.SelecionaRegistros(null);


			var adapter = new PropriedadeListViewAdapter(this, this.listPropriedade);


			// The endless adapter is used only with no producer and more than 40 rows. Example: a
			// first page of 50 rows gets it, while 30 rows get the plain adapter.
			if (this.idParceiro == null && this.listPropriedade.Count() > 40)
			{

				var adapterInfinito = new InfinitoAdapter<Propriedade>(
				  adapter,
				  50,
				  this.SelecionaRegistros,
				  this.parametros);
				this.ovLV_Propriedade.Adapter = adapterInfinito;
			}
			else
				this.ovLV_Propriedade.Adapter = adapter;

			// The empty-state panel follows the count of whichever adapter was set.
			if (this.ovLV_Propriedade.Adapter.Count > 0)
				this.ovLV_empty.Visibility = ViewStates.Gone;
			else
				this.ovLV_empty.Visibility = ViewStates.Visible;
		}
		

		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			if (string.IsNullOrEmpty(this.ovTXT_Produtor.Text))
				this.parametros = null;

			// The list reloads only if another screen raised the static flag, and the flag is
			// cleared afterwards so the next return does not reload again.
			if (DCStatics.salvouRegistro)
			{
				this.PreencheListPropriedades();
				DCStatics.salvouRegistro = false;
			}

			base.OnActivityResult(requestCode, resultCode, data);
		}

        private async void OvTXT_Produtor_Clicked(object sender, EventArgs e)
		{
			// The popup starts with up to 200 producers, and the search callback runs the same
			// query filtered by the typed name.
			var parceiros = await DroidUtils.EditTextTask<Parceiro>(async () => await parceiroDAO.FindParceirosDoUsuarioSuperiorAsync(null, null, true, null, 200, false, false, false), sender as EditText);

            var tituloSelecao = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.gestao_parceiro_ProdutorPlural));

			this.abreSeletorPopupLimitadoAsync(tituloSelecao, parceiros, ovTXT_Produtor,
				(s1, e1) =>
				{
					var clickedView = e1.Parent.GetItemAtPosition(e1.Position);

					this.parceiroSelecionado = clickedView.Cast<Parceiro>();
					this.ovTXT_Produtor.Text = this.parceiroSelecionado.nome;
					// Setting idParceiro before reloading makes SelecionaRegistros switch to this
					// producer's properties.
					this.idParceiro = this.parceiroSelecionado.idParceiro;
					PreencheListPropriedades();
				},
				async (string nome) => await this.parceiroDAO.FindParceirosDoUsuarioSuperiorAsync(null, nome, true, null, 200, false, false, false),
				null, null);
		}

		public static void BuscaCroquis()
        {
			// listaFinal is reset at once, while listaCroquis and then listaPontos are assigned
			// inside the thread; nothing here waits for it.
			PropriedadeActivity.listaFinal = new List<Croquiarea>();

			PropriedadeActivity.ThreadCroquis = new System.Threading.Thread(async () =>
			{
				PropriedadeActivity.listaCroquis = await new CroquiAreaBO().GetListAsync(true);
				PropriedadeActivity.listaPontos = await new CroquiAreaPontoBO().GetListAsync(true);
			});

			PropriedadeActivity.ThreadCroquis.Start();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// The static croqui lists are replaced with empty ones when this screen is destroyed.
			PropriedadeActivity.listaCroquis = new List<Croquiarea>();
			PropriedadeActivity.listaPontos = new List<Croquiareaponto>();
		}
	}
}
