namespace CRM.Entidades.enums
{
    public enum PVCondicaoVencimentoDiasUteis
    {
        RifDiasUteis,
        VenceProximoDiaUtil,
        VenceProximoDiaUtilSeNaoFor
    }
}
