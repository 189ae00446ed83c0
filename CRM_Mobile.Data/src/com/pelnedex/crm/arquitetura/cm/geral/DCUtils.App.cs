using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Helpers the app's screens call: settings, document numbers, images, usage events.
    /// </summary>
    public static partial class DCUtils
    {
        /// <summary>
        /// The value of a setting that has none.
        /// </summary>
        public const string nenhumValor = null;

        /// <summary>
        /// Shows the exception's message to the user.
        /// </summary>
        public static void MostraMensagem(Exception ex)
        {
            MostraMensagem(ex?.Message ?? string.Empty);
        }

        /// <summary>
        /// The user's value of a setting (CONFIGURACAO), or padrao when it has none.
        /// </summary>
        public static string GetValorConfiguracao(string chave, string padrao = null)
        {
            return ConfiguracaoRepository.Instance.GetConfiguracao(chave)?.valor ?? padrao;
        }

        /// <summary>
        /// A copy of the object that shares nothing with it (through its JSON form).
        /// </summary>
        public static T CloneObject<T>(T objeto)
        {
            if (objeto == null)
                return default(T);
            var ajustes = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(objeto, ajustes), ajustes);
        }

        /// <summary>
        /// True when two odometer ranges (departure to arrival km) overlap, ends included.
        /// </summary>
        public static bool VerificaIntercalacoesKm(decimal kmSaida, decimal kmChegada, decimal kmSaidaOutra, decimal kmChegadaOutra)
        {
            return Math.Max(kmSaida, kmSaidaOutra) <= Math.Min(kmChegada, kmChegadaOutra);
        }

        private static string Digitos(string texto)
        {
            return texto == null ? string.Empty : Regex.Replace(texto, "[^0-9]", "");
        }

        /// <summary>
        /// Brazilian individual taxpayer number (11 digits, two mod-11 check digits).
        /// </summary>
        public static bool ValidarCPF(string cpf)
        {
            string n = Digitos(cpf);
            if (n.Length != 11 || n.Distinct().Count() == 1)
                return false;
            for (int t = 9; t < 11; t++)
            {
                int soma = 0;
                for (int i = 0; i < t; i++)
                    soma += (n[i] - '0') * (t + 1 - i);
                int digito = soma * 10 % 11 % 10;
                if (n[t] - '0' != digito)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Brazilian company taxpayer number (14 digits, two mod-11 check digits).
        /// </summary>
        public static bool ValidarCNPJ(string cnpj)
        {
            string n = Digitos(cnpj);
            if (n.Length != 14 || n.Distinct().Count() == 1)
                return false;
            int[] pesos = { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            for (int t = 12; t < 14; t++)
            {
                int soma = 0;
                for (int i = 0; i < t; i++)
                    soma += (n[i] - '0') * pesos[pesos.Length - t + i];
                int resto = soma % 11;
                int digito = resto < 2 ? 0 : 11 - resto;
                if (n[t] - '0' != digito)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Paraguayan taxpayer number (RUC): base digits and a mod-11 check digit after them, with
        /// weights 2 up to baseMaxima from the right.
        /// </summary>
        public static bool ValidaRUC(string ruc, int baseMaxima)
        {
            string n = Digitos(ruc);
            if (n.Length < 2)
                return false;
            string corpo = n.Substring(0, n.Length - 1);
            int soma = 0, peso = 2;
            for (int i = corpo.Length - 1; i >= 0; i--)
            {
                soma += (corpo[i] - '0') * peso;
                peso = peso >= baseMaxima ? 2 : peso + 1;
            }
            int resto = soma % 11;
            int digito = resto > 1 ? 11 - resto : 0;
            return n[n.Length - 1] - '0' == digito;
        }

        /// <summary>
        /// 14 digits as 00.000.000/0000-00; anything else comes back as it is.
        /// </summary>
        public static string FormatCNPJ(string cnpj)
        {
            string n = Digitos(cnpj);
            if (n.Length != 14)
                return cnpj;
            return Convert.ToUInt64(n).ToString(@"00\.000\.000\/0000\-00");
        }

        /// <summary>
        /// Largest side, in pixels, images are reduced to; null when no size is configured.
        /// </summary>
        public static int? TAMANHO_MAXIMO_EM_PIXELS
        {
            get { return RegraServicoAtendimentoImagem.TAMANHO_MAXIMO_EM_PIXELS; }
        }

        /// <summary>
        /// Whether an image of this many bytes may be saved, with the configured limit.
        /// </summary>
        public static Task<Tuple<bool, int>> TamanhoImagemPermitido(long tamanhoImagem)
        {
            return RegraServicoAtendimentoImagem.TamanhoImagemPermitido(tamanhoImagem);
        }

        /// <summary>
        /// Records a usage event (with its properties) in the app's analytics.
        /// </summary>
        public static void MobileCenterTrack(string evento, string descricao = null, IDictionary<string, string> propriedades = null)
        {
            var dados = propriedades != null ? new Dictionary<string, string>(propriedades) : new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(descricao))
                dados["DESCRICAO"] = descricao;
            Analytics.TrackEvent(evento, dados);
        }

        /// <summary>
        /// Whether partners may not be edited in the branch (parameter BLOQUEAR_EDICAO_PARCEIRO set
        /// to "1"); a branch without the parameter allows editing.
        /// </summary>
        public static bool BloquearEdicaoParceiro(long idFilial)
        {
            try
            {
                return "1".Equals(DCParametro.getParameterValue("BLOQUEAR_EDICAO_PARCEIRO", idFilial, false));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The text cut in pieces of at most tamanho characters.
        /// </summary>
        public static IEnumerable<string> StringEmChunks(string texto, int tamanho)
        {
            if (string.IsNullOrEmpty(texto) || tamanho <= 0)
                yield break;
            for (int i = 0; i < texto.Length; i += tamanho)
                yield return texto.Substring(i, Math.Min(tamanho, texto.Length - i));
        }

        /// <summary>
        /// The date format to show: the one configured for the user (FORMATO_DATA), else the one
        /// given.
        /// </summary>
        public static string ObterFormatoData(string formatoPadrao)
        {
            return GetValorConfiguracao("FORMATO_DATA", formatoPadrao) ?? formatoPadrao;
        }

        /// <summary>
        /// Geometric mean of positive values (n-th root of their product, through logarithms); 0
        /// when there are none or any is not positive.
        /// </summary>
        public static double MediaGeometrica(double[] valores)
        {
            if (valores == null || valores.Length == 0 || valores.Any(v => v <= 0))
                return 0d;
            return Math.Exp(valores.Sum(v => Math.Log(v)) / valores.Length);
        }
    }
}
