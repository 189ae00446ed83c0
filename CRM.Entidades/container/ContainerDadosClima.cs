using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerDadosClima
    {
        public bool Preenchido { get; set; }
        public string Agora_Local { get; set; }
        public DateTime Agora_DataHora { get; set; }
        public string Agora_Icone { get; set; }
        public string Agora_Temperatura { get; set; }
        public string Agora_ChuvaAcumulada { get; set; }
        public string Agora_VentoVelocidade { get; set; }
        public string Agora_Umidade { get; set; }
        public List<DeHoraEmHoraTemperatura> HojeTemperatura { get; set; }
        public List<DeHoraEmHoraChuva> HojeChuva { get; set; }
        public List<DeHoraEmHoraVento> HojeVento { get; set; }
        public List<Diario> Diario { get; set; }
        public List<DeHoraEmHoraTemperatura> AmanhaTemperatura { get; set; }
        public List<DeHoraEmHoraChuva> AmanhaChuva { get; set; }
        public List<DeHoraEmHoraVento> AmanhaVento { get; set; }
        public string Agora_Descricao { get; set; }
        public string Agora_Temperatura_Minima { get; set; }
        public string Agora_Temperatura_Maxima { get; set; }
        public string Agora_Precipitacao { get; set; }
        public string Agora_Pressao { get; set; }
        public string Agora_PontoDeOrvalho { get; set; }
        public string Agora_VentoDirecao { get; set; }
        public string Agora_RadiacaoSolar { get; set; }
        public List<DeHoraEmHoraUmidade> HojeUmidade { get; set; }
        public List<DeHoraEmHoraTodos> hojeClima { get; set; }
        public List<DeHoraEmHoraUmidade> AmanhaUmidade { get; set; }
        public List<DeHoraEmHoraTodos> amanhaClima { get; set; }
    }
}
