/*
 * Reshapes a one-call forecast into a display container with three parts: current readings
 * formatted as strings with units, hour-by-hour lists for today and tomorrow, and one entry per
 * following day. Numbers are rounded with banker's rounding, and wind speeds are multiplied by 3.6
 * to be shown as km/h. Hours go to today or tomorrow by comparing each entry's local date with the
 * server's current date. The result is flagged as filled once every list is built.
 */
using CRM.Entidades.container;
using CRM.Integracao.OpenWeather.Models;
using System;
using System.Linq;

namespace CRM.Integracao.OpenWeather.Utils
{
    public class OneCallUtil
    {
        public static ContainerDadosClima OrganizaDadosClimaticosEmContainerDadosClima(OneCall clima, string Local)
        {
            // Current.Weather, Daily and Hourly must each have at least one entry.
            // MidpointRounding.ToEven sends halves to the even neighbour, so 22.5 shows as 22º and
            // 23.5 as 24º. A wind speed of 5 becomes 5 × 3.6 = 18.0km/h. A missing hourly rain
            // object counts as 0mm.
            ContainerDadosClima ret = new ContainerDadosClima
            {
                Agora_DataHora = clima.Current.Date ?? DateTime.Now,
                Agora_Local = Local,
                Agora_Descricao = clima.Current.Weather[0].Description,
                Agora_Icone = clima.Current.Weather[0].Icon,
                Agora_Temperatura = $"{Math.Round(clima.Current.Temp, 0, MidpointRounding.ToEven)}º",
                Agora_Temperatura_Minima = $"{Math.Round(clima.Daily[0].Temp.Min, 0, MidpointRounding.ToEven)}º",
                Agora_Temperatura_Maxima = $"{Math.Round(clima.Daily[0].Temp.Max, 0, MidpointRounding.ToEven)}º",
                Agora_Precipitacao = $"{Math.Round(clima.Hourly[0].Rain?._1h ?? 0, 0, MidpointRounding.ToEven)}mm",
                Agora_ChuvaAcumulada = $"{Math.Round(clima.Daily[0].Rain, 0, MidpointRounding.ToEven)}mm",
                Agora_Umidade = $"{clima.Current.Humidity}%",
                Agora_Pressao = $"{clima.Current.Pressure} hPa",
                Agora_PontoDeOrvalho = $"{Math.Round(clima.Current.DewPoint, 0, MidpointRounding.ToEven)}º",
                Agora_VentoDirecao = OpenWeather.Utils.WindUtil.GetWindDirectionCardinal(clima.Current.WindDeg) ?? "",
                Agora_VentoVelocidade = $"{Math.Round((clima.Current.WindSpeed * 3.6), 1, MidpointRounding.ToEven)}km/h",
                Agora_RadiacaoSolar = $"{Math.Round(clima.Current.Uvi, 0, MidpointRounding.ToEven)}%"
            };

            // Pega as horas de hoje e, se houver menos de 9, completa com as primeiras horas de amanhã.
            var PlanilhaHoje = clima.Hourly.Where(h => h.Date.Value.Date.Equals(DateTime.Now.Date)).ToList<Hourly>();
            // Both filters compare against DateTime.Now, and Hourly.Date is converted to local
            // time, so the today/tomorrow split follows the server's clock and zone.
            var PlanilhaAmanha = clima.Hourly.Where(h => h.Date.Value.Date.Equals(DateTime.Now.Date.AddDays(1))).ToList<Hourly>();
            // Today is padded to nine hours by copying tomorrow's earliest entries in order, and
            // those hours then appear in both lists. For example, eight hours left today gives one
            // padded hour. Tomorrow must hold at least as many entries as the gap.
            int i = 0;
            while (PlanilhaHoje.Count < 9)
                PlanilhaHoje.Add(PlanilhaAmanha[i++]);

            // Organiza dados da Planilha de Hoje
            foreach (var h in PlanilhaHoje)
            {
                // Hour labels use the 24-hour format followed by 'h', e.g. 14h. Rain stays
                // unrounded in the numeric list. The wind direction is the degree, a '|', and then
                // WindUtil's full 'abbreviation|name' entry.
                ret.HojeTemperatura.Add(new DeHoraEmHoraTemperatura { Hora = $"{h.Date:HH}h", Temperatura = Math.Round(h.Temp, 0, MidpointRounding.ToEven) });
                ret.HojeChuva.Add(new DeHoraEmHoraChuva { Hora = $"{h.Date:HH}h", Chuva = h.Rain?._1h ?? 0 });
                ret.HojeVento.Add(new DeHoraEmHoraVento { Hora = $"{h.Date:HH}h", Direcao = $"{h.WindDeg}|{OpenWeather.Utils.WindUtil.GetWindDirection(h.WindDeg)}", Velocidade = Math.Round(h.WindSpeed * 3.6, 1, MidpointRounding.ToEven) });
                ret.HojeUmidade.Add(new DeHoraEmHoraUmidade { Hora = $"{h.Date:HH}h", Umidade = h.Humidity });
                ret.hojeClima.Add(new DeHoraEmHoraTodos { Hora = $"{h.Date:HH}h", Temperatura = $"{Math.Round(h.Temp, 0, MidpointRounding.ToEven)}º", Chuva = $"{(h.Rain?._1h ?? 0)}mm", Vento = $"{Math.Round(h.WindSpeed * 3.6, 1, MidpointRounding.ToEven)}km/h", Umidade = $"{h.Humidity}%" });
            }

            // Organiza dados da Planilha de Amanhã
            foreach (var h in PlanilhaAmanha)
            {
                // Tomorrow's lists use the same formatting as today's, applied to every tomorrow
                // entry, including hours already copied into today's list.
                ret.AmanhaTemperatura.Add(new DeHoraEmHoraTemperatura { Hora = $"{h.Date:HH}h", Temperatura = Math.Round(h.Temp, 0, MidpointRounding.ToEven) });
                ret.AmanhaChuva.Add(new DeHoraEmHoraChuva { Hora = $"{h.Date:HH}h", Chuva = h.Rain?._1h ?? 0 });
                ret.AmanhaVento.Add(new DeHoraEmHoraVento { Hora = $"{h.Date:HH}h", Direcao = $"{h.WindDeg}|{OpenWeather.Utils.WindUtil.GetWindDirection(h.WindDeg)}", Velocidade = Math.Round(h.WindSpeed * 3.6, 1, MidpointRounding.ToEven) });
                ret.AmanhaUmidade.Add(new DeHoraEmHoraUmidade { Hora = $"{h.Date:HH}h", Umidade = h.Humidity });
                ret.amanhaClima.Add(new DeHoraEmHoraTodos { Hora = $"{h.Date:HH}h", Temperatura = $"{Math.Round(h.Temp, 0, MidpointRounding.ToEven)}º", Chuva = $"{(h.Rain?._1h ?? 0)}mm", Vento = $"{Math.Round(h.WindSpeed * 3.6, 1, MidpointRounding.ToEven)}km/h", Umidade = $"{h.Humidity}%" });
            }

            // Organiza dados dos Dias
            foreach (var d in clima.Daily.Skip(1))
                ret.Diario.Add(new Entidades.container.Diario
                {
                    Dia = d.Date.Value,
                    Icone = d.Weather[0].Icon,
                    Clima = d.Weather[0].Description,
                    TemperaturaMinima = $"{Math.Round(d.Temp.Min, 0, MidpointRounding.ToEven)}º",
                    TemperaturaMaxima = $"{Math.Round(d.Temp.Max, 0, MidpointRounding.ToEven)}º",
                    Chuva = $"{Math.Round(d.Rain, 0, MidpointRounding.ToEven)}mm",
                    ChuvaProbabilidade = $"{Math.Round(d.Pop * 100, 0, MidpointRounding.ToEven)}%",
                    VentoDirecao = $"{d.WindDeg}",
                    VentoDirecaoSigla = OpenWeather.Utils.WindUtil.GetWindDirectionCardinal(d.WindDeg),
                    VentoVelocidade = $"{Math.Round(d.WindSpeed * 3.6, 1, MidpointRounding.ToEven)}km/h",
                    Umidade = $"{d.Humidity}%",
                    SolNascente = $"{d.SunriseDate:HH:mm}",
                    SolPoente = $"{d.SunsetDate:HH:mm}",
                });

            // The daily loop above skips index 0, which already supplied today's minimum, maximum
            // and accumulated rain. A Pop of 0.35 shows as 35%. The flag is set last, after every
            // list has been filled.
            ret.Preenchido = true;

            return ret;
        }
    }
}
