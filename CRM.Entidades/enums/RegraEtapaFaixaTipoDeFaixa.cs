namespace CRM.Entidades.enums
{
    /// <summary>
    /// REGRAETAPA.TIPODEFAIXA; a mandatory stage is 15 (the sync's normalisation maps
    /// OBRIGATORIA = 1 rows to 15).
    /// </summary>
    public enum RegraEtapaFaixaTipoDeFaixa
    {
        Obrigatorio = 15
    }
}
