namespace CRM.Entidades.container
{
    public class ContainerMaquinarioParceira
    {
        public long IDMaquinarioParceira { get; set; }
        public string MaquinarioParceiraEntidade { get; set; }
    }
}
