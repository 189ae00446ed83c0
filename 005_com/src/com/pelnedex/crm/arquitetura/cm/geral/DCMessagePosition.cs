namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Explicit values, with BOTTOM as 0, so default(DCMessagePosition) is BOTTOM.
    /// </summary>
    public enum DCMessagePosition
    {
        BOTTOM = 0,
        TOP = 1,
        CENTER = 2
    }
}
