namespace CRM.Entidades.container
{
    public class ContainerExibirMargemParam
    {
        public long IDPerfilAcesso { get; set; }
        public ContainerCalculaMargemGeralParam ContainerCalculaMargemGeralParam { get; set; }
    }
}
