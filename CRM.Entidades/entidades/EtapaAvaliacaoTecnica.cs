namespace CRM.Entidades.entidades
{
    /// <summary>
    /// The stage of a used-machine appraisal (AVALIACAOMAQUINAAPLICADA.IDETAPA) in which its
    /// technical evaluation is still open for editing.
    /// </summary>
    public enum EtapaAvaliacaoTecnica
    {
        AvaliacaoAberta = 1
    }
}
