namespace CRM.Entidades.container
{
    public class ContainerBuscaAvaliacaoMaquinaAplicadaParam
    {
    }
}
