namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Values of OPORTUNIDADE.SITUACAO; a new opportunity is active (0).
    /// </summary>
    public enum enumSituacaoOportunidade
    {
        Ativa = 0,
        Ganha = 1,
        Perdida = 2,
        Excluida = 3
    }
}
