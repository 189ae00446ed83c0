namespace CRM.Entidades.container
{
    public class ContainerListagemAprovacaoSolicitacaoDireitoEsquecimento
    {
    }
}
