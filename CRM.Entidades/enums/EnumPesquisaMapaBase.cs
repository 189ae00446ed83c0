namespace CRM.Entidades.enums
{
    public enum EnumPesquisaMapaBase
    {
        Local,
        External,
        Each
    }
}
