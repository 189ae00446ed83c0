namespace CRM.Entidades.container
{
    public class ContainerListagemGerenciadorAcoesMarketing
    {
    }
}
