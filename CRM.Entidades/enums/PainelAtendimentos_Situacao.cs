namespace CRM.Entidades.enums
{
    public enum PainelAtendimentos_Situacao
    {
        Finalizado
    }
}
