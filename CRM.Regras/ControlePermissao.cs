namespace CRM.Regras
{
    /// <summary>
    /// Names of the screens whose access is controlled by permission; a screen passes its name
    /// to CRMActivity as the screen name (nomeTela).
    /// </summary>
    public static class ControlePermissao
    {
        /// <summary>The sales-order queries (order installments, history, ...).</summary>
        public const string PV_CONSULTA_PEDIDOS = "PV_CONSULTA_PEDIDOS";
    }
}
