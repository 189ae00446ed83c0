namespace CRM.Entidades.enums
{
    /// <summary>
    /// PVPEDIDO.SITUACAO. The numbers the DAOs' SQL fixes: 1 awaiting approval (EmAprovacao, open
    /// with 4), 2 in an approval stage (the stage is shown), 3 approved, 4 in correction,
    /// 6 blocked (pending with 1, 2 and 4), 7 rejected, 8 integrated in the ERP.
    /// </summary>
    public enum PVPedidoSituacao
    {
        Aberto = 0,
        EmAprovacao = 1,
        Aguardando_Aprovacao = 1,
        Aprovacao = 2,
        Aprovado = 3,
        EmCorrecao = 4,
        Finalizado = 5,
        Bloqueado = 6,
        BLOQUEADO = 6,
        Reprovado = 7,
        Transmitido = 8,
        Cancelado = 9,
        FinalizadoProcessamento = 10,
        GRAVADO = 11,
        Novo = 12,
        Enviado = 13,
        Aprovado_Aguardando_Transmissao = 14,
        Enviado_Parcial = 15,
        Servico_Em_Atendimento = 16
    }
}
