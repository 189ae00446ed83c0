/*
 * Builds and runs the query that lists the current user's open receivable titles, optionally
 * narrowed to one partner and to overdue or not-yet-due titles, and counts a partner's overdue
 * titles. findTitulos and findTitulosAsync both call PreparaSQLFindTitulos. It assembles the
 * partner filter from procedure text stored in enum attributes and fills in the current user and
 * business group from MobileContext. It then wraps a subquery that computes the days overdue.
 * TitulosVencidos runs its own parameterized COUNT. One instance is created lazily through
 * Instance and reused.
 */
namespace com.pelnedex.crm.arquitetura.repository.Titulos
{
    using com.pelnedex.crm.arquitetura.cm.geral;
    using com.pelnedex.crm.utils.enuns;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using static utils.enuns.Attributes;

    public class TitulosRepository : Repository
    {
        private static TitulosRepository _Instance;
        /// <summary>
        /// Created on the first read and returned unchanged on every later read.
        /// </summary>
        public static TitulosRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TitulosRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Passing -1 (the default) for idparceiro lists titles of every partner the current user
        /// reaches. When both flags are true, or both are false, no due-date filter is applied.
        /// </summary>
        public List<domain.Titulos.Titulo> findTitulos(Boolean vencidos, Boolean avencer, long idparceiro = -1)
        {
            var SQL = PreparaSQLFindTitulos(vencidos, avencer, idparceiro);

            return Select<domain.Titulos.Titulo>(SQL, null);
        }

        public async Task<List<domain.Titulos.Titulo>> findTitulosAsync(Boolean vencidos, Boolean avencer, long idparceiro = -1)
        {
            var SQL = PreparaSQLFindTitulos(vencidos, avencer, idparceiro);
            return await SelectAsync<domain.Titulos.Titulo>(SQL, null);
        }

        /// <summary>
        /// Returns the complete SELECT text with every value inlined rather than bound, which is
        /// why both callers pass null parameters.
        /// </summary>
        private static string PreparaSQLFindTitulos(Boolean vencidos, Boolean avencer, long idparceiro)
        {
            var spLocal = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
            var spFiltro = KeyValueAttribute.GetFirst("FILTRO", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();
            // The local-per-user procedure text is placed into the partner filter's
            // @SP_LOCALPORUSUARIO placeholder first.
            spFiltro = spFiltro.Replace("@SP_LOCALPORUSUARIO", spLocal);
            var spCorpo = KeyValueAttribute.GetFirst("CORPO_SP", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();
            // The filter is then nested into the partner procedure body. Because @IDUSUARIO is
            // replaced after that, any @IDUSUARIO inside the nested texts is filled in as well.
            spCorpo = spCorpo
                        .Replace("@FILTRO", spFiltro)
                        .Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            var where = String.Empty;

            // A given partner id is inlined directly. Otherwise the partners come from the
            // procedure body, limited to those not marked ELIMINADO (a null counts as not
            // eliminated) and belonging to the current business group.
            if (idparceiro != -1)
            {
                @where = String.Format(" AND TITULO.IDPARCEIRO IN ({0})", idparceiro);
            }
            else
            {
                @where = String.Format(@" AND TITULO.IDPARCEIRO IN (SELECT DISTINCT P.IDPARCEIRO
                                                                 FROM PARCEIRO P
                                                                WHERE P.IDPARCEIRO IN ({0})
                                                                  AND COALESCE(P.ELIMINADO,0) = 0
                                                                  AND P.IDGRUPOEMPRESARIAL = {1})",
                                                                  spCorpo, MobileContext.Instance.getIdGrupoEmpresarial());                                
            }

            var having = String.Empty;

            // DIASATRASO is today minus the due date in whole days, so a title due three days ago
            // gives 3 and one due in three days gives -3. A title due today gives 0 and counts as
            // overdue.
            if (vencidos == true && avencer == false)
                having = " AND DIASATRASO >= 0";
            else if (avencer == true && vencidos == false)
                having = " AND DIASATRASO < 0";
            

            // Only titles unpaid or paid after today, and not ended by today, are kept. The outer
            // WHERE 1 = 1 lets the having fragment begin with AND or stay empty. Rows sort by
            // partner name, then by newest due date first.
            var SQL = @"SELECT DISTINCT DADOS.DESCRICAO AS DESCRICAO,
                                            DADOS.VALOR AS VALOR,
                                            DADOS.NUMEROTITULO AS NUMEROTITULO, 
                                            DADOS.TIPODOCUMENTOCOBRANCA AS TIPODOCUMENTOCOBRANCA, 
                                            DADOS.NUMEROPARCELA AS NUMEROPARCELA, 
                                            DADOS.DATAVENCIMENTO AS DATAVENCIMENTO,
                                            DADOS.DATAPAGAMENTO AS DATAPAGAMENTO,
                                            DADOS.IDPARCEIRO AS IDPARCEIRO,
                                            DADOS.NOME AS NOME,
                                            DADOS.DIASATRASO AS DIASATRASO
                              FROM (SELECT TITULO.DESCRICAO,
                                           TITULO.VALOR,
                                           TITULO.NUMEROTITULO,
                                           TITULO.TIPODOCUMENTOCOBRANCA, 
                                           TITULO.NUMEROPARCELA, 
                                           TITULO.DATAVENCIMENTO,
                                           TITULO.DATAPAGAMENTO,
                                           PARCEIRO.IDPARCEIRO,
                                           PARCEIRO.NOME,
                                           CAST((JULIANDAY(DATE('NOW')) - JULIANDAY(TITULO.DATAVENCIMENTO)) AS INTEGER) AS DIASATRASO
                                      FROM TITULO
                                     INNER JOIN PARCEIRO ON TITULO.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                     WHERE (TITULO.DATAPAGAMENTO IS NULL OR TITULO.DATAPAGAMENTO > CURRENT_DATE)
                                       AND (TITULO.DATATERMINO IS NULL OR TITULO.DATATERMINO > CURRENT_DATE)
                                           " + @where + @") AS DADOS 
                             WHERE 1 = 1
                                   " + having + @" 
                             ORDER BY NOME, DATAVENCIMENTO DESC";

            return SQL;
        }

        public bool TitulosVencidos(long idParceiro)
        {            

            // Counts open titles due today or earlier. Like findTitulos, this count excludes
            // titles whose DATAPAGAMENTO or DATATERMINO is today or earlier.
            string where = " WHERE (TITULO.DATAVENCIMENTO <= CURRENT_DATE) AND (TITULO.IDPARCEIRO  = ?)" +
                           " AND (TITULO.DATAPAGAMENTO IS NULL OR TITULO.DATAPAGAMENTO > CURRENT_DATE)" +
                           " AND (TITULO.DATATERMINO IS NULL OR TITULO.DATATERMINO > CURRENT_DATE)";

            // The partner id binds to the single placeholder; one or more matching titles makes
            // the result true.
            int qtd = ExecuteScalar<int>("SELECT COUNT(*) FROM TITULO " + where, new object[] { idParceiro });
            return qtd > 0;

        }


    }
}
