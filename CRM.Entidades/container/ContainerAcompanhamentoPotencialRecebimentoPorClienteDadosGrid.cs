namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoPotencialRecebimentoPorClienteDadosGrid
    {
    }
}
