namespace CRM.Entidades.container
{
    public class ContainerBuscaFrequenciaDeAtividades
    {
    }
}
