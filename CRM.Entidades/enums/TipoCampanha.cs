namespace CRM.Entidades.enums
{
    public enum TipoCampanha
    {
        Padrao,
        Bayer,
        Corteva,
        CampanhaDesconto,
        CampanhaBayer,
        CampanhaCorteva,
        CAMPANHA_PRODUTOS,
        CAMPANHA_PROMOCAO_BAYER,
        CAMPANHA_CORTEVA
    }
}
