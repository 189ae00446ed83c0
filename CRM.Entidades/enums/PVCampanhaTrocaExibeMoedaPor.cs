namespace CRM.Entidades.enums
{
    public enum PVCampanhaTrocaExibeMoedaPor
    {
        CampanhaTroca,
        FatorDeConversao,
        MoedaPrincipal
    }
}
