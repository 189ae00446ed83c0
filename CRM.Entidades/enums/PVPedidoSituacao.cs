namespace CRM.Entidades.enums
{
    public enum PVPedidoSituacao
    {
        EmCorrecao,
        Reprovado,
        Aprovado,
        Aprovacao,
        BLOQUEADO,
        GRAVADO,
        Aberto,
        Bloqueado,
        Finalizado,
        FinalizadoProcessamento,
        Transmitido,
        Novo,
        Enviado,
        Aguardando_Aprovacao,
        Aprovado_Aguardando_Transmissao,
        Enviado_Parcial,
        Servico_Em_Atendimento,
        Cancelado
    }
}
