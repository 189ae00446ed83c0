namespace CRM.Entidades.container
{
    public class ContainerFormularioBuscaOportunidadesMigrar
    {
        public long IDUsuarioOrigem { get; set; }
        public long IDUsuarioDestino { get; set; }
    }
}
