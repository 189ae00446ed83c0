namespace CRM.Entidades.Enumeradores
{
    /// <summary>
    /// Active/inactive situation of simple registers (AVALISTA.SITUACAO), valued as StatusEnum.
    /// </summary>
    public enum SituacaoGenerica
    {
        Inativo = 0,
        Ativo = 1
    }
}
