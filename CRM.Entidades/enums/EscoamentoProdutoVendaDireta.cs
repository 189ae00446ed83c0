namespace CRM.Entidades.enums
{
    public enum EscoamentoProdutoVendaDireta
    {
        Sim,
        Nao
    }
}
