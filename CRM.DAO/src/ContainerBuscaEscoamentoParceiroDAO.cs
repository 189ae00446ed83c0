/*
 * Builds and runs SQL that lists escoamento records joined to their safra, parceiro, propriedade
 * and canal descriptions, narrowed by whichever optional filters are set on a
 * ContainerBuscaEscoamentoParceiroParam. GetListParaGridEscoamentoProduto and
 * GetListParaGridEscoamentoProdutoSync build the same query, one run asynchronously and one
 * synchronously, so a change to one must be copied to the other. In a web context both restrict
 * rows to the creating users in ListIDUsuario. GetListEscoamentoProduto uses a different join and
 * filter set. It always restricts partners to locals produced by the SP_LOCALPORUSUARIO text,
 * after substituting the user id into that text.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerBuscaEscoamentoParceiroDAO : AbstractDAO<CRM.Entidades.container.ContainerBuscaEscoamentoParceiro>
    {
        /// <summary>
        /// Both arguments are optional and default to null; they are passed unchanged to
        /// AbstractDAO, and TransactionDB is later handed to every query instance this class
        /// creates.
        /// </summary>
        public ContainerBuscaEscoamentoParceiroDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
            
        }

        string SP_LOCALPORUSUARIO = CRM.DAO.utils.Attributes.KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

        /// <summary>
        /// DISTINCT is needed because the LEFT JOIN to ESCOAMENTOPRODUTO yields one row per
        /// product, and no PP column is selected. An escoamento with three products therefore
        /// produces three identical rows, which collapse to one.
        /// </summary>
        public async Task<List<ContainerBuscaEscoamentoParceiro>> GetListParaGridEscoamentoProduto(ContainerBuscaEscoamentoParceiroParam ContainerBuscaEscoamentoParceiroParam) {

            // The using block disposes the query object once the result has been returned.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true,false)) {
                // WHERE 1 = 1 lets every optional filter below be appended uniformly as " AND
                // ...". The INNER JOIN on PARCEIRO drops any escoamento whose IDPARCEIRO has no
                // matching partner row.
                oSQL.SQL = @"SELECT DISTINCT E.IDESCOAMENTOPARCEIRO AS IDESCOAMENTOPARCEIRO,
                                 E.CODIGO as CODIGO,
	                             E.IDSAFRA AS IDSAFRA,
	                             S.DESCRICAO AS DESCRICAOSAFRA,
	                             E.IDPARCEIRO AS IDPARCEIRO,
	                             P.NOME AS DESCRICAOPARCEIRO,  
	                             E.IDPROPRIEDADE AS IDPROPRIEDADE,
	                             PR.DESCRICAO AS DESCRICAOPROPRIEDADE, 
	                             E.VENDADIRETA,
	                             C.IDPARCEIROCLIENTE AS IDPARCEIROCANAL,
	                             PC.NOME AS DESCRICAOPARCEIROCANAL ,
                                 E.STATUS AS STATUS,
                                 E.DATAHORACADASTRO
	                             FROM ESCOAMENTOPARCEIRO E
                            LEFT JOIN ESCOAMENTOPRODUTO PP ON E.IDESCOAMENTOPARCEIRO = PP.IDESCOAMENTOPARCEIRO
                            LEFT JOIN SAFRA S ON S.IDSAFRA = E.IDSAFRA
                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = E.IDPARCEIRO
                            LEFT JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = E.IDPROPRIEDADE
                            LEFT JOIN PARCEIROCANAL C ON C.IDPARCEIROCANAL = E.IDPARCEIROCANAL 
                            LEFT JOIN PARCEIRO PC ON PC.IDPARCEIRO = C.IDPARCEIROCLIENTE
                            WHERE 1 = 1";

                // Filtering on PP.IDPRODUTO turns the product LEFT JOIN into a required match, so
                // escoamentos with no products are excluded once this filter is set.
                if (ContainerBuscaEscoamentoParceiroParam.IDProduto.HasValue)
                {
                    oSQL.SQL += " AND PP.IDPRODUTO = @IDPRODUTO";
                    oSQL.ParamByName["IDPRODUTO"] = ContainerBuscaEscoamentoParceiroParam.IDProduto;
                }

                if (ContainerBuscaEscoamentoParceiroParam.IDParceiro.HasValue)
                {
                    oSQL.SQL += " AND E.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = ContainerBuscaEscoamentoParceiroParam.IDParceiro;
                }

                // The nullable bool is stored as an integer flag. For example, true sends 1 and
                // false sends 0, while null adds no condition at all.
                if (ContainerBuscaEscoamentoParceiroParam.VendaDireta.HasValue)
                {
                    oSQL.SQL += " AND E.VENDADIRETA  = @VENDADIRETA";
                    oSQL.ParamByName["VENDADIRETA"] = (ContainerBuscaEscoamentoParceiroParam.VendaDireta.Value ? 1 : 0);
                }

                // This compares the joined PR column, so escoamentos whose IDPROPRIEDADE has no
                // PROPRIEDADE row cannot match. The placeholder and the ParamByName key must stay
                // spelled identically.
                if (ContainerBuscaEscoamentoParceiroParam.IDPropriedade.HasValue)
                {
                    oSQL.SQL += " AND PR.IDPROPRIEDADE  = @IDPRORPIEDADE";
                    oSQL.ParamByName["IDPRORPIEDADE"] = ContainerBuscaEscoamentoParceiroParam.IDPropriedade;
                }

                if (ContainerBuscaEscoamentoParceiroParam.IDParceiroCanal.HasValue)
                {
                    oSQL.SQL += " AND C.IDPARCEIROCANAL  = @IDPARCEIROCANAL";
                    oSQL.ParamByName["IDPARCEIROCANAL"] = ContainerBuscaEscoamentoParceiroParam.IDParceiroCanal;
                }

                // Only in a web context are user ids joined into a literal IN list; for example,
                // ids 3 and 7 become "IN (3,7)". A null ListIDUsuario makes string.Join throw
                // ArgumentNullException.
                if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.SQL += @" AND  E.IDUSUARIOCADASTRO IN (" + string.Join(",", ContainerBuscaEscoamentoParceiroParam.ListIDUsuario) + ")";
                }

                // Newest records come first, which is the order the grid receives them in.
                oSQL.SQL += " ORDER BY E.DATAHORACADASTRO DESC";

                return await oSQL.OpenAsync<ContainerBuscaEscoamentoParceiro>(false);

            }
        }

        /// <summary>
        /// Synchronous twin of GetListParaGridEscoamentoProduto with identical SQL text, filters
        /// and ordering. It differs only in using Open instead of OpenAsync(false).
        /// </summary>
        public List<ContainerBuscaEscoamentoParceiro> GetListParaGridEscoamentoProdutoSync(ContainerBuscaEscoamentoParceiroParam ContainerBuscaEscoamentoParceiroParam)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT DISTINCT E.IDESCOAMENTOPARCEIRO AS IDESCOAMENTOPARCEIRO,
                                 E.CODIGO as CODIGO,
	                             E.IDSAFRA AS IDSAFRA,
	                             S.DESCRICAO AS DESCRICAOSAFRA,
	                             E.IDPARCEIRO AS IDPARCEIRO,
	                             P.NOME AS DESCRICAOPARCEIRO,  
	                             E.IDPROPRIEDADE AS IDPROPRIEDADE,
	                             PR.DESCRICAO AS DESCRICAOPROPRIEDADE, 
	                             E.VENDADIRETA,
	                             C.IDPARCEIROCLIENTE AS IDPARCEIROCANAL,
	                             PC.NOME AS DESCRICAOPARCEIROCANAL ,
                                 E.STATUS AS STATUS,
                                 E.DATAHORACADASTRO
	                             FROM ESCOAMENTOPARCEIRO E
                            LEFT JOIN ESCOAMENTOPRODUTO PP ON E.IDESCOAMENTOPARCEIRO = PP.IDESCOAMENTOPARCEIRO
                            LEFT JOIN SAFRA S ON S.IDSAFRA = E.IDSAFRA
                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = E.IDPARCEIRO
                            LEFT JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = E.IDPROPRIEDADE
                            LEFT JOIN PARCEIROCANAL C ON C.IDPARCEIROCANAL = E.IDPARCEIROCANAL 
                            LEFT JOIN PARCEIRO PC ON PC.IDPARCEIRO = C.IDPARCEIROCLIENTE
                            WHERE 1 = 1";

                if (ContainerBuscaEscoamentoParceiroParam.IDProduto.HasValue)
                {
                    oSQL.SQL += " AND PP.IDPRODUTO = @IDPRODUTO";
                    oSQL.ParamByName["IDPRODUTO"] = ContainerBuscaEscoamentoParceiroParam.IDProduto;
                }

                if (ContainerBuscaEscoamentoParceiroParam.IDParceiro.HasValue)
                {
                    oSQL.SQL += " AND E.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = ContainerBuscaEscoamentoParceiroParam.IDParceiro;
                }

                if (ContainerBuscaEscoamentoParceiroParam.VendaDireta.HasValue)
                {
                    oSQL.SQL += " AND E.VENDADIRETA  = @VENDADIRETA";
                    oSQL.ParamByName["VENDADIRETA"] = (ContainerBuscaEscoamentoParceiroParam.VendaDireta.Value ? 1 : 0);
                }

                if (ContainerBuscaEscoamentoParceiroParam.IDPropriedade.HasValue)
                {
                    oSQL.SQL += " AND PR.IDPROPRIEDADE  = @IDPRORPIEDADE";
                    oSQL.ParamByName["IDPRORPIEDADE"] = ContainerBuscaEscoamentoParceiroParam.IDPropriedade;
                }

                if (ContainerBuscaEscoamentoParceiroParam.IDParceiroCanal.HasValue)
                {
                    oSQL.SQL += " AND C.IDPARCEIROCANAL  = @IDPARCEIROCANAL";
                    oSQL.ParamByName["IDPARCEIROCANAL"] = ContainerBuscaEscoamentoParceiroParam.IDParceiroCanal;
                }

                // Same web-only user restriction as the asynchronous version, with the same
                // behaviour on a null list.
                if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.SQL += @" AND  E.IDUSUARIOCADASTRO IN (" + string.Join(",", ContainerBuscaEscoamentoParceiroParam.ListIDUsuario) + ")";
                }
                 
                oSQL.SQL += " ORDER BY E.DATAHORACADASTRO DESC";

                return oSQL.Open<ContainerBuscaEscoamentoParceiro>();

            }
        }

        /// <summary>
        /// Unlike the grid queries, this one LEFT JOINs PARCEIRO and has no product filter or date
        /// column. Its filters compare E columns directly, and it returns rows with no ORDER BY, so
        /// their order is left to the database.
        /// </summary>
        public List<ContainerBuscaEscoamentoParceiro> GetListEscoamentoProduto(ContainerBuscaEscoamentoParceiroParam ContainerBuscaEscoamentoParceiroParam)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Every occurrence of the text @IDUSUARIO is replaced with the id's string form;
                // for example, IDUsuario 42 turns "@IDUSUARIO" into "42" before the text is
                // embedded below.
                string spLocalPorUsuario = SP_LOCALPORUSUARIO.Replace("@IDUSUARIO",ContainerBuscaEscoamentoParceiroParam.IDUsuario.ToString());

                oSQL.SQL = @"SELECT DISTINCT E.IDESCOAMENTOPARCEIRO AS IDESCOAMENTOPARCEIRO,	                                 
	                             E.IDSAFRA AS IDSAFRA,
	                             S.DESCRICAO AS DESCRICAOSAFRA,
	                             E.IDPARCEIRO AS IDPARCEIRO,
	                             P.NOME AS DESCRICAOPARCEIRO,  
	                             E.IDPROPRIEDADE AS IDPROPRIEDADE,
	                             PR.DESCRICAO AS DESCRICAOPROPRIEDADE, 
	                             E.VENDADIRETA,
	                             C.IDPARCEIROCLIENTE AS IDPARCEIROCANAL,
	                             PC.NOME AS DESCRICAOPARCEIROCANAL,
                                 E.CODIGO,
                                 E.STATUS
	                             FROM ESCOAMENTOPARCEIRO E
                            LEFT JOIN ESCOAMENTOPRODUTO PP ON E.IDESCOAMENTOPARCEIRO = PP.IDESCOAMENTOPARCEIRO
                            LEFT JOIN SAFRA S ON S.IDSAFRA = E.IDSAFRA
                            LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = E.IDPARCEIRO
                            LEFT JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = E.IDPROPRIEDADE
                            LEFT JOIN PARCEIROCANAL C ON C.IDPARCEIROCANAL = E.IDPARCEIROCANAL 
                            LEFT JOIN PARCEIRO PC ON PC.IDPARCEIRO = C.IDPARCEIROCLIENTE
                            WHERE 1 = 1";

                if (ContainerBuscaEscoamentoParceiroParam.IDParceiro.HasValue)
                {
                    oSQL.SQL += " AND E.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = ContainerBuscaEscoamentoParceiroParam.IDParceiro;
                }

                if (ContainerBuscaEscoamentoParceiroParam.IDPropriedade.HasValue)
                {
                    // Filtering on E.IDPROPRIEDADE rather than PR means a record still matches
                    // even when no PROPRIEDADE row exists for that id.
                    oSQL.SQL += " AND E.IDPROPRIEDADE = @IDPROPRIEDADE";
                    oSQL.ParamByName["IDPROPRIEDADE"] = ContainerBuscaEscoamentoParceiroParam.IDPropriedade;
                }

                if (ContainerBuscaEscoamentoParceiroParam.IDParceiroCanal.HasValue)
                {
                    // This compares E.IDPARCEIROCANAL itself, not the joined canal table, so it
                    // behaves the same whether or not a PARCEIROCANAL row exists.
                    oSQL.SQL += " AND E.IDPARCEIROCANAL = @IDPARCEIROCANAL";
                    oSQL.ParamByName["IDPARCEIROCANAL"] = ContainerBuscaEscoamentoParceiroParam.IDParceiroCanal;
                }

                if (ContainerBuscaEscoamentoParceiroParam.VendaDireta.HasValue)
                {
                    oSQL.SQL += " AND E.VENDADIRETA  = @VENDADIRETA";
                    oSQL.ParamByName["VENDADIRETA"] = (ContainerBuscaEscoamentoParceiroParam.VendaDireta.Value ? 1 : 0);
                }

                // Applied unconditionally, unlike the web-only user filter in the grid methods.
                // Only partners owning at least one LOCAL whose IDLOCAL appears in the substituted
                // subquery are kept.
                oSQL.SQL += @" AND E.IDPARCEIRO IN(SELECT IDPARCEIRO FROM LOCAL WHERE IDLOCAL IN("+spLocalPorUsuario+"))";

                return oSQL.Open<ContainerBuscaEscoamentoParceiro>();

            }
        }

    }
}
