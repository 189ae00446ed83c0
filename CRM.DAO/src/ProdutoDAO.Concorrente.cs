/*
 * Reads products from the database for two purposes: listing active products whose brand-level
 * class is tied to competitor companies visible to a branch, and listing products whose class
 * default quantity or conversion factor has changed since its last recorded value. The first query
 * is only assembled into a caller-supplied ISQLQuery, with its parameters bound, and the caller
 * must execute it. The second builds, runs and disposes its own query within the current
 * TransactionDB. Both select the product columns produced by GetStringPersistableAttributes under
 * alias P, so the rows map onto Produto. The first query depends on the class hierarchy and on
 * CONFIGURACOES entries that give the hierarchy level holding group, brand, line and family.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public partial class ProdutoDAO : AbstractDAO<Produto>
    {
        /// <summary>
        /// Fills oSQL with a query for active products whose brand-level class appears in
        /// EMPRESACONCORRENTECLASSEPRODUTO for a qualifying competitor. A competitor qualifies if
        /// it is linked to branch IDFilial, is active and matches the search text, or if it is
        /// linked to no branch and is active, where a null ATIVO counts as active. When
        /// IDEmpresaConcorrente is given, only that competitor's links count. Nothing is executed
        /// here. A product in several classes, or linked to several competitors, produces repeated
        /// joined rows, and SELECT DISTINCT collapses them.
        /// </summary>
        private void PreparaSQLGetListProdutoConcorrente(long IDFilial, string ilike, long? IDEmpresaConcorrente, ISQLQuery oSQL)
        {
            // Stays empty when no competitor id is passed, so the spliced fragment adds nothing
            // and every qualifying competitor is considered.
            var SQLEmpresaConcorrente = string.Empty;
            if (IDEmpresaConcorrente != null)
            {
                // Begins with a space and AND because it is concatenated straight after WHERE
                // P.ATIVO = 1.
                SQLEmpresaConcorrente = " AND ECP.IDEMPRESACONCORRENTE = @IDEMPRESACONCORRENTE";
                // The parameter is bound only in this branch, matching the only case where the
                // fragment that references it is in the text.
                oSQL.ParamByName["IDEMPRESACONCORRENTE"] = IDEmpresaConcorrente;
            }
            // GRUPOS walks the class tree of the current business group down from root classes
            // (NIVEL 1), adding one to NIVEL per step. CLASSES then climbs from each product's own
            // class (GA) through up to five ancestors (GB to GF). For each of group, brand, line
            // and family, it returns the ancestor whose NIVEL equals the level stored in
            // CONFIGURACOES. Example: brand level 2 and product class at level 4 give GA 4, GB 3,
            // GC 2, so IDMARCA is GC's id. With no matching ancestor or no setting, IDMARCA is
            // NULL and the inner join to ECP drops the row.
            oSQL.SQL = @"WITH CLASSES AS (WITH RECURSIVE GRUPOS AS (SELECT IDCLASSEDEPRODUTOSUPERIOR,
                                                                           IDCLASSEDEPRODUTO,
                                                                           CODIGO,
                                                                           DESCRICAO,
                                                                           ICONE,
                                                                           1 AS NIVEL
                                                                      FROM CLASSEDEPRODUTO
                                                                     WHERE IDCLASSEDEPRODUTOSUPERIOR IS NULL AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                                                    UNION
                                                                    SELECT E.IDCLASSEDEPRODUTOSUPERIOR,
                                                                           E.IDCLASSEDEPRODUTO,
                                                                           E.CODIGO,
                                                                           E.DESCRICAO,
                                                                           E.ICONE,
                                                                           S.NIVEL + 1 AS NIVEL
                                                                      FROM CLASSEDEPRODUTO E
                                                                     INNER JOIN GRUPOS S ON S.IDCLASSEDEPRODUTO = E.IDCLASSEDEPRODUTOSUPERIOR WHERE E.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL)
                                         SELECT 
						                        PRODUTO.IDPRODUTO,
                                                PRODUTO.DESCRICAO,                                         
                                                 CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDGRUPO,
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.CODIGO
                                                  WHEN GB.NIVEL THEN GB.CODIGO
                                                  WHEN GC.NIVEL THEN GC.CODIGO
                                                  WHEN GD.NIVEL THEN GD.CODIGO
                                                  WHEN GE.NIVEL THEN GE.CODIGO
                                                  WHEN GF.NIVEL THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGO_GRUPO,
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS GRUPO,
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.ICONE
                                                  WHEN GB.NIVEL THEN GB.ICONE
                                                  WHEN GC.NIVEL THEN GC.ICONE
                                                  WHEN GD.NIVEL THEN GD.ICONE
                                                  WHEN GE.NIVEL THEN GE.ICONE
                                                  WHEN GF.NIVEL THEN GF.ICONE
                                                  ELSE NULL
                                                END AS ICONE_GRUPO,                                         
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDMARCA,
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.CODIGO
                                                  WHEN GB.NIVEL THEN GB.CODIGO
                                                  WHEN GC.NIVEL THEN GC.CODIGO
                                                  WHEN GD.NIVEL THEN GD.CODIGO
                                                  WHEN GE.NIVEL THEN GE.CODIGO
                                                  WHEN GF.NIVEL THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGOMARCA,
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS MARCA,                                         
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_LINHA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDLINHA,
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_LINHA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.CODIGO
                                                  WHEN GB.NIVEL THEN GB.CODIGO
                                                  WHEN GC.NIVEL THEN GC.CODIGO
                                                  WHEN GD.NIVEL THEN GD.CODIGO
                                                  WHEN GE.NIVEL THEN GE.CODIGO
                                                  WHEN GF.NIVEL THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGOLINHA,
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_LINHA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS LINHA,                                         
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_FAMILIA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDFAMILIA,
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_FAMILIA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.CODIGO
                                                  WHEN GB.NIVEL THEN GB.CODIGO
                                                  WHEN GC.NIVEL THEN GC.CODIGO
                                                  WHEN GD.NIVEL THEN GD.CODIGO
                                                  WHEN GE.NIVEL THEN GE.CODIGO
                                                  WHEN GF.NIVEL THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGOFAMILIA,
                                                CASE (SELECT DISTINCT CAST(VALOR AS INT) FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_FAMILIA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS FAMILIA        
                                            FROM PRODUTO 
                                                LEFT JOIN PRODUTOCLASSE ON PRODUTOCLASSE.IDPRODUTO = PRODUTO.IDPRODUTO
                                                LEFT JOIN GRUPOS GA ON GA.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
                                                LEFT JOIN GRUPOS GB ON GB.IDCLASSEDEPRODUTO = GA.IDCLASSEDEPRODUTOSUPERIOR
                                                LEFT JOIN GRUPOS GC ON GC.IDCLASSEDEPRODUTO = GB.IDCLASSEDEPRODUTOSUPERIOR
                                                LEFT JOIN GRUPOS GD ON GD.IDCLASSEDEPRODUTO = GC.IDCLASSEDEPRODUTOSUPERIOR
                                                LEFT JOIN GRUPOS GE ON GE.IDCLASSEDEPRODUTO = GD.IDCLASSEDEPRODUTOSUPERIOR
                                                LEFT JOIN GRUPOS GF ON GF.IDCLASSEDEPRODUTO = GE.IDCLASSEDEPRODUTOSUPERIOR)
                                SELECT DISTINCT " + GetStringPersistableAttributes("P") + @" FROM PRODUTO P
                                INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
								INNER JOIN CLASSES ON CLASSES.IDPRODUTO = P.IDPRODUTO
                                INNER JOIN EMPRESACONCORRENTECLASSEPRODUTO ECP ON ECP.IDCLASSEDEPRODUTOMARCA = CLASSES.IDMARCA
                                WHERE P.ATIVO = 1
                                " + SQLEmpresaConcorrente + @"
                                AND ECP.IDEMPRESACONCORRENTE IN (
                                    SELECT E.IDEMPRESACONCORRENTE
                                       FROM EMPRESACONCORRENTE E
                                        JOIN EMPRESACONCORRENTE_FILIAL A ON (E.IDEMPRESACONCORRENTE = A.IDEMPRESACONCORRENTE)
                                        WHERE UPPER(DESCRICAO) LIKE @ILIKE AND A.IDFILIAL = @IDFILIAL AND E.ATIVO = 1
                                     UNION
                                        SELECT E.IDEMPRESACONCORRENTE
                                          FROM EMPRESACONCORRENTE E
                                          LEFT JOIN EMPRESACONCORRENTE_FILIAL FI ON E.IDEMPRESACONCORRENTE = FI.IDEMPRESACONCORRENTE
                                        WHERE FI.IDEMPRESACONCORRENTE IS NULL
                                          AND COALESCE(E.ATIVO, 1) = 1
                                )";
            // LimitResultados is read from the instance, and zero or a negative value means no
            // cap. The clause lands after the closing parenthesis of the competitor subquery, so
            // it caps the outer DISTINCT result.
            if (LimitResultados > 0)
            {
                // The number is written into the text itself, so 50 appends " LIMIT 50".
                oSQL.SQL += string.Format(" LIMIT {0}", LimitResultados);
            }

            // Wraps the upper-cased text in wildcards, so that matching it against
            // UPPER(DESCRICAO) makes a case-insensitive contains test: "abc" becomes "%ABC%". An
            // empty string gives "%%", which matches any non-null description, and a null ilike
            // throws here. The text filters only competitors linked to the branch. Competitors
            // with no branch link pass through the second UNION branch whatever their description.
            oSQL.ParamByName["ILIKE"] = "%" + ilike.ToUpper() + "%";
            // Restricts only the linked-competitor branch to EMPRESACONCORRENTE_FILIAL rows for
            // this branch. Unlinked competitors do not depend on it.
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
            // Used twice inside GRUPOS, once for the root classes and once for each child step, so
            // the hierarchy, and every level resolved from it, stays within the current business
            // group.
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        /// <summary>
        /// Returns products, each paired with one of its classes, where a default quantity or
        /// conversion factor change has not yet been recorded. That means either the class
        /// QUANTIDADEPADRAO exceeds QUANTIDADEPADRAOULTIMAATUALIZACAO while the product has a
        /// conversion factor, or the product's FATORCONVERSAO differs from
        /// FATORCONVERSAOULTIMAATUALIZACAO while the class has a default quantity. Nulls compare as
        /// 0, so a quantity of 12 against a null last value qualifies (12 &gt; 0). A quantity that
        /// fell, say from 10 to 8, fails the first test.
        /// </summary>
        public async Task<List<Produto>> GetListParaControleQutdApresentacao()
        {
            // The query runs inside the current TransactionDB and is disposed when the using block
            // ends.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // CP.IDCLASSEDEPRODUTO is part of the DISTINCT row, so a product in two qualifying
                // classes comes back twice, once per class id.
                oSQL.SQL = @"SELECT 
                                DISTINCT " + GetStringPersistableAttributes("P") + @",
                                CP.IDCLASSEDEPRODUTO
                              FROM PRODUTO P
                              INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                              INNER JOIN CLASSEDEPRODUTO CP ON PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                              WHERE (COALESCE(CP.QUANTIDADEPADRAO, 0) > COALESCE(CP.QUANTIDADEPADRAOULTIMAATUALIZACAO, 0) AND P.FATORCONVERSAO IS NOT NULL)
                              OR (COALESCE(P.FATORCONVERSAO, 0) <> COALESCE(P.FATORCONVERSAOULTIMAATUALIZACAO, 0) AND CP.QUANTIDADEPADRAO IS NOT NULL)";

                // Awaiting inside the using block keeps oSQL alive until every row has been read
                // into the list.
                return await oSQL.OpenAsync<Produto>();
            }


        }
    }
}
