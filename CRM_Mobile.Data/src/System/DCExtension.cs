using System;
using System.Text;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;

namespace System
{
    public static partial class DCExtension
    {
        /// <summary>
        /// Places the reader on the element itself, so the result is the element's children as
        /// markup, without its own start and end tags.
        /// </summary>
        public static string ReadInnerXml( this XElement xml )
        {
            using( XmlReader xmlReader = xml.CreateReader() )
            {
                xmlReader.MoveToContent();
                return xmlReader.ReadInnerXml();
            };
        }

        public static byte[] GetBytes( this XElement xml, UTF8Encoding uni )
        {
            // The trailing space and newline always go after the inner XML before encoding, so the
            // byte count is the content plus those two characters.
            return uni.GetBytes( xml.ReadInnerXml() + " \n" );
        }

        /// <summary>
        /// Every value not listed gives an empty string, not an exception.
        /// </summary>
        public static string AmbienteToString( DCAmbiente ambiente )
        {
            switch (ambiente)
            {
                case DCAmbiente.Web:
                    return "W";

                case DCAmbiente.Mobile:
                    return "M";

                case DCAmbiente.Todos:
                    return "T";

                case DCAmbiente.WinPhone:
                    return "P";

                case DCAmbiente.Android:
                    return "A";

                case DCAmbiente.Iphone:
                    return "I";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Método parecido com o format que concatena string com o Objeto em seguida o Objeto é replace
        /// </summary>
        /// <param name="str"> String inicial </param>
        /// <param name="args"> Objeto que será concatenado na string </param>
        /// <returns>Retorna a string concatenada com as entradas</returns>
        [Obsolete( "prefira a utilização de interpolação de strings" )]
        public static string format( this string str, params object[] args )
        {
            return string.Format( str, args );
        }

        /// <summary>
        /// Método que trunca o tamanho de uma string com base no tamanho requerido
        /// </summary>
        /// <param name="String">String que vai ser truncada</param>
        /// <param name="numeroString">Tamanho da string final deverá ter</param>
        /// <param name="inserirReticencias">Informa se a string deverá terminar com três pontos. Default true</param>
        /// <returns>Retorna String truncada com o tamanho requerido</returns>
        public static string TruncateDC( this string String, int numeroString, bool inserirReticencias = true )
        {
            // Null, empty and strings no longer than the limit come back unchanged. Line breaks
            // and tabs become spaces only when the text is cut.
            if( !String.IsNullOrEmpty( String ) && String.Length > numeroString )
            {
                // With the ellipsis the result is numeroString + 3 characters long. For example,
                // "abcdef" cut at 4 gives "abcd...".
                String = Regex.Replace( String.Substring( 0, numeroString ), @"\s", " " ) +
                         (inserirReticencias ? "..." : String.Empty);
            }

            return String;
        }

        /// <summary>
        /// Troca uma String por outra
        /// </summary>
        /// <param name="input">String onde terá a troca</param>
        /// <param name="find">String que será encontrada</param>
        /// <param name="replace">String que será trocada</param>
        /// <param name="matchWholeWord">Procurar a palavra Inteira</param>
        /// <returns>Retorna a String com a troca efetuada</returns>
        public static string ReplaceDC( this string input, string find, string replace, bool matchWholeWord )
        {
            // find is used as a regular expression pattern, so characters such as '.' or '(' keep
            // their regex meaning. Whole-word matching wraps the pattern in \b boundaries.
            string sRegPadrao = matchWholeWord ? string.Format( @"\b{0}\b", find ) : find;

            // A null replacement removes the matches.
            string sStringReplace = replace == null ? string.Empty : replace;

            return Regex.Replace( input, sRegPadrao, sStringReplace );
        }

        /// <summary>
        /// Troca uma String por outra; com manterMaiusculoMinusculo a procura distingue
        /// maiúsculas de minúsculas, sem ele as ignora.
        /// </summary>
        /// <summary>
        /// Troca uma String por outra; com caseInsensitive a procura ignora maiúsculas e minúsculas.
        /// </summary>
        /// <summary>Troca uma String por outra (chamada como DCExtension.ReplaceDC(texto, procura, troca)).</summary>
        public static string ReplaceDC( string input, string find, string replace )
        {
            return input.ReplaceDC( find, replace, false );
        }

        public static string ReplaceDC( this string input, string find, string replace, bool? caseInsensitive )
        {
            return input.ReplaceDC( find, replace, manterMaiusculoMinusculo: caseInsensitive != true, matchWholeWord: false );
        }

        public static string ReplaceDC( this string input, string find, string replace, bool manterMaiusculoMinusculo, bool matchWholeWord = false )
        {
            string sRegPadrao = matchWholeWord ? string.Format( @"\b{0}\b", find ) : find;
            RegexOptions opcoes = manterMaiusculoMinusculo ? RegexOptions.None : RegexOptions.IgnoreCase;

            return Regex.Replace( input, sRegPadrao, replace == null ? string.Empty : replace, opcoes );
        }

        /// <summary>
        /// Remove os espaços duplos, triplos ... Trim em toda String
        /// </summary>
        /// <param name="input">RichText para tirar os espaços extras</param>
        /// <returns>Retorna o RichText sem os espaços </returns>
        public static string TrimAllDC( this string input )
        {
            //Fazendo o Trim em toda a string para tirar os espaços excedentes
            return Regex.Replace( input, " {2,}", " " );
        }

        /// <summary>
        /// Converte o valor em (Moeda).
        /// 1.234,00
        /// 12,00
        /// </summary>
        /// <param name="input"></param>
        /// <param name="vazioQuandoZero"></param>
        /// <returns></returns>
        public static String ToMoeda( this decimal input, bool vazioQuandoZero = false, bool apresentarSimboloMonetario = false )
        {
            // apresentarSimboloMonetario puts the user's currency symbol before the amount.
            if( apresentarSimboloMonetario )
            {
                string texto = input.ToMoeda( vazioQuandoZero );
                return texto.Length == 0 ? texto : DCConfiguracoesMonetarias.GetNumberFormatter( true, DCConfiguracoesMonetarias.GetMoedaPadrao() ).CurrencySymbol.Trim() + " " + texto;
            }

            // Zero gives an empty string only when asked. Otherwise "N" uses the current culture
            // with its default of two decimals, e.g. 1234 -> "1.234,00" under pt-BR.
            if( input == 0.0M && vazioQuandoZero )
            {
                return string.Empty;
            }

            return String.Format( "{0:N}", input );
        }

        /// <summary>
        /// Converte o valor em (Kg).
        /// </summary>
        /// <param name="input"></param>
        /// <param name="ConfiguracaoMascara"></param>
        /// <returns></returns>
        public static String ToKG( this decimal input, bool ConfiguracaoMascara = false )
        {
            if( ConfiguracaoMascara )
            {
                // Uses the app's numeric mask with three decimals in place of the current
                // culture's separators.
                return String.Format( DCConfiguracoesMascaraNumerica.GetNumberFormatter( 3 ), "{0:N3}", input );
            }

            // Always shows three decimals, e.g. 2.5 -> "2.500" in the current culture.
            return input.ToString( ",#######0.000" );
        }

        /// <summary>
        /// Converte o valor em (Metros).
        /// </summary>
        /// <param name="input"></param>
        /// <param name="vazioQuandoZero"></param>
        /// <param name="ConfiguracaoMascara"></param>
        /// <returns></returns>
        public static String ToMetros( this decimal input, bool vazioQuandoZero = false, bool ConfiguracaoMascara = false )
        {
            if( input == 0.0M && vazioQuandoZero )
            {
                return string.Empty;
            }

            // The mask branch and the plain branch both use "N" with its default decimal count;
            // only the separators differ.
            if( ConfiguracaoMascara )
            {
                return String.Format( DCConfiguracoesMascaraNumerica.GetNumberFormatter( 2 ), "{0:N}", input );
            }

            return String.Format( "{0:N}", input );
        }

        /// <summary>
        /// Converte o valor em (Percentual).
        /// </summary>
        /// <param name="input"></param>
        /// <param name="numeroCasasDecimais"></param>
        /// <param name="ConfiguracaoMascara"></param>
        /// <returns></returns>
        /// <summary>
        /// Percentual com ou sem o símbolo: com plusSymbol o texto leva " %" ao fim (12,5 %), sem ele
        /// só o número, como o ToPercentual sem o símbolo.
        /// </summary>
        public static String ToPercentual( this decimal input, bool plusSymbol, Int32 numeroCasasDecimais = 0 )
        {
            string texto = input.ToPercentual( numeroCasasDecimais );
            return plusSymbol ? texto + " %" : texto;
        }

        public static String ToPercentual( this decimal input, Int32 numeroCasasDecimais = 0, bool ConfiguracaoMascara = false )
        {
            // The value is shown as given and is not multiplied by 100 as the "P" format would do,
            // so 12.5 with one decimal gives "12,5".
            if( ConfiguracaoMascara )
            {
                return String.Format( DCConfiguracoesMascaraNumerica.GetNumberFormatter( numeroCasasDecimais ), "{0:N" + numeroCasasDecimais + "}", input );
            }

            return String.Format( "{0:N" + numeroCasasDecimais + "}", input );
        }

        /// <summary>
        /// Converte o valor em (Milhar).
        /// </summary>
        /// <param name="input"></param>
        /// <param name="ConfiguracaoMascara"></param>
        /// <returns></returns>
        public static String ToMilhar( this decimal input, bool ConfiguracaoMascara = false )
        {
            // Both branches round to whole units with "N0".
            if( ConfiguracaoMascara )
            {
                return string.Format( DCConfiguracoesMascaraNumerica.GetNumberFormatter( 0 ), "{0:N0}", input );
            }
            else
            {
                System.Globalization.CultureInfo brCulture = new System.Globalization.CultureInfo( "pt-BR" );
                brCulture.NumberFormat.NumberDecimalSeparator = ".";
                brCulture.NumberFormat.NumberGroupSeparator = ".";
                // Formats with the current culture.
                return string.Format( "{0:N0}", input );
            }
        }

        /// <summary>
        /// Converte uma String para Int
        /// </summary>
        /// <param name="input">Valor a ser convertido</param>
        /// <param name="expt">caso de algum erro na conversão, informa se ela deve estourar a exceção</param>
        /// <returns></returns>
        public static int ToIntValue( this string input, bool expt = false )
        {
            int n = 0;
            try
            {
                // Null input throws on Trim. That is caught like any parse failure, so it gives 0
                // unless expt is set.
                if( !int.TryParse( input.Trim(), out n ) )
                {
                    throw new InvalidCastException();
                }
            }
            catch( Exception ex )
            {
                if( expt )
                {
                    throw ex;
                }
            }
            return n;
        }

        /// <summary>
        /// Converte uma String para Int
        /// </summary>
        /// <param name="input">Valor a ser convertido</param>
        /// <param name="expt">caso de algum erro na conversão, informa se ela deve estourar a exceção</param>
        /// <returns></returns>
        public static Nullable<Int32> ToInt( this String input, bool expt = false )
        {
            Nullable<int> lRetorno = null;

            try
            {
                if( !string.IsNullOrEmpty( input ) )
                {
                    // AllowDecimalPoint accepts a fractional part only if it is all zeros, e.g.
                    // "1.000,00" under pt-BR. "12,5" fails and gives null unless expt is set.
                    lRetorno = int.Parse( input.Trim(), NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands );
                }
            }
            catch( Exception ex )
            {
                if( expt )
                {
                    throw ex;
                }
            }
            return lRetorno;
        }

        /// <summary>
        /// Converte uma String para Long
        /// </summary>
        /// <param name="input">Valor a ser convertido</param>
        /// <param name="expt">caso de algum erro na conversão, informa se ela deve estourar a exceção</param>
        /// <returns></returns>
        public static Nullable<Int64> ToLong( this string input, bool expt = false )
        {
            Int64? lRetorno = null;

            try
            {
                if( !string.IsNullOrEmpty( input ) )
                {
                    // Same rules as ToInt: uses current-culture separators, and a fractional part
                    // other than zeros fails.
                    lRetorno = long.Parse( input.Trim(), NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands );
                }
            }
            catch( Exception ex )
            {
                if( expt )
                {
                    throw ex;
                }
            }
            return lRetorno;
        }

        /// <summary>
        /// Método para transformar uma string para decimal
        /// </summary>
        /// <param name="input">String para transformar</param>
        /// <param name="numberFormatInfo">Formato da String que vai ser transformada</param>
        /// <param name="Default">Valor padrão para quando der null</param>
        /// <param name="ConfiguracaoMascara"></param>
        /// <returns>Valor Decimal transformado ou opcao padrão</returns>
        public static decimal ToDecimalOrDefault( this string input, NumberFormatInfo numberFormatInfo = null, decimal Default = 0.0M, bool ConfiguracaoMascara = false )
        {
            // A failed conversion also comes back from ToDecimal as null, so both empty and
            // unparsable input give Default.
            return input.ToDecimal( numberFormatInfo ?? null, ConfiguracaoMascara ) ?? Default;
        }

        /// <summary>
        /// Método para transformar uma string para decimal
        /// </summary>
        /// <param name="input">String para transformar</param>
        /// <param name="numberFormatInfo">Formato da String que vai ser transformada</param>
        /// <param name="ConfiguracaoMascara"></param>
        /// <returns>Valor Decimal transformado ou null</returns>
        /// <summary>
        /// Com strictConvert o texto só é aceito se for um número escrito na cultura atual (ou no
        /// formato dado), sem o ajuste que a conversão comum faz dos separadores; o que não for
        /// número dá null. Sem strictConvert é a conversão comum.
        /// </summary>
        public static decimal? ToDecimal( this string input, bool strictConvert, NumberFormatInfo numberFormatInfo = null )
        {
            if( !strictConvert )
                return input.ToDecimal( numberFormatInfo );
            if( string.IsNullOrWhiteSpace( input ) )
                return null;
            decimal valor;
            return decimal.TryParse( input.Trim(), NumberStyles.Number, (IFormatProvider)numberFormatInfo ?? CultureInfo.CurrentCulture, out valor ) ? valor : (decimal?)null;
        }

        /// <summary>O texto como número; com bDecimal false as casas decimais são descartadas.</summary>
        public static decimal? ToDecimal( this string input, bool bDecimal, bool ConfiguracaoMascara = false )
        {
            decimal? valor = input.ToDecimal( (NumberFormatInfo)null, ConfiguracaoMascara );
            return bDecimal || valor == null ? valor : decimal.Truncate( valor.Value );
        }

        public static decimal? ToDecimal( this string input, NumberFormatInfo numberFormatInfo = null, bool ConfiguracaoMascara = false )
        {
            if(string.IsNullOrEmpty(input))
                return null;

            input = input.Trim();

            // The mask formatter is only used when no formatter was given. An explicit
            // numberFormatInfo always wins.
            if(ConfiguracaoMascara && numberFormatInfo == null )
            {
                numberFormatInfo = DCConfiguracoesMascaraNumerica.GetNumberFormatter( 2 );
            }

            Decimal? dbRetorno = null;
            try
            {
                NumberStyles dc = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
              
                if(numberFormatInfo == null)
                {
                    int dcInt;
                    // Plain integer strings take this path first, so they never depend on the
                    // group separator being stripped below.
                    if(int.TryParse( input, out dcInt ))
                    {
                        dbRetorno = int.Parse( input, dc );
                    }else
                    {
                        if(ConfiguracaoMascara)
                        {
                            // Strips the group separator, then converts with the current culture's
                            // decimal separator.
                            dbRetorno = Convert.ToDecimal( input.Trim().Replace(DCConfiguracoesMascaraNumerica.GetNumberFormatter(2).CurrencyGroupSeparator, string.Empty));
                        }
                        else
                        {
                            dbRetorno = Convert.ToDecimal( input.Trim().Replace(CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator, string.Empty));
                        }
                    }
                   
                }
                else
                {
                    // PerMilleSymbol is read as a marker. "PADRAO" and "REAL" parse with the
                    // current culture, and any other value parses with the formatter's own
                    // separators.
                    switch (numberFormatInfo.PerMilleSymbol)
                    {
                        case "PADRAO":// validação para tratar o campo de Valor e de Metragem do ItemRemessa.. 
                            dbRetorno = Decimal.Parse(input, dc);
                            break;
                        case "REAL":
                            dbRetorno = Decimal.Parse(input, dc);
                            break;
                        default:
                            dbRetorno = Decimal.Parse( input, dc, numberFormatInfo );
                            break;
                    }
                }
            }
            catch( Exception )
            {
                // Any parse failure above gets one more try with group separators removed, before
                // the value is given up.
                try
                {
                    if(ConfiguracaoMascara)
                    {
                        dbRetorno = Convert.ToDecimal( input.Trim().Replace(DCConfiguracoesMascaraNumerica.GetNumberFormatter(2).CurrencyGroupSeparator, string.Empty));
                    }
                    else
                    {
                        dbRetorno = Convert.ToDecimal( input.Trim().Replace(CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator, string.Empty));
                    }
                }
                catch( Exception )
                {
                    // Shows a message to the user and returns null. Callers get null instead of an
                    // exception.
                    com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem("Não foi possível converter o valor: " + input, com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.CENTER);            
                    dbRetorno = null;
                }

            }

            return dbRetorno;
        }

        /// <summary>
        /// Retorna o numero de casas decimais de um decimal
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int GetNumeroCasasDecimais( decimal n )
        {
            // Counts only significant fractional digits, so trailing zeros are ignored. Example:
            // 12.340: 0.340 -> 3.40-3 = 0.40 -> 4.0-4 = 0, giving 2.
            n = Math.Abs( n ); //make sure it is positive.
            n -= (decimal)( (long)n ); //remove the integer part of the number.

            var decimalPlaces = 0;
            // The loop always ends because decimal holds at most 28 fractional digits.
            while( n > 0 )
            {
                decimalPlaces++;
                n *= 10;
                n -= (decimal)( (long)n );
            }
            return decimalPlaces;
        }

        /// <summary>
        /// Converte o valor em Número com a quantidade de casas decimais vinda como parametro.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="numeroCasasDecimais"></param>
        /// <param name="vazioQuandoZero"></param>
        /// <param name="ConfiguracaoMascara"></param>
        /// <param name="CortaValor"></param>
        /// <returns></returns>
        /// <remarks>
        /// The screens also name the decimal count decDigits, decimalParts, precisao,
        /// maximumFractionDigits, qtdDecimais or numeroDecimais, the cut corta, truncar or cutOff,
        /// and the empty-when-zero forceHideZero; semSeparadorMilhar leaves out the thousands
        /// separator and withSymbol puts the user's currency symbol before the number.
        /// </remarks>
        public static String ToNumero( this decimal input, int? numeroCasasDecimais = null, bool vazioQuandoZero = false, bool ConfiguracaoMascara = false, bool CortaValor = false,
                                      int? decDigits = null, int? decimalParts = null, int? precisao = null, int? maximumFractionDigits = null, int? qtdDecimais = null, int? numeroDecimais = null,
                                      bool corta = false, bool truncar = false, bool cutOff = false, bool forceHideZero = false, bool semSeparadorMilhar = false, bool withSymbol = false,
                                      bool negativo = true, bool wItSep = true, bool bDecimal = true )
        {
            numeroCasasDecimais = numeroCasasDecimais ?? decDigits ?? decimalParts ?? precisao ?? maximumFractionDigits ?? qtdDecimais ?? numeroDecimais;
            // negativo: false shows the value without its sign; wItSep: false leaves out the thousands
            // separator; bDecimal: false shows no decimals unless a count is given.
            if( !negativo )
                input = Math.Abs( input );
            semSeparadorMilhar = semSeparadorMilhar || !wItSep;
            if( !bDecimal )
                numeroCasasDecimais = numeroCasasDecimais ?? 0;
            CortaValor = CortaValor || corta || truncar || cutOff;
            vazioQuandoZero = vazioQuandoZero || forceHideZero;

            if( semSeparadorMilhar || withSymbol )
            {
                string texto = input.ToNumero( numeroCasasDecimais, vazioQuandoZero, ConfiguracaoMascara, CortaValor );
                if( semSeparadorMilhar )
                    texto = texto.Replace( CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, string.Empty );
                if( withSymbol && texto.Length > 0 )
                    texto = DCConfiguracoesMonetarias.GetNumberFormatter( true, DCConfiguracoesMonetarias.GetMoedaPadrao() ).CurrencySymbol.Trim() + " " + texto;
                return texto;
            }

            if( input.Equals( 0.0M ) && vazioQuandoZero )
            {
                return string.Empty;
            }

            // Without an explicit count, all significant decimals of the value are shown.
            numeroCasasDecimais = numeroCasasDecimais ?? GetNumeroCasasDecimais( input );

            if( ConfiguracaoMascara )
            {
                // Math.Round rounds half to even by default, e.g. 2.345 to 2 places gives 2.34,
                // while 2.355 gives 2.36.
                decimal dcRounded = Math.Round( input, (int)numeroCasasDecimais );
                return String.Format( DCConfiguracoesMascaraNumerica.GetNumberFormatter( (int)numeroCasasDecimais ), "{0:N" + numeroCasasDecimais + "}", dcRounded );
            }else if(CortaValor)
            {
                // This truncates instead of rounding: 12.3456 with 2 places shows 12,34.
                return String.Format ("{0:N" + numeroCasasDecimais + "}", DCExtension.CortaValor(input, (int)numeroCasasDecimais));
            }
            else
            {
                return String.Format( "{0:N" + numeroCasasDecimais + "}", Math.Round( input, (int)numeroCasasDecimais ) );
            }
        }


        /// <summary>
        /// Converte o valor em Número com a quantidade de casas decimais vinda como parametro.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="numeroCasasDecimais"></param>
        /// <param name="vazioQuandoZero"></param>
        /// <param name="ConfiguracaoMascara"></param>
        /// <param name="CortaValor"></param>
        /// <returns></returns>
        public static String ToNumero( this decimal? input, int? numeroCasasDecimais = null, bool vazioQuandoZero = false, bool ConfiguracaoMascara = false, bool CortaValor = false,
                                      int? decDigits = null, int? decimalParts = null, int? precisao = null, int? maximumFractionDigits = null, int? qtdDecimais = null, int? numeroDecimais = null,
                                      bool corta = false, bool truncar = false, bool cutOff = false, bool forceHideZero = false, bool semSeparadorMilhar = false, bool withSymbol = false,
                                      bool negativo = true, bool wItSep = true, bool bDecimal = true )
        {
            if( input == null )
            {
                return string.Empty;
            }

            // Null gives an empty string, whatever vazioQuandoZero says.
            return input.Value.ToNumero( numeroCasasDecimais, vazioQuandoZero, ConfiguracaoMascara, CortaValor, decDigits, decimalParts, precisao, maximumFractionDigits, qtdDecimais, numeroDecimais,
                                         corta, truncar, cutOff, forceHideZero, semSeparadorMilhar, withSymbol, negativo, wItSep, bDecimal );
        }

        /// <summary>
        /// Método responsável por cortar o valor decimal.
        /// EX: 12,3456    casa decimal === 2
        ///     CortaValor( 12.3456, 2 ) = 12,34
        /// </summary>
        /// <param name="Valor"></param>
        /// <param name="NumeroCasasDecimais">int</param>
        /// <returns></returns>
        public static decimal CortaValor(this decimal Valor, int NumeroCasasDecimais)
        {
            //verificando o numero de casas decimais
            decimal decNumeroCasasDecimais = (decimal)Math.Pow(10, NumeroCasasDecimais);
            // Floor goes toward negative infinity, so positives are cut but negatives move down:
            // 12.3456 -> 1234.56 -> 1234 -> 12.34, while -12.3456 -> -12.35.
            return (Math.Round(Math.Floor(Convert.ToDecimal(Valor * decNumeroCasasDecimais)), NumeroCasasDecimais) / decNumeroCasasDecimais);
        }

        /// <summary>
        /// Método para fazer Parse para um DateTime
        /// </summary>
        /// <param name="String">String que será convertida para DateTime</param>
        /// <returns>Retorna o valor da String convertido em DateTime. Caso falhe a conversão, retorna NULL.</returns>
        public static DateTime? ParseDateTime( this string String )
        {
            DateTime data;
            // Parses with the current culture, so the same text can give different dates on
            // differently set devices.
            if( DateTime.TryParse( String, out data ) )
            {
                // Only the Kind changes to Local. The clock time itself is not shifted.
                data = DateTime.SpecifyKind(data, DateTimeKind.Local);
                return data;
            }
            return null;
        }

        /// <summary>
        /// Verifica se retorna o null ou empty com o Trim
        /// </summary>
        /// <param name="String"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty( this string String )
        {
            // Whitespace-only strings count as empty.
            if( String == null || string.IsNullOrEmpty( String.Trim() ) )
                return true;
            else
                return false;
        }

        /// <summary>
        /// Valida se o campo é nulo ou se possui o mesmo valor do passado por parametro
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="ValueToCheck"></param>
        /// <returns></returns>
        /// <summary>
        /// Runs the action on each item of the sequence, in order.
        /// </summary>
        public static void ForEach<T>( this System.Collections.Generic.IEnumerable<T> Itens, Action<T> Acao )
        {
            foreach( T item in Itens )
                Acao( item );
        }

        /// <summary>
        /// string.Format over the text itself: "O prazo ({0})".SFormatCrm(30).
        /// </summary>
        public static string SFormatCrm( this string Format, params object[] Args )
        {
            return string.Format( Format, Args );
        }

        public static bool IsNullOrValue( this decimal? Value, decimal ValueToCheck = 0 )
        {
            return Value == null || Value == ValueToCheck;
        }

        /// <summary>
        /// Valida se a string é IP
        /// </summary>
        /// <param name="String"></param>
        /// <returns></returns>
        public static bool IsValidIP( this string String )
        {
            // Verificando se está no formato correto e se existe
            if( Regex.IsMatch( String, @"^\d{1,3}(\.\d{1,3}){3}$" ) )
                // Se nenhum dos splits for maior que 255, o endereço é válido.
                return !String.Split('.').Any( s => int.Parse( s ) > 255 );
            return false;
        }

        public static bool IsValidInt( this String String )
        {
            double value;

            // Any text that double.TryParse accepts in the current culture returns true, including
            // values with decimals or exponents.
            if( double.TryParse( String, out value ) )
                return true;

            return false;
        }

        /// <summary>
        /// Trim or null
        /// </summary>
        /// <param name="value">Valor a qual aplicar Trim</param>
        /// <returns>Retorna null ou o valor sem os espaços a esquerda e a direita</returns>
        public static string TrimIfNotNull( this string value )
        {
            if( value != null ) return value.Trim();

            return null;
        }

        /// <summary>
        /// Método que verifica se o valor é 0 e retorna string vazia caso for
        /// </summary>
        /// <param name="input">0 caso contrário retorna o valor</param>
        /// <returns></returns>
        public static string ValueOuEmpty( this int input )
        {
            if( input == 0 )
            {
                return string.Empty;
            }

            return input.ToString();
        }

        /// <summary>
        /// Método que verifica se o valor é 0 e retorna string vazia caso for
        /// </summary>
        /// <param name="input">0 caso contrário retorna o valor</param>
        /// <returns></returns>
        public static string ValueOuEmpty( this decimal input )
        {
            if( input == decimal.Zero )
            {
                return string.Empty;
            }

            return input.ToString();
        }

        /// <summary>
        /// Método que verifica se o valor é 0 e retorna string vazia caso for
        /// </summary>
        /// <param name="input">0 caso contrário retorna o valor</param>
        /// <returns></returns>
        public static string ValueOuEmpty( this double? input )
        {
            if( input == 0d )
            {
                return string.Empty;
            }

            // A null value is not equal to 0d and reaches here, where a null nullable gives an
            // empty string.
            return input.ToString();
        }

        /// <summary>
        /// Método que verifica se o campo é null e retorna 0 
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static decimal ValueOuZero( this decimal? input )
        {
            return input ?? 0.0M;
        }

        /// <summary>
        /// Método que verifica se o campo é null e retorna 0 
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static int ValueOuZero( this int? input )
        {
            return input ?? 0;
        }

        public static bool IsInt( this decimal input )
        {
            // True for values with no fractional part, including trailing-zero values such as
            // 3.00.
            return input % 1 == 0;
        }

        public static int DaysInMonth( this DateTime value )
        {
            return DateTime.DaysInMonth( value.Year, value.Month );
        }

        public static DateTime FirstDayOfMonth( this DateTime value )
        {
            // The time part is dropped and the Kind is Unspecified, whatever the input had. The
            // same applies to LastDayOfMonth.
            return new DateTime( value.Year, value.Month, 1 );
        }

        public static DateTime LastDayOfMonth( this DateTime value ) { return new DateTime( value.Year, value.Month, DaysInMonth( value ) ); }

        public static T GetAttribute<T>( this Enum enumVal ) where T : Attribute
        {
            // First throws when enumVal.ToString() is not a declared member name, for example an
            // undefined or combined value. A member without the attribute gives null.
            return enumVal.GetType()
                .GetTypeInfo()
                .DeclaredMembers.First( x => x.Name == enumVal.ToString() )
                .GetCustomAttribute<T>();
        }

        /// <summary>
        /// Aplica uma máscara numérica a uma string. Ex.: "12345".Mask("00-000") retorna "12-345"
        /// </summary>
        /// <param name="valor">String numérica</param>
        /// <param name="_mask">String de máscara</param>
        /// <returns></returns>
        public static string Mask( this string valor, string _mask ) { return Convert.ToUInt64( valor ).ToString( _mask ); }

        /// <summary>
        /// Convert the string to a humanreadable bytecount. exp: 1234567 => 1.23 MB
        /// </summary>
        /// <param name="bytes">amount of bytes</param>
        /// <param name="si">interval</param>
        /// <returns></returns>
        public static string ToHumanReadableByteCount( this long bytes, bool si = true )
        {
            // si picks decimal (1000) or binary (1024) steps. Any negative count is below the unit
            // and prints as plain bytes.
            var unit = si ? 1000 : 1024;
            if (bytes < unit) return $"{bytes} B";
            // The exponent picks the unit letter, e.g. 1234567 with si: log base 1000 is about
            // 2.03, so exp is 2, giving "1.23 MB". Without si, 1048576 gives "1.00 MiB".
            var exp = (int)(Math.Log(bytes) / Math.Log(unit));
            return $"{bytes / Math.Pow(unit, exp):F2} {(si ? "kMGTPE" : "KMGTPE")[exp - 1]}{(si ? "" : "i")}B";
        }
    }
}
