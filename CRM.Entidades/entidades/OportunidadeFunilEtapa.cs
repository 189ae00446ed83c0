namespace CRM.Entidades.entidades
{
    public class OportunidadeFunilEtapa
    {
    }
}
