/*
 * Builds an HTML weather card for a city. It fetches current conditions by the city's latitude and
 * longitude, then fills a fixed markup template with the city name, state abbreviation, today's
 * date, description, temperature, humidity and wind. The background image path is built from the
 * application URL and the first condition's icon code. The wind arrow's tooltip comes from
 * WindUtil.
 */
using CRM.Entidades.entidades;
using CRM.Integracao.OpenWeather.Clients;
using CRM.Integracao.OpenWeather.Models;
using System;
using System.Net;
using System.Threading.Tasks;
using CRM.DAO;

namespace CRM.Integracao.OpenWeather.Utils
{
    public class CurrentWeatherUtil
    {
        public static async Task<string> GetWeatherWidget(string AppUrl, Cidade cidade)
        {
            // The response must contain at least one Weather entry, because the icon and the
            // description below both read index 0.
            var Dados = await new CurrentWeatherClient().GetWeatherByLatLon(cidade.Latitude, cidade.Longitude);

            // The icon code selects the background image file. The temperature in the template is
            // floored, not rounded, so 23.9 shows as 23 and -0.5 as -1.
            var WeatherCode = Dados.Weather[0].Icon;
            // The date shown comes from the application context's current date-time, not from the
            // response's dt.
            var DataLong = Contexto.Instance.DataHoraAtual.ToLongDateString();
            // The abbreviation becomes the arrow's tooltip, and the degree must lie in the 0–360
            // range that WindUtil's table covers.
            var Wind = WindUtil.GetWindDirectionCardinal(Dados.Wind.Deg);

            // City, date and description text are HTML-encoded; the arrow is turned by the raw wind
            // degree, so 0 points up.
            var html = $@"<div class='wrap' style='background: url({AppUrl}/Images/Clima/openweather-bg/{WeatherCode}-791140.jpg) no-repeat;'>
                                 <div class='overlay'></div>
                                 <div class='weather-forecast'>
                                     <div class='box'>
                                         <div class='location'>{WebUtility.HtmlEncode(cidade.Descricao)}<span class='uf'> / {WebUtility.HtmlEncode(cidade.UnidadefederativaEntidade.Sigla)}</span></div>
                                         <div class='date'>{WebUtility.HtmlEncode(DataLong)}</div>
                                         <div class='desc'>{WebUtility.HtmlEncode(Dados.Weather[0].Description)}</div>
                                     </div>
                                      <div class='box'>
                                         <div class='temp'>
                                             <span class='temp-value' data-unit='°C'>{Math.Floor(Dados.Main.Temp)}</span>
                                         </div>
                                         <div class='description'>
                                             <span class='humidity'><i class='fa fa-tint' title='Umidade'></i>&nbsp;{Dados.Main.Humidity} %</span>
                                             <span class='wind'><i class='fa fa-fw fa-compass' title='Vento'></i>&nbsp;{Dados.Wind.Speed} km/h&nbsp;<i class='fa fa-fw fa-long-arrow-up' title='{Wind}' style='transform: rotate({Dados.Wind.Deg}deg); -webkit-transform: rotate({Dados.Wind.Deg}deg); -moz-transform: rotate({Dados.Wind.Deg}deg);'></i></span>
                                         </div>
                                     </div>
                                 </div>
                             </div>";

            return html;
        }
    }
}
