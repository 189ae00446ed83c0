using System;

namespace CRM.Entidades.container
{
    public class Diario
    {
        public string Chuva { get; set; }
        public string VentoVelocidade { get; set; }
        public string Umidade { get; set; }
        /// <summary>The day's abbreviated weekday name (of Dia, which the forecast sets).</summary>
        public string DDD => $"{Dia:ddd}";
        public string TemperaturaMaxima { get; set; }
        public string TemperaturaMinima { get; set; }
        public string Icone { get; set; }
        public string Clima { get; set; }
        public DateTime Dia { get; set; }
        public string ChuvaProbabilidade { get; set; }
        public string VentoDirecao { get; set; }
        public string VentoDirecaoSigla { get; set; }
        public string SolNascente { get; set; }
        public string SolPoente { get; set; }
    }
}
