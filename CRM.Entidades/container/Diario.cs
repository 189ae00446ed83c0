namespace CRM.Entidades.container
{
    public class Diario
    {
    }
}
