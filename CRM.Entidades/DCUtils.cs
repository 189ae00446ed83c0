using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CRM.Entidades.entidades;

namespace CRM.Entidades
{
    /// <summary>
    /// Helpers shared by every part: enum members as generic picker items, e-mail check, CNPJ
    /// formatting.
    /// </summary>
    public static class DCUtils
    {
        /// <summary>
        /// One item per member of enum T, in declaration order. The keys carry the member's
        /// integer value; the text is its description when usarDescricao is set, else its name.
        /// </summary>
        public static EntidadeGenerica[] GetListEnum<T>(bool usarDescricao) where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<Enum>().Select(x => GetEnum(x, usarDescricao)).ToArray();
        }

        public static EntidadeGenerica GetEnum(this Enum valor)
        {
            return GetEnum(valor, true);
        }

        private static EntidadeGenerica GetEnum(Enum valor, bool usarDescricao)
        {
            int chave = Convert.ToInt32(valor);
            string texto = usarDescricao ? valor.GetEnumDescription() : valor.ToString();
            return new EntidadeGenerica
            {
                Chave = chave,
                ChaveInt = chave,
                ChaveLong = chave,
                ChaveString = chave.ToString(),
                ID = chave,
                ValorID = chave,
                ValorInt = chave,
                ValorLong = chave,
                Nome = texto,
                Valor = texto,
                ValorString = texto,
                descricao = texto
            };
        }

        /// <summary>
        /// The first declared member of enum T.
        /// </summary>
        public static T GetDefaultValue<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().FirstOrDefault();
        }

        /// <summary>
        /// A blank e-mail passes (the forms check it even where the field is hidden or optional;
        /// their own validation makes it required).
        /// </summary>
        public static bool ValidaEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return true;
            return Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Formats the 14 digits of a CNPJ as 00.000.000/0000-00; other text comes back as given.
        /// </summary>
        public static string FormatCNPJ(string cnpj)
        {
            if (string.IsNullOrEmpty(cnpj))
                return cnpj;
            string digitos = new string(cnpj.Where(char.IsDigit).ToArray());
            if (digitos.Length != 14)
                return cnpj;
            return Convert.ToUInt64(digitos).ToString(@"00\.000\.000\/0000\-00");
        }
    }
}
