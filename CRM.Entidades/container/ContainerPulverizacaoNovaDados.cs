using System;

namespace CRM.Entidades.container
{
    public class ContainerPulverizacaoNovaDados
    {
        public long? IDPULVERIZACAONOVA { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public long? IDUSUARIO { get; set; }
        public string PROFISSIONAL { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string PARCEIRODESCRICAO { get; set; }
        public long? IDTIPODEATENDIMENTO { get; set; }
        public string DESCRICAOTIPOATENDIMENTO { get; set; }
        public DateTime? DATAINICIOATENDIMENTO { get; set; }
        public string CONTATO { get; set; }
        public long? IDPROPRIEDADE { get; set; }
        public string DESCRICAOPROPRIEDADE { get; set; }
        public long? IDCULTURA { get; set; }
        public string DESCRICAOCULTURA { get; set; }
        public string NUMERODEPLANTAS { get; set; }
        public decimal? VOLUME { get; set; }
        public string UMIDADERELATIVAAR { get; set; }
        public string BICOUTILIZADO { get; set; }
        public decimal? TAMANHOAREA { get; set; }
        public long? IDTALHAOFISICO { get; set; }
        public string TALHAOFISICO { get; set; }
        public long? IDVARIEDADE { get; set; }
        public string DESCRICAOESTAGIO { get; set; }
        public string VARIEDADE { get; set; }
        public string PORTEPLANTA { get; set; }
        public string VELOCIDADEVENTO { get; set; }
        public DateTime? DATAINICIOPULVERIZACAO { get; set; }
        public DateTime? DATAFIMPULVERIZACAO { get; set; }
        public long? IDUNIDADEMEDIDAESPACAMENTO { get; set; }
        public long? IDUNIDADEMEDIDASEMEADURAAREA { get; set; }
        public string DESCRICAOPARCEIRO { get; set; }
        public string TALHAOFISICOENTIDADE { get; set; }
    }
}
