/*
 * Builds upload file names of the form filebin_{tabela}_{idsync}_{campo}.bin and parses them back.
 * A round trip only works when no part contains '_' or '.'.
 */
using CRMSync.Common.Extensions;
using System.Text;

namespace CRMSync.Common.Utils
{
    public class UploadUtils
    {
        public static string GetFileName(string tabela, string idsync, string campo)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("filebin_");
            builder.Append(tabela);
            builder.Append('_');
            builder.Append(idsync);
            builder.Append('_');
            builder.Append(campo);
            builder.Append(".bin");

            return builder.ToString();
        }

        public static (string tabela, string idsync, string campo) ExtractFromFileName(string fileName)
        {
            var response = ("", "", "");

            if (fileName.IsNullOrEmpty())
                return response;

            // A name must contain exactly one dot and split into exactly four parts on '_'. The
            // prefix and the extension are not checked. For example, "filebin_pedido_12_foto.bin"
            // gives ("pedido", "12", "foto"), and any other shape gives three empty strings.
            var arr = fileName.Split('.');
            if (arr.Length != 2)
                return response;

            var arr2 = arr[0].Split('_');
            if (arr2.Length == 4)
            {
                var tabela = arr2[1];
                var idsync = arr2[2];
                var campo = arr2[3];

                return (tabela, idsync, campo);
            }

            return response;
        }
    }
}
