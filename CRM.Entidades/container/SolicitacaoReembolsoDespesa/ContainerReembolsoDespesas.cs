using CRM.Entidades.entidades;

namespace CRM.Entidades.container.SolicitacaoReembolsoDespesa
{
    /// <summary>
    /// The reimbursement request being edited: the request itself (with its visit) and its
    /// general part, which holds the expenses, products and speakers lists.
    /// </summary>
    public class ContainerReembolsoDespesas
    {
        public SolicitacaoReembolso SolicitacaoReembolso { get; set; }
        public SolicitacaoReembolsoGeral Geral { get; set; }
    }
}
