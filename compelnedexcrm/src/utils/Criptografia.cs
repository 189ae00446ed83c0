using System;
using System.Text;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Encoding of the user's password as the app keeps it and as the login protocol sends it:
    /// the UTF-8 bytes in base 64. Decoding text that is no encoded password gives it back as it
    /// is, so a password typed in the clear passes through.
    /// </summary>
    public static class Criptografia
    {
        public static string CodificaSenha(string senha, string chave = null)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes((chave ?? string.Empty) + (senha ?? string.Empty)));
        }

        public static string DecodificaSenha(string senhaCodificada, string chave = null)
        {
            if (string.IsNullOrEmpty(senhaCodificada))
                return senhaCodificada;
            try
            {
                var senha = new UTF8Encoding(false, true).GetString(Convert.FromBase64String(senhaCodificada));
                chave = chave ?? string.Empty;
                return senha.StartsWith(chave, StringComparison.Ordinal) ? senha.Substring(chave.Length) : senhaCodificada;
            }
            catch (FormatException)
            {
                return senhaCodificada;
            }
            catch (ArgumentException)
            {
                return senhaCodificada;
            }
        }
    }
}
