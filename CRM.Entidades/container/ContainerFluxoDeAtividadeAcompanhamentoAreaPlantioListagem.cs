namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
    {
    }
}
