namespace CRM.Entidades.enums
{
    /// <summary>
    /// An opportunity's SITUACAO codes, as the opportunity screen lists them (0 new/in progress,
    /// 1 suspended, 2 lost, 3 won); the screen compares them with the long it stores.
    /// </summary>
    public static class DCOportunidadeSituacao
    {
        public const long COD_OP_SITUACAO_FECHADA_PERDIDA = 2;
        public const long COD_OP_SITUACAO_FECHADA_GANHA = 3;
        public const long COD_OP_SITUACAO_EMANDAMENTO = 0;
    }
}
