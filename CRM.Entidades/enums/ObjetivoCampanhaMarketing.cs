namespace CRM.Entidades.enums
{
    /// <summary>
    /// Goal of a marketing campaign (CAMPANHAMARKETINGOBJETIVO.OBJETIVOSCAMPANHA, numbered from 1;
    /// CampanhaMarketingDAO filters by it). No part names a member, so a goal reads as its number.
    /// </summary>
    public enum ObjetivoCampanhaMarketing
    {
    }
}
