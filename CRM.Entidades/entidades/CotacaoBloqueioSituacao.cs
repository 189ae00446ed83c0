namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Approval state of a quotation block. COTACAOBLOQUEIO.SITUACAO holds the member's name
    /// (the DAOs compare it with ToString()).
    /// </summary>
    public enum CotacaoBloqueioSituacao
    {
        Pendente = 0,
        Aprovada = 1,
        Reprovada = 2
    }
}
