namespace CRM.Entidades.constantes
{
    public enum DialogResult
    {
        Yes,
        No
    }
}
