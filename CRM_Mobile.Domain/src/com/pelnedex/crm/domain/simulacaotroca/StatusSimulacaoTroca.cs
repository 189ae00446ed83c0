namespace com.pelnedex.crm.domain.simulacaotroca
{
    /// <summary>
    /// Values of SIMULACAOTROCA.STATUS, as the simulation list shows them: closed, simulated
    /// (open), pre-approved and approved.
    /// </summary>
    public enum StatusSimulacaoTroca
    {
        Fechada = 1,
        Simulada = 2,
        PreAprovada = 3,
        Aprovada = 4
    }
}
