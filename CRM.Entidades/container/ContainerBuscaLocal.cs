using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaLocal
    {
        public long IDFilial { get; set; }
        public long IDUsuario { get; set; }
        public List<long> ListIDParceiro { get; set; }
        public bool TrazLocalParceiroInferior { get; set; }
        public bool Consignado { get; set; }
        public bool ComCoordenadas { get; set; }
        public List<Local> ReturnListLocalEntrega { get; set; }
        public List<Local> ReturnListLocalFaturamento { get; set; }
        public List<Local> ReturnListLocalCobranca { get; set; }
    }
}
