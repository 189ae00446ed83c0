namespace CRM.Entidades.container
{
    public class ContainerExibirMargem
    {
        public ContainerCalculaMargemGeral ContainerCalculaMargemGeral { get; set; }
    }
}
