namespace CRM.Entidades.Enumeradores
{
    /// <summary>
    /// Sales-order enumerators named as the loading control reads them.
    /// </summary>
    public static class PVPedido
    {
        /// <summary>PVPEDIDO.SITUACAO, valued as enums.PVPedidoSituacao.</summary>
        public enum Situacao
        {
            APROVADO = enums.PVPedidoSituacao.Aprovado,
            PARCIALMENTE_ATENDIDO = enums.PVPedidoSituacao.Enviado_Parcial
        }
    }
}
