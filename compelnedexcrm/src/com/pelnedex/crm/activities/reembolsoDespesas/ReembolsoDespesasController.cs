using CRM.Entidades.container.SolicitacaoReembolsoDespesa;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas
{
    /// <summary>
    /// Shared static state of the expense reimbursement screens: the request picked in the list,
    /// the request being edited with its expenses, products and speakers, and whether it is only
    /// being viewed. Values persist until a screen overwrites them.
    /// </summary>
    public static class ReembolsoDespesasController
    {
        public static ContainerListagemSolicitacaoReembolso SolicitacaoSelecionada { get; set; }

        public static ContainerReembolsoDespesas ContainerReembolsoDespesas { get; set; }

        public static bool IsVisualizando { get; set; }
    }
}
