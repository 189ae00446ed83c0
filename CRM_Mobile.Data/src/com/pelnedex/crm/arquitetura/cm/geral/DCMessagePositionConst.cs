namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// The message positions as plain numbers, for code that keeps or casts them as int.
    /// </summary>
    public static class DCMessagePositionConst
    {
        public const int Bottom = (int)DCMessagePosition.BOTTOM;
        public const int Top = (int)DCMessagePosition.TOP;
        public const int Center = (int)DCMessagePosition.CENTER;
    }
}
