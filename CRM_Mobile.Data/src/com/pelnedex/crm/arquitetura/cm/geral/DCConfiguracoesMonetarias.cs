using System;
using System.Collections.Generic;
using System.Globalization;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.moeda;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public static class DCConfiguracoesMonetarias
    {
        /// <summary>
        /// Obtém lista de moedas.
        /// </summary>
        public static List<Moeda> GetListaMoedas()
        {
            // Only active currencies are returned. Inactive ones are skipped, so the list may be
            // empty.
            List<PVMoeda> moedas = ConfiguracaoRepository.Instance.GetPVMoedasParaContexto();
            List<Moeda> lstMoedas = new List<Moeda>();

            foreach (PVMoeda moeda in moedas)
            {
                if (moeda.Ativo)
                {

                    lstMoedas.Add(new Moeda() { Id = moeda.IDPVMoeda, Codigo = moeda.Codigo, Text = moeda.Descricao, Name = moeda.Descricao
                        , Prefixo = moeda.Simbolo, SeparadorDecimal = moeda.SimboloDecimal, SeparadorMilhar = moeda.SimboloAgrupamento });
                }
            }

            return lstMoedas;
        }

        /// <summary>
        /// Recupera configurações de moedas.
        /// </summary>
        /// <param name="mostrarPrefixo">Indica se o prefixo da moeda (R$, $) será retornado.</param>
        /// <param name="moeda">Moeda a ser formatada.</param>
        /// <param name="tipoMonetario">Tipo de valor monetário a ser formatado.</param>
        /// <param name="qtdCasasDecimais">Quantidade de casas decimais a ser formatado.</param>
        public static NumberFormatInfo GetNumberFormatter(bool mostrarPrefixo = true, Moeda moeda = null, TipoMonetario tipoMonetario = TipoMonetario.PADRAO, int? qtdCasasDecimais = null)
        {
            if (moeda == null)
            {
                moeda = GetMoedaPadrao(EnumMoedaPadrao.PADRAO);
            }
            // A currency whose Codigo equals the PADRAO value is a placeholder: it is replaced by
            // the default configured for tipoMonetario (trip, order or general). Any other
            // currency is used as given.
            Moeda moedaPadraoSistema = moeda.Codigo == Convert.ToInt64(EnumMoedaPadrao.PADRAO) ? GetMoedaPadrao(tipoMonetario) : moeda;

            NumberFormatInfo numberFormatter = new NumberFormatInfo();
            numberFormatter.CurrencySymbol = mostrarPrefixo ? moedaPadraoSistema.Prefixo : string.Empty;
            numberFormatter.CurrencyDecimalSeparator = moedaPadraoSistema.SeparadorDecimal;
            numberFormatter.CurrencyGroupSeparator = moedaPadraoSistema.SeparadorMilhar;
            if (qtdCasasDecimais.HasValue)
            {
                numberFormatter.CurrencyDecimalDigits = qtdCasasDecimais.Value;
            }
            else {
                numberFormatter.CurrencyDecimalDigits = GetQtdeCasasDecimais(tipoMonetario);
            }
            // The Number* settings mirror the Currency* ones, so "N" formatting and parsing use
            // the same separators and decimal places as "C".
            numberFormatter.NumberDecimalSeparator = numberFormatter.CurrencyDecimalSeparator;
            numberFormatter.NumberGroupSeparator = numberFormatter.CurrencyGroupSeparator;
            numberFormatter.NumberDecimalDigits = numberFormatter.CurrencyDecimalDigits;
            // PerMilleSymbol is not used for per-mille here. It carries the currency description
            // so code holding only the NumberFormatInfo can read it back.
            numberFormatter.PerMilleSymbol = moedaPadraoSistema.ToString();

            return numberFormatter;
        }

        /// <summary>
        /// The format of a currency named casasDecimais by the input-plan screens (a Moeda, whose
        /// decimal places and separators are used; a number gives the default currency with that
        /// many decimal places), with or without its symbol (usarPrefixoNumerico).
        /// </summary>
        public static NumberFormatInfo GetNumberFormatter(object casasDecimais, bool usarPrefixoNumerico = true)
        {
            if (casasDecimais is Moeda moeda)
                return GetNumberFormatter(usarPrefixoNumerico, moeda, TipoMonetario.PADRAO, (int?)null);
            return GetNumberFormatter(usarPrefixoNumerico, null, TipoMonetario.PADRAO, casasDecimais == null ? (int?)null : Convert.ToInt32(casasDecimais));
        }

        /// <summary>
        /// The default currency's format with its symbol; with getFormateacaoEspecial the fixed
        /// Brazilian separators (',' decimals, '.' thousands) whatever the currency's own are.
        /// </summary>
        public static NumberFormatInfo GetNumberFormatter(bool getFormateacaoEspecial, TipoMonetario tipoMonetario = TipoMonetario.PADRAO)
        {
            return GetNumberFormatter(getFormateacaoEspecial, null, tipoMonetario, true);
        }

        /// <summary>
        /// The default currency's format, with the first argument named as the order screens name
        /// it (whether the currency symbol is shown).
        /// </summary>
        public static NumberFormatInfo GetNumberFormatter(bool blnSimbolo)
        {
            return GetNumberFormatter(blnSimbolo, null, TipoMonetario.PADRAO, (int?)null);
        }

        /// <summary>
        /// The same format, with the first argument named as the expense screens name it (whether
        /// the currency symbol is shown).
        /// </summary>
        public static NumberFormatInfo GetNumberFormatter(bool formatWithSymbol, Moeda moeda, TipoMonetario tipoMonetario)
        {
            return GetNumberFormatter(formatWithSymbol, moeda, tipoMonetario, (int?)null);
        }

        /// <summary>
        /// The currency's format with the Brazilian separators (',' for decimals, '.' for
        /// thousands) when forceBrasil is set, whatever the currency's own are.
        /// </summary>
        public static NumberFormatInfo GetNumberFormatter(bool forceBrasil, Moeda moeda, TipoMonetario tipoMonetario, bool mostrarPrefixo = true)
        {
            NumberFormatInfo numberFormatter = GetNumberFormatter(mostrarPrefixo, moeda, tipoMonetario, (int?)null);
            if (forceBrasil)
            {
                numberFormatter.CurrencyDecimalSeparator = numberFormatter.NumberDecimalSeparator = ",";
                numberFormatter.CurrencyGroupSeparator = numberFormatter.NumberGroupSeparator = ".";
            }
            return numberFormatter;
        }

        /// <summary>
        /// Recupera configurações de moedas.
        /// </summary>
        /// <param name="mostrarPrefixo">Indica se o prefixo da moeda (R$, $) será retornado.</param>
        /// <param name="moeda">Moeda a ser formatada.</param>
        public static NumberFormatInfo GetNumberFormatter(Moeda moeda, bool mostrarPrefixo)
        {

            // Decimal digits are not set here, so they stay at the NumberFormatInfo defaults.
            NumberFormatInfo numberFormatter = new NumberFormatInfo()
            {
                CurrencySymbol = mostrarPrefixo ? moeda.Prefixo : string.Empty,
                CurrencyDecimalSeparator = moeda.SeparadorDecimal,
                CurrencyGroupSeparator = moeda.SeparadorMilhar
            };
            numberFormatter.NumberDecimalSeparator = numberFormatter.CurrencyDecimalSeparator;
            numberFormatter.NumberGroupSeparator = numberFormatter.CurrencyGroupSeparator;
            numberFormatter.PerMilleSymbol = moeda.ToString();

            return numberFormatter;
        }

        /// <summary>
        /// Realiza o cast da entrada do usuário para um valor.
        /// </summary>
        /// <param name="valor">Entrada do usuário mascarada.</param>
        /// <param name="numberFormatter">Configurações da moeda do sistema.</param>
        public static decimal ParseCurrency(string valor, NumberFormatInfo numberFormatter)
        {
            // Null or empty input is read as zero instead of failing.
            if (string.IsNullOrEmpty(valor))
            {
                valor = "0";
            }

            // Only the group separator is stripped before parsing. If it is not ",", a "." is
            // assumed, unless "." is the decimal separator. Example: "R$ 1.234,56" with group "."
            // becomes "R$ 1234,56" and parses as 1234.56 with decimal ",". A currency whose group
            // separator is neither "," nor "." keeps its group marks.
            if (numberFormatter.CurrencyGroupSeparator.Equals(","))
            {
                valor = valor.Replace(",", "");
            }
            else if (!numberFormatter.CurrencyDecimalSeparator.Equals("."))
            {
                valor = valor.Replace(".", "");
            }

            decimal valorDecimal;
            // NumberStyles.Currency accepts the symbol, sign and spaces that the masked input may
            // contain.
            if (!decimal.TryParse(valor, NumberStyles.Currency, numberFormatter, out valorDecimal))
            {
                // Text that still cannot be parsed raises a plain Exception rather than returning
                // zero.
                throw new Exception("Não foi possível converter o texto em número!");
            }
            return valorDecimal;
        }

        /// <summary>
        /// Obtém a quantidade de casas decimais configurada no sistema.
        /// </summary>
        public static int GetQtdeCasasDecimais(TipoMonetario tipoMonetario)
        {
            String opcao = string.Empty;

            switch (tipoMonetario)
            {
                case TipoMonetario.VIAGEM:
                    opcao = MobileContext.Instance.getConfiguracaoMonetariaCasasDecimaisViagem();
                    break;
                case TipoMonetario.DESPESAQUANTIDADEVIAGEM:
                    opcao = MobileContext.Instance.getConfiguracaoMonetariaCasasDecimaisDespesaQuantidadeViagem();
                    break;
                case TipoMonetario.PEDIDO:
                    opcao = MobileContext.Instance.getConfiguracaoMonetariaCasasDecimaisPedido();
                    break;
                default:
                    opcao = MobileContext.Instance.getConfiguracaoMonetariaCasasDecimais();
                    break;
            }

            // The setting is parsed as a CasasDecimais name, ignoring case, and the enum's numeric
            // value is the digit count. A null setting or an unknown name makes Enum.Parse throw.
            return (int)StringToEnum<CasasDecimais>(opcao);
        }

        /// <summary>
        /// Obtém a moeda padrão a ser utilizado do sistema.
        /// </summary>
        public static Moeda GetMoedaPadrao(TipoMonetario tipoMonetario)
        {
            String opcao = string.Empty;

            switch (tipoMonetario)
            {
                case TipoMonetario.VIAGEM:
                    opcao = MobileContext.Instance.getConfiguracaoMonetariaMoedaViagem();
                    break;
                case TipoMonetario.PEDIDO:
                    opcao = MobileContext.Instance.getConfiguracaoMonetariaMoedaPedido();
                    break;
                default:
                    opcao = MobileContext.Instance.getConfiguracaoMonetariaMoeda();
                    break;
            }

            // Convert.ToInt64 turns a null setting into 0 and throws on text that is not numeric.
            // A missing record falls back to the built-in currency.
            PVMoeda moeda = ConfiguracaoRepository.Instance.GetPVMoedaPorID(Convert.ToInt64(opcao));
            if (moeda != null)
            {
                return new Moeda() { Id = moeda.IDPVMoeda, Codigo = moeda.Codigo, Text = moeda.Descricao, Name = moeda.Descricao
                    , Prefixo = moeda.Simbolo, SeparadorDecimal = moeda.SimboloDecimal, SeparadorMilhar = moeda.SimboloAgrupamento
                };
            }
            else
            {
                //Caso ocorra um problema no sincronismo ou configuração do servidor, ocorra uma exceção na pesquisa, e este método seja chamado, retornamos alguma moeda padrão definida no mobile
                return GetMoedaPadraoPreConfigurada();
            }
        }

        public static T StringToEnum<T>(string value)
        {
            return (T)System.Enum.Parse(typeof(T), value, true);
        }

        /// <summary>
        /// The system's default currency (as EnumMoedaPadrao.PADRAO).
        /// </summary>
        public static Moeda GetMoedaPadrao()
        {
            return GetMoedaPadrao(EnumMoedaPadrao.PADRAO);
        }

        /// <summary>
        /// Obtém a moeda padrão a ser utilizado do sistema.
        /// </summary>
        public static Moeda GetMoedaPadrao(EnumMoedaPadrao moeda)
        {
            // The enum's numeric value is used directly as the currency record ID.
            PVMoeda moedaGet = ConfiguracaoRepository.Instance.GetPVMoedaPorID((int)moeda);
            if (moedaGet != null)
            {
                return new Moeda() { Id = moedaGet.IDPVMoeda, Codigo = moedaGet.Codigo, Text = moedaGet.Descricao, Name = moedaGet.Descricao
                    , Prefixo = moedaGet.Simbolo, SeparadorDecimal = moedaGet.SimboloDecimal, SeparadorMilhar = moedaGet.SimboloAgrupamento
                };
            }
            else
            {
                //Caso ocorra um problema no sincronismo ou configuração do servidor, ocorra uma exceção na pesquisa, e este método seja chamado, retornamos alguma moeda padrão definida no mobile
                return GetMoedaPadraoPreConfigurada();
            }
        }

        /// <summary>
        /// An unknown Id does not return null. It returns the built-in fallback with Id 0.
        /// </summary>
        public static Moeda GetMoeda(long Id)
        {
            PVMoeda moeda = ConfiguracaoRepository.Instance.GetPVMoedaPorID(Id);
            if (moeda != null)
            {
                return new Moeda()
                {
                    Id = moeda.IDPVMoeda,
                    Codigo = moeda.Codigo,
                    Text = moeda.Descricao,
                    Name = moeda.Descricao
                    ,
                    Prefixo = moeda.Simbolo,
                    SeparadorDecimal = moeda.SimboloDecimal,
                    SeparadorMilhar = moeda.SimboloAgrupamento
                };
            }
            else
            {
                //Caso ocorra um problema no sincronismo ou configuração do servidor, ocorra uma exceção na pesquisa, e este método seja chamado, retornamos alguma moeda padrão definida no mobile
                return GetMoedaPadraoPreConfigurada();
            }
        }

        /// <summary>
        /// Obtem a moeda pre-definida pelo usuario
        /// </summary>
        /// <param name="Moeda"> 0 = Real | 1 = Dolar </param>
        public static Moeda GetMoedaRealOuDolar(string Moeda)
        {
            // Only the exact strings "REAL" or "0" select real. Any other value, including null,
            // lower case or "1", selects dollar.
            if (Moeda == "REAL" || Moeda == "0") 
            {
                return GetMoedaPadrao(EnumMoedaPadrao.REAL);
            }

            return GetMoedaPadrao(EnumMoedaPadrao.DOLAR);
        }

        /// <summary>
        /// Criar uma moeda para quando acontecer algum problema na sincronização ou configuração do servidor, ocorra uma exceção na pesquisa
        /// </summary>
        private static Moeda GetMoedaPadraoPreConfigurada() 
        {
            // The fallback has no symbol or description. It uses "," for decimals and "." for
            // thousands, so formatting keeps working when sync or server configuration fails.
            return new Moeda() { Id = 0, Codigo = 0, Name = "", Prefixo = "", SeparadorDecimal = ",", SeparadorMilhar = ".", Text = "" };
        }
    }
}
