using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerMaquinarioParceira
    {
        public long IDMaquinarioParceira { get; set; }
        public MaquinarioParceira MaquinarioParceiraEntidade { get; set; }
    }
}
