namespace CRM.Entidades.enums
{
    public enum FormaDeCalculo
    {
        Markup,
        PorPreco
    }
}
