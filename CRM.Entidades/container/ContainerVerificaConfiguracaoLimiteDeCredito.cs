namespace CRM.Entidades.container
{
    public class ContainerVerificaConfiguracaoLimiteDeCredito
    {
    }
}
