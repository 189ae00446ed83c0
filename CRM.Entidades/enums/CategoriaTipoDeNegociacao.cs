namespace CRM.Entidades.enums
{
    public enum CategoriaTipoDeNegociacao
    {
        Garantia,
        COMPRA,
        Cultura
    }
}
