using System;

namespace CRM.Entidades.container
{
    public class ContainerGetListContainerOportunidade
    {
        public long IdEmpresas { get; set; }
        public long IdGrupoEmpresariais { get; set; }
        public long IdFiliais { get; set; }
        public long IdVendedores { get; set; }
        public long IdParceiros { get; set; }
        public long IdMotivos { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
    }
}
