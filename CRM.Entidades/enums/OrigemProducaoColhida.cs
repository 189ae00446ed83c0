namespace CRM.Entidades.enums
{
    public enum OrigemProducaoColhida
    {
        Carga
    }
}
