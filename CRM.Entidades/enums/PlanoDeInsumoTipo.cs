namespace CRM.Entidades.enums
{
    public enum PlanoDeInsumoTipo
    {
        Safra,
        Cultura
    }
}
