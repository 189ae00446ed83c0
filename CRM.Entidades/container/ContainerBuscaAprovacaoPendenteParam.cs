namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPendenteParam
    {
    }
}
