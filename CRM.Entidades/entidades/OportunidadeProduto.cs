namespace CRM.Entidades.entidades
{
    public class OportunidadeProduto
    {
    }
}
