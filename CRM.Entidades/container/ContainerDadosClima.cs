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
        public List<DeHoraEmHoraTemperatura> HojeTemperatura { get; set; } = new List<DeHoraEmHoraTemperatura>();
        public List<DeHoraEmHoraChuva> HojeChuva { get; set; } = new List<DeHoraEmHoraChuva>();
        public List<DeHoraEmHoraVento> HojeVento { get; set; } = new List<DeHoraEmHoraVento>();
        public List<Diario> Diario { get; set; } = new List<Diario>();
        public List<DeHoraEmHoraTemperatura> AmanhaTemperatura { get; set; } = new List<DeHoraEmHoraTemperatura>();
        public List<DeHoraEmHoraChuva> AmanhaChuva { get; set; } = new List<DeHoraEmHoraChuva>();
        public List<DeHoraEmHoraVento> AmanhaVento { get; set; } = new List<DeHoraEmHoraVento>();
        public string Agora_Descricao { get; set; }
        public string Agora_Temperatura_Minima { get; set; }
        public string Agora_Temperatura_Maxima { get; set; }
        public string Agora_Precipitacao { get; set; }
        public string Agora_Pressao { get; set; }
        public string Agora_PontoDeOrvalho { get; set; }
        public string Agora_VentoDirecao { get; set; }
        public string Agora_RadiacaoSolar { get; set; }
        public List<DeHoraEmHoraUmidade> HojeUmidade { get; set; } = new List<DeHoraEmHoraUmidade>();
        public List<DeHoraEmHoraTodos> hojeClima { get; set; } = new List<DeHoraEmHoraTodos>();
        public List<DeHoraEmHoraUmidade> AmanhaUmidade { get; set; } = new List<DeHoraEmHoraUmidade>();
        public List<DeHoraEmHoraTodos> amanhaClima { get; set; } = new List<DeHoraEmHoraTodos>();
    }
}
