using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaListagemPrePlantio
    {
        public string IDPrePlantio { get; set; }
        public string Safra { get; set; }
        public string Propriedade { get; set; }
        public string CulturaAnterior { get; set; }
        public DateTime? DataAplicacao { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public DateTime? DATAINICIO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string PARCEIRO { get; set; }
        public long? IDSAFRA { get; set; }
        public long? IDPropriedade { get; set; }
        public long? IDVINCULOIMOBILIARIO { get; set; }
        public long? IDTALHAOFISICO { get; set; }
    }
}
