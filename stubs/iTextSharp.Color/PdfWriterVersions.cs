// Stand-in: iTextSharp 4.1.6's PdfWriter.PDF_VERSION_1_7 constant, which the served port names
// PdfWriter.PdfVersion17.
namespace iTextSharp.text.pdf
{
    public static class PdfWriterVersions
    {
        extension(PdfWriter)
        {
            public static PdfName PDF_VERSION_1_7 => PdfWriter.PdfVersion17;
        }
    }
}
