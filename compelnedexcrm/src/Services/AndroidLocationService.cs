using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using CommunityToolkit.Mvvm.Messaging;
using com.pelnedex.crm.Services.Exceptions;
using com.pelnedex.crm.Services.Messages;
using com.pelnedex.crm.utils;
using Newtonsoft.Json;

namespace com.pelnedex.crm.Services
{
    /// <summary>
    /// Captures the device's position at the configured interval inside the working hours
    /// (outside the lunch break), tells the app through the messenger and sends each point to
    /// the configured API. The settings come as a ConfigServiceMessage in the "parameters" extra.
    /// </summary>
    [Service]
    public class AndroidLocationService : Service
    {
        private ConfigServiceMessage parametros;
        private System.Timers.Timer timer;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            var json = intent?.GetStringExtra("parameters");
            if (!string.IsNullOrEmpty(json))
                parametros = JsonConvert.DeserializeObject<ConfigServiceMessage>(json);
            if (parametros == null)
            {
                WeakReferenceMessenger.Default.Send(new InformationMessage("Serviço de localização sem parâmetros"));
                return StartCommandResult.NotSticky;
            }

            timer?.Stop();
            timer = new System.Timers.Timer(Math.Max(1000, parametros.Interval.TotalMilliseconds));
            timer.Elapsed += async (s, e) => await Capturar();
            timer.Start();
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            timer?.Stop();
            timer = null;
            base.OnDestroy();
        }

        /// <summary>True inside the working hours and outside the lunch break.</summary>
        private bool DentroDoHorario(TimeSpan hora)
        {
            if (hora < parametros.BeginCapture || hora > parametros.EndCapture)
                return false;
            return !(hora >= parametros.LunchStartTime && hora < parametros.LunchEndTime);
        }

        private async Task Capturar()
        {
            try
            {
                if (!DentroDoHorario(DateTime.Now.TimeOfDay))
                    return;
                var locationManager = (LocationManager)GetSystemService(LocationService);
                var location = locationManager?.GetLastKnownLocation(LocationManager.GpsProvider)
                    ?? throw new NotCaptureException("Posição não disponível");
                var mensagem = new LocationMessage
                {
                    Latitude = location.Latitude,
                    Longitude = location.Longitude,
                    Altitude = location.HasAltitude ? location.Altitude : (double?)null,
                };
                WeakReferenceMessenger.Default.Send(mensagem);
                await Enviar(mensagem);
            }
            catch (Exception ex)
            {
                WeakReferenceMessenger.Default.Send(new LocationErrorMessage { Erro = ex });
            }
        }

        /// <summary>Posts the point with the user and time to the API.</summary>
        private async Task Enviar(LocationMessage ponto)
        {
            if (string.IsNullOrEmpty(parametros.APIUrl))
                throw new NotSendToAPIException(noConfiguration: true);
            if (!DroidUtils.IsNetworkConnected(this))
                throw new NotSendToAPIException(noInternetConnection: true);
            using (var cliente = new HttpClient())
            {
                var corpo = JsonConvert.SerializeObject(new
                {
                    parametros.IDUsuario,
                    ponto.Latitude,
                    ponto.Longitude,
                    ponto.Altitude,
                    Data = DateTime.Now,
                });
                var resposta = await cliente.PostAsync(parametros.APIUrl, new StringContent(corpo, Encoding.UTF8, "application/json"));
                if (!resposta.IsSuccessStatusCode)
                    throw new NotSendToAPIException($"API respondeu {(int)resposta.StatusCode}");
            }
        }
    }
}
