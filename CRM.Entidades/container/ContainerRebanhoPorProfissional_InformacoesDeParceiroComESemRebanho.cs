namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_InformacoesDeParceiroComESemRebanho
    {
    }
}
