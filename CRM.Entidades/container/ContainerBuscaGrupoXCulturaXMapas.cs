using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaGrupoXCulturaXMapas
    {
        public long IDMAPAGRUPO { get; set; }
        public string CODIGO { get; set; }
        public long? IDGRUPOEMPRESARIAL { get; set; }
        public string GRUPOEMPRESARIAL { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
    }
}
