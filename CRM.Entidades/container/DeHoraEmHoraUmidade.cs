namespace CRM.Entidades.container
{
    public class DeHoraEmHoraUmidade
    {
    }
}
