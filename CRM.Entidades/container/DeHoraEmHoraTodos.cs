namespace CRM.Entidades.container
{
    public class DeHoraEmHoraTodos
    {
    }
}
