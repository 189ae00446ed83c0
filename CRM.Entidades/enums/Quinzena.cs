namespace CRM.Entidades.enums
{
    /// <summary>
    /// Fortnight of the month an order item is delivered in (the multi-selection order offers
    /// both).
    /// </summary>
    public enum Quinzena
    {
        Primeira = 1,
        Segunda = 2
    }
}
