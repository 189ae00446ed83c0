namespace CRM.Entidades.enums
{
    /// <summary>What an input plan gives an order item: its season or its crop.</summary>
    public enum PlanoDeInsumoTipo
    {
        Safra,
        Cultura
    }
}
