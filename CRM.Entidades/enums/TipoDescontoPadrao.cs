namespace CRM.Entidades.enums
{
    public enum TipoDescontoPadrao
    {
        Condicional,
        Unitario,
        Total,
        Valor,
        Nenhum,
        PercentualDecimal,
        ValorMonetario
    }
}
