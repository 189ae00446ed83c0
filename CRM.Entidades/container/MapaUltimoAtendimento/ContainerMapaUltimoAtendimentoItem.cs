using System;

namespace CRM.Entidades.container.MapaUltimoAtendimento
{
    public class ContainerMapaUltimoAtendimentoItem
    {
        public long? IDUSUARIO { get; set; }
        public string NOME { get; set; }
        public string USUARIO { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public long? IDTIPODEATENDIMENTO { get; set; }
        public string TIPOATENDIMENTO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string PARCEIRO { get; set; }
        public string CIDADE { get; set; }
        public string UF { get; set; }
        public string LONGITUDE { get; set; }
        public string LATITUDE { get; set; }
        public string ALTITUDE { get; set; }
        public DateTime? DATAINICIO { get; set; }
        public DateTime? DATAFIM { get; set; }
        public string RN { get; set; }
        public string DI { get; set; }
        public string HI { get; set; }
        public string AMBIENTE { get; set; }
        public string IMAGEM { get; set; }
    }
}
