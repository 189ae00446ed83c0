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
        MIDDLE = CENTER,

        // Spellings the app's screens use.
        BOTTOM_LONG = BOTTOM, BOTTOM_SHORT = BOTTOM, botton = BOTTOM, bottom = BOTTOM, Footer = BOTTOM,
        DCMessagePosition_Bottom = BOTTOM, Baixo = BOTTOM, activity = BOTTOM,
        TopDown = TOP, Topo = TOP, Superior = TOP,
        Middle = CENTER, Middle_Screen = CENTER, Centralizado = CENTER, Central = CENTER, CENTER_VERTICAL = CENTER
    }
}
