/*
 * Finds competitor companies whose description contains a search text, for one branch plus those
 * tied to no branch at all, optionally narrowed to competitors linked to the brand, line or family
 * of a given product. The overloads that take a product id and the async variant build their SQL
 * through PreparaSQLGetEmpresasConcorrenteDescricaoNaoExata and then open it, so that query and
 * its parameters are defined in one place; the two-argument overload carries its own copy of the
 * unfiltered search. Each method creates its query object from Contexto.Util over the DAO's
 * TransactionDB, and its using block disposes it once the rows are read.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EmpresaConcorrenteDAO : AbstractDAO<Empresaconcorrente>
    {
        #region Set

        /// <summary>
        /// Both arguments default to null and are handed unchanged to AbstractDAO.
        /// </summary>
        public EmpresaConcorrenteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion Set

        #region gets

        /// <summary>
        /// A call with only a description and an id binds to this overload rather than the next
        /// one, because C# prefers the candidate that needs no default argument; it runs the same
        /// search with no product filter.
        /// </summary>
        public List<Empresaconcorrente> GetEmpresasConcorrenteDescricaoNaoExata(string Descricao, long idEmpresa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The first UNION branch keeps active competitors linked to the requested branch;
                // the second keeps competitors with no row at all in EMPRESACONCORRENTE_FILIAL
                // (the LEFT JOIN finds no match, so FI columns are NULL) and treats a NULL ATIVO
                // as active. Unlinked rows therefore come back with a NULL IDFILIAL, and UNION
                // drops duplicate rows.
                oSQL.SQL = $@"SELECT E.IDEMPRESACONCORRENTE,
                                                E.DESCRICAO,
                                                E.ATIVO,
                                                A.IDFILIAL
                                           FROM EMPRESACONCORRENTE E 
                                            JOIN EMPRESACONCORRENTE_FILIAL A ON (E.IDEMPRESACONCORRENTE = A.IDEMPRESACONCORRENTE)
                                            WHERE UPPER(DESCRICAO) LIKE '%' || @DESCRICAO || '%' AND A.IDFILIAL = @IDEMPRESA AND E.ATIVO = 1
                                           
                                         UNION

                                            SELECT EM.IDEMPRESACONCORRENTE,
                                                   EM.DESCRICAO,
                                                   EM.ATIVO,
                                                   FI.IDFILIAL
                                              FROM EMPRESACONCORRENTE EM
                                              LEFT JOIN EMPRESACONCORRENTE_FILIAL FI ON EM.IDEMPRESACONCORRENTE = FI.IDEMPRESACONCORRENTE
                                            WHERE FI.IDEMPRESACONCORRENTE IS NULL
                                              AND UPPER(EM.DESCRICAO) LIKE '%' || @DESCRICAO || '%'
                                              AND COALESCE(EM.ATIVO,1) = 1 ";

                // Both sides are upper-cased, so the match ignores case: searching "tec" sends
                // "TEC", and the description "Alfa Tecnica" becomes "ALFA TECNICA", which matches
                // '%TEC%'. Descricao must not be null, or ToUpper throws NullReferenceException
                // before the query runs.
                oSQL.ParamByName["DESCRICAO"] = Descricao.ToUpper();
                // The parameter is named IDEMPRESA but is compared with A.IDFILIAL, so the value
                // passed is matched against branch ids.
                oSQL.ParamByName["IDEMPRESA"] = idEmpresa;

                return oSQL.Open<Empresaconcorrente>();
            }
        }
        /// <summary>
        /// When IDProdutoConcorrente is null the result is the plain description search; when it is
        /// set, only competitors tied to that product's brand, line or family classes are returned.
        /// A call with exactly two arguments goes to the previous overload instead.
        /// </summary>
        public List<Empresaconcorrente> GetEmpresasConcorrenteDescricaoNaoExata(string Descricao, long idEmpresa, long? IDProdutoConcorrente = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetEmpresasConcorrenteDescricaoNaoExata(Descricao, idEmpresa, IDProdutoConcorrente, oSQL);

                return oSQL.Open<Empresaconcorrente>();
            }
        }

        /// <summary>
        /// Asynchronous form of the previous method; because the await sits inside the using block,
        /// the query object is disposed only after OpenAsync has finished.
        /// </summary>
        public async Task<List<Empresaconcorrente>> GetEmpresasConcorrenteDescricaoNaoExataAsync(string Descricao, long idEmpresa, long? IDProdutoConcorrente = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetEmpresasConcorrenteDescricaoNaoExata(Descricao, idEmpresa, IDProdutoConcorrente, oSQL);
                return await oSQL.OpenAsync<Empresaconcorrente>(false);
            }
        }

        /// <summary>
        /// Writes the SQL text and binds its parameters on the supplied oSQL but executes nothing,
        /// so the caller must open the query afterwards. The optional product filter is spliced in
        /// as two text fragments, a leading WITH clause and a set of joins, and both stay empty
        /// strings when IDProdutoConcorrente is null.
        /// </summary>
        private static void PreparaSQLGetEmpresasConcorrenteDescricaoNaoExata(string Descricao, long idEmpresa, long? IDProdutoConcorrente, ISQLQuery oSQL)
        {
            string SQLJoin = string.Empty;
            // When a role's configured level is missing, CASE NULL WHEN matches no branch and that
            // role's columns are NULL. A level more than five above the product's class lies
            // beyond GF and also gives NULL. Each CONFIGURACOES key must hold a single distinct
            // value, because the CASE operand is a scalar subquery.
            string SQLWith = string.Empty;

            // The CTE and its joins are added only when a product id is given, and only then are
            // the two parameters they reference bound.
            if (IDProdutoConcorrente != null)
            {
                #region SQLWith

                // CLASSES works out, for every product, which ancestor class plays the role of
                // group, brand, line and family. GRUPOS walks the class tree of the current
                // business group recursively: roots get NIVEL 1 and each child gets its parent's
                // NIVEL + 1. A product's own class is GA, and GB to GF each climb one parent, so
                // six levels are examined. Example: with PARAM_NIVEL_MAQUINA_MARCA = 2 and a class
                // at level 4, GA.NIVEL = 4, GB = 3, GC = 2, so IDMARCA, CODIGOMARCA and MARCA come
                // from GC.
                SQLWith = $@"WITH CLASSES AS (WITH RECURSIVE GRUPOS AS (SELECT IDCLASSEDEPRODUTOSUPERIOR,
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
                                                LEFT JOIN GRUPOS GF ON GF.IDCLASSEDEPRODUTO = GE.IDCLASSEDEPRODUTOSUPERIOR)";

                #endregion SQLWith

                #region SQLJoin

                // Keeps a competitor only if one of its EMPRESACONCORRENTECLASSEPRODUTO brand
                // classes is the IDMARCA of some CLASSES row, and the given product is classified
                // in that row's brand, line or family. Example: competitor X is linked to brand
                // 10, some product resolves to IDMARCA 10 and IDLINHA 20, and the given product is
                // in class 20, so X passes. One competitor can match through many rows, and UNION
                // collapses the repeats. The fragment uses alias E, which is why both branches
                // below name EMPRESACONCORRENTE E.
                SQLJoin = @"INNER JOIN EMPRESACONCORRENTECLASSEPRODUTO ECP ON ECP.IDEMPRESACONCORRENTE = E.IDEMPRESACONCORRENTE
                                                 INNER JOIN CLASSES CL ON CL.IDMARCA = ECP.IDCLASSEDEPRODUTOMARCA
                                                 INNER JOIN PRODUTOCLASSE PC ON (CL.IDMARCA = PC.IDCLASSEDEPRODUTO OR CL.IDLINHA = PC.IDCLASSEDEPRODUTO OR CL.IDFAMILIA = PC.IDCLASSEDEPRODUTO)
                                                    AND PC.IDPRODUTO = @IDPRODUTOCONCORRENTE";

                #endregion SQLJoin

                // These two parameters are bound only here, because only the filtered SQL
                // references them.
                oSQL.ParamByName["IDPRODUTOCONCORRENTE"] = IDProdutoConcorrente;
                // Limits GRUPOS to the classes of the business group held in Contexto.Instance, so
                // the hierarchy is resolved within that group only.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
            }
            

            // Runs the same two-branch search as the two-argument overload: active competitors
            // linked to the branch, plus active-or-NULL competitors with no branch link. The CTE
            // goes in front and the product joins go into both branches, so the filter applies to
            // each branch. With empty fragments this is only the plain search, and UNION removes
            // duplicates across the whole result.
            oSQL.SQL = $@"{SQLWith}
                                SELECT E.IDEMPRESACONCORRENTE,
                                                E.DESCRICAO,
                                                E.ATIVO,
                                                A.IDFILIAL
                                           FROM EMPRESACONCORRENTE E 
                                            JOIN EMPRESACONCORRENTE_FILIAL A ON (E.IDEMPRESACONCORRENTE = A.IDEMPRESACONCORRENTE)
                                            {SQLJoin}
                                            WHERE UPPER(E.DESCRICAO) LIKE '%' || @DESCRICAO || '%' AND A.IDFILIAL = @IDEMPRESA AND E.ATIVO = 1
                                           
                                         UNION

                                            SELECT E.IDEMPRESACONCORRENTE,
                                                   E.DESCRICAO,
                                                   E.ATIVO,
                                                   FI.IDFILIAL
                                              FROM EMPRESACONCORRENTE E
                                              LEFT JOIN EMPRESACONCORRENTE_FILIAL FI ON E.IDEMPRESACONCORRENTE = FI.IDEMPRESACONCORRENTE
                                            {SQLJoin}
                                            WHERE FI.IDEMPRESACONCORRENTE IS NULL
                                            AND UPPER(E.DESCRICAO) LIKE '%' || @DESCRICAO || '%'
                                              AND COALESCE(E.ATIVO,1) = 1 ";

            // Bound in every case. Descricao must not be null, and because the pattern wraps it in
            // '%' on both sides, an empty string matches every non-null description.
            oSQL.ParamByName["DESCRICAO"] = Descricao.ToUpper();
            oSQL.ParamByName["IDEMPRESA"] = idEmpresa;
        }
        #endregion gets
    }
}
