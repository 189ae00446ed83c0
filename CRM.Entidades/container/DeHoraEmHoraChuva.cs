namespace CRM.Entidades.container
{
    public class DeHoraEmHoraChuva
    {
    }
}
