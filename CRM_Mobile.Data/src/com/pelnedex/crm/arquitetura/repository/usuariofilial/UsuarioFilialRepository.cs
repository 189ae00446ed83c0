/*
 * Lists the branches linked to the current user, with each branch's location description, owning
 * company and validity, and finds one branch in that list by id. All three queries share the same
 * projection. An end date whose year is beyond 3000 is reported as null, VIGENTE flags whether
 * today falls in the validity window, and inactive or eliminated locations are left out. One async
 * variant also drops branches that hold expired stock for a given product and payment condition.
 * The lookups by id reuse the synchronous list and filter it in memory, so they only find branches
 * of the current user.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.usuariofilial;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.usuariofilial
{
    using com.pelnedex.crm.contracts.usuariofilial;
    using System.Threading.Tasks;

    public class UsuarioFilialRepository : Repository<UsuarioFilial>, IUsuarioFilialRepository
    {

        private static UsuarioFilialRepository _Instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static UsuarioFilialRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new UsuarioFilialRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The user id comes from MobileContext rather than from a parameter, so the list is always
        /// for the logged-in user.
        /// </summary>
        public List<UsuarioFilial> findFiliaisDoUsuario()
        {
            // USING(IDFILIAL) and USING(IDLOCAL) join on the same-named columns. The join with
            // EMPRESA keeps only branches whose owning partner is also registered as a company. A
            // year above 3000 in the end date is returned as null. VIGENTE reads the raw column,
            // not that alias, so such a far-future end still counts as current. A null end is
            // replaced by today, so a start of yesterday with a null end gives 1, while a start of
            // tomorrow gives 0. A null ATIVO counts as active, but ELIMINADO must be exactly 0.
            return Select<UsuarioFilial>(@"SELECT DISTINCT VF.IDUSUARIOFILIAL AS IDUSUARIOFILIAL,
                                                           VF.IDFILIAL AS IDFILIAL, 
                                                           L.DESCRICAO AS DESCRICAO,
                                                           VF.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA, 
                                                           CASE 
                                                             WHEN CAST(STRFTIME('%Y', VF.DATAFIMVIGENCIA) AS INTEGER) > 3000 THEN NULL 
                                                             ELSE VF.DATAFIMVIGENCIA 
                                                           END DATAFIMVIGENCIA,
                                                           CASE 
                                                             WHEN CURRENT_DATE BETWEEN DATE(VF.DATAINICIOVIGENCIA) AND COALESCE(VF.DATAFIMVIGENCIA, CURRENT_DATE) THEN 1 
                                                             ELSE 0
                                                           END VIGENTE,
                                                           COALESCE(VF.ENVIAUSUARIOS, 0) ENVIAUSUARIOS,
                                                           P.IDPARCEIRO AS IDEMPRESA,
                                                           P.NOME AS EMPRESA,
                                                           COALESCE(F.CENTRODISTRIBUICAO, 0) AS CENTRODISTRIBUICAO
                                                      FROM USUARIOFILIAL VF 
                                                     INNER JOIN FILIAL F USING(IDFILIAL)
                                                     INNER JOIN LOCAL L USING(IDLOCAL)
                                                     INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = F.IDPARCEIRO)
                                                     INNER JOIN EMPRESA E ON (E.IDPARCEIRO = P.IDPARCEIRO)
                                                     WHERE VF.IDUSUARIO = ?
                                                      AND COALESCE(L.ATIVO, 1) = 1 
                                                      AND L.ELIMINADO = 0
                                                    ORDER BY L.DESCRICAO", MobileContext.Instance.getIdUsuario());
        }

        /// <summary>
        /// Runs the same query as findFiliaisDoUsuario asynchronously, so a change to one has to be
        /// repeated in the other to keep both lists consistent.
        /// </summary>
        public async Task<List<UsuarioFilial>> findFiliaisDoUsuarioAsync()
        {
            return await SelectAsync<UsuarioFilial>(@"SELECT DISTINCT VF.IDUSUARIOFILIAL AS IDUSUARIOFILIAL,
                                                          VF.IDFILIAL AS IDFILIAL, 
                                                          L.DESCRICAO AS DESCRICAO,
                                                          VF.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA, 
                                                          CASE 
                                                            WHEN CAST(STRFTIME('%Y', VF.DATAFIMVIGENCIA) AS INTEGER) > 3000  
                                                            THEN NULL 
                                                            ELSE VF.DATAFIMVIGENCIA 
                                                          END DATAFIMVIGENCIA,
                                                          CASE 
                                                            WHEN CURRENT_DATE BETWEEN DATE(VF.DATAINICIOVIGENCIA) AND COALESCE(VF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                            THEN 1 
                                                            ELSE 0
                                                          END VIGENTE,
                                                          COALESCE(VF.ENVIAUSUARIOS, 0) ENVIAUSUARIOS,
                                                          P.IDPARCEIRO AS IDEMPRESA,
                                                          P.NOME AS EMPRESA,
                                                          COALESCE(F.CENTRODISTRIBUICAO, 0) AS CENTRODISTRIBUICAO
                                                     FROM USUARIOFILIAL VF 
                                                    INNER JOIN FILIAL F USING(IDFILIAL)
                                                    INNER JOIN LOCAL L USING(IDLOCAL)
                                                    INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = F.IDPARCEIRO)
                                                    INNER JOIN EMPRESA E ON (E.IDPARCEIRO = P.IDPARCEIRO)
                                                    WHERE VF.IDUSUARIO = ?
                                                     AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    ORDER BY L.DESCRICAO",
                                                    MobileContext.Instance.getIdUsuario());
        }

        /// <summary>
        /// The array order must follow the placeholders: payment condition and product in the
        /// ESTOQUE join, then the user in WHERE.
        /// </summary>
        public async Task<List<UsuarioFilial>> findFiliaisDoUsuarioPorProdutoCondicaoDePagamentoAsync(long idProduto, long idCondicaoDePagamento)
        {
            Object[] parametros = { idCondicaoDePagamento,
                                    idProduto,
                                    MobileContext.Instance.getIdUsuario()
                                    };
            // The LEFT JOIN looks for stock of this product and payment condition at the branch
            // with a DATAVENCIMENTO before today. WHERE ES.IDCONDICAODEPAGAMENTO IS NULL then
            // keeps only branches where no such row was found. For example, a branch with one
            // stock row for the pair due yesterday is dropped, while one whose only row is due
            // tomorrow, or has no date, stays. The location tests inside ON only affect matching;
            // the ones in WHERE do the filtering.
            return await SelectAsync<UsuarioFilial>(@"SELECT DISTINCT VF.IDUSUARIOFILIAL AS IDUSUARIOFILIAL,
                                                          VF.IDFILIAL AS IDFILIAL, 
                                                          L.DESCRICAO AS DESCRICAO,
                                                          VF.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA, 
                                                          CASE 
                                                            WHEN CAST(STRFTIME('%Y', VF.DATAFIMVIGENCIA) AS INTEGER) > 3000  
                                                            THEN NULL 
                                                            ELSE VF.DATAFIMVIGENCIA 
                                                          END DATAFIMVIGENCIA,
                                                          CASE 
                                                            WHEN CURRENT_DATE BETWEEN DATE(VF.DATAINICIOVIGENCIA) AND COALESCE(VF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                            THEN 1 
                                                            ELSE 0
                                                          END VIGENTE,
                                                          COALESCE(VF.ENVIAUSUARIOS, 0) ENVIAUSUARIOS,
                                                          P.IDPARCEIRO AS IDEMPRESA,
                                                          P.NOME AS EMPRESA,
                                                          COALESCE(F.CENTRODISTRIBUICAO, 0) AS CENTRODISTRIBUICAO
                                                     FROM USUARIOFILIAL VF 
                                                    INNER JOIN FILIAL F USING(IDFILIAL)
                                                    INNER JOIN LOCAL L USING(IDLOCAL)
                                                    INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = F.IDPARCEIRO)
                                                    INNER JOIN EMPRESA E ON (E.IDPARCEIRO = P.IDPARCEIRO)
                                                    LEFT JOIN ESTOQUE ES ON(VF.IDFILIAL = ES.IDFILIAL AND ES.DATAVENCIMENTO IS NOT NULL AND DATE(ES.DATAVENCIMENTO) < CURRENT_DATE)
                                                         AND ES.IDCONDICAODEPAGAMENTO = ?
                                                         AND ES.IDPRODUTO = ?
		                                                 AND COALESCE(L.ATIVO, 1) = 1
                                                         AND L.ELIMINADO = 0

                                                    WHERE VF.IDUSUARIO = ?
                                                          AND ES.IDCONDICAODEPAGAMENTO IS NULL
                                                          AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    ORDER BY L.DESCRICAO", parametros);
        }

        /// <summary>
        /// Runs the full branch query for the current user and returns the row with this
        /// IDUSUARIOFILIAL, or null when that row is not among them.
        /// </summary>
        public UsuarioFilial GetPorID(long IDUsuarioFilial)
        {
           return findFiliaisDoUsuario().Where(uf => uf.idUsuarioFilial.Equals(IDUsuarioFilial)).FirstOrDefault();
        }
        /// <summary>
        /// The same in-memory search, keyed by branch id. If the user has several links to one
        /// branch, the first one returned is used; null when none match.
        /// </summary>
        public UsuarioFilial GetPorIDFilial(long IDFilial)
        {
            return findFiliaisDoUsuario().Where(uf => uf.idFilial.Equals(IDFilial)).FirstOrDefault();
        }
    }
}
