/*
 * Turns change-log entries into SQLite statements and their parameter arrays. ParseJson reads a
 * JsLog from compact JSON. ToSQL then builds an INSERT, UPDATE or DELETE text, and GetParametros
 * returns the values for its ? marks in the same order, converting each JsCampo by its type tag
 * through GetObjectValue. GetParametros must run before GetObjectValue handles a DateTime field,
 * because it stores the culture that conversion uses. XmlLog and its parameter classes read an XML
 * form of a log holding a query and typed parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Xml.Serialization;
using SQLite;
using Newtonsoft.Json;

namespace com.pelnedex.crm.domain.DCLOG
{
    /// <summary>
    /// One column of a log entry. The tag "Literal" makes ToSQL write the value straight into the
    /// SQL text, and any other tag makes it a ? parameter converted by GetObjectValue.
    /// </summary>
    public class JsCampo
    {
        [JsonProperty("n")]
        public string nome { get; set; }

        [JsonProperty("v")]
        public object valor { get; set; }

        [JsonProperty("t")]
        public string tipo { get; set; }
    }

    public class JsLog
    {
        /// <summary>
        /// Only GetParametros sets this, and GetObjectValue reads it for DateTime fields. It is
        /// private, so JSON serialization skips it.
        /// </summary>
        CultureInfo culture;

        [JsonProperty("sd")]
        public long syncID { get; set; }

        [JsonProperty("cm")]
        public int comando { get; set; }

        [JsonProperty("tb")]
        public string tabela { get; set; }

        [JsonProperty("pk")]
        public string primarykey { get; set; }

        [JsonProperty("vl")]
        public decimal primarykeyValor { get; set; }

        [JsonProperty("cp")]
        public List<JsCampo> campos { get; set; }

        /// <summary>
        /// MinusOne marks the key value as unset, and ToSQL and GetParametros reject such an entry.
        /// The empty list keeps campos non-null when the JSON has no "cp" key.
        /// </summary>
        public JsLog()
        {
            this.primarykeyValor = decimal.MinusOne;
            this.campos = new List<JsCampo>();
        }

        /// <summary>
        /// Parsing and ToString share these settings, so dates travel as ISO text with Unspecified
        /// kind and get no local or UTC shift.
        /// </summary>
        static JsonSerializerSettings Settings()
        {
            return new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            };
        }

        public static JsLog ParseJson(string json)
        {
            return JsonConvert.DeserializeObject<JsLog>(json, JsLog.Settings());
        }

        public string ToSQL()
        {
            // An entry with no command, table, key column or key value gives an empty string.
            // GetParametros applies the same test and returns null.
            if (this.comando == 0 || String.IsNullOrEmpty(this.tabela) || String.IsNullOrEmpty(this.primarykey) || this.primarykeyValor == decimal.MinusOne)
			{
				return String.Empty;
			}

            string fields;
            string valuesAux;

            // Command 1 builds an INSERT, 2 an UPDATE and 3 a DELETE. Any other value gives an
            // empty string.
            switch(this.comando)
            {
            case 1:
                fields = String.Join(",", this.campos.Select(c => c.nome));
                valuesAux = String.Join(",", this.campos.Select(c => c.tipo.Equals("Literal") ? c.valor : "?"));

                // The leading comma puts the field list after the key column. With no fields the
                // result is just INSERT INTO T (ID) VALUES (?).
                if (!String.IsNullOrEmpty(fields))
                {
                    fields = "," + fields;
                }
                if (!String.IsNullOrEmpty(valuesAux))
                {
                    valuesAux = "," + valuesAux;
                }

                // Example: table T, key ID, field NOME (String) and field ATIVO (Literal, value 1)
                // give INSERT INTO T (ID,NOME,ATIVO) VALUES (?,?,1). The parameters are the key
                // value, then NOME's value.
                return "INSERT INTO " + this.tabela + " (" + primarykey + fields + ") VALUES (?" + valuesAux + ")";
            case 2:
                // An update with no fields has nothing to set, so no statement is built.
                if (this.campos.Count == 0)
                {
                    return String.Empty;
                }

                fields = String.Join(",", this.campos.Select(c => String.Format("{0} = {1}", c.nome,c.tipo.Equals("Literal") ? c.valor : "?")));
                // With the same fields this gives UPDATE T SET NOME = ?,ATIVO = 1 WHERE ID = ?, so
                // the key value is the last parameter.
                return "UPDATE " + this.tabela + " SET " + fields + " WHERE " + primarykey + " = ?";
            case 3:
                return "DELETE FROM " + this.tabela + " WHERE " + primarykey + " = ?";
            default:
                return String.Empty;
            }
        }

        public object[] GetParametros(CultureInfo culture)
        {
            this.culture = culture;
            if (comando == 0 || String.IsNullOrEmpty(tabela) || String.IsNullOrEmpty(primarykey) || primarykeyValor == decimal.MinusOne)
			{
				return null;
			}

            // Values follow the order of the ? marks in ToSQL. An insert puts the key first. A
            // delete passes only the key. Every other command passes the non-Literal field values
            // followed by the key.
            List<object> list = new List<object>();
            switch (comando)
            {
                case 1:
                    list.Add(primarykeyValor);
                    foreach (JsCampo campo in campos)
                    {
                        // Literal values are already in the SQL text, so they get no parameter.
                        // tipo must not be null, because Equals is called on it.
                        if (!campo.tipo.Equals("Literal"))
                        {
                            list.Add(GetObjectValue(campo));
                        }
                    }
                    break;
                case 3:
                    list.Add(primarykeyValor);
                    break;
                default:
                    foreach (JsCampo campo in campos)
                    {
                        if (!campo.tipo.Equals("Literal"))
                        {
                            list.Add(GetObjectValue(campo));
                        }
                    }
                    list.Add(primarykeyValor);
                    break;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Converts a field's JSON value to the type named by its tag. DBNull and unknown tags give
        /// null. For String, Decimal and Double a null valor throws, because ToString is called on
        /// it.
        /// </summary>
        public object GetObjectValue(JsCampo campo)
        {
            switch (campo.tipo)
            {
                case "Decimal":
                    return ConvertStringToDecimal(campo.valor.ToString());
                case "String":
                    return campo.valor.ToString();
                case "DateTime":
                    // Uses the culture stored by GetParametros. If that call has not run, culture
                    // is null and this line throws.
                    return Convert.ToDateTime(campo.valor,culture.DateTimeFormat);
                case "DBNull":
                    return null;
                case "Double":
                    return ConvertStringToDouble(campo.valor.ToString());
                case "Int32":
                    return Convert.ToInt32(campo.valor);
                case "Image":
                case "Binary":
                    if(campo.valor == null){
                        return null;
                    }

                    // Binary and Image values travel as base64 text. An empty decoded array is
                    // returned as null, not as zero bytes.
                    string base64String = campo.valor.ToString();
                    byte[] bytes = Convert.FromBase64String(base64String);
                    if (bytes.Length > 0)
                    {
                        return bytes;
                    }
                    return null;
                case "Int64":
                    return Convert.ToInt64(campo.valor);
                default:
                    return null;
            }
        }

        public override string ToString()
        {
            var ret = JsonConvert.SerializeObject(this, JsLog.Settings());
            // Properties serialize in declaration order, so an empty field list appears as the
            // trailing ,"cp":[] and is cut. On parsing, the constructor supplies the empty list
            // again.
            return ret.Replace(",\"cp\":[]", String.Empty);
        }

        /// <summary>
        /// Returns 0 for null or blank text. It rounds only when nrCasaDecimal is not 0, and
        /// GetObjectValue never passes a value.
        /// </summary>
        private decimal ConvertStringToDecimal(string valor, int nrCasaDecimal = 0)
        {
            if (valor == null || valor.Trim().Equals(""))
            {
                return 0m;
            }

            try
            {
                decimal retorno = 0;

                if (valor.IndexOf("$") > -1)
                {
                    // Formatting zero as currency in the current culture and removing "0,00"
                    // leaves only the currency symbol text. That text is stripped first, then any
                    // remaining $ signs.
                    valor = valor.Replace(string.Format("{0:C2}", 0).Replace("0,00", string.Empty), string.Empty);
                    valor = valor.Replace("$", string.Empty);
                }

                // The first positions of . and , decide which one is the decimal mark. Under a
                // culture that uses , as decimal mark, "1,234.56" becomes "1.234,56" and "1234.56"
                // (comma index -1) becomes "1234,56", and both parse as 1234.56.
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(",") &&
                    CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator.Equals("."))
                {
                    if (valor.IndexOf(".") > valor.IndexOf(",")) // conta em real
                    {
                        valor = valor.Replace(".", "*");
                        valor = valor.Replace(",", ".");
                        valor = valor.Replace("*", ",");
                    }
                    retorno = Convert.ToDecimal(valor);
                }
                else
                {
                    // Otherwise, a . before the , or a missing . means a comma decimal, so
                    // "1.234,56" becomes "1,234.56" and "1234,56" becomes "1234.56". Text with
                    // neither mark is left as it is.
                    if (valor.IndexOf(".") < valor.IndexOf(",")) // conta em real
                    {
                        valor = valor.Replace(".", "*");
                        valor = valor.Replace(",", ".");
                        valor = valor.Replace("*", ",");
                    }
                    retorno = Convert.ToDecimal(valor);
                }

                if (nrCasaDecimal == 0)
                {
                    return retorno;
                }

                return Math.Round(retorno, nrCasaDecimal);
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception whose message prefixes the original
                // message. The original exception is not attached.
                throw new Exception("Erro no método ConvertStringToDecimal " + e.Message);
            }
        }

        private double ConvertStringToDouble(string valor)
        {
            double retorno = 0;

            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(",") &&
                CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator.Equals("."))
            {
                if (valor.IndexOf(".") > valor.IndexOf(",")) // conta em real
                {
                    valor = valor.Replace(".", "*");
                    valor = valor.Replace(",", ".");
                    valor = valor.Replace("*", ",");
                }
                retorno = Convert.ToDouble(valor);
            }
            else
            {
                if (valor.IndexOf(".") < valor.IndexOf(",")) // conta em real
                {
                    valor = valor.Replace(".", "*");
                    valor = valor.Replace(",", ".");
                    valor = valor.Replace("*", ",");
                }
                retorno = Convert.ToDouble(valor);
            }

            return retorno;
        }

    }

    /// <summary>
    /// Maps an XML log with root DCDATABASELOG, holding a sync id as text, a query in consulta and
    /// its typed parameters.
    /// </summary>
    [XmlRoot(ElementName = "DCDATABASELOG")]
    public class XmlLog
    {
        [XmlElement(ElementName = "syncid")]
        public string SyncID { get; set; }

        [XmlElement(ElementName = "consulta")]
        public string Consulta { get; set; }

        [XmlElement(ElementName = "parametros")]
        public XmlParametros Parametros { get; set; }

        public static XmlLog ParseXML(string xml )
        {
            return FromXml<XmlLog>(xml);
        }

        /// <summary>
        /// Every failure, including malformed XML, is swallowed and default(T) is returned.
        /// ParseXML therefore gives null instead of throwing, and callers must check for it.
        /// </summary>
        public static T FromXml<T>(string xml)
        {
            T returnedXmlClass = default(T);

            try
            {
                using (var reader = new StringReader(xml))
                {
                    try
                    {
                        returnedXmlClass =
                            (T) new XmlSerializer(typeof (T)).Deserialize(reader);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            return returnedXmlClass;
        }
    }

    [XmlRoot(ElementName = "parametros")]
    public class XmlParametros
    {
        /// <summary>
        /// Each param element becomes one entry, in document order, carrying its Tipo attribute and
        /// its inner text.
        /// </summary>
        [XmlElement(ElementName = "param")]
        public List<XmlParametro> Param { get; set; }
    }

    [XmlRoot(ElementName = "param")]
    public class XmlParametro
    {
        [XmlAttribute(AttributeName = "Tipo")]
        public string Tipo { get; set; }

        [XmlText]
        public string Text { get; set; }
    }
}
