/*
 * Data access for units of measure (UNIDADEDEMEDIDA) and the conversion factors between them,
 * built on AbstractDAO<UnidadeDeMedida>. Each public method opens its own ISQLQuery from
 * Contexto.Util, sets the SQL text and named parameters, and maps the rows to UnidadeDeMedida,
 * with the query disposed when the method returns. Sync and async pairs share a private
 * PreparaSQL… helper, so both variants always run the same statement. ID lists are joined into IN
 * clauses, and an empty list is either answered without a query or replaced by a single 0. Several
 * listings are filtered by Contexto.Instance.IDGrupoEmpresarial.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UnidadeDeMedidaDAO : AbstractDAO<UnidadeDeMedida>
    {
        #region Construtores
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO; most queries below pass this
        /// TransactionDB to SQLQueryNewInstance.
        /// </summary>
        public UnidadeDeMedidaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion

        #region GET's

        /// <summary>
        /// Reads one unit by primary key through PreparaSQLGet, returning whatever
        /// OpenFirstOrDefault gives for the single matching row, or for none.
        /// </summary>
        public UnidadeDeMedida Get(long IDUnidadeDeMedida)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(IDUnidadeDeMedida, oSQL);
                return oSQL.OpenFirstOrDefault<UnidadeDeMedida>();
            }
        }

        /// <summary>
        /// Only a non-null empty list is answered here, with a new empty list and no database call,
        /// because joining zero IDs would leave "IN()", which is not valid SQL.
        /// </summary>
        public List<UnidadeDeMedida> GetListByListIDUnidadeDeMedida(List<long> ListIDUnidadeDeMedida)
        {
            if (ListIDUnidadeDeMedida != null && ListIDUnidadeDeMedida.Count == 0) return new List<UnidadeDeMedida>();
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGetListByListIDUnidadeDeMedida(ListIDUnidadeDeMedida, oSQL);
                return oSQL.Open<UnidadeDeMedida>();
            }
        }

        /// <summary>
        /// Async twin of Get(long); sharing PreparaSQLGet keeps the column list and parameter
        /// identical to the sync version.
        /// </summary>
        public async Task<UnidadeDeMedida> GetAsync(long IDUnidadeDeMedida)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(IDUnidadeDeMedida, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<UnidadeDeMedida>(false);
            }
        }
        private void PreparaSQLGet(long IDUnidadeDeMedida, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT U.IDUNIDADEDEMEDIDA,
                                     U.IDGRUPOEMPRESARIAL,
                                     U.SIGLA,
                                     U.DESCRICAO
                               FROM UNIDADEDEMEDIDA U 
                              WHERE U.IDUNIDADEDEMEDIDA = @IDUNIDADEDEMEDIDA";

            oSQL.ParamByName["IDUNIDADEDEMEDIDA"] = IDUnidadeDeMedida;
        }

        /// <summary>
        /// The IDs are written into the SQL text instead of being bound as parameters, so a list of
        /// 3 and 7 produces "IN(3,7)"; being longs, they can only render as numbers.
        /// </summary>
        private void PreparaSQLGetListByListIDUnidadeDeMedida(List<long> ListIDUnidadeDeMedida, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT U.IDUNIDADEDEMEDIDA,
                                     U.IDGRUPOEMPRESARIAL,
                                     U.SIGLA,
                                     U.DESCRICAO
                               FROM UNIDADEDEMEDIDA U 
                               WHERE U.IDUNIDADEDEMEDIDA IN(" + String.Join(",", ListIDUnidadeDeMedida) + @")";
        }
        #endregion


        /// <summary>
        /// With no id, no query runs: the result is a new in-memory UnidadeDeMedida whose only set
        /// field is Sigla = siglaPadrao. With an id, it reads the row with SELECT *, so every
        /// column is mapped.
        /// </summary>
        public UnidadeDeMedida findUnidadeDeMedida(long? idUnidadeDeMedida, string siglaPadrao)
        {
            UnidadeDeMedida unidadeDeMedida;

            if (idUnidadeDeMedida is null)
            {
                unidadeDeMedida = new UnidadeDeMedida 
                { 
                    Sigla = siglaPadrao 
                };
            }
            else
            {
                using(ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
                {
                    lSQLQry.SQL = "SELECT * FROM UNIDADEDEMEDIDA WHERE IDUNIDADEDEMEDIDA = @IDUNIDADEDEMEDIDA";
                    lSQLQry.ParamByName["IDUNIDADEDEMEDIDA"] = idUnidadeDeMedida;
                    unidadeDeMedida = lSQLQry.OpenFirstOrDefault<UnidadeDeMedida>();
                }
            }

            return unidadeDeMedida;
        }

        /// <summary>
        /// Finds the unit used to sell a product by joining PRODUTO on IDUNIDADEDEMEDIDAVENDA, so
        /// it returns the sales unit and not any other unit linked to the product.
        /// </summary>
        public UnidadeDeMedida GetUnidadeDeMedidaPorProduto(long? IDProduto)
        {
            UnidadeDeMedida unidadeDeMedida;

            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQry.SQL = @"SELECT 
                                UM.IDUNIDADEDEMEDIDA, 
                                UM.SIGLA, 
                                UM.DESCRICAO, 
                                UM.IDGRUPOEMPRESARIAL 
                            FROM 
                                UNIDADEDEMEDIDA UM INNER JOIN PRODUTO P ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA 
                            WHERE 
                                P.IDPRODUTO = @IDPRODUTO";

                lSQLQry.ParamByName["IDPRODUTO"] = IDProduto;
                unidadeDeMedida = lSQLQry.OpenFirstOrDefault<UnidadeDeMedida>();

            }

            return unidadeDeMedida;
        }

        /// <summary>
        /// Looks up the factor for converting from one unit to another, matching both units by
        /// SIGLA and not by ID, through CONVERSAOUNIDADEDEMEDIDA.
        /// </summary>
        public decimal? FindFatorConveraoEntreUnidades(string unidadeOrigem, string unidadeDestino, bool retorna_1_SeNaoEncontrar = false)
        {
            decimal? fator;

            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQry.SQL = @" SELECT FATORCONVERSAO
                                              FROM CONVERSAOUNIDADEDEMEDIDA CV
                                             INNER JOIN UNIDADEDEMEDIDA UNO ON UNO.IDUNIDADEDEMEDIDA = CV.IDUNIDADEDEMEDIDAORIGEM
                                             INNER JOIN UNIDADEDEMEDIDA UND ON UND.IDUNIDADEDEMEDIDA = CV.IDUNIDADEDEMEDIDADESTINO
                                             WHERE UNO.SIGLA = @UNIDADEDEMEDIDAORIGEM
                                               AND UND.SIGLA = @UNIDADEDEMEDIDADESTINO ";

                lSQLQry.ParamByName["UNIDADEDEMEDIDAORIGEM"] = unidadeOrigem;
                lSQLQry.ParamByName["UNIDADEDEMEDIDADESTINO"] = unidadeDestino;

                // Rows map to ConversaoUnidadeMedida, and only the first row's FatorConversao is
                // kept.
                fator = lSQLQry.Open<ConversaoUnidadeMedida>().Select(s => s.FatorConversao ).FirstOrDefault();
                // When fator is still null, the flag chooses the result: with
                // retorna_1_SeNaoEncontrar true the caller gets 1 (a neutral factor), and with
                // false it gets null.
                fator = fator is null ? (retorna_1_SeNaoEncontrar ? decimal.One : (decimal?)null ) : fator;
            }

            return fator;
        }

        /// <summary>
        /// Matches by SIGLA alone, with no IDGRUPOEMPRESARIAL condition, and returns the first row
        /// OpenFirstOrDefault yields.
        /// </summary>
        public UnidadeDeMedida Get(string Sigla)
        {
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQry.SQL = @"SELECT U.IDUNIDADEDEMEDIDA,
                                     U.IDGRUPOEMPRESARIAL,
                                     U.SIGLA,
                                     U.DESCRICAO
                               FROM UNIDADEDEMEDIDA U 
                              WHERE U.SIGLA = @SIGLA";

                lSQLQry.ParamByName["SIGLA"] = Sigla;

                return lSQLQry.OpenFirstOrDefault<UnidadeDeMedida>();
            }
        }

        /// <summary>
        /// Lists units of the current business group whose DESCRICAO or SIGLA contains the text,
        /// using ILIKE for a case-insensitive match, ordered by DESCRICAO. Unlike the by-ID reads,
        /// it also selects CHAVEERP.
        /// </summary>
        public List<UnidadeDeMedida> GetListaUnidadeDeMedida(string Descricao = "")
        {
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQry.SQL = @"SELECT U.IDGRUPOEMPRESARIAL,                                        
	                                               U.IDUNIDADEDEMEDIDA,
	                                               U.SIGLA,
	                                               U.DESCRICAO,
	                                               U.CHAVEERP
                                               FROM
	                                               UNIDADEDEMEDIDA U
                                               WHERE
	                                               U.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL  
                                                   AND (U.DESCRICAO ILIKE '%' || @DESCRICAO || '%' OR U.SIGLA ILIKE '%' || @DESCRICAO || '%')
                           ORDER BY U.DESCRICAO";
                lSQLQry.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                // A null Descricao is turned into "", so the pattern becomes '%%' and every unit
                // of the group with a non-null description or sigla is listed.
                lSQLQry.ParamByName["DESCRICAO"] = Descricao ?? "";

                return lSQLQry.Open<UnidadeDeMedida>();

            }
        }
        public List<UnidadeDeMedida> GetListaUnidadeDeMedidaCampoDemostrativo()
        {
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from the base GetStringPersistableAttributes. The "--"
                // line is a SQL comment ending at its line break, so the WHERE clause is only the
                // IDGRUPOEMPRESARIAL filter on the next line, the same as in the async version.
                lSQLQry.SQL = string.Format(@"SELECT {0}  
	                                            FROM UNIDADEDEMEDIDA 
                                            WHERE --UPPER(SIGLA) IN ('GR', 'L', 'ML', 'KG')
                                               IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL", GetStringPersistableAttributes());
                lSQLQry.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return lSQLQry.Open<UnidadeDeMedida>();

            }
        }

        /// <summary>
        /// Async counterpart of GetListaUnidadeDeMedidaCampoDemostrativo, returning all units of
        /// the current business group.
        /// </summary>
        public async Task<List<UnidadeDeMedida>> GetListaUnidadeDeMedidaCampoDemostrativoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT {0}  
	                                            FROM UNIDADEDEMEDIDA 
                                            WHERE 
                                               IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL", GetStringPersistableAttributes());
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return await oSQL.OpenAsync<UnidadeDeMedida>(false)
;
            }
        }

        /// <summary>
        /// A null or empty array is replaced by {0}, so the IN clause is "IN (0)" and still valid
        /// SQL, matching only a unit with ID 0. The query is built with the parameterless
        /// SQLQueryNewInstance overload.
        /// </summary>
        public List<UnidadeDeMedida> GetListaUnidadeDeMedidaByListIDUnidadeDeMedida(long[] ListIDUnidadeDeMedida)
        {
            if (ListIDUnidadeDeMedida == null || ListIDUnidadeDeMedida.Length == 0) ListIDUnidadeDeMedida = new long[] { 0 };
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance())
            {
                PreparaSQLGetListaUnidadeDeMedidaByListIDUnicadeDeMedida(ListIDUnidadeDeMedida, lSQLQry);
                return lSQLQry.Open<UnidadeDeMedida>();
            }
        }

        /// <summary>
        /// Async twin of the method above, with the same {0} substitution and the same shared SQL
        /// builder.
        /// </summary>
        public async Task<List<UnidadeDeMedida>> GetListaUnidadeDeMedidaByListIDUnidadeDeMedidaAsync(long[] ListIDUnidadeDeMedida)
        {
            if (ListIDUnidadeDeMedida == null || ListIDUnidadeDeMedida.Length == 0) ListIDUnidadeDeMedida = new long[] { 0 };
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                PreparaSQLGetListaUnidadeDeMedidaByListIDUnicadeDeMedida(ListIDUnidadeDeMedida, oSQL);
                return await oSQL.OpenAsync<UnidadeDeMedida>(false);
            }
        }

        /// <summary>
        /// Static because it uses no instance state. It writes the IDs inline, for example {4, 8}
        /// giving "IN (4,8)", and orders by DESCRICAO.
        /// </summary>
        private static void PreparaSQLGetListaUnidadeDeMedidaByListIDUnicadeDeMedida(long[] ListIDUnidadeDeMedida, ISQLQuery oSQL)
        {
            oSQL.SQL = string.Format(@"SELECT U.IDGRUPOEMPRESARIAL,                                        
	                                               U.IDUNIDADEDEMEDIDA,
	                                               U.SIGLA,
	                                               U.DESCRICAO,
	                                               U.CHAVEERP
                                               FROM
	                                               UNIDADEDEMEDIDA U
                                               WHERE U.IDUNIDADEDEMEDIDA IN ({0})
                           ORDER BY U.DESCRICAO", String.Join(",", ListIDUnidadeDeMedida));
        }
    }
}
