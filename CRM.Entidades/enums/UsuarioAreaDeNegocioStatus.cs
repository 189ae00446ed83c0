namespace CRM.Entidades.enums
{
    public enum UsuarioAreaDeNegocioStatus
    {
        Vinculado
    }
}
