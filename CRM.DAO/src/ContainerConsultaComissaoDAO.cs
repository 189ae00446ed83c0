/*
 * Loads commission rows for one user in a given month and year, limited either to one branch or to
 * a list of branches. The synchronous and asynchronous methods both hand their query to one
 * private builder that sets the SQL text and every parameter, and only then open the query. A
 * commission counts for the user when a USUARIOPARCEIRO link on its seller points to that user;
 * when no link exists, the commission's own IDUSUARIO is used instead. The date filter syntax
 * changes with Contexto.Instance.ContextoWeb(), and so do the parameter types.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerConsultaComissaoDAO : AbstractDAO<Comissao>
    {
        public ContainerConsultaComissaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        public List<Comissao> GetComissaoByIDUsuarioEIDsFiliais(long IDUsuario, int Ano, int Mes, List<long> IDsFiliais, long? IDFilial = null, bool GroupFilial = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The builder must run before Open because it writes both the SQL and the
                // parameters onto oSQL.
                PreparaSQLComissaoByIDUsuarioEIDsFiliais(oSQL, IDUsuario, Ano, Mes, IDsFiliais, IDFilial, GroupFilial);
                return oSQL.Open<Comissao>();
            }
        }

        public async Task<List<Comissao>> GetComissaoByIDUsuarioEIDsFiliaisAsync(long IDUsuario, int Ano, int Mes, List<long> IDsFiliais = null, long? IDFilial = null, bool GroupFilial = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLComissaoByIDUsuarioEIDsFiliais(oSQL, IDUsuario, Ano, Mes, IDsFiliais, IDFilial, GroupFilial);
                return await oSQL.OpenAsync<Comissao>();
            }
        }

        /// <summary>
        /// A row matches when either DATAMOVIMENTO or DATAPAGAMENTO falls in the requested month
        /// and year.
        /// </summary>
        private void PreparaSQLComissaoByIDUsuarioEIDsFiliais(ISQLQuery oSQL, long IDUsuario, int Ano, int Mes, List<long> IDsFiliais = null, long? IDFilial = null, bool GroupFilial = false)
        {
            string FiltroDatasConsulta = string.Empty;
            if (Contexto.Instance.ContextoWeb())
            {
                FiltroDatasConsulta = $" AND (\r\n" +
                                    $"                   (EXTRACT(MONTH FROM C.DATAMOVIMENTO) = @MES AND EXTRACT(YEAR FROM C.DATAMOVIMENTO) =  @ANO)\r\n" +
                                    $"                     OR \r\n" +
                                    $"                   (EXTRACT(MONTH FROM C.DATAPAGAMENTO) = @MES AND EXTRACT(YEAR FROM C.DATAPAGAMENTO) =  @ANO)\r\n" +
                                    $"                 )";

                // In the web context EXTRACT returns numbers, so the month and year are bound as
                // integers.
                oSQL.ParamByName["MES"] = Mes;
                oSQL.ParamByName["ANO"] = Ano;
            }
            else 
            {
                FiltroDatasConsulta = $" AND (\r\n" +
                                    $"                   (STRFTIME('%m', C.DATAMOVIMENTO) = @MES AND STRFTIME('%Y', C.DATAMOVIMENTO) = @ANO)\r\n" +
                                    $"                     OR \r\n" +
                                    $"                   (STRFTIME('%m', C.DATAPAGAMENTO) = @MES AND STRFTIME('%Y', C.DATAPAGAMENTO) = @ANO)\r\n" +
                                    $"                 )";

                // STRFTIME('%m') yields two-digit text, so Mes 3 is bound as "03"; an unpadded "3"
                // would never compare equal. The year is also bound as text.
                oSQL.ParamByName["MES"] = Mes.ToString("00");
                oSQL.ParamByName["ANO"] = Ano.ToString();
            }

            string FiltrosFilial = string.Empty;
            // When GroupFilial is true, only IDFilial is used and IDsFiliais is ignored. When it
            // is false, the IDs from IDsFiliais are joined into the SQL text. A null list then
            // makes string.Join throw, so callers of the async overload must pass a list in that
            // case.
            if (GroupFilial)
            {
                FiltrosFilial += $" AND C.IDFILIAL = @IDFILIAL";
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
            }
            else 
            {
                FiltrosFilial = $" AND C.IDFILIAL IN ({string.Join(",", IDsFiliais)})";
            }
            
            oSQL.SQL = $"SELECT IDCOMISSAO,\r\n" +
                               $"                 IDFILIAL,\r\n" +
                               $"                 COALESCE(UP.IDUSUARIO, C.IDUSUARIO) AS IDUSUARIO,\r\n" +
                               $"                 DATAMOVIMENTO,\r\n" +
                               $"                 NUMERONOTA,\r\n" +
                               $"                 NUMEROPARCELA,\r\n" +
                               $"                 RAZAOSOCIAL,\r\n" +
                               $"                 NUMEROPEDIDO,\r\n" +
                               $"                 DATAVENCIMENTO,\r\n" +
                               $"                 DIASATRASOVENCIMENTOPARCELA,\r\n" +
                               $"                 VALORNOTAFISCAL,\r\n" +
                               $"                 VALORPARCELA,\r\n" +
                               $"                 BASECOMISSAO,\r\n" +
                               $"                 VALORDEVOLUCAO,\r\n" +
                               $"                 VALORRECEBIMENTO,\r\n" +
                               $"                 VALORCOMISSAO,\r\n" +
                               $"                 DATAHORACADASTRO,\r\n" +
                               $"                 VALORPREVISTOCOMISSAO                                \r\n" +
                               $"            FROM\r\n" +
                               $"                COMISSAO C\r\n" +
                               $"                  LEFT JOIN USUARIOPARCEIRO UP ON C.IDVENDEDOR = UP.IDPARCEIRO\r\n" +
                               $"            WHERE \r\n" +
                               $"                COALESCE(UP.IDUSUARIO, C.IDUSUARIO) = @IDUSUARIO\r\n" +
                               $"                {FiltroDatasConsulta}\r\n" +
                               $"                {FiltrosFilial}";

            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }
    }
}
