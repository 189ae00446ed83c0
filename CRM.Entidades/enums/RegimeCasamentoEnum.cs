namespace CRM.Entidades.enums
{
    public enum RegimeCasamentoEnum
    {
        ComunhaoUniversal,
        ComunhaoParcial,
        SeparacaoTotal,
        ParticipacaoNosAquestos,
        CasamentoNuncupativo
    }
}
