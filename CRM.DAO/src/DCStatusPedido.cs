/*
 * Status codes with explicit values 0 through 13, so reordering the members doesn't change any
 * member's number.
 */
namespace CRM.DAO.dao
{
    public enum DCStatusPedido
    {
        NENHUM = 0,
        AGUARDANDO = 1,
        AGUARDANDO_INTEGRACAO = 2,
        APROVADO = 3,
        ATENDIDO = 4,
        BLOQUEADO = 5,
        CANCELADO = 6,
        EXPEDIDO = 7,
        INTEGRADO = 8,
        PARCIALMENTE_ATENDIDO = 9,
        PENDENTE = 10,
        EM_ABERTO = 11,
        FINALIZADO = 12,
        EM_FLUXO_DE_APROVACAO = 13,
    }
}
