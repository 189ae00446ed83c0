namespace CRM.Entidades.enums
{
    /// <summary>
    /// Situation of a marketing plan (POMARKETING.SITUACAO). 3 is the closed (finalized) plan,
    /// which the approval list leaves out; both names stand for it.
    /// </summary>
    public enum MarketingSituacao
    {
        Fechado = 3,
        FINALIZADO = 3
    }
}
