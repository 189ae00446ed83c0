namespace CRM.Entidades.enums
{
    public enum ExibirVendaReposicao
    {
        Mostrar,
        Hierarquia
    }
}
