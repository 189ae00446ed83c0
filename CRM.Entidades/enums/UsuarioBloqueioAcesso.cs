namespace CRM.Entidades.enums
{
    public enum UsuarioBloqueioAcesso
    {
        bloqueado
    }
}
