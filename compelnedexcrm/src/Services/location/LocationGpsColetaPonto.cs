#region[ using ]

using System;
using System.Globalization;
using System.Text;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.OS;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using CRM.DAO;

#endregion[ using ]

namespace com.pelnedex.crm.services.location
{
	/// <summary>
	/// Takes a single reading: updates stop on the first fix, and a notification asks the user to
	/// turn location on while it is off.
	/// </summary>
	public class LocationGpsColetaPonto
	{
		#region [VARS]
		private string[] mensagemAtivarLocalizacao = { Android.App.Application.Context.GetString(Resource.String.Atualizando_Dados), Android.App.Application.Context.GetString(Resource.String.Para_Atualizar_Ative_ServLoc) };
		private LocationGps locationGps;
		private CultureInfo culture;
		#endregion [VARS]

		public void StartLocationUpdates()
		{
			// Handlers are attached only when a reading is due; each call adds them again to the
			// shared LocationGps instance.
			if (DroidUtils.DeveColetarPonto())
			{

				locationGps = LocationGps.Instance;
				locationGps.LocationChanged += new EventHandler<LocationChangedEventArgs>(LocationChanged);
				locationGps.ProviderDisabled += new EventHandler<ProviderDisabledEventArgs>(ProviderDisabled);
				locationGps.ProviderEnabled += new EventHandler<ProviderEnabledEventArgs>(ProviderEnabled);
				locationGps.StatusChanged += new EventHandler<StatusChangedEventArgs>(StatusChanged);
				// When updates cannot start, a notification asks for location to be turned on;
				// once they start, that notice is withdrawn.
				if (!locationGps.StartLocationUpdates())
				{
					DroidUtils.EnviarNotificacao(DCNotificacao.Push, mensagemAtivarLocalizacao[0], mensagemAtivarLocalizacao[1]);
				}
				else
				{
					DroidUtils.CancelarNotificacao(DCNotificacao.Push);
				}
			}
		}

		private void StatusChanged(object sender, StatusChangedEventArgs e)
		{
		}

		private void ProviderEnabled(object sender, ProviderEnabledEventArgs e)
		{
			DroidUtils.CancelarNotificacao(DCNotificacao.Push);
		}

		private void ProviderDisabled(object sender, ProviderDisabledEventArgs e)
		{
			DroidUtils.EnviarNotificacao(DCNotificacao.Push, mensagemAtivarLocalizacao[0], mensagemAtivarLocalizacao[1]);
		}

		private void LocationChanged(object sender, LocationChangedEventArgs e)
		{
			try
			{
				// Must run before getNumberFormat, which reads culture and fails while it is still
				// null.
				setRegionalSettings();
				if (e.Location != null)
				{
					if (locationGps != null)
					{
						// Updates stop after the first fix, so only one point is taken per start.
						locationGps.StopLocationUpdates();
					}

					if (e.Location == null) return;
					var ponto = string.Format("{0};{1};{2};{3}\n",
							Contexto.Instance.DataHoraAtual.ToString(), //data e hora servidor
							e.Location.Latitude.ToString(getNumberFormat()), //garantir que a string vem com "."
							e.Location.Longitude.ToString(getNumberFormat()),
							e.Location.HasAltitude ? e.Location.Altitude.ToString(getNumberFormat()) : "0");
					DroidUtils.CriarRegistro("gps.txt", ponto, false);
				}
			}
			catch (Exception ex)
			{
				DroidUtils.EnviarNotificacao(DCNotificacao.Log, $"{nameof(LocationGpsColetaPonto)}.{nameof(LocationChanged)}: " + ex.Message, ex.StackTrace);
			}
		}

		private void setRegionalSettings()
		{
			// pt-BR uses a comma for decimals; it is swapped for "." so coordinates like -23.5505
			// stay readable once joined with ";".
			culture = new CultureInfo("pt-BR");
			culture.NumberFormat.CurrencyDecimalSeparator = ".";
			culture.NumberFormat.CurrencyGroupSeparator = ",";
			culture.NumberFormat.NumberDecimalSeparator = ".";
			culture.NumberFormat.NumberGroupSeparator = ",";
			culture.DateTimeFormat.ShortTimePattern = "HH:mm";
			culture.DateTimeFormat.ShortDatePattern = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat.ShortDatePattern;
		}

		public CultureInfo getRegionalSettings()
		{
			return this.culture;
		}

		public NumberFormatInfo getNumberFormat()
		{
			return this.culture.NumberFormat;
		}

		public DateTimeFormatInfo getDateTimeFormat()
		{
			return this.culture.DateTimeFormat;
		}
	}
}
