namespace com.pelnedex.crm.adapters
{
    /// <summary>
    /// A row of the partner's economic-activity summary: either a revenue or a cost record (the
    /// other one is null), so one list can show both kinds, each under its own header.
    /// </summary>
    public class CadastroComplementarAtividade
    {
        public CRM.Entidades.entidades.Receita Receita { get; set; }
        public CRM.Entidades.entidades.Receita Custo { get; set; }
    }

    /// <summary>
    /// A row of the partner's personal-ties summary: a spouse, a child or a partner in the
    /// business (only one of them is set).
    /// </summary>
    public class VinculosPessoais
    {
        public global::com.pelnedex.crm.domain.conjuge.Conjuge Conjuge { get; set; }
        public global::com.pelnedex.crm.domain.filho.Filho Filho { get; set; }
        public global::com.pelnedex.crm.domain.parceirosocio.ParceiroSocio ParceiroSocio { get; set; }
    }
}
