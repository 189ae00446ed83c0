using System.Collections.Generic;

namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class ItemMotivo
    {
        public string Label { get; set; }
        public string ValorString { get; set; }
        public List<ItemMotivo> Filhos { get; set; }
    }
}
