/*
 * Reads the links between partners and machines held in PARCEIROMAQUINA, plus a detailed list of a
 * partner's current machines. The simple lookups share one column list from
 * GetSQLSelectTabelaParceiroMaquina under the alias PM, and filter by link, partner or machine.
 * The by-machine pair also shares PreparaSQLGetListByMaquina, so its synchronous and asynchronous
 * forms run identical SQL. GetListaparceiroMaquinario builds a recursive view of the product class
 * tree and resolves each machinery product's group and brand from levels set in CONFIGURACOES. It
 * joins those onto the partner's machines that are valid today. Every method opens its own
 * ISQLQuery on the DAO's TransactionDB and disposes it after reading.
 */
#region

using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

#endregion

namespace CRM.DAO.dao {
    public class ParceiroMaquinaDAO : AbstractDAO<ParceiroMaquina> {
        #region Constructors

        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base class, which holds the
        /// TransactionDB that each query below is opened on.
        /// </summary>
        public ParceiroMaquinaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Looks up one link by its key through the shared column list. Which value comes back when
        /// no row matches is left to OpenFirstOrDefault.
        /// </summary>
        public ParceiroMaquina Get(long IDParceiroMaquina) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = $@" SELECT 
	                                {GetSQLSelectTabelaParceiroMaquina("PM")}
                                FROM 
	                                PARCEIROMAQUINA PM
                                WHERE
	                                PM.IDPARCEIROMAQUINA = @IDPARCEIROMAQUINA";
                oSQL.ParamByName["IDPARCEIROMAQUINA"] = IDParceiroMaquina;
                return oSQL.OpenFirstOrDefault<ParceiroMaquina>();
            }
        }

        /// <summary>
        /// Lists every link recorded for the partner with no validity filter, so links whose
        /// DATAFIMVIGENCIA has passed come back together with current ones.
        /// GetListaparceiroMaquinario is the method that keeps only current links.
        /// </summary>
        public List<ParceiroMaquina> GetListByParceiro(long IDParceiro) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = $@" SELECT 
	                                {GetSQLSelectTabelaParceiroMaquina("PM")}
                                FROM 
	                                PARCEIROMAQUINA PM
                                WHERE
	                                PM.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<ParceiroMaquina>();
            }
        }

        /// <summary>
        /// Runs the same SQL as GetListByParceiro, written out a second time rather than shared, so
        /// an edit to either query must be repeated in the other.
        /// </summary>
        public async System.Threading.Tasks.Task<List<ParceiroMaquina>> GetListByParceiroAsync(long IDParceiro) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = $@" SELECT 
	                                {GetSQLSelectTabelaParceiroMaquina("PM")}
                                FROM 
	                                PARCEIROMAQUINA PM
                                WHERE
	                                PM.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // The await is inside the using block, so the query is disposed only after the
                // asynchronous read has finished.
                return await oSQL.OpenAsync<ParceiroMaquina>(false);
            }
        }

        /// <summary>
        /// Gets its SQL and parameter from PreparaSQLGetListByMaquina, the same helper the
        /// asynchronous form uses, so both return the same rows for a given IDMAQUINA.
        /// </summary>
        public List<ParceiroMaquina> GetListByMaquina(long IDMaquina) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                PreparaSQLGetListByMaquina(IDMaquina, oSQL);
                return oSQL.Open<ParceiroMaquina>();
            }
        }

        /// <summary>
        /// Asynchronous twin of GetListByMaquina. It awaits inside the using block, so the query is
        /// disposed only after the rows are read.
        /// </summary>
        public async System.Threading.Tasks.Task<List<ParceiroMaquina>> GetListByMaquinaAsync(long IDMaquina) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                PreparaSQLGetListByMaquina(IDMaquina, oSQL);
                return await oSQL.OpenAsync<ParceiroMaquina>(false);
            }
        }

        /// <summary>
        /// Only fills in a query the caller owns: it overwrites oSQL.SQL and binds IDMAQUINA but
        /// neither opens nor disposes the query. It must therefore be called before Open or
        /// OpenAsync, inside the caller's using block.
        /// </summary>
        private void PreparaSQLGetListByMaquina(long IDMaquina, interfaces.ISQLQuery oSQL) {
            oSQL.SQL = $@" SELECT 
	                                {GetSQLSelectTabelaParceiroMaquina("PM")}
                                FROM 
	                                PARCEIROMAQUINA PM
                                WHERE
	                                PM.IDMAQUINA = @IDMAQUINA";
            oSQL.ParamByName["IDMAQUINA"] = IDMaquina;
        }

        /// <summary>
        /// Builds the column list shared by the simple lookups, with each column qualified by
        /// Alias. For "PM" the text reads PM.IDPARCEIROMAQUINA, PM.IDMAQUINA and so on through
        /// PM.CHAVEERP, matching the PARCEIROMAQUINA PM alias in their FROM clauses.
        /// </summary>
        private string GetSQLSelectTabelaParceiroMaquina(string Alias = null) {
            // A null, empty or whitespace alias falls back to the table name itself, so the list
            // still fits a FROM clause that gives the table no alias.
            if (String.IsNullOrWhiteSpace(Alias)) {
                Alias = "PARCEIROMAQUINA";
            }
            // The text has no leading SELECT and no comma after CHAVEERP, so callers drop it
            // straight between SELECT and FROM. A column appended at the end needs a comma added
            // after CHAVEERP.
            return $@"  {Alias}.IDPARCEIROMAQUINA,
	                    {Alias}.IDMAQUINA, 
	                    {Alias}.IDPARCEIRO, 
	                    {Alias}.IDLOCAL, 
	                    {Alias}.DATACADASTRO, 
	                    {Alias}.IDUSUARIOCADASTRO, 
	                    {Alias}.DATAATUALIZACAO, 
	                    {Alias}.IDUSUARIOATUALIZACAO, 
	                    {Alias}.DATAINICIOVIGENCIA, 
	                    {Alias}.DATAFIMVIGENCIA, 
	                    {Alias}.MOTIVOBAIXA, 
	                    {Alias}.CHAVEERP ";
        }

        /// <summary>
        /// Returns the partner's machines whose link is valid today as ParceiroMaquinario rows.
        /// Each row carries the machine's own fields, product and local descriptions, competitor
        /// and application names, the latest hour-meter reading, and the group, brand and icon
        /// resolved from the class tree. CLASSES holds one row per product class, so a product with
        /// several PRODUTOCLASSE rows yields one result row per class for the same link.
        /// </summary>
        public List<ParceiroMaquinario> GetListaparceiroMaquinario(long IDParceiro) {
            // The SQL below starts with GRUPOS, a recursive walk of CLASSEDEPRODUTO. Classes with
            // no IDCLASSEDEPRODUTOSUPERIOR get NIVEL 1, and each child gets its parent's NIVEL
            // plus one, so a chain A, B under A, C under B gives levels 1, 2 and 3. CLASSES then
            // takes rows with MAQUINARIO = 1, joins the product's own class as GA, and climbs
            // parents through GB to GF, covering the class and up to five ancestors. The LEFT
            // JOINs keep a product with a shorter chain, leaving nulls in the missing levels.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // Each CASE reads one level number from CONFIGURACOES and returns the field from
                // the first of GA to GF whose NIVEL, cast to text, equals it. With
                // PARAM_NIVEL_MAQUINA_GRUPO set to '2' and a product in class C at level 3,
                // GA.NIVEL is 3 and GB.NIVEL is 2, so the group fields come from B. The match is
                // textual, so '02' would not equal '2'. A missing key, or a level the chain never
                // reaches, gives NULL, and several distinct values for one key make the scalar
                // subquery fail.
                oSQL.SQL = @" WITH CLASSES AS (WITH RECURSIVE GRUPOS AS (SELECT IDCLASSEDEPRODUTOSUPERIOR,
                                                  IDCLASSEDEPRODUTO,
                                                  CODIGO,
                                                  DESCRICAO,
                                                  ICONE,
                                                  1 AS NIVEL
                                             FROM CLASSEDEPRODUTO
                                             WHERE IDCLASSEDEPRODUTOSUPERIOR IS NULL
                                             UNION
                                             SELECT E.IDCLASSEDEPRODUTOSUPERIOR,
                                                    E.IDCLASSEDEPRODUTO,
                                                    E.CODIGO,
                                                    E.DESCRICAO,
                                                    E.ICONE,
                                                    S.NIVEL + 1 AS NIVEL
                                               FROM CLASSEDEPRODUTO E
                                               INNER JOIN GRUPOS S ON S.IDCLASSEDEPRODUTO = E.IDCLASSEDEPRODUTOSUPERIOR)
                                         SELECT PRODUTO.IDPRODUTO,
                                                PRODUTO.DESCRICAO,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL::TEXT THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL::TEXT THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL::TEXT THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL::TEXT THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL::TEXT THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDGRUPO,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.CODIGO
                                                  WHEN GB.NIVEL::TEXT THEN GB.CODIGO
                                                  WHEN GC.NIVEL::TEXT THEN GC.CODIGO
                                                  WHEN GD.NIVEL::TEXT THEN GD.CODIGO
                                                  WHEN GE.NIVEL::TEXT THEN GE.CODIGO
                                                  WHEN GF.NIVEL::TEXT THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGO_GRUPO,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL::TEXT THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL::TEXT THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL::TEXT THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL::TEXT THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL::TEXT THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS GRUPO,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.ICONE
                                                  WHEN GB.NIVEL::TEXT THEN GB.ICONE
                                                  WHEN GC.NIVEL::TEXT THEN GC.ICONE
                                                  WHEN GD.NIVEL::TEXT THEN GD.ICONE
                                                  WHEN GE.NIVEL::TEXT THEN GE.ICONE
                                                  WHEN GF.NIVEL::TEXT THEN GF.ICONE
                                                  ELSE NULL
                                                END AS ICONE_GRUPO,
                                         
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL::TEXT THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL::TEXT THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL::TEXT THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL::TEXT THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL::TEXT THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDMARCA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.CODIGO
                                                  WHEN GB.NIVEL::TEXT THEN GB.CODIGO
                                                  WHEN GC.NIVEL::TEXT THEN GC.CODIGO
                                                  WHEN GD.NIVEL::TEXT THEN GD.CODIGO
                                                  WHEN GE.NIVEL::TEXT THEN GE.CODIGO
                                                  WHEN GF.NIVEL::TEXT THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGOMARCA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL::TEXT THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL::TEXT THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL::TEXT THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL::TEXT THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL::TEXT THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS MARCA,
                                         
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_LINHA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL::TEXT THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL::TEXT THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL::TEXT THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL::TEXT THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL::TEXT THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDLINHA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_LINHA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.CODIGO
                                                  WHEN GB.NIVEL::TEXT THEN GB.CODIGO
                                                  WHEN GC.NIVEL::TEXT THEN GC.CODIGO
                                                  WHEN GD.NIVEL::TEXT THEN GD.CODIGO
                                                  WHEN GE.NIVEL::TEXT THEN GE.CODIGO
                                                  WHEN GF.NIVEL::TEXT THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGOLINHA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_LINHA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL::TEXT THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL::TEXT THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL::TEXT THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL::TEXT THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL::TEXT THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS LINHA,
                                         
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_FAMILIA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL::TEXT THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL::TEXT THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL::TEXT THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL::TEXT THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL::TEXT THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDFAMILIA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_FAMILIA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.CODIGO
                                                  WHEN GB.NIVEL::TEXT THEN GB.CODIGO
                                                  WHEN GC.NIVEL::TEXT THEN GC.CODIGO
                                                  WHEN GD.NIVEL::TEXT THEN GD.CODIGO
                                                  WHEN GE.NIVEL::TEXT THEN GE.CODIGO
                                                  WHEN GF.NIVEL::TEXT THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGOFAMILIA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_FAMILIA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL::TEXT THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL::TEXT THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL::TEXT THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL::TEXT THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL::TEXT THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS FAMILIA
                                                
                                           FROM PRODUTO 
                                           LEFT JOIN PRODUTOCLASSE ON PRODUTOCLASSE.IDPRODUTO = PRODUTO.IDPRODUTO
                                           LEFT JOIN GRUPOS GA ON GA.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
                                           LEFT JOIN GRUPOS GB ON GB.IDCLASSEDEPRODUTO = GA.IDCLASSEDEPRODUTOSUPERIOR
                                           LEFT JOIN GRUPOS GC ON GC.IDCLASSEDEPRODUTO = GB.IDCLASSEDEPRODUTOSUPERIOR
                                           LEFT JOIN GRUPOS GD ON GD.IDCLASSEDEPRODUTO = GC.IDCLASSEDEPRODUTOSUPERIOR
                                           LEFT JOIN GRUPOS GE ON GE.IDCLASSEDEPRODUTO = GD.IDCLASSEDEPRODUTOSUPERIOR
                                           LEFT JOIN GRUPOS GF ON GF.IDCLASSEDEPRODUTO = GE.IDCLASSEDEPRODUTOSUPERIOR
                                          WHERE MAQUINARIO = 1)
                              SELECT M.IDMAQUINA, 
                                     M.PRESTASERVICOTERCEIRO, 
                                     M.IDPRODUTO, 
                                     M.ANO, 
                                     M.POTENCIA, 
                                     M.CHASSI, 
                                     M.VALOR,
                                     G.ICONE_GRUPO AS ICONE,
                                     G.IDGRUPO,
                                     G.GRUPO,
                                     G.MARCA,
                                     P.DESCRICAO AS PRODUTO,
                                     L.DESCRICAO AS LOCAL,
                                     L.IDLOCAL,
                                     M.OBSERVACAO,
                                     M.DATACADASTRO, 
                                     M.IDUSUARIOCADASTRO, 
                                     M.DATAATUALIZACAO, 
                                     M.DATAALTERACAO,
                                     M.IDUSUARIOALTERACAO, 
                                     PM.IDPARCEIROMAQUINA, 
                                     PM.IDPARCEIRO, 
                                     PM.DATACADASTRO AS DATACADASTRO_PARCEIROMAQUINA, 
                                     PM.IDUSUARIOCADASTRO AS IDUSUARIOCADASTRO_PARCEIROMAQUINA, 
                                     PM.DATAATUALIZACAO AS DATAATUALIZACAO_PARCEIROMAQUINA, 
                                     PM.IDUSUARIOATUALIZACAO AS IDUSUARIOATUALIZACAO_PARCEIROMAQUINA,  
                                     PM.DATAINICIOVIGENCIA,
                                     M.DISPONIVELPARAVENDA,
                                     PM.DATAFIMVIGENCIA, 
                                     CASE 
                                       WHEN CURRENT_DATE BETWEEN PM.DATAINICIOVIGENCIA AND COALESCE(PM.DATAFIMVIGENCIA, CURRENT_DATE) 
                                       THEN 1
                                       ELSE 0
                                     END AS VIGENTE,
                                     PM.MOTIVOBAIXA,
                                     M.ADQUIRIDODETERCEIRO,
                                     M.IDEMPRESACONCORRENTE,
                                     EC.DESCRICAO AS EMPRESACONCORRENTE,
                                     M.IDAPLICACAOEQUIPAMENTO,
                                     AE.DESCRICAO AS APLICACAOEQUIPAMENTO,
                                     '' AS IDSAPLICACAOEQUIPAMENTO,
                                     M.DISPONIVELPARAVENDA,
                                     M.DESCRICAOOFERTA,
                                     COALESCE((SELECT MHT.HORIMETRO FROM MAQUINAHORIMETRO MHT WHERE MHT.IDMAQUINA = M.IDMAQUINA  ORDER BY DATAHORACADASTRO DESC LIMIT 1 ), M.HORIMETRO) AS HORIMETRO
                                FROM MAQUINA M
                               INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                               INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                               INNER JOIN LOCAL L ON L.IDLOCAL = PM.IDLOCAL
                                LEFT JOIN EMPRESACONCORRENTE EC ON EC.IDEMPRESACONCORRENTE = M.IDEMPRESACONCORRENTE
                                LEFT JOIN APLICACAOEQUIPAMENTO AE ON AE.IDAPLICACAOEQUIPAMENTO = M.IDAPLICACAOEQUIPAMENTO
                                LEFT JOIN CLASSES G ON G.IDPRODUTO = P.IDPRODUTO
                               WHERE PM.IDPARCEIRO = @IDPARCEIRO
                                 AND PM.DATAINICIOVIGENCIA <= CURRENT_DATE 
                                 AND COALESCE(PM.DATAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE";
                // Keeps only the partner's links with DATAINICIOVIGENCIA on or before today and
                // DATAFIMVIGENCIA null or on or after today, so a link with a null start date is
                // excluded. VIGENTE applies the same test, so every returned row has VIGENTE = 1.
                // The INNER JOINs to PRODUTO, PARCEIROMAQUINA and LOCAL drop machines whose
                // product, link or local row is missing. Competitor, application and class data
                // are optional through LEFT JOINs.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // HORIMETRO comes from the machine's MAQUINAHORIMETRO row with the latest
                // DATAHORACADASTRO, falling back to the machine's own HORIMETRO when it has no
                // readings. A machine read at 1200 and later at 1350 reports 1350.
                return oSQL.Open<ParceiroMaquinario>();
            }
        }
        #endregion
    }
}
