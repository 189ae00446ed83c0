namespace CRM.Entidades.enums
{
    public enum DCOportunidadeSituacao
    {
        COD_OP_SITUACAO_FECHADA_PERDIDA,
        COD_OP_SITUACAO_FECHADA_GANHA,
        COD_OP_SITUACAO_EMANDAMENTO
    }
}
