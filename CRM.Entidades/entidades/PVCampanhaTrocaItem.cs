using System.Collections.Generic;

namespace CRM.Entidades.entidades
{
    public class PVCampanhaTrocaItem
    {
        public long IDPVCampanhaTrocaItem { get; set; }
        public List<PVCampanhaTrocaItemItemTroca> PDCampanhaTrocaItemItemTroca { get; set; }
    }
}
