namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Explicit values, with BOTTOM as 0, so default(DCMessagePosition) is BOTTOM.
    /// </summary>
    public enum DCMessagePosition
    {
        BOTTOM = 0,
        TOP = 1,
        CENTER = 2,

        // The spellings the screens use for the same places.
        Bottom = BOTTOM,
        defaultFooter = BOTTOM,
        Top = TOP,
        Center = CENTER,
        MIDDLE = CENTER
    }
}
