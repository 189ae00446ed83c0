namespace CRM.Entidades.container
{
    public class DeHoraEmHoraVento
    {
    }
}
