/*
 * Shows the item summary of the current multi-selection order and turns it into orders. On
 * creation it loads the summary rows for the order id held by RegraPedidoMultiSelecao, binds them
 * to the list and fills the currency symbol into the total label. It then raises its own loaded
 * event. The signature button opens the signature screen and stays disabled until that screen's
 * static loaded event fires back. The generate button locks the screen, stores GPS data on the
 * shared order, generates the orders off the UI thread and e-mails them. On success it closes the
 * screen and may start an automatic sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Interop;

using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;

using CRM;
using CRM.DAO;
using CRM.Regras.regras;

using Microcharts;

using SkiaSharp;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
	//Classe de página que mostra a tela de gerar pedido, liberado após termino do fluxo de atendimento
	[Activity (Label = "ItensMultiSelecaoGerarPedidoActivity", ScreenOrientation =  ScreenOrientation.Unspecified, ConfigurationChanges = (Android.Content.PM.ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize))]			
	public class MultiSelecaoGerarPedidoActivity : CRMActivity, View.IOnClickListener {
		// Atribuindo os controles visuais da activity
		TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.TL_Parent); } }
		ListView ovLV_GerarPedidoList { get { return FindViewById<ListView>(Resource.Id.LV_GerarPedidoList); } }
		Button ovBTN_GerarPedidoAssinatura { get { return FindViewById<Button>(Resource.Id.BTN_GerarPedidoAssinatura); } }
		Button ovBTN_GerarPedidos { get { return FindViewById<Button>(Resource.Id.BTN_GerarPedidos); } }
		TextView ovTXT_GerarPedidoValor { get { return FindViewById<TextView>(Resource.Id.TXT_GerarPedidoValor); } }

		/// <summary>
		/// Set once the query in OnCreate finishes and shared by the adapter and by order
		/// generation; it is null until then.
		/// </summary>
		List<ResumoGerarPedido> listResumoGerarPedido;

		public MultiSelecaoGerarPedidoActivity() : base (Resource.Layout.LayoutPadraoConsulta, String.Empty, false, false) { }

		protected override async void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);
			// Garantindo que nenha outra activity está sendo fechada
			if (FechandoActivity())
				return;
			// Atribuindo o layout utilizado pela activity
			SetContentView(Resource.Layout.ItensGerarPedidoActivity);
			// Atribuindo listener de eventos de click aos botões
			ovBTN_GerarPedidoAssinatura.SetOnClickListener(this);
			ovBTN_GerarPedidos.SetOnClickListener(this);
			// atribuindo click aos eventos de retorno das activities responsávels pelo registro da assinatura e montagem da tela
			MultiSelecaoColetarAssinaturaActivity.CarregouMultiSelecaoColetarAssinaturaActivityEvent += CarregouAssinatura;
			// Aguardar resposta da consulta da lista
			listResumoGerarPedido = await ItemPedidoMultiSelecaoRepository.Instance.findItensPedidoMultiSelecaoAsync(RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao);
			// Executar a listagem de dados da consulta sem usar paginação
			ovLV_GerarPedidoList.Adapter = new ItensMultiSelecaoGerarPedidoAdapter(this, listResumoGerarPedido);
			// Mostrando o valor total do pedido selecionado
			string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.Fantasia).CurrencySymbol;
			// The label text holds a SIMBOLO_MONETARIO placeholder, which is replaced by the
			// trimmed symbol of the default currency.
			ovTXT_GerarPedidoValor.Text = ovTXT_GerarPedidoValor.Text.Replace("SIMBOLO_MONETARIO", simboloMonetario.Trim());
			// Informar que a tela está carregada
			CarregouMultiSelecaoGerarPedidoActivityEvent (string.Empty, true);
		}

		/// <summary>
		/// Re-enables the signature button that OnClick disabled, so the button cannot be tapped
		/// twice while the signature screen is opening.
		/// </summary>
		void CarregouAssinatura(object s, bool a) {
			ovBTN_GerarPedidoAssinatura.Enabled = true;
		}

		protected override void OnDestroy() {
			// The event is static, so without this unsubscribe it would keep a reference to this
			// destroyed activity and keep calling its handler.
			MultiSelecaoColetarAssinaturaActivity.CarregouMultiSelecaoColetarAssinaturaActivityEvent -= CarregouAssinatura;
			base.OnDestroy();
		}

		/// <summary>
		/// Starts a sync only when both gates pass: the static flag on
		/// ConsultaMultiSelecaoSalvoActivity, and a nonzero ENVIAATENDIMENTOAUTOMATICO for the
		/// logged-in user.
		/// </summary>
		void EnviarAutomatico() {

			if (!ConsultaMultiSelecaoSalvoActivity.podeEnviarAutomatico) {
				return;
			}

			int EnviaAutomatico = DCConnectionSinc.GetConnectionSinc().ExecuteScalar<int>("SELECT ENVIAATENDIMENTOAUTOMATICO FROM USUARIO WHERE IDUSUARIO = ?", Contexto.Instance.IDUsuario, "");

			if (EnviaAutomatico == 0) {
				return;
			}

			var i = new Android.Content.Intent (this, typeof(global::com.pelnedex.crm.activities.sincronizacao.SincronizacaoActivity));
			i.PutExtra ("EnviarDados", DroidUtils.EnviarDadosNewSync ());
			i.PutExtra ("EnviarAutomatico", "1");
			this.StartActivity (i);
		}

		public async void OnClick(View v) {
			if (v.Id == Resource.Id.BTN_GerarPedidoAssinatura) {
				ovBTN_GerarPedidoAssinatura.Enabled = false;
				StartActivity(typeof(MultiSelecaoColetarAssinaturaActivity));
			}
			else if (v.Id == Resource.Id.BTN_GerarPedidos) {
				// Controls are locked during generation and unlocked again at the end of this
				// branch, whatever the outcome.
				CRMActivity.el.SetEnableAll(ovTL_Parent, false);
				ovBTN_GerarPedidos.Text = GetString(Resource.String.str_gerando_pedido);
				ovLV_GerarPedidoList.Enabled = false;
				ItemConsultaProdutoMultiSelecaoAdapter.listView = null;

				bool coletarPosicao = false;
				try {
					// Any failure reading the parameter is swallowed and leaves coletarPosicao
					// false, so no position is recorded.
					coletarPosicao = DCParametro.getParameterValue("COLETA_PONTO_ATENDIMENTO", Contexto.Instance.IDFilial, true) == "1";
				} catch {
				}

				// Coordinates are stored as text with the comma turned into a dot, so a culture
				// printing -23,55 gives "-23.55". With collection off or no fix, each field is
				// null.
				RegraPedidoMultiSelecao.pedidoMultiSelecao.latitudeAtendimento = coletarPosicao && services.location.CRM_GPS.coordenadas != null ? services.location.CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".") : null;
				RegraPedidoMultiSelecao.pedidoMultiSelecao.longitudeAtendimento = coletarPosicao && services.location.CRM_GPS.coordenadas != null ? services.location.CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".") : null;
				RegraPedidoMultiSelecao.pedidoMultiSelecao.altitudeAtendimento = coletarPosicao && (services.location.CRM_GPS.coordenadas != null) ? services.location.CRM_GPS.coordenadas.Altitude != null ? services.location.CRM_GPS.coordenadas.Altitude.Value.ToString().Replace(",", ".") : null : null;
				RegraPedidoMultiSelecao.pedidoMultiSelecao.statusgpsAtendimento = coletarPosicao ? services.location.CRM_GPS.Status : null;

				// ExecuteTask yields a task whose result is the lambda's own task, hence the
				// double await: the first await gets the inner task and the second gets its bool.
				if (await await DroidUtils.ExecuteTask<System.Threading.Tasks.Task<bool>>(async () =>  {
					Tuple< bool, List<Pedido> > retorno = RegraPedidoMultiSelecao.GerarPedidos(listResumoGerarPedido);
					// E-mails go out only for a successful result with a non-null order list,
					// keyed by each order's idPedido.
					if(retorno.Item1 && retorno.Item2 != null) {
						await new EmailFertilizantesBO ().EnviarEmailsAsync (
							retorno.Item2.Select(p => p.idPedido).ToList()
						);
					}
					return retorno.Item1;
				})) {
					// On success the caller gets Ok and a toast is shown, the optional automatic
					// sync runs, the single-order state in RegraPedido is cleared, and the screen
					// closes.
					SetResult(Result.Ok);
					DCUtils.MostraMensagem(string.Empty, Resource.String.LstrSucessoGerarPedido, DCMessagePosition.Bottom);
					EnviarAutomatico();
					RegraPedido.pedido = null;
					Finish();
				}
				// Runs after both outcomes, even after Finish on success, so messages are shown
				// and controls unlocked either way.
				MostrarMensagens (GravityFlags.Center);
				CRMActivity.el.SetEnableAll(ovTL_Parent, true);
				ovBTN_GerarPedidos.Text = GetString(Resource.String.LstrGerarPedido);
			}
		}

		/* Evento usado para finalizar o registro da assinatura e chamar a tela que mostra os pedidos selecionados*/
		public static event EventHandler<bool> CarregouMultiSelecaoGerarPedidoActivityEvent = delegate(object sender, bool args) {};
	}
}
