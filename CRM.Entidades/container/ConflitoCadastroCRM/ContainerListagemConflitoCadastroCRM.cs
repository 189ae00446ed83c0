namespace CRM.Entidades.container.ConflitoCadastroCRM
{
    public class ContainerListagemConflitoCadastroCRM
    {
    }
}
