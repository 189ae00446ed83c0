namespace CRM.Entidades.container
{
    public enum ContainerBuscaAprovacaoPendenteOrigem
    {
        Outros
    }
}
