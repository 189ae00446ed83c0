namespace CRM.Entidades.container
{
    public class ContainerPropriedadeExportacaoSHP
    {
    }
}
