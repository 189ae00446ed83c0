using System;

namespace CRM.Entidades.container
{
    public class ContainerRegraAcrescimoDesconto
    {
        public string IDRegraDescontoRegras { get; set; }
        public decimal? DescontoNaoSocio { get; set; }
        public decimal? DescontoSocio { get; set; }
        public string AcrescimoSocio { get; set; }
        public string AcrescimoNaoSocio { get; set; }
        public DateTime? DataInicioVigencia { get; set; }
        public DateTime? DataFimVigencia { get; set; }
        public long? IDFilial { get; set; }
    }
}
