/*
 * Helpers that turn base64 text into bytes and write an uploaded file named after its id, with an
 * extension chosen from its content type.
 */
using System;
using System.IO;

namespace CRM.Integracao.Utils
{
    public static class FileUtil
    {

        public static byte[] ConvertBase64ToByteArray(string base64String)
        {
            return Convert.FromBase64String(base64String);
        }

        public static string SaveFile(string path, string contentType, Int64 id, byte[] file)
        {
            // The id is appended with no separator, so path must already end with a directory
            // separator or a name prefix; for example, a folder path ending in a separator plus id
            // 42 and the zip type gives 42.zip in that folder.
            path += id.ToString();
            switch (contentType)
            {
                case "application/x-zip-compressed":
                    path += ".zip";
                    break;
                case "application/vnd.ms-excel":
                    path += ".csv";
                    break;
                case "":
                    path += ".wkt";
                    break;
                default:
                    // Any other content type throws before anything is written.
                    throw new ArgumentOutOfRangeException("contentType não permitido!");
            }

            // An existing file at the built path is overwritten.
            File.WriteAllBytes(path, file);

            return path;
        }
    }
}
