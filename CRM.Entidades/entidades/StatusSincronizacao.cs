namespace CRM.Entidades.entidades
{
    public enum StatusSincronizacao
    {
        iniciado = 0,
        finalizado = 1,
        erro = 2
    }
}
