using System;
using System.Collections.Generic;
using Android.App;
using Android.Locations;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.Services;
using com.pelnedex.crm.Services.Messages;
using com.pelnedex.crm.utils;
using Java.Lang;
using Newtonsoft.Json;
using Application = Android.App.Application;
using Contexto = CRM.DAO.Contexto;

namespace com.pelnedex.crm.services.location
{
	public class CRM_GPS
	{
		public LocationGps locationGps { get; private set; }
		//durante a coleta do ponto, como não é feito o Start no CRM_GPS, fica null
		public static Android.Locations.Location location
        {
            get; set;
        }
        public static global::com.pelnedex.crm.domain.geocoordinatecrm.GeoCoordinateCrm coordenadas
        {
            get; set;
        }
        public static string Status
        {
            get
            {
                if (_ListaDeStatus.Count==0)
                {
                    return string.Empty;
                }
                else
                {
                    // Each entry is "time | text | provider", so field 1 is the status text; an
                    // empty log gives an empty status.
                    return _ListaDeStatus[_ListaDeStatus.Count - 1].Split('|')[1].Trim();
                }
            }
            // A value equal to the last status is dropped, so repeated events do not flood the
            // log; null or empty values are never stored.
            set
            {
                //antes de adicionar na lista compara o último elemento.
                if (_ListaDeStatus.Count > 0)
                {
                    var strUltimo = _ListaDeStatus[_ListaDeStatus.Count - 1].Split('|')[1].Trim();
                    if (value.Equals(strUltimo))
                    {
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(value))
                {
                    _ListaDeStatus.Add($"{CRM.DAO.Contexto.Instance.DataHoraAtual.ToLongTimeString()} | {value.Trim()} | {location?.Provider}");
                    // The log keeps at most 30 entries, dropping the oldest first.
                    if (_ListaDeStatus.Count > 30)
                    {
                        _ListaDeStatus.RemoveAt(0);
                    }
                }
            }
        }

		public static bool GPS_ativo { get; set; }
		private static TextView txtStatusGPS { get; set; }
		private static ImageView imgStatusGPS { get; set; }
		private static Android.App.Activity activity { get; set; }
		private static int imgStatus { get; set; }
		public static string ultimaHora { get; set; }
		/// <summary>
		/// Initialised once, when the class is first used, from the current context time.
		/// </summary>
		public static DateTime ultimaHoraDateTime { get; set; } = CRM.DAO.Contexto.Instance.DataHoraAtual;
		public static float ultimaAcuracia { get; set; }
		public static int ultimoSatelite { get; set; }
		public static Android.Locations.Availability ultimoStatus { get; set; }
		public static string guidCoordenada { get; set; }

		/// <summary>
		/// Shared by every instance and activity, so the log and status survive a change of screen.
		/// </summary>
		private static List<string> _ListaDeStatus = new System.Collections.Generic.List<string>();

		public event EventHandler<LocationChangedEventArgs> locationChanged = (a, b) => { };

		public CRM_GPS()
		{
			locationGps = null;
		}

		public void Stop()
		{
			locationGps.StopLocationUpdates();
		}

		static private int getID(Activity activity, string Controle)
		{
			// View ids are looked up as "<activityName>_<control>", so every screen needs its own
			// prefixed ids.
			Controle = (activity as CRMActivity).activityName + "_" + Controle;
			return activity.Application.Resources.GetIdentifier(Controle, "id", activity.PackageName);
		}

		static private void setControlesPelaActivity(Activity activity)
		{
			if (activity == null)
			{
				//trocou a activity e está nula, zera as variáveis.
				txtStatusGPS = null;
				imgStatusGPS = null;
			}
            else
            {
                // Resets the double-tap timer so a tap on the new screen is never taken as the
                // second tap of one made earlier.
                countExibirLog = 0;
                txtStatusGPS = activity.FindViewById<TextView>(getID(activity, "ovTXT_StatusGPS"));
                imgStatusGPS = activity.FindViewById<ImageView>(getID(activity, "ovIV_StatusGPS_ic"));

                if (txtStatusGPS != null)
                {
                    // The listener is attached only when the view has none, and removed before
                    // adding, so a single tap never opens the popup twice.
                    if (!txtStatusGPS.HasOnClickListeners)
                    {
                        txtStatusGPS.Click -= TxtStatusGPS_Click;
                        txtStatusGPS.Click += TxtStatusGPS_Click;
                    }
                }
            }
		}

		private static long countExibirLog = 0;
		private static void TxtStatusGPS_Click(object sender, EventArgs e)
		{
			// The first tap only records its time; a second tap within 1000 ms opens the log. With
			// a first tap at 5000 ms, a tap at 5800 ms opens it and one at 6200 ms restarts the
			// wait.
			if (countExibirLog < JavaSystem.CurrentTimeMillis() - 1000)
			{
                //click simples, aguarda click duplo
                countExibirLog = JavaSystem.CurrentTimeMillis();
				return;
			}

			StringBuilder log = new StringBuilder();
			foreach (var item in _ListaDeStatus)
			{
				log.Append($" {item}\n");
			}

			DroidUtils.AbrePopupString("GPS Log", log.ToString().TrimEnd());
		}

		static public void SetControles(Activity _activity)
		{
			// The views are looked up again even when the activity has not changed, so a recreated
			// layout is picked up.
			if (activity == null || activity != _activity)
			{
				activity = _activity;
			}

			setControlesPelaActivity(activity);

			if (txtStatusGPS != null)
			{
				txtStatusGPS.Text = CRM_GPS.Status;
			}

			if (imgStatusGPS != null)
			{
				imgStatusGPS.SetImageResource(imgStatus);
			}
		}

		public void Start(Activity _activity)
		{
			// The last fix is cleared so a stale position is never shown as current while the new
			// reading is awaited.
			CRM_GPS.location = null;
			CRM_GPS.coordenadas = null;
			CRM_GPS.activity = _activity;

			setControlesPelaActivity(activity);

			locationGps = locationGps ?? new LocationGps();

			locationGps.LocationChanged += new EventHandler<LocationChangedEventArgs>(LocationChanged);
			locationGps.ProviderDisabled += new EventHandler<ProviderDisabledEventArgs>(ProviderDisabled);
			locationGps.ProviderEnabled += new EventHandler<ProviderEnabledEventArgs>(ProviderEnabled);
			locationGps.StatusChanged += new EventHandler<StatusChangedEventArgs>(StatusChanged);

			// Without fine location permission updates are never requested and the status reports
			// it, though the handlers are already attached.
			if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(_activity, Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
			{
				CRM_GPS.GPS_ativo = false;
				CRM_GPS.Status = "Você não deu permissão de utilização do GPS.";
				return;
			}

			// The "not found" status is written first and replaced only when updates started, so
			// the log shows both steps.
			CRM_GPS.GPS_ativo = locationGps.StartLocationUpdates();
			CRM_GPS.Status = activity.GetString(Resource.String.Gps_nao_localizado) + " (0 sat.)";
			if (CRM_GPS.GPS_ativo)
			{
				CRM_GPS.Status = activity.GetString(Resource.String.Localizando_GPS) + " (0 sat.)";
			}

			if (txtStatusGPS != null)
			{
				txtStatusGPS.Text = CRM_GPS.Status;
			}
		}

		private string contaSatelites()
		{
			ultimoSatelite = locationGps.Satelites;
			// Zero satellites adds nothing to the status text rather than showing "0 sat.".
			if (ultimoSatelite != 0)
			{
				return $" / {ultimoSatelite} sat.";
			}
			return "";
		}

		private void StatusChanged(object sender, StatusChangedEventArgs e)
		{
			ultimoStatus = e.Status;
			AtualizaStatus();
		}

		private void ProviderEnabled(object sender, ProviderEnabledEventArgs e)
		{
			CRM_GPS.Status = activity.Resources.GetString(Resource.String.GPS_Habilitado_Aguardando_GPS);
			CRM_GPS.imgStatus = Resource.Drawable.ic_gps_item1;
			CRM_GPS.GPS_ativo = true;
			activity.RunOnUiThread(() =>
			{
				if (imgStatusGPS != null)
				{
					imgStatusGPS.SetImageResource(CRM_GPS.imgStatus);
				}
				if (txtStatusGPS != null)
				{
					txtStatusGPS.Text = CRM_GPS.Status;
				}
			});

            //PATCH - Durante a sincronização o GPS fica desativado, conforme fica OK, ao iniciar o gpsfica desativado
            if (coordenadas == null)
            {
                CRM_GPS.Status = activity.Resources.GetString(Resource.String.Localizando_GPS);
                activity.RunOnUiThread(() =>
                {
                    if (txtStatusGPS != null)
                    {
                        txtStatusGPS.Text = CRM_GPS.Status;
                    }
                });
            }
        }

        public static void AtualizaStatus()
		{
			string txt = "";
			// Any other availability leaves the text empty, which the Status setter ignores, so
			// the previous status stays.
			switch (ultimoStatus)
			{
				case Availability.Available:
					CRM_GPS.GPS_ativo = true;
					txt = Android.App.Application.Context.Resources.GetString(Resource.String.GPS_ativado);
					if (!string.IsNullOrEmpty(ultimaHora))
					{
						txt = string.Format(Android.App.Application.Context.Resources.GetString(Resource.String.GPS_ativo_Posicionado), ultimaHora) + string.Format(" ({0}{1}m {2})", ultimaAcuracia > 0 ? "~" : "", ultimaAcuracia, ultimoSatelite);
					}
					CRM_GPS.imgStatus = Resource.Drawable.ic_gps_item2;
					break;
				case Availability.TemporarilyUnavailable:
					CRM_GPS.GPS_ativo = false;
					txt = Android.App.Application.Context.Resources.GetString(Resource.String.Gps_Temporariamente_indisponivel) + " (0 sat.)";
					CRM_GPS.imgStatus = Resource.Drawable.ic_gps_item3;
					break;
				case Availability.OutOfService:
					CRM_GPS.GPS_ativo = false;
					txt = Android.App.Application.Context.Resources.GetString(Resource.String.GPS_indisponivel) + " (0 sat.)";
					CRM_GPS.imgStatus = Resource.Drawable.ic_gps_item3;
					break;
			}
			CRM_GPS.Status = txt;
			CRM_GPS.AtualizaUI();
		}

		static public void AtualizaUI()
		{
			try
			{
				// A static refresh can come before any screen was registered; without an activity
				// there is nothing to draw on.
				if (activity == null)
				{
					return;
				}

				activity.RunOnUiThread(() =>
				{
					if (imgStatusGPS != null)
					{
						imgStatusGPS.SetImageResource(imgStatus);
					}
					if (txtStatusGPS != null)
					{
						txtStatusGPS.Text = CRM_GPS.Status;
					}
				});
			}
			catch
			{
			}
		}

		private void ProviderDisabled(object sender, ProviderDisabledEventArgs e)
		{
			CRM_GPS.Status = activity.Resources.GetString(Resource.String.GPS_Desabilitado);
			CRM_GPS.imgStatus = Resource.Drawable.ic_gps_item1;
			CRM_GPS.GPS_ativo = false;
			activity.RunOnUiThread(() =>
			{
				if (imgStatusGPS != null)
				{
					imgStatusGPS.SetImageResource(CRM_GPS.imgStatus);
				}
				if (txtStatusGPS != null)
				{
					txtStatusGPS.Text = CRM_GPS.Status;
				}
			});
		}

		private void LocationChanged(object sender, LocationChangedEventArgs e)
		{
			// A null location means the provider is on but has no fix yet, so the status goes back
			// to "locating".
			if (e.Location == null)
			{
				CRM_GPS.GPS_ativo = true;
				CRM_GPS.Status = activity.Resources.GetString(Resource.String.Localizando_GPS);
				CRM_GPS.imgStatus = Resource.Drawable.ic_gps_item1;
				activity.RunOnUiThread(() =>
				{
					if (imgStatusGPS != null)
					{
						imgStatusGPS.SetImageResource(CRM_GPS.imgStatus);
					}
					if (txtStatusGPS != null)
					{
						txtStatusGPS.Text = CRM_GPS.Status;
					}
				});
				return;
			}
			CRM_GPS.GPS_ativo = true;
			CRM_GPS.ultimaHora = CRM.DAO.Contexto.Instance.DataHoraAtual.ToString("HH:mm:ss");
			string st = "";
			if (e.Location.HasAccuracy)
			{
				CRM_GPS.ultimaAcuracia = e.Location.Accuracy;
				st = string.Format(" ({0}{1}m {2})", ultimaAcuracia > 0 ? "~" : "", ultimaAcuracia, contaSatelites());
			}
			CRM_GPS.Status = string.Format(activity.Resources.GetString(Resource.String.GPS_ativo_Posicionado) + st, CRM_GPS.ultimaHora);
			CRM_GPS.imgStatus = Resource.Drawable.ic_gps_item2;
			activity.RunOnUiThread(() =>
			{
				if (imgStatusGPS != null)
				{
					imgStatusGPS.SetImageResource(CRM_GPS.imgStatus);
				}
				if (txtStatusGPS != null)
				{
					txtStatusGPS.Text = CRM_GPS.Status;
				}
			});
			// The position is stored after the UI update; the Altitude read on the next line
			// depends on this assignment.
			CRM_GPS.location = e.Location;
			CRM_GPS.coordenadas = new global::com.pelnedex.crm.domain.geocoordinatecrm.GeoCoordinateCrm(e.Location.Latitude, e.Location.Longitude, location.Altitude);
			this.locationChanged(sender, e);
		}
	}
}
