using System.Collections.Generic;
using System.Text.RegularExpressions;
using Drarator.Commom;

namespace com.pelnedex.crm.utils
{
	public static class DralaLinExtensions
	{
		/// <summary>
		/// This matches keys like {{TZ_NAME}}. Group 1 is the key without the braces.
		/// </summary>
		readonly static string PATTERN = @"{{(TZ_\w+)}}";
		static Regex re = new Regex(PATTERN, RegexOptions.Compiled);

		public static string TraduzTrdz(this string str)
		{
			try
			{
				Dictionary<string, string> dicionario = DralaLinDAO.RetornaDicionarioCompleto();
				return TraduzTrdz(str, dicionario);
			}
			catch
			{
				return "[ND]";
			}
		}

		public static string TraduzTrdz(this string str, Dictionary<string, string> dicionario)
		{
			try
			{
				if (dicionario.Count == 0) return "[ND]";
				// A key missing from the dictionary throws, and "[ND]" is returned, as it is for
				// an empty dictionary.
				string result = re.Replace(str, match => dicionario[match.Groups[1].Value]);
				// Translated values may contain further keys, so replacing repeats until none are
				// left. Nesting deeper than the dictionary has entries means keys reference each other.
				int passes = 0;
				while (re.IsMatch(result))
				{
					if (++passes > dicionario.Count) return "[ND]";
					result = re.Replace(result, match => dicionario[match.Groups[1].Value]);
				}

				return result;
			}
			catch
			{
				return "[ND]";
			}
		}
		public static string ReplaceDC(this string input, string find, string replace)
		{
			// find is read as a regex pattern, not literal text. The lookahead keeps "ab" from
			// matching inside "abc".
			string pattern = "(" + find + ")(?!\\w)";
			RegexOptions options = RegexOptions.Multiline;
			return Regex.Replace(input, pattern, replace ?? string.Empty, options);
		}
		public static bool PossuiHTML(this string input)
		{
			string htmlPattern = @"(?<=>).*?(?=<)";

			// This is true when any text, even empty, sits between a ">" and a following "<" on
			// one line, as in "<b>x</b>".
			return System.Text.RegularExpressions.Regex.IsMatch(input, htmlPattern);
		}

		static Regex reNomenclatura = new Regex(@"{{(NOMENCLATURA_\w+)}}", RegexOptions.Compiled);

		/// <summary>
		/// The text with each "{{NOMENCLATURA_X}}" key replaced by the name the setting NOMENCLATURA_X
		/// gives (the partner's general name falls back to the user's partner nomenclature); a key
		/// with no setting is left as it is.
		/// </summary>
		public static string TraduzirNomenclatura(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return str;
			return reNomenclatura.Replace(str, match =>
			{
				string chave = match.Groups[1].Value;
				string valor = new CRM.Regras.regras.ConfiguracoesBO().GetValorConfiguracao(chave);
				if (string.IsNullOrEmpty(valor) && chave == "NOMENCLATURA_PARCEIRO_GERAL")
					valor = global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance?.getNomenclaturaProdutor();
				return string.IsNullOrEmpty(valor) ? match.Value : valor;
			});
		}

		public static string CasoSejaVazioNulo(this string value)
		{
			// Only the empty string maps to null. Whitespace is kept.
			return value == string.Empty ? null : value;
		}
	}
}
