namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Where a profile records the activities of its visits: on the visit screen itself, or in
    /// the one-page flow, which also confirms the visit's involved parties.
    /// </summary>
    public enum DCOrigemAtividade
    {
        Atendimento = 0,
        AtividadeOnePage = 1
    }

    /// <summary>
    /// What the logged-in user's profile allows on visits.
    /// </summary>
    public class DCPerfil
    {
        /// <summary>1 when the profile may edit a saved visit, 0 when it only views it.</summary>
        public int permiterEdicaoAtendimento { get; set; } = 1;

        public DCOrigemAtividade OrigemAtividade { get; set; } = DCOrigemAtividade.Atendimento;
    }
}
