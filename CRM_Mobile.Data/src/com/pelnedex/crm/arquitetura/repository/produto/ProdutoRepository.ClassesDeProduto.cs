/*
 * Reads product and product-class data from the local database for the user and branch that
 * MobileContext reports as current. One method returns the parent ids of matching products as a
 * comma-separated string. The others return class lists built in one of three ways: straight from
 * the user's product grants, from the temporary tables TEMP_PRODUTOSVIGENTESPORUSUARIO and
 * TEMP_CLASSEDEPRODUTO, or after asking RegraPedidoMultiSelecao to create temporary tables. The
 * list queries go through SelectAsync with positional ? parameters, so the order of values in each
 * parameter list must follow the order of placeholders in the SQL text. Where a query checks a
 * validity window, a null end date means open-ended, through COALESCE(end, CURRENT_DATE).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.contracts.produto;
using Newtonsoft.Json.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository : Repository, IProdutoRepository
    {

        /// <summary>
        /// Returns the IDPRODUTOSUPERIOR values of products whose description contains
        /// produtoPesquisar and that the current user may sell, joined as "id, id, id". A product
        /// qualifies through either a direct USUARIOPRODUTO row or a class-level USUARIOPRODUTO row
        /// (IDPRODUTO null). In both cases it must also have an item in a price table that one of
        /// the user's current price conditions reaches.
        /// </summary>
        public async Task<string> GetIdsProdutosSuperiores(String produtoPesquisar)
        {
            // Starts empty and stays so when the query yields no rows, so callers get "" rather
            // than null.
            string result = String.Empty;
            List<Object> parametros = new List<object>();
            // The two UNION halves differ in how the product links to the user. The first joins
            // USUARIOPRODUTO to the product by IDPRODUTO. The second expands a class-level grant
            // to every product of that class and drops any product the same user also holds
            // directly (UP1 is null), so a direct grant decides for that product. Only the second
            // half filters out inactive classes. The TPV subquery, repeated in both halves, keeps
            // products priced in a table whose item, table and condition are valid today.
            string SQL = @"SELECT DISTINCT P.IDPRODUTOSUPERIOR AS IDPRODUTO
                          FROM USUARIOPRODUTO UP 
                          LEFT JOIN PRODUTOCLASSE PC USING(IDPRODUTO)
                          LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                         INNER JOIN PRODUTO P USING(IDPRODUTO)
                         INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                         INNER JOIN (SELECT DISTINCT ITP.IDPRODUTO
                                       FROM ITEMTABELADEPRECO ITP
                                      INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                                      INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                                      INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                                      WHERE CURRENT_DATE BETWEEN CTP.DATAINICIOVIGENCIA AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CURRENT_DATE BETWEEN TP.DATAINICIOVIGENCIA AND COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CURRENT_DATE BETWEEN ITP.DATAINICIOVIGENCIA AND COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO 
                                                                            FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN CTU.DATAINICIOVIGENCIA AND COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND CURRENT_DATE BETWEEN CTR.DATAINICIOVIGENCIA AND COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                           WHERE CTF.IDFILIAL = ?
                                                                             AND CURRENT_DATE BETWEEN CTF.DATAINICIOVIGENCIA AND COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UL.DATAINICIOVIGENCIA AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                             AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                         )) TPV USING(IDPRODUTO)
                         WHERE UM.SIGLA <> 'N/A' 
                           AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                           AND UP.IDUSUARIO = ?
                           AND COALESCE(P.ATIVO, 1) = 1
                           AND P.DESCRICAO LIKE '%' || ? || '%'
                        
                        UNION 
                        SELECT DISTINCT P.IDPRODUTOSUPERIOR AS IDPRODUTO
                          FROM USUARIOPRODUTO UP
                         INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                    AND UP.IDPRODUTO IS NULL
                          LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                         INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                         INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                         INNER JOIN (SELECT DISTINCT ITP.IDPRODUTO
                                       FROM ITEMTABELADEPRECO ITP
                                      INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                                      INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                                      INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                                      WHERE CURRENT_DATE BETWEEN CTP.DATAINICIOVIGENCIA AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CURRENT_DATE BETWEEN TP.DATAINICIOVIGENCIA AND COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CURRENT_DATE BETWEEN ITP.DATAINICIOVIGENCIA AND COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO 
                                                                            FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN CTU.DATAINICIOVIGENCIA AND COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND CURRENT_DATE BETWEEN CTR.DATAINICIOVIGENCIA AND COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                           WHERE CTF.IDFILIAL = ?
                                                                             AND CURRENT_DATE BETWEEN CTF.DATAINICIOVIGENCIA AND COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UL.DATAINICIOVIGENCIA AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                          UNION
                                                                          SELECT IDCONDICAOTABELAPRECO
                                                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                           INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                           WHERE U.IDUSUARIO = ?
                                                                             AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                             AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                             AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                         )) TPV ON TPV.IDPRODUTO = P.IDPRODUTO
                          LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = P.IDPRODUTO
                                                      AND UP1.IDUSUARIO = UP.IDUSUARIO
                         WHERE UM.SIGLA <> 'N/A' 
                           AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                           AND UP.IDUSUARIO = ?
                           AND COALESCE(P.ATIVO, 1) = 1
                           AND UP1.IDUSUARIOPRODUTO IS NULL
                           AND COALESCE(CDP.ATIVO, 1) = 1
                           AND P.DESCRICAO LIKE '%' || ? || '%' ";
            // The sixteen values follow placeholder order. Each half takes two user ids, the
            // branch id, four more user ids (the last binds UP.IDUSUARIO in the outer WHERE), then
            // the search text for the LIKE. The next eight Adds repeat this for the second half,
            // so adding or moving a placeholder in the SQL means moving the matching Add.
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdFilial());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            // A null search becomes an empty string, so the pattern turns into '%%' and matches
            // every non-null description. Binding null would make the LIKE yield null and match
            // nothing.
            parametros.Add(produtoPesquisar ?? String.Empty);
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdFilial());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(produtoPesquisar ?? String.Empty);

            // Rows map onto Produto; the superior id lands in idProduto because of the AS
            // IDPRODUTO alias.
            List<Produto> prods = await SelectAsync<Produto>(SQL, parametros.ToArray());
            if (prods.Count > 0)
            {
                foreach(Produto p in prods){
                    // The separator is appended unless IndexOf puts the item at the last position.
                    // Example: rows with ids 7, 12 and 40 give "7, 12, 40".
                    result += Convert.ToString(p.idProduto) + (prods.IndexOf(p) == (prods.Count - 1) ? "" : ", ");
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the distinct product classes at hierarchy level nivel (1 to 5, default 5),
        /// sorted by description. The classes come from those in TEMP_PRODUTOSVIGENTESPORUSUARIO,
        /// kept only for price tables that a condition ties to the current branch or user. Level 5
        /// is the class stored in the temporary table, and each lower level climbs one
        /// IDCLASSEDEPRODUTOSUPERIOR step.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetClassesDeProdutoDeProdutosPorUsuarioEFilial(int nivel = 5)
        {

            // The temporary table is checked only for a user whose RECEBERDADOSMULTISELECAO flag
            // is 1; this flag lookup runs synchronously on the sync connection. When the flag is 1
            // and the table is absent, the method returns null. This happens before the range
            // check, so an out-of-range nivel also yields null in that case.
            if (DCConnectionSinc.GetConnectionSinc().ExecuteScalar<int>("SELECT RECEBERDADOSMULTISELECAO FROM USUARIO WHERE IDUSUARIO = ?", MobileContext.Instance.getIdUsuario()) == 1)
            {
                if (!(await DCUtils.TabelaBancoExisteAsync("TEMP_PRODUTOSVIGENTESPORUSUARIO")))
                {
                    return null;
                }
            }

            // Levels outside 1..5 are rejected with a plain Exception, so callers only get one of
            // the five levels the alias chain N1 to N5 is built for.
            if (nivel > 5 || nivel < 1){
                throw new Exception("Nível fora do range!!");
            }

            string joinnivel = "";
            List<ClasseDeProduto> result;
            // Adds one inner join per level above the requested one, from N4 down to nivel, each
            // joining the parent of the previous alias. Example: nivel 3 adds N4 on
            // N4.IDCLASSEDEPRODUTO = N5.IDCLASSEDEPRODUTOSUPERIOR, then N3 on N3.IDCLASSEDEPRODUTO
            // = N4.IDCLASSEDEPRODUTOSUPERIOR, and the SELECT reads N3. Nivel 5 adds nothing and
            // reads N5. A class with fewer ancestors than requested drops out of the result.
            for (var i = 4; i >= nivel; i--)
            {
                joinnivel += String.Format("\nINNER JOIN CLASSEDEPRODUTO N{0} ON N{1}.IDCLASSEDEPRODUTO = N{2}.IDCLASSEDEPRODUTOSUPERIOR", i, i, i + 1);
            }

            // {0} and {1} both take nivel, so the id and description come from the same alias; {2}
            // inserts the join chain. The IN subquery keeps price tables that appear in the
            // temporary table and are reached through a branch-level or user-level condition. None
            // of these joins checks validity dates. ORDER BY 2 sorts by DESCRICAO.
            string SQL = String.Format(@"SELECT DISTINCT N{0}.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, N{1}.DESCRICAO AS DESCRICAO
                              FROM (SELECT DISTINCT IDCLASSEDEPRODUTO,IDTABELADEPRECO FROM  TEMP_PRODUTOSVIGENTESPORUSUARIO) TEMP
                             INNER JOIN CLASSEDEPRODUTO N5 ON N5.IDCLASSEDEPRODUTO = TEMP.IDCLASSEDEPRODUTO
                             {2}
                             WHERE IDTABELADEPRECO IN
                             (
	                             SELECT DISTINCT CTP.IDTABELADEPRECO
	                               FROM CONDICAOTABELAPRECOFILIAL CTF
	                              INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDCONDICAOTABELAPRECO = CTF.IDCONDICAOTABELAPRECO
	                              INNER JOIN (SELECT DISTINCT IDCLASSEDEPRODUTO,IDTABELADEPRECO FROM TEMP_PRODUTOSVIGENTESPORUSUARIO) TEMP ON TEMP.IDTABELADEPRECO = CTP.IDTABELADEPRECO
	                              WHERE CTF.IDFILIAL = ?
                           
	                              UNION
	                       
	                              SELECT DISTINCT CTP.IDTABELADEPRECO
	                               FROM CONDICAOTABELAPRECOUSUARIO CTU
	                              INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDCONDICAOTABELAPRECO = CTU.IDCONDICAOTABELAPRECO
	                              INNER JOIN (SELECT DISTINCT IDCLASSEDEPRODUTO,IDTABELADEPRECO FROM TEMP_PRODUTOSVIGENTESPORUSUARIO) TEMP ON TEMP.IDTABELADEPRECO = CTP.IDTABELADEPRECO
	                              WHERE CTU.IDUSUARIO = ?
                             )
                             ORDER BY 2", nivel, nivel, joinnivel);

            // The branch id binds the CTF placeholder and the user id binds the CTU placeholder,
            // in that order.
            List<Object> parametros = new List<object> { MobileContext.Instance.getIdFilial(), MobileContext.Instance.getIdUsuario() };

            result = await SelectAsync<ClasseDeProduto>(SQL, parametros.ToArray());

            // When SelectAsync gives back null, a temporary table is created through
            // RegraPedidoMultiSelecao with -1 for both arguments, and the same SQL and parameters
            // run once more. That second result is returned as it is.
            if (result == null) 
            {
                await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosVigentesPorUsuarioAsync(-1, -1);
                result = await SelectAsync<ClasseDeProduto>(SQL, parametros.ToArray());
            }

            return result;

        }

        /// <summary>
        /// Returns the product classes held in TEMP_CLASSEDEPRODUTO, sorted by description. It
        /// first asks RegraPedidoMultiSelecao to build temporary tables when TEMP_CLASSEDEPRODUTO
        /// does not exist yet or refazerPesquisa is true. The other arguments only steer that build
        /// and do not filter the final query.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetClassesDeProdutoDeProdutosComTabelaDePrecoVigenteAsync(DateTime dataInicioAtendimento, long? idLocalFaturamento, long idProdutoPesquisar = -1, bool pesquisaPorSimilaridade = false, bool refazerPesquisa = false)
        {
            // The empty list is replaced by the query result further down, so its contents are
            // never returned.
            List<ClasseDeProduto> result = new List<ClasseDeProduto>();

            // refazerPesquisa forces the build even when the table already exists.
            if (await DCUtils.TabelaBancoExisteAsync("TEMP_CLASSEDEPRODUTO") == false || refazerPesquisa)
            {
                // With the default DateTime no build is requested, even if the table is absent or
                // refazerPesquisa is set; the read below runs either way.
                if (dataInicioAtendimento != default(DateTime))
                {
                    // A positive idProdutoPesquisar selects one of the two named consultations.
                    // Zero or the default -1 falls through to the general overload, which takes
                    // only the date and billing location.
                    if (idProdutoPesquisar > 0)
                    {
                        if (pesquisaPorSimilaridade)
                        {
                            // Similarity mode passes 0 as the product id, so idProdutoPesquisar
                            // only chooses this branch and is not forwarded. dataInicioAtendimento
                            // goes in as both the first and the fifth argument.
                            await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosAsync(dataInicioAtendimento, idLocalFaturamento, 0, "", dataInicioAtendimento, "CONSULTA_SIMILARIDADE");
                        }
                        else
                        {
                            // Single-product mode forwards idProdutoPesquisar along with the mode
                            // name CONSULTA_PRODUTO_UNICO; the other arguments match the
                            // similarity call.
                            await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosAsync(dataInicioAtendimento, idLocalFaturamento, idProdutoPesquisar, "", dataInicioAtendimento, "CONSULTA_PRODUTO_UNICO");
                        }
                    }
                    else{
                        await RegraPedidoMultiSelecao.CriaTabelaTemporariaProdutosAsync(dataInicioAtendimento, idLocalFaturamento);
                    }
                }
            }

            // The table is only read here, not written; the query has no placeholders, so the
            // parameter list below stays empty.
            string SQL = @"SELECT IDCLASSEDEPRODUTO, DESCRICAO FROM TEMP_CLASSEDEPRODUTO ORDER BY DESCRICAO";

            List<Object> parametros = new List<Object>();

            result = await SelectAsync<ClasseDeProduto>(SQL, parametros.ToArray());

            return result;
        }

        /// <summary>
        /// Returns every active class of the products the current user holds through current
        /// USUARIOPRODUTO rows, whether granted per product or per class. It skips products whose
        /// sale unit has sigla 'N/A' and inactive products. No price table or temporary table takes
        /// part, unlike in the other methods here.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetClassesDeProdutoDeProdutosAsync()
        {

            List<Object> parametros = new List<Object>();

            // One user id per UNION half, each binding UP.IDUSUARIO.
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());

            // The first half reaches the class through LEFT JOINs. A product with no PRODUTOCLASSE
            // row therefore still passes COALESCE(CDP.ATIVO, 1) = 1 and contributes a row with a
            // null id and description. The second half uses INNER JOINs and returns only real
            // classes. DATE() compares the grant start as a date only, so a start stamped with a
            // time on the current day still matches.
            string SQL = @"SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                        CDP.DESCRICAO AS DESCRICAO
                          FROM USUARIOPRODUTO UP 
                          LEFT JOIN PRODUTOCLASSE PC USING(IDPRODUTO)
                          LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                         INNER JOIN PRODUTO P USING(IDPRODUTO)
                         INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                         WHERE UM.SIGLA <> 'N/A' 
                           AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                           AND UP.IDUSUARIO = ?
                           AND COALESCE(P.ATIVO, 1) = 1
                           AND COALESCE(CDP.ATIVO, 1) = 1
                        UNION
                        SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                        CDP.DESCRICAO AS DESCRICAO
                          FROM USUARIOPRODUTO UP
                         INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                    AND UP.IDPRODUTO IS NULL
                         INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                         INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                         INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                         
                         WHERE UM.SIGLA <> 'N/A' 
                           AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                           AND UP.IDUSUARIO = ?                                        
                           AND COALESCE(P.ATIVO, 1) = 1
                          
                           AND COALESCE(CDP.ATIVO, 1) = 1";




            // The SelectAsync result is returned directly, with no empty or null handling here.
            return await SelectAsync<ClasseDeProduto>(SQL, parametros.ToArray());

        }
    }
}
