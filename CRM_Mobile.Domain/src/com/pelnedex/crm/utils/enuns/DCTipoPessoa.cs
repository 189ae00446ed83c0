namespace com.pelnedex.crm.utils.enuns
{
    /// <summary>
    /// Values of PARCEIRO.TIPOPESSOA: 1 for a natural person, 0 for a company.
    /// </summary>
    public enum DCTipoPessoa
    {
        JURIDICA = 0,
        FISICA = 1
    }
}
