namespace CRM.Entidades.container
{
    public class DeHoraEmHoraTemperatura
    {
    }
}
