namespace CRM.Entidades.enums
{
    public enum ComportamentoCampoTipoOrdemCarregamento
    {
        EditavelSempre
    }
}
