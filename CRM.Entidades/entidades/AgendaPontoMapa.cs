namespace CRM.Entidades.entidades
{
    public class AgendaPontoMapa
    {
    }
}
