/*
 * Reads and updates REGRADESCONTOREGRAS rows, which hold surcharge and discount values for members
 * and non-members with a validity window, and maps each row to ContainerRegraAcrescimoDesconto.
 * Both readers put the rule name into a column name, ID followed by that name, so the name first
 * passes through ValidarNomeRegra. The async reader also narrows the rows by branch, by an
 * optional payment condition, by the other rule columns being null and by today's date. Each
 * public method creates its own query object from Contexto.Util on the DAO's TransactionDB and
 * disposes it before returning.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraAcrescimoDescontoDAO : AbstractDAO<ContainerRegraAcrescimoDesconto>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to the base constructor; every query below
        /// is then created with the TransactionDB held by the base.
        /// </summary>
        public RegraAcrescimoDescontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = default)
            : base(TransactionDB, Controller) { }
        /// <summary>
        /// Returns all rows of discount rule IDRegraDesconto whose ID&lt;Regra&gt; column equals
        /// IDRegra, with no date filter. TemFilial does not pick a branch: it only chooses between
        /// rows that have some branch and rows that have none. Example: Regra "PRODUTO", IDRegra 7
        /// and TemFilial false give IDPRODUTO = 7 AND IDFILIAL IS NULL.
        /// </summary>
        public List<ContainerRegraAcrescimoDesconto> GetPorRegraDescontoRegra(long IDRegraDesconto,
            long IDRegra, bool TemFilial, string Regra)
        {
            var FilialIsNotNull = TemFilial ? "IDFILIAL IS NOT NULL" : "IDFILIAL IS NULL";
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The two long IDs are formatted straight into the text. The rule name becomes
                // part of a column name, and SQL cannot bind an identifier as a parameter, so it
                // is validated instead.
                oSQL.SQL = string.Format(@"SELECT IDFILIAL, 
                                     IDREGRADESCONTOREGRAS, 
                                     ACRESCIMONAOSOCIO, 
                                     ACRESCIMOSOCIO, 
                                     DESCONTONAOSOCIO, 
                                     DESCONTOSOCIO, 
                                     DATAINICIOVIGENCIA, 
                                     DATAFIMVIGENCIA FROM REGRADESCONTOREGRAS 
                                WHERE IDREGRADESCONTO = {0} AND ID{1} = {2} AND {3}",
                                    IDRegraDesconto, ValidarNomeRegra(Regra), IDRegra, FilialIsNotNull);
                return oSQL.Open<ContainerRegraAcrescimoDesconto>();
            }
        }
        /// <summary>
        /// Unlike the synchronous reader, this matches one exact branch, or only rows with no
        /// branch when IDFilial is null. It can also filter by payment condition and keeps only
        /// rows in force today. For each rule kind, the switch also requires the ID columns of the
        /// other kinds to be null.
        /// </summary>
        public async Task<List<ContainerRegraAcrescimoDesconto>> GetPorRegraDescontoRegraAsync(long IDRegraDesconto,
            long IDRegra, long? IDFilial, string Regra, long? IDPVCondicaoPagamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var QueryIDFilial = string.Empty;
                var QueryIDPVCondicaoPagamento = string.Empty;
                // A null branch becomes IS NULL instead of a bound parameter, because a comparison
                // with NULL by = matches no row.
                if (IDFilial != null)
                {
                    QueryIDFilial = "IDFILIAL = @IDFILIAL";
                    oSQL.ParamByName["IDFILIAL"] = IDFilial;
                }
                else
                {
                    QueryIDFilial = "IDFILIAL IS NULL";
                }
                // The trailing AND lets the switch append its null checks to the same fragment,
                // and the joined text fills {4} in the query.
                if (IDPVCondicaoPagamento != null)
                {
                    QueryIDPVCondicaoPagamento = "IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO AND ";
                    oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = (long)IDPVCondicaoPagamento;
                }
                var CondicaoIDRegra = Regra;
                // Example: Regra "PRODUTO" with IDPVCondicaoPagamento 3 gives
                // "IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO AND IDCLASSEDEPRODUTO IS NULL
                // AND IDFABRICANTE IS NULL". PVCONDICAOPAGAMENTO requires all three product,
                // manufacturer and class columns to be null.
                switch (CondicaoIDRegra)
                {
                    case "PRODUTO":
                        QueryIDPVCondicaoPagamento += "IDCLASSEDEPRODUTO IS NULL AND IDFABRICANTE IS NULL";
                        break;
                    case "FABRICANTE":
                        QueryIDPVCondicaoPagamento += "IDCLASSEDEPRODUTO IS NULL AND IDPRODUTO IS NULL";
                        break;
                    case "CLASSEDEPRODUTO":
                        QueryIDPVCondicaoPagamento += "IDFABRICANTE IS NULL AND IDPRODUTO IS NULL";
                        break;
                    case "PVCONDICAOPAGAMENTO":
                        QueryIDPVCondicaoPagamento += "IDCLASSEDEPRODUTO IS NULL AND IDFABRICANTE IS NULL AND IDPRODUTO IS NULL";
                        break;
                }

                // DATE() drops the time, so the end day counts in full. A null end date means
                // open-ended from the start day on (always, with no start). A row with a null start
                // but a set end never matches, because BETWEEN with NULL is not true.
                oSQL.SQL = string.Format(@"SELECT IDFILIAL, 
                                     IDREGRADESCONTOREGRAS, 
                                     ACRESCIMONAOSOCIO, 
                                     ACRESCIMOSOCIO, 
                                     DESCONTONAOSOCIO, 
                                     DESCONTOSOCIO, 
                                     DATAINICIOVIGENCIA, 
                                     DATAFIMVIGENCIA FROM REGRADESCONTOREGRAS 
                                WHERE IDREGRADESCONTO = {0} AND ID{1} = {2} AND {3} AND {4}
                                AND (CURRENT_DATE BETWEEN DATE(DATAINICIOVIGENCIA) AND DATE(DATAFIMVIGENCIA) OR (DATAFIMVIGENCIA IS NULL AND COALESCE(DATE(DATAINICIOVIGENCIA), CURRENT_DATE) <= CURRENT_DATE))",
                                IDRegraDesconto, ValidarNomeRegra(Regra), IDRegra, QueryIDFilial, QueryIDPVCondicaoPagamento);
                return await oSQL.OpenAsync<ContainerRegraAcrescimoDesconto>(false);
            }
        }
        /// <summary>
        /// Overwrites every editable column of the one row with the container's
        /// IDRegraDescontoRegras. It inserts nothing; when no row has that ID, no row changes.
        /// </summary>
        public void AcrescentarNoRegistro(ContainerRegraAcrescimoDesconto acrescimoDesconto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"UPDATE REGRADESCONTOREGRAS SET IDFILIAL = @IDFILIAL, 
                                                             DESCONTONAOSOCIO = @DESCONTONAOSOCIO,
                                                             DESCONTOSOCIO = @DESCONTOSOCIO,
                                                             ACRESCIMONAOSOCIO = @ACRESCIMONAOSOCIO,
                                                             ACRESCIMOSOCIO = @ACRESCIMOSOCIO,
                                                             DATAINICIOVIGENCIA = @DATAINICIOVIGENCIA,
                                                             DATAFIMVIGENCIA = @DATAFIMVIGENCIA
                                                   WHERE IDREGRADESCONTOREGRAS = {0}", acrescimoDesconto.IDRegraDescontoRegras);
                // Parameters are bound by name, so the order here need not match the SET list
                // above.
                oSQL.ParamByName["DESCONTONAOSOCIO"] = acrescimoDesconto.DescontoNaoSocio;
                oSQL.ParamByName["DESCONTOSOCIO"] = acrescimoDesconto.DescontoSocio;
                oSQL.ParamByName["ACRESCIMOSOCIO"] = acrescimoDesconto.AcrescimoSocio;
                oSQL.ParamByName["ACRESCIMONAOSOCIO"] = acrescimoDesconto.AcrescimoNaoSocio;
                oSQL.ParamByName["DATAINICIOVIGENCIA"] = acrescimoDesconto.DataInicioVigencia;
                oSQL.ParamByName["DATAFIMVIGENCIA"] = acrescimoDesconto.DataFimVigencia;
                oSQL.ParamByName["IDFILIAL"] = acrescimoDesconto.IDFilial;
                oSQL.ExecSQL<ContainerRegraAcrescimoDesconto>();
            }
        }
        /// <summary>
        /// Returns the name unchanged when every character is a letter, a digit or an underscore,
        /// and throws ArgumentException on any other character, such as a space, a quote or a dot.
        /// char.IsLetterOrDigit also accepts non-ASCII letters such as "Ç". Null or empty input
        /// passes through, and string.Format then leaves the column name as plain ID.
        /// </summary>
        private static string ValidarNomeRegra(string Regra)
        {
            if (!string.IsNullOrEmpty(Regra))
            {
                foreach (var Caractere in Regra)
                {
                    if (!char.IsLetterOrDigit(Caractere) && Caractere != '_')
                        throw new ArgumentException("Regra inválida.", nameof(Regra));
                }
            }
            return Regra;
        }
    }
}
