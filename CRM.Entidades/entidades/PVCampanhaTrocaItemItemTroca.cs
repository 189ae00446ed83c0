namespace CRM.Entidades.entidades
{
    public class PVCampanhaTrocaItemItemTroca
    {
        public long IDPVCampanhaTrocaItemItemTroca { get; set; }
        public long IDProdutoItemTroca { get; set; }
        public long Quantidade { get; set; }
    }
}
