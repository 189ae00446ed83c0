namespace CRM.Entidades.enums
{
    public enum IndisponibilidadeDeEstoqueEnum
    {
        IM,
        FA
    }
}
