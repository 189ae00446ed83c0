namespace CRM.Entidades.container
{
    public class ContainerTabelaPrecoVerificaUnicidade
    {
    }
}
