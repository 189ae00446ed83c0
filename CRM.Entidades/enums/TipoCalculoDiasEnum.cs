namespace CRM.Entidades.enums
{
    public enum TipoCalculoDiasEnum
    {
        PreenchimentoManualdeDatas
    }
}
