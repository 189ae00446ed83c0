using System.Collections.Generic;

namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class ContainerDadosMotivo
    {
        public string Motivo { get; set; }
        public List<ItemMotivo> ListCampos { get; set; }
        public bool PossuiObservacao { get; set; }
        public ItemMotivo ItemObservacao { get; set; }
    }
}
