/*
 * Records GPS points of a sketch, either an area or a route, for the current obra, grouped by
 * nomeArea. Points come either one per button press or from a timer. Each capture goes Salvar →
 * AssociaValoresCampos, which reads CRM_GPS.location and fills the shared obraCroquiPonto with the
 * next ordem, → RegraObraCroqui.SalvarObraCroqui, and is followed by a list reload. Whether
 * collection is running is read from the button caption, so the caption and the timer must change
 * together. The description is saved separately when leaving the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.obra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.domain.obracroqui;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using Java.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.obra
{
	[Activity(Label = "ObraMaquinaActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class ObraCroquiActivity : CRMActivity
	{
		#region Propriedades

		#region Propriedades de linha de ponto
		/// <summary>
		/// One object reused for every capture: nomeArea and tipo from the intent select the group,
		/// and each capture overwrites its coordinates and order.
		/// </summary>
		ObraCroquiPonto obraCroquiPonto;
		/// <summary>
		/// Last fix that was turned into a point; a new fix with equal latitude and longitude is
		/// not re-filled.
		/// </summary>
		Location posicalAnterior;
		Object[] parametros;
		ObraCroquiPontoAdapter adapter;
		/// <summary>
		/// Count of areas passed in the intent; Convert.ToInt32 gives 0 when the extra is missing.
		/// Salvar uses it to refuse a second area.
		/// </summary>
		int quantidadeArea;
		/// <summary>
		/// Stays null until the first manual capture; while null, each list reload copies the first
		/// point's description into the text field.
		/// </summary>
		string descricao;
		#endregion
		#endregion 

		#region Construtor											
		public ObraCroquiActivity() : base(Resource.String.tit_ObraCroqui, string.Empty) { }
		#endregion



		#region Começar aqui..........

		protected override async void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (FechandoActivity()) return;
			SetContentView(Resource.Layout.obra_croqui);

			if (!string.IsNullOrEmpty(Intent.GetStringExtra("idObraCroquiPonto")))
			{
				obraCroquiPonto = new ObraCroquiPonto
				{
					idObraCroquiPonto = System.Convert.ToInt64(Intent.GetStringExtra("idObraCroquiPonto")),
					nomeArea = Intent.GetStringExtra("nomeArea"),
					tipo = Intent.GetStringExtra("tipo"),
				};
			}
			else
			{
				obraCroquiPonto = new ObraCroquiPonto { idObraCroquiPonto = -1 };
			}

			quantidadeArea = System.Convert.ToInt32(Intent.GetStringExtra("quantidadeArea"));

			// Collection is blocked when points already exist for this obra and area.
			deveColetarPontos = !ObraCroquiPontoRepository.Instance.ExisteObraCroquiPontoPorNomeArea(RegraObra.obra.idObra, this.obraCroquiPonto.nomeArea);

			await PreencheListObraCroquiPonto();

			FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
			fv.PrepareValidation(FormElements, false, true, null);

			/*Inicio coleta de pontos*/
			ovBTN_ColetaPonto.Click += OvBTN_ColetaPonto_Click;
			// Placeholder interval; IniciarColetaCroquiPonto sets the real one from the time
			// field.
			timerColetaPontos.Interval = 1000;
			timerColetaPontos.Elapsed += this.TimerColetaPontos_Elapsed;
            /*Fim coleta de pontos*/
		}
		#endregion

		#region Componentes

		private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.LL_Parent); } }
		private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }
		private ListView ovLV_Pontos { get { return FindViewById<ListView>(Resource.Id.LV_Pontos); } }
		private RadioGroup ovRB_Croqui { get { return FindViewById<RadioGroup>(Resource.Id.RB_Croqui); } }
		private RadioButton ovRB_Area { get { return FindViewById<RadioButton>(Resource.Id.RB_Area); } }
		private RadioButton ovRB_Rota { get { return FindViewById<RadioButton>(Resource.Id.RB_Rota); } }
		private TextView ovTXT_Tempo { get { return FindViewById<TextView>(Resource.Id.TXT_Tempo); } }
        private TextView ovTXT_Descricao { get { return FindViewById<TextView>(Resource.Id.TXT_Descricao); } }
        #region Coleta de Pontos
        private Button ovBTN_ColetaPonto { get { return FindViewById<Button>(Resource.Id.BTN_ColetaPonto); } }
		private CheckBox ovCB_Automatica  { get { return FindViewById<CheckBox>(Resource.Id.CB_Automatica); } }
		/// <summary>
		/// Running state is inferred from the button text, not from the timer.
		/// </summary>
		private bool estaColetandoPontos { get { return FindViewById<Button>(Resource.Id.BTN_ColetaPonto).Text == GetString(Resource.String.btn_FinalizarColeta); } }
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why Salvar switches
		/// to the UI thread.
		/// </summary>
		private System.Timers.Timer timerColetaPontos = new System.Timers.Timer();
		private bool deveColetarPontos = true;
		#endregion
		#endregion

		#region Menus

		private IMenu iMenu;

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity()) return false;
			this.iMenu = menu;
			MenuInflater.Inflate(Resource.Menu.salvareexcluir, menu);
			// Save is hidden because points are saved by the collection button; description is
			// saved on back.
			menu.FindItem(Resource.Id.mnu_Salvar).SetVisible(false);
			menu.FindItem(Resource.Id.mnu_Excluir).SetVisible(true);
			menu.FindItem(Resource.Id.mnu_Visualizar).SetVisible(true);
			return base.OnCreateOptionsMenu(menu);
		}


		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.mnu_Excluir:
					// Deletes every point of this obra and area, then closes on success.
					abreConfirmacao(Resource.String.tit_Confirmacao, Resource.String.MSG_ConfirmaExclusao, async (s1, e1) =>
					{
						if (await RegraObraCroqui.ExcluirObraCroqui(RegraObra.obra.idObra, this.obraCroquiPonto.nomeArea))
						{
							Finish();
						}
					}, (s1, e1) => { }, false, false);
					break;
				case Resource.Id.mnu_Visualizar:
					// The view screen opens only when at least one point is loaded.
					if (adapter != null && adapter.Count > 0)
					{
						var intent = new Intent(this, typeof(ObraCroquiVisualizarActivity));
						intent.PutExtra("tipo", obraCroquiPonto.tipo);
						intent.PutExtra("nomeArea", obraCroquiPonto.nomeArea);
						DroidUtils.AbreActivity(intent, 0);
					}
					else
					{
						DCUtils.MostraMensagem(string.Empty, Resource.String.MSG_ObraCroquiNenhumPonto);
					}
					break;
			}
			return base.OnOptionsItemSelected(item);
		}

		#endregion

		#region Detalhes Tela

		/// <summary>
		/// Refuses a new area when one already exists and Area is chosen, returning without calling
		/// the callback. The rest runs on the UI thread because the timer may call it from a worker
		/// thread.
		/// </summary>
		private void Salvar(Action<bool> callback = null)
		{
            if (quantidadeArea >= 1 && ovRB_Area.Checked)
            {
                DCUtils.MostraMensagem(string.Empty, "Já existe uma área cadastrada.");
                return;
            }

            RunOnUiThread(() =>
			{
				if (AssociaValoresCampos())
				{
					var salvou = RegraObraCroqui.SalvarObraCroqui(obraCroquiPonto);
					callback?.Invoke(salvou);
				}
				else
				{
					callback?.Invoke(false);
				}
			});
		}

		/// <summary>
		/// Validates the form and saves the trimmed description for this obra and area; the
		/// callback gets the result or false.
		/// </summary>
		private void SalvarDescricao(Action<bool> callback = null)
		{
			if (adapter.Count == 0)
			{
				DCUtils.MostraMensagem(string.Empty, Resource.String.MSG_ObraCroquiNenhumPonto);
			}

			RunOnUiThread(async () =>
			{
				if (fv.Validate(FormElements))
				{
					var salvou = await RegraObraCroqui.SalvarObraCroquiDescricao(RegraObra.obra.idObra, this.obraCroquiPonto.nomeArea, ovTXT_Descricao.Text.Trim());
					callback?.Invoke(salvou);
				}
				else
				{
					callback?.Invoke(false);
				}
			});
		}
		#endregion

		#region Coleta de Pontos

		private void OvBTN_ColetaPonto_Click(object sender, EventArgs e)
		{
			if (estaColetandoPontos)
				CancelarColetaCroquiPonto();
			else
				IniciarColetaCroquiPonto();
		}

		private void IniciarColetaCroquiPonto()
		{
			try
			{
				if (!deveColetarPontos)
				{
					DCUtils.MostraMensagem("TRDZ_MSG_Croqui_PontoInicialNaoPodeSerRemovido");
					return;
				}

				// Automatic mode: an empty time becomes "10", meaning a 10 000 ms interval; values
				// under 2 seconds are refused. Delete and view stay disabled until
				// CancelarColetaCroquiPonto.
				if (ovCB_Automatica.Checked)
				{
					if (ovTXT_Tempo.Text.IsNullOrEmpty())
						ovTXT_Tempo.Text = "10";
				   
					if (ovTXT_Tempo.Text.ToInt() < 2)
					{
						DCUtils.MostraMensagem("TRDZ_MSG_Obra_TempoDeveSerMaiorQue2");
						return;
					}

					SetProgressBarIndeterminateVisibility(true);
					timerColetaPontos.Interval = TimeSpan.FromSeconds(System.Convert.ToDouble(ovTXT_Tempo.Text)).TotalMilliseconds;
					ovTXT_Tempo.Enabled = false;
					ovCB_Automatica.Enabled = false;
					ovBTN_ColetaPonto.Text = GetString(Resource.String.btn_FinalizarColeta);
					iMenu.FindItem(Resource.Id.mnu_Excluir).SetEnabled(false);
					iMenu.FindItem(Resource.Id.mnu_Visualizar).SetEnabled(false);
					timerColetaPontos.Start();
				}
				else
				{
					// Manual mode saves one point. Setting descricao stops later reloads from
					// overwriting the text field; the list reloads whether or not the save
					// succeeded.
					Salvar(async salvou =>
					{
						descricao = ovTXT_Descricao.Text;
						await PreencheListObraCroquiPonto();
					});
				}
			}
			catch (Exception ex)
			{
				DCUtils.MostraMensagem(ex);
				DCUtils.EnviaInsights(ex);
				SetProgressBarIndeterminateVisibility(false);
			}
		}

		/// <summary>
		/// Also runs from OnStop, where the menu may not exist yet, hence the null-conditionals.
		/// </summary>
		private void CancelarColetaCroquiPonto()
		{
			SetProgressBarIndeterminateVisibility(false);
			timerColetaPontos.Stop();
			ovTXT_Tempo.Enabled = true;
			ovCB_Automatica.Enabled = true;
			ovBTN_ColetaPonto.Text = GetString(Resource.String.btn_IniciarColeta);
			iMenu?.FindItem(Resource.Id.mnu_Excluir).SetEnabled(true);
			iMenu?.FindItem(Resource.Id.mnu_Visualizar).SetEnabled(true);
		}

		/// <summary>
		/// Each tick tries to save one point and reloads the list, ignoring the result.
		/// </summary>
		private void TimerColetaPontos_Elapsed(object sender, ElapsedEventArgs e)
		{
			Salvar(async salvou =>
			{
				await PreencheListObraCroquiPonto();
			});
		}
		#endregion

		#region Pontos

		/// <summary>
		/// Without a GPS fix it starts the GPS check and fails. If the fix equals the previous one
		/// it returns true without touching the point, so Salvar sends the object exactly as last
		/// filled. Otherwise it fills a fresh point; pontoInicio is true only when the repository
		/// returns ordem 1.
		/// </summary>
		private bool AssociaValoresCampos()
		{
			ovTL_Parent.RequestFocus();

			if (!fv.Validate(FormElements))
			{
				return false;
			}

			Location locationGPS = CRM_GPS.location;
			if (locationGPS == null)
			{
				IniciaGps();
				return false;
			}

			if (posicalAnterior != null)
			{
				if (locationGPS.Longitude.Equals(posicalAnterior.Longitude) && locationGPS.Latitude.Equals(posicalAnterior.Latitude))
				{
					return true;
				}
			}

			decimal ordem = ObraCroquiPontoRepository.Instance.GetObraCroquiPontoOrdem(RegraObra.obra.idObra, this.obraCroquiPonto.nomeArea);

			//Inclusive Obra Croqui
			this.obraCroquiPonto.idObraCroquiPonto = -1;
			this.obraCroquiPonto.idObra = RegraObra.obra.idObra;
			this.obraCroquiPonto.tipo = ovRB_Area.Checked ? "AREA" : "ROTA";
			this.obraCroquiPonto.latitude = locationGPS.Latitude.ToString();
			this.obraCroquiPonto.longitude = locationGPS.Longitude.ToString();
			this.obraCroquiPonto.altitude = locationGPS.Altitude.ToString();
			this.obraCroquiPonto.ordem = ordem;
			this.obraCroquiPonto.pontoInicio = ordem.Equals(decimal.One);
			this.obraCroquiPonto.zIndex = 0;

			posicalAnterior = locationGPS;
			return true;
		}

		/// <summary>
		/// Once any point exists, the type radios are locked and set from tipo. The adapter is
		/// built off the UI thread and attached on it, and the empty view shows only when there are
		/// no points.
		/// </summary>
		private async Task PreencheListObraCroquiPonto()
		{
			var listCroquiPontos = await SelecionaRegistrosAsync();

			if (listCroquiPontos != null)
			{
				RunOnUiThread(() =>
				{ 
                    if (listCroquiPontos.Count > 0)
                    {
						ovRB_Croqui.Enabled = false;
						ovRB_Area.Enabled = false;
						ovRB_Rota.Enabled = false;

						if (this.obraCroquiPonto.tipo == "AREA")
							ovRB_Area.Checked = true;
						else
							ovRB_Rota.Checked = true;
                    }

					if (this.descricao == null)
                    {
						this.ovTXT_Descricao.Text = listCroquiPontos.Select(s => s.descricao).FirstOrDefault();
						this.obraCroquiPonto.descricao = this.ovTXT_Descricao.Text;
					}
				});

				adapter = new ObraCroquiPontoAdapter(this, listCroquiPontos);
				
				RunOnUiThread(() =>
				{
					ovLV_Pontos.Adapter = adapter;

					if (ovLV_Pontos.Adapter.Count > 0)
					{
						empty.Visibility = ViewStates.Gone;
					}
					else
					{
						empty.Visibility = ViewStates.Visible;
					}
				});
			}
		}

		/// <summary>
		/// The arguments only set parametros; the query itself always filters by obra and nomeArea.
		/// </summary>
		private async Task<System.Collections.Generic.List<ObraCroquiPonto>> SelecionaRegistrosAsync(params Object[] param)
		{
			if (param == null || param.Length == 0)
			{
				parametros = new Object[] { 0 };
			}
			else
			{
				parametros = param;
			}

			return await ObraCroquiPontoRepository.Instance.GetObraCroquiPontosPorNomeArea(RegraObra.obra.idObra, obraCroquiPonto.nomeArea);
		}

		#endregion

		#region Voltar

		/// <summary>
		/// Stops the timer so no captures continue after the screen is hidden.
		/// </summary>
		protected override void OnStop()
		{
			CancelarColetaCroquiPonto();
			base.OnStop();
		}

		/// <summary>
		/// Leaving is blocked while collection runs. If the text differs from the saved description
		/// (null counts as empty), it saves first and leaves only on success.
		/// </summary>
		public override void OnBackPressed()
		{
			if (estaColetandoPontos)
			{
				DCUtils.MostraMensagem("TRDZ_MSG_Obra_FinalizeColetaAntesDeSair");
				return;
			}

			if (!(this.ovTXT_Descricao.Text ?? string.Empty).Equals(this.obraCroquiPonto.descricao ?? string.Empty))
			{
				SalvarDescricao(salvou =>
				{
					if (salvou)
					{
						base.OnBackPressed();
					}
				});
			}
			else
			{
				base.OnBackPressed();
			}
		}

		#endregion

		#region override

		[Export("OnTipoMapaGroupItemClick")]
		public void OnTipoMapaGroupItemClick(IMenuItem item) { }

		#endregion

		#region GPS

		private bool exibiuAlerta;

		/// <summary>
		/// When GPS is off, a running collection is stopped through the button handler, and the
		/// alert is shown once per activity instance because exibiuAlerta is never reset.
		/// </summary>
		private void IniciaGps()
		{
			RunOnUiThread(() =>
			{
				if (!CRM_GPS.GPS_ativo)
				{
					if (estaColetandoPontos)
					{
						OvBTN_ColetaPonto_Click(null, null);
					}

					if (!exibiuAlerta)
					{
						exibiuAlerta = true;
						abreConfirmacao(Resource.String.MSG_GPS_Desativado, Resource.String.MSG_GPS_Item_Completar_dados, null, null, false, false);
					}
				}
			});
		}


		protected override void OnResume()
		{
			base.OnResume();
			if (FechandoActivity()) return;

			// Hands this activity to CRM_GPS again on each resume.
			CRM_GPS.SetControles(this);
		}

		protected override void OnPause()
		{
			base.OnPause();
			FechandoActivity();
		}
		#endregion
	}
}
