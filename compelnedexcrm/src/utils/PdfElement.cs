/*
 * Enums describing PDF elements: text alignment as hexadecimal values, font families, image sizing
 * modes, units, and text angle. Two older alignment enums split horizontal and vertical alignment
 * and are marked obsolete.
 */
using Android.Graphics;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace com.pelnedex.crm.utils
{
    public enum PDFTextAlignment
    {
        TopLeft = 0x1,
        TopCenter = 0x2,
        TopRight = 0x4,
        MiddleLeft = 0x10,
        MiddleCenter = 0x20,
        MiddleRight = 0x40,
        BottomLeft = 0x100,
        BottomCenter = 0x200,
        BottomRight = 0x400,
        TopJustify = 0x800,
        MiddleJustify = 0x1000,
        BottomJustify = 0x1FA0
    }

    public enum PDFFontFamily
    {
        Arial,
        Courier,
        Helvetica,
        Trebuchet,
        Times
    }

    public enum PDFImageSizing
    {
        Normal,
        StretchImage,
        AutoSize,
        ZoomImage,
        Squeeze,
        Tile
    }

    public enum PDFUnit
    {
        Pixels,
        Points
    }

    public enum PDFTextAngle
    {
        /// <summary>
        /// The enum values are the rotation in degrees: 0 for horizontal text and 90 for vertical
        /// text.
        /// </summary>
        Horizontal = 0,
        Vertical = 90
    }

    [System.Obsolete]
    public enum PDFHorizontalAlign
    {
        Left,
        Center,
        Right
    }

    [System.Obsolete]
    public enum PDFVerticalAlign
    {
        Top,
        Middle,
        Bottom
    }
}
