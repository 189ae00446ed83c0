/*
 * Builds and runs read-only SQL queries that feed an approval-pending search. Each method returns
 * rows as ContainerBuscaAprovacaoPendente objects, or, for order items, as
 * ContainerBuscaAprovacaoPendentePVPedidoItens. Every method follows the same path: it gets a
 * query object from Contexto.Util bound to the DAO's TransactionDB, builds optional WHERE
 * fragments and named parameters, assigns SQL, then calls Open inside a using block. Branch and
 * order ID lists are joined as text into IN clauses, while a single optional ID usually goes
 * through ParamByName. Several methods read the business-group ID from Contexto.Instance, so that
 * context must be set before any call.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data-access object over ContainerBuscaAprovacaoPendente; every method here only runs SELECT
    /// statements, and the connection and transaction come from AbstractDAO.
    /// </summary>
    public class ContainerBuscaAprovacaoPendenteDAO : AbstractDAO<ContainerBuscaAprovacaoPendente>
    {
        /// <summary>
        /// Both arguments are optional and go straight to the base class; TransactionDB is later
        /// passed to each SQLQueryNewInstance call, so supplying one makes these reads run inside
        /// the caller's transaction.
        /// </summary>
        public ContainerBuscaAprovacaoPendenteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns orders in the Pendente situation for the given branches, optionally narrowed to
        /// one order, with up to five extra computed columns when running on the web with a grid
        /// layout. The caller must supply at least one branch ID, because the array is written into
        /// the IN list as it stands.
        /// </summary>
        public List<ContainerBuscaAprovacaoPendente> GetListPedidosBloqueadosByFilial(long[] IDsFilial, long? IDPVPedido = null, List<ParametroGrid> ParametroGridList = null)
        {
            // The using block disposes the query object after Open has produced its list, on
            // success or on an exception.
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sqlPVPedido = "";
                // The placeholder and its parameter are added together, so the parameter exists
                // only when the SQL actually references it.
                if (IDPVPedido != null)
                {
                    sqlPVPedido = " AND PED.IDPVPEDIDO = @IDPVPEDIDO";
                    SQLQuery.ParamByName["IDPVPEDIDO"] = (long)IDPVPedido;
                }

                // Each optional column fragment stays empty unless its grid column is visible; an
                // empty string adds nothing to the SELECT list.
                string sqlTipodemaquina = string.Empty;
                string sqlProduto = string.Empty;
                string sqlChassi = string.Empty;
                string sqlClassedeProduto = string.Empty;
                string sqlInicioGarantiaData = string.Empty;
                // Outside the web context, or with a null grid list, all five fragments stay empty
                // and the result has only the base columns.
                if (Contexto.Instance.ContextoWeb() && ParametroGridList != null)
                {
                    // Only visible columns count, and List<string>.Contains compares names exactly
                    // and case-sensitively, so a grid column must match the strings below letter
                    // for letter.
                    var lista = ParametroGridList.Where(x => x.ColunaVisivel == SimNaoEnum.Sim).Select(x => x.Coluna).ToList();

                    // Each fragment starts with a comma so it can follow the base column list
                    // directly.
                    if (lista.Contains("TipodeMaquinaDescricao"))
                    {
                        // TIPODEMAQUINADESCRICAO counts opportunity rows reached from the outer
                        // order PED through used machinery, items, product and opportunity. A
                        // count of exactly 1 yields that opportunity's TIPODEMAQUINA, 0 yields the
                        // text '0', and anything higher yields null. The count is over joined
                        // rows, not distinct opportunities, so an order with one opportunity but
                        // two used machines counts 2 and gets null.
                        sqlTipodemaquina = @"
                        , CASE WHEN (SELECT COUNT(OP.IDOPORTUNIDADE)                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOMAQUINARIOUSADO PM ON PM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN MAQUINA MN ON MN.IDMAQUINA = PM.IDMAQUINA
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                INNER JOIN OPORTUNIDADE_PRODUTO OPP ON OPP.IDPRODUTO = P.IDPRODUTO
	                                INNER JOIN OPORTUNIDADE OP ON OP.IDOPORTUNIDADE = OPP.IDOPORTUNIDADE
	                                WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO) = 1 THEN 
	                                
	                                (SELECT OP.TIPODEMAQUINA                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOMAQUINARIOUSADO PM ON PM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN MAQUINA MN ON MN.IDMAQUINA = PM.IDMAQUINA
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                INNER JOIN OPORTUNIDADE_PRODUTO OPP ON OPP.IDPRODUTO = P.IDPRODUTO
	                                INNER JOIN OPORTUNIDADE OP ON OP.IDOPORTUNIDADE = OPP.IDOPORTUNIDADE
	                                WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO)
	                                
	                            WHEN (SELECT COUNT(OP.IDOPORTUNIDADE)                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOMAQUINARIOUSADO PM ON PM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN MAQUINA MN ON MN.IDMAQUINA = PM.IDMAQUINA
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                INNER JOIN OPORTUNIDADE_PRODUTO OPP ON OPP.IDPRODUTO = P.IDPRODUTO
	                                INNER JOIN OPORTUNIDADE OP ON OP.IDOPORTUNIDADE = OPP.IDOPORTUNIDADE
	                                WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO) = 0 then '0' 
	                                
	                                ELSE                                
                                
	                                null
	                                
	                                END  TIPODEMAQUINADESCRICAO ";
                    }

                    if (lista.Contains("ProdutoDescricao"))
                    {
                        // PRODUTODESCRICAO uses the same three-way CASE over the order's item
                        // rows. One item gives its product description and no items gives '0'. Two
                        // items count 2 and give null, even when both carry the same product.
                        sqlProduto = @"
                            , CASE WHEN (SELECT COUNT(P.IDPRODUTO)                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO) = 1 THEN 
	                                
	                                (SELECT P.descricao                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO)
	                                
	                                
	                                WHEN (SELECT COUNT(P.IDPRODUTO)                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO) = 0 THEN '0'
	                                
	                                ELSE
	                                
	                                null
	                                
                                   END PRODUTODESCRICAO ";
                    }

                    if (lista.Contains("ChassiDescricao"))
                    {
                        // CHASSIDESCRICAO counts items that have either a free-text CHASSI or an
                        // IDPRODUTOCHASSI. With exactly one such item, it returns the free-text
                        // value when set, otherwise the CHASSI of the PRODUTOCHASSI row found by
                        // the LEFT JOIN. None gives '0' and several give null.
                        sqlChassi = @"
                            , CASE WHEN (SELECT COUNT(PVITEM.IDPVPEDIDOITEM)                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                              WHERE (PVITEM.CHASSI IS NOT NULL OR PVITEM.IDPRODUTOCHASSI IS NOT NULL) AND PED.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO) = 1 THEN 
	                                
	                                (SELECT CASE WHEN PVITEM.CHASSI IS NULL THEN CHASSI.CHASSI ELSE PVITEM.CHASSI END                           " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
						 LEFT JOIN PRODUTOCHASSI CHASSI ON CHASSI.IDPRODUTOCHASSI = PVITEM.IDPRODUTOCHASSI
	                                WHERE (PVITEM.CHASSI IS NOT NULL OR PVITEM.IDPRODUTOCHASSI IS NOT NULL) AND PED.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO)
	                                
	                                 WHEN (SELECT COUNT(PVITEM.IDPVPEDIDOITEM)                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                               WHERE (PVITEM.CHASSI IS NOT NULL OR PVITEM.IDPRODUTOCHASSI IS NOT NULL) AND PED.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO) = 0 THEN '0'
	                                
	                                ELSE
                                    
                                    NULL
                                    
                                     END CHASSIDESCRICAO ";
                    }

                    if (lista.Contains("ClassedeProdutoDescricao"))
                    {
                        // CLASSEDEPRODUTODESCRICAO counts item-to-class rows, so a single item
                        // whose product belongs to two classes counts 2 and yields null. Only one
                        // item with one class yields the class description, and no class at all
                        // yields '0'.
                        sqlClassedeProduto = @"
                            , CASE WHEN (SELECT COUNT(CDP.IDCLASSEDEPRODUTO)                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
	                                INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
	                                WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO) = 1 THEN 
	                                
	                                (SELECT CDP.DESCRICAO                                    " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
	                                INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
	                                WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO) 
	                                
	                                 WHEN (SELECT COUNT(CDP.IDCLASSEDEPRODUTO)                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
	                                INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
	                                WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO) = 0 then '0'
	                                
	                                ELSE
                                    
	                                null
                                    
                                     END CLASSEDEPRODUTODESCRICAO ";
                    }

                    if (lista.Contains("DataInicioGarantiaDescricao"))
                    {
                        // DATAINICIOGARANTIADESCRICAO counts items with a warranty start date. One
                        // such item gives that date, none gives a fixed date literal, and several
                        // give null. The whole CASE is wrapped in TO_CHAR with 'DD/MM/YYYY', so
                        // the column always arrives as text.
                        sqlInicioGarantiaData = @"
                            ,TO_CHAR(CASE WHEN (SELECT COUNT(PVITEM.IDPVPEDIDOITEM)                                                               " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                               WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO AND PVITEM.DATAINICIOGARANTIA IS NOT NULL) = 1 THEN 

	                               
	                               (SELECT PVITEM.DATAINICIOGARANTIA                                    " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                               WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO AND PVITEM.DATAINICIOGARANTIA IS NOT NULL)
	                               
	                               WHEN (SELECT COUNT(PVITEM.IDPVPEDIDOITEM)                                                                " +
@"FROM
	                                PVPEDIDO
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
	                               WHERE PVPEDIDO.IDPVPEDIDO = PED.IDPVPEDIDO AND PVITEM.DATAINICIOGARANTIA IS NOT NULL) = 0 THEN '1900-01-01'
	                               
	                               ELSE
                               	
                               		NULL
	                               
	                               END, 'DD/MM/YYYY') DATAINICIOGARANTIADESCRICAO  ";
                    }
                }

                // The base columns are always present and the five fragments follow in a fixed
                // order. QUANTIDADEDEPEDIDOITENS counts the order's item rows. The inner JOINs to
                // partner, branch, location and registering user drop any order missing one of
                // them. The optional single-order filter is appended last, after the branch IN
                // list.
                SQLQuery.SQL =
                    @"  SELECT
	                                PED.IDPVPEDIDO
	                                , PED.CODIGO AS CODIGOPVPEDIDO
	                                , PAR.IDPARCEIRO
	                                , PAR.NOME AS NOMEPARCEIRO
	                                , PED.VALORTOTALLIQUIDO
	                                , PED.MARGEMPERCENTUAL AS MARGEMGERAL
	                                , VEND.IDUSUARIO AS IDVENDEDOR
	                                , VEND.NOME AS NOMEVENDEDOR
	                                , FI.IDFILIAL
	                                , LOFI.DESCRICAO AS NOMEFILIAL
	                                , PED.DATAMOVIMENTO
	                                , PED.DATAVALIDADE
                                    , PED.IDPVTIPODENEGOCIACAO AS IDPVTIPODENEGOCIACAO
                                    ,(SELECT COUNT(P.IDPVPEDIDO) FROM PVPEDIDOITEM P WHERE P.IDPVPEDIDO = PED.IDPVPEDIDO) AS QUANTIDADEDEPEDIDOITENS

                                    " + sqlTipodemaquina +
                                    @"
                                    " + sqlProduto +
                                    @"
                                    " + sqlChassi +
                                    @"
                                    " + sqlClassedeProduto +
                                    @"
                                    " + sqlInicioGarantiaData +
                                    @"

                                FROM
	                                PVPEDIDO PED
	                                JOIN PARCEIRO PAR
		                                ON PAR.IDPARCEIRO = PED.IDPARCEIRO
	                                JOIN FILIAL FI
		                                ON FI.IDFILIAL = PED.IDFILIAL
	                                JOIN LOCAL LOFI
		                                ON LOFI.IDLOCAL = FI.IDLOCAL
	                                JOIN USUARIO VEND
		                                ON VEND.IDUSUARIO = PED.IDUSUARIOCADASTRO
                                WHERE
	                                PED.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                                AND PED.SITUACAO = @SITUACAO
	                                AND PED.IDFILIAL IN (" + string.Join(", ", IDsFilial) + @")
                                    " + sqlPVPedido;
                // Restricts results to the business group held by the current context.
                SQLQuery.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                // Only orders in the Pendente situation are listed; other situations never appear
                // in this method's result.
                SQLQuery.ParamByName["SITUACAO"] = PVPedidoSituacaoEnum.Pendente;

                // Executes the assembled SQL with the bound parameters and maps each row onto a
                // ContainerBuscaAprovacaoPendente.
                return SQLQuery.Open<ContainerBuscaAprovacaoPendente>();
            }
        }

        /// <summary>
        /// Returns one row per order item with machine type, product class, product, chassis and
        /// warranty start date. There is no situation or branch filter here. A null or empty list
        /// drops the order filter entirely, so every order item in the business group is returned.
        /// </summary>
        public List<ContainerBuscaAprovacaoPendentePVPedidoItens> GetListPedidosItensBloqueadosByFilial(List<long> IDPVPedidoList)
        {
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sqlPVPedidoID = "";
                // Both the null and the empty check guard the join; for example, IDs 10 and 11
                // produce " AND PED.IDPVPEDIDO IN (10, 11) ".
                if (IDPVPedidoList != null && IDPVPedidoList.Count > 0)
                {
                    sqlPVPedidoID = " AND PED.IDPVPEDIDO IN (" + string.Join(", ", IDPVPedidoList) + ") ";
                }

                // DISTINCT collapses rows repeated by the LEFT JOINs to used machinery and
                // machine, whose columns are not selected. The product-class join still gives one
                // row per class, so an item whose product has two classes appears twice. The
                // opportunity is reached through the item's own IDOPORTUNIDADE_PRODUTO, not
                // through the product as in the per-order columns above. TIPODEMAQUINA 1 and 0 map
                // to the texts returned by the TZ calls, which are written between single quotes;
                // any other value or null maps to an empty string.
                SQLQuery.SQL =
                    @"  SELECT DISTINCT
	                                PED.IDPVPEDIDO
	                                , PED.CODIGO AS CODIGOPVPEDIDO
	                                , PVITEM.IDPVPEDIDOITEM
	                                , CASE WHEN OP.TIPODEMAQUINA = 1 THEN '" + TZ.TXT_USADA() + @"'
                                           WHEN OP.TIPODEMAQUINA = 0 THEN '" + TZ.TXT_NOVA() + @"'
                                           ELSE '' END AS TIPODEMAQUINA
                                    , CDP.DESCRICAO AS CLASSEDEPRODUTO
                                    , P.DESCRICAO AS DESCRICAOPRODUTO
                                    , PCH.CHASSI AS PRODUTOCHASSIDESCRICAO
                                    , PVITEM.CHASSI AS CHASSI
                                    , PVITEM.DATAINICIOGARANTIA                                    
                                FROM
	                                PVPEDIDO PED
	                                LEFT JOIN PVPEDIDOMAQUINARIOUSADO PM ON PM.IDPVPEDIDO = PED.IDPVPEDIDO
	                                LEFT JOIN MAQUINA MN ON MN.IDMAQUINA = PM.IDMAQUINA
	                                INNER JOIN PVPEDIDOITEM PVITEM ON PVITEM.IDPVPEDIDO = PED.IDPVPEDIDO
	                                LEFT JOIN PRODUTO P ON P.IDPRODUTO = PVITEM.IDPRODUTO
	                                LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
	                                LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
	                                LEFT JOIN OPORTUNIDADE_PRODUTO OPP ON OPP.IDOPORTUNIDADE_PRODUTO = PVITEM.IDOPORTUNIDADE_PRODUTO
	                                LEFT JOIN OPORTUNIDADE OP ON OP.IDOPORTUNIDADE = OPP.IDOPORTUNIDADE
	                                LEFT JOIN PRODUTOCHASSI PCH ON PVITEM.IDPRODUTOCHASSI = PCH.IDPRODUTOCHASSI
                                WHERE
                                    PED.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                                " + sqlPVPedidoID;
                // The business group is the only bound parameter; the order IDs are already part
                // of the SQL text.
                SQLQuery.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                // Results are mapped onto the item container type rather than
                // ContainerBuscaAprovacaoPendente.
                return SQLQuery.Open<ContainerBuscaAprovacaoPendentePVPedidoItens>();
            }
        }

        /// <summary>
        /// Returns orders in the given branches that sit in any of three situations:
        /// AguardandoAprovacaoFrete, AguardandoAprovacaoEmitente or Pendente. The order list is
        /// optional, and a null or empty list means no order filter. The columns match the base
        /// list of GetListPedidosBloqueadosByFilial, without the item count or computed columns.
        /// </summary>
        public List<ContainerBuscaAprovacaoPendente> GetListPedidosParaNotificacaoByFilial(long[] IDsFilial, List<long> IDPVPedido = null)
        {
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sqlWhere = "";
                if (IDPVPedido != null && IDPVPedido.Count > 0)
                {
                    // The IDs are joined with a bare comma; for example, 5 and 6 give " AND
                    // PED.IDPVPEDIDO IN (5,6)".
                    sqlWhere = " AND PED.IDPVPEDIDO IN (" + string.Join(",", IDPVPedido) + ")";
                }

                // string.Format fills slots 0 to 2 with the situation enum values cast to long,
                // slot 3 with the branch list and slot 4 with the optional order filter. The SQL
                // contains no other braces, so Format sees only these slots.
                SQLQuery.SQL =
                    string.Format(@"  SELECT
	                                PED.IDPVPEDIDO
	                                , PED.CODIGO AS CODIGOPVPEDIDO
	                                , PAR.IDPARCEIRO
	                                , PAR.NOME AS NOMEPARCEIRO
	                                , PED.VALORTOTALLIQUIDO
	                                , PED.MARGEMPERCENTUAL AS MARGEMGERAL
	                                , VEND.IDUSUARIO AS IDVENDEDOR
	                                , VEND.NOME AS NOMEVENDEDOR
	                                , FI.IDFILIAL
	                                , LOFI.DESCRICAO AS NOMEFILIAL
	                                , PED.DATAMOVIMENTO
	                                , PED.DATAVALIDADE
                                FROM
	                                PVPEDIDO PED
	                                JOIN PARCEIRO PAR
		                                ON PAR.IDPARCEIRO = PED.IDPARCEIRO
	                                JOIN FILIAL FI
		                                ON FI.IDFILIAL = PED.IDFILIAL
	                                JOIN LOCAL LOFI
		                                ON LOFI.IDLOCAL = FI.IDLOCAL
	                                JOIN USUARIO VEND
		                                ON VEND.IDUSUARIO = PED.IDUSUARIOCADASTRO
                                WHERE
	                                PED.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                                AND PED.SITUACAO IN ({0}, {1}, {2})
	                                AND PED.IDFILIAL IN ({3})
                                    {4}"
                        , (long)PVPedidoSituacaoEnum.AguardandoAprovacaoFrete
                        , (long)PVPedidoSituacaoEnum.AguardandoAprovacaoEmitente
                        , (long)PVPedidoSituacaoEnum.Pendente, string.Join(", ", IDsFilial), sqlWhere);
                // Business group is bound by name, while the situations and branches are part of
                // the formatted text.
                SQLQuery.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                

                return SQLQuery.Open<ContainerBuscaAprovacaoPendente>();
            }
        }

        /// <summary>
        /// Lists rows from SOLICITACAODIREITOESQUECIMENTO with the requesting user's name. There is
        /// no branch, group or status filter, so a null ID returns every request. The inner JOIN to
        /// USUARIO drops requests whose requesting user is missing.
        /// </summary>
        public List<ContainerBuscaAprovacaoPendente> GetListDireitoEsquecimentoBloqueados(long? IDSolicitacaoDireitoEsquecimento = null)
        {
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sqlSolicitacaoDireitoEsquecimento = "";
                // The optional filter and its parameter are added together; the value is cast from
                // long? to long only after the null check.
                if (IDSolicitacaoDireitoEsquecimento != null)
                {
                    sqlSolicitacaoDireitoEsquecimento = " AND SDE.IDSOLICITACAODIREITOESQUECIMENTO = @IDSolicitacaoDireitoEsquecimento";
                    SQLQuery.ParamByName["IDSOLICITACAODIREITOESQUECIMENTO"] = (long)IDSolicitacaoDireitoEsquecimento;
                }

                // WHERE 1 = 1 lets the optional fragment begin with AND whether or not it is
                // present.
                SQLQuery.SQL =
                    @"  SELECT
                                          SDE.IDSOLICITACAODIREITOESQUECIMENTO
                                        , SDE.IDUSUARIOSOLICITACAO
                                        , SDE.CPF
                                        , SDE.CODIGO AS CODIGOCAMPO                                        
                                        , SDE.STATUS AS STATUSSOLICITACAO
                                        , CONS.NOME AS NOMECONSULTOR
                                        , SDE.DATAHORASOLICITACAO
                                        , CONS.IDUSUARIO AS IDCONSULTORLGPD
                                    FROM
                                        SOLICITACAODIREITOESQUECIMENTO SDE
                                        JOIN USUARIO CONS
                                            ON CONS.IDUSUARIO = SDE.IDUSUARIOSOLICITACAO
                                   WHERE 1 = 1 
                                        " + sqlSolicitacaoDireitoEsquecimento;

                // Rows map onto the shared container; STATUSSOLICITACAO and IDCONSULTORLGPD are
                // the aliases this query contributes.
                return SQLQuery.Open<ContainerBuscaAprovacaoPendente>();
            }
        }

        /// <summary>
        /// Returns demonstration fields in the given branches, optionally a single one, with no
        /// filter on situation. Both CD.SITUACAO and CD.SITUACAOCAMPODEMONSTRATIVO are returned for
        /// the caller to judge. The contact is a LEFT JOIN, so fields without a contact stay in the
        /// result with null contact columns. Fields missing a partner, property or registering user
        /// are dropped by the inner JOINs.
        /// </summary>
        public List<ContainerBuscaAprovacaoPendente> GetListCampoDemonstrativoBloqueadosByFilial(long[] IDsFilial, long? IDCampoDemonstrativo = null)
        {
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sqlCampoDemonstrativo = "";
                // Adds the single-field filter and binds its value only when an ID is given.
                if (IDCampoDemonstrativo != null)
                {
                    sqlCampoDemonstrativo = " AND CD.IDCampoDemonstrativo = @IDCAMPODEMONSTRATIVO";
                    SQLQuery.ParamByName["IDCAMPODEMONSTRATIVO"] = (long)IDCampoDemonstrativo;
                }

                // The branch array is written into the IN list as text, so at least one branch
                // must be supplied.
                SQLQuery.SQL =
                    @"  SELECT
                                          CD.IDCAMPODEMONSTRATIVO
                                        , CD.IDCONTATO
                                        , CD.CODIGO AS CODIGOCAMPO
                                        , PAR.IDPARCEIRO
                                        , PAR.NOME AS NOMEPARCEIRO
                                        , CON.IDCONTATO
                                        , CON.NOME AS NOMECONTATO
                                        , PRO.IDPROPRIEDADE
                                        , PRO.DESCRICAO AS NOMEPROPIEDADE
                                        , PRO.AREATOTAL AS AREATOTALPROPIEDADE
                                        , CD.DATAHORACADASTRO AS DATACADASTRO 
                                        , CONS.IDUSUARIO AS IDCONSULTOR 
                                        , CONS.NOME AS NOMECONSULTOR
                                        , CD.SITUACAO AS STATUSCAMPODEMONSTRATIVO
                                        , CD.SITUACAOCAMPODEMONSTRATIVO AS SITUACAOPROCESSOCAMPODEMONSTRATIVO 
                                        ,CD.IDFILIAL IDFILIAL
                                    FROM
                                        CAMPODEMONSTRATIVO CD
                                        JOIN PARCEIRO PAR
                                            ON PAR.IDPARCEIRO = CD.IDPARCEIRO    
                                        LEFT JOIN CONTATO CON
                                            ON CON.IDCONTATO = CD.IDCONTATO
                                        JOIN PROPRIEDADE PRO
                                            ON PRO.IDPROPRIEDADE = CD.IDPROPRIEDADE
                                        JOIN USUARIO CONS
                                            ON CONS.IDUSUARIO = CD.IDUSUARIOCADASTRO
                                   WHERE                
	                                    CD.IDFILIAL IN (" + string.Join(", ", IDsFilial) + @")
                                        " + sqlCampoDemonstrativo;

                return SQLQuery.Open<ContainerBuscaAprovacaoPendente>();
            }
        }

        /// <summary>
        /// Returns credit proposals, optionally a single one, with no branch, group or status
        /// filter; with a null ID every proposal is listed. Category, partner and user are inner
        /// JOINs, while modality and bank are LEFT JOINs that leave those descriptions null when
        /// absent.
        /// </summary>
        public List<ContainerBuscaAprovacaoPendente> GetListPropostaCreditoBloqueadosByFilial(long? IDPropostaCredito = null)
        {
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sqlPropostaCredito = "";
                // Adds the single-proposal filter and binds its value only when an ID is given.
                if (IDPropostaCredito != null)
                {
                    sqlPropostaCredito = " AND PC.IDPROPOSTACREDITO = @IDPROPOSTACREDITO";
                    SQLQuery.ParamByName["IDPROPOSTACREDITO"] = (long)IDPropostaCredito;
                }

                // DATASEMAFARO and DIASPENDENTES are both today's date minus the registration
                // date. A proposal registered three days ago therefore gets 3 in both.
                SQLQuery.SQL =
                    @"  SELECT
                                          PC.IDPROPOSTACREDITO
                                        , PC.CODIGO AS CODIGOPROPOSTA
                                        , PC.VALORSOLICITADO
                                        , PC.VALORAPROVADO
                                        , PC.VALORSOLICITADO
                                        , PC.VALORFINANCIADOBANCO AS VALORFINANCIADO
                                        , PC.DATAINICIOVIGENCIA
                                        , PC.DATAFIMVIGENCIA
                                        , C.DESCRICAO AS MODALIDADEFINANCIAMENTO
						                    , D.DESCRICAO AS FINANCIADOPOR
                                        , CC.DESCRICAO AS CATEGORIACREDITO
                                        , PAR.IDPARCEIRO
                                        , PAR.NOME AS NOMEPARCEIRO
                                        , CONS.IDUSUARIO AS IDUSUARIO 
                                        , CONS.NOME AS NOMEUSUARIO
                                        , DATE(PC.DATACADASTRO)
                                        , CURRENT_DATE - DATE(PC.DATACADASTRO) AS DATASEMAFARO
                                        , CURRENT_DATE - DATE(PC.DATACADASTRO) AS DIASPENDENTES
                                    FROM
                                        PROPOSTACREDITO PC
                                        JOIN CATEGORIACREDITO CC
                                            ON CC.IDCATEGORIACREDITO = PC.IDCATEGORIACREDITO
                                        JOIN PARCEIRO PAR
                                            ON PAR.IDPARCEIRO = PC.IDPARCEIRO    
                                        JOIN USUARIO CONS
                                            ON CONS.IDUSUARIO = PC.IDUSUARIO
                                        LEFT JOIN MODALIDADEFINANCIAMENTO C 
                                            ON PC.IDMODALIDADEFINANCIAMENTO = C.IDMODALIDADEFINANCIAMENTO
						                    LEFT JOIN BANCOCOOPERATIVA D 
                                            ON PC.IDBANCOCOOPERATIVA = D.IDBANCOCOOPERATIVA
                                   WHERE 1 = 1               
                                        " + sqlPropostaCredito;

                return SQLQuery.Open<ContainerBuscaAprovacaoPendente>();
            }
        }

        /// <summary>
        /// Returns applied questionnaires linked to demonstration fields in the given branches,
        /// optionally one questionnaire. All joins are LEFT, but the WHERE on CD.IDFILIAL removes
        /// questionnaires with no matching field, because a null branch never matches the IN list.
        /// The product description comes through the field-product link and is null when that link
        /// is absent.
        /// </summary>
        public List<ContainerBuscaAprovacaoPendente> GetListAvaliacaoCampoDemonstrativoBloqueadosByFilial(long[] IDsFilial, long? IDQuestionarioGeralAplicado = null)
        {
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sqlAvaliacaoCampoDemonstrativo = "";
                // Adds the single-questionnaire filter and binds its value only when an ID is
                // given.
                if (IDQuestionarioGeralAplicado != null)
                {
                    sqlAvaliacaoCampoDemonstrativo = " AND QGA.IDQuestionarioGeralAplicado = @IDQUESTIONARIOGERALAPLICADO";
                    SQLQuery.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = (long)IDQuestionarioGeralAplicado;
                }

                // Every alias carries an AVALIACAO suffix, which keeps these columns apart from
                // the names the other queries write into the same container type.
                SQLQuery.SQL =
                    @"  SELECT QGA.IDQUESTIONARIOGERALAPLICADO AS IDQUESTIONARIOGERALAPLICADO
                                     , QGA.IDQUESTIONARIOGERAL AS IDQUESTIONARIOGERAL
                                     , QGA.IDCAMPODEMONSTRATIVO AS IDCAMPODEMONSTRATIVOAVALIACAO
                                     , QGA.IDCAMPODEMONSTRATIVOPRODUTO AS IDCAMPODEMONSTRATIVOPRODUTOAVALIACAO
                                     , QGA.SITUACAO AS QUESTIONARIOGERALAPLICADOSITUACAO
                                     , QGA.DATAHORACADASTRO AS DATACADASTROAVALIACAO
                                     , CD.IDUSUARIOCADASTRO AS IDCONSULTORAVALIACAO
                                     , CD.AREACAMPODEMONSTRATIVO AS AREACAMPODEMONSTRATIVOAVALIACAO
                                     , PAR.IDPARCEIRO AS IDPARCEIROAVALIACAO
                                     , PAR.NOME AS NOMEPARCEIROAVALIACAO
                                     , PRO.IDPROPRIEDADE AS IDPROPRIEDADEAVALIACAO
                                     , PRO.DESCRICAO AS DESCRICAOPROPRIEDADEAVALIACAO
                                     , CONS.NOME AS NOMECONSULTORAVALIACAO
                                     , CD.CODIGO AS CODIGOCAMPODEMONSTRATIVOAVALIACAO
                                     , P.DESCRICAO AS DESCRICAOPRODUTOCAMPODEMONSTRATIVOAVALIACAO
                                  FROM QUESTIONARIOGERALAPLICADO QGA
                                  LEFT JOIN CAMPODEMONSTRATIVO CD ON CD.IDCAMPODEMONSTRATIVO = QGA.IDCAMPODEMONSTRATIVO
                                  LEFT JOIN CAMPODEMONSTRATIVOPRODUTO CDP ON CDP.IDCAMPODEMONSTRATIVOPRODUTO = QGA.IDCAMPODEMONSTRATIVOPRODUTO
                                  LEFT JOIN PRODUTO P ON P.IDPRODUTO = CDP.IDPRODUTO
                                  LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = CD.IDPARCEIRO
                                  LEFT JOIN PROPRIEDADE PRO ON PRO.IDPROPRIEDADE = CD.IDPROPRIEDADE
                                  LEFT JOIN USUARIO CONS ON CONS.IDUSUARIO = CD.IDUSUARIOCADASTRO
                                   WHERE                
	                                    CD.IDFILIAL IN (" + string.Join(", ", IDsFilial) + @")
                                        " + sqlAvaliacaoCampoDemonstrativo;

                return SQLQuery.Open<ContainerBuscaAprovacaoPendente>();
            }
        }

        /// <summary>
        /// Lists finished used-machine evaluations in the given branches. The LEFT JOINs to the technical, commercial and
        /// financial evaluations and the join to PARCEIROMAQUINA can repeat an evaluation. None of
        /// their columns are selected, so DISTINCT folds the repeats back to one row. Because
        /// PARCEIROMAQUINA is an INNER JOIN, a machine with no partner link leaves its evaluation
        /// out. DESCRICAOETAPA is always NULL here.
        /// </summary>
        public List<ContainerBuscaAprovacaoPendente> GetListAvaliacaoMaquinaUsadaBloqueadosByFilial(long[] IDsFilial, long? IDAvaliacaoMaquinaAplicada = null)
        {
            // The Finalizado situation is always applied, written into the SQL as its numeric
            // value. The filter is built before the query object exists because it does not use
            // SQLQuery.
            string sqlAvaliacaoCampoDemonstrativo = " AND AMA.SITUACAO = " + System.Convert.ToInt64(AvaliacaoMaquinaSituacao.Finalizado) + " ";
            // The optional ID is concatenated as text rather than bound; for example, 42 gives "
            // AND AMA.IDAVALIACAOMAQUINAAPLICADA = 42 ".
            if (IDAvaliacaoMaquinaAplicada != null)
            {
                sqlAvaliacaoCampoDemonstrativo += @" AND AMA.IDAVALIACAOMAQUINAAPLICADA = " + IDAvaliacaoMaquinaAplicada + " ";

            }
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DATAAVALIACAO takes only the date part of the registration timestamp. Both
                // SITUACAO and IDSITUACAO carry AMA.SITUACAO, which is always the Finalizado value
                // because of the fixed filter.
                SQLQuery.SQL =
                    @"SELECT DISTINCT AMA.IDAVALIACAOMAQUINAAPLICADA AS IDAVALIACAOMAQUINAAPLICADA,
                                              AMA.IDCONFIGURADORAVALIACAO AS IDCONFIGURADORAVALIACAO,  
                                              AMA.CODIGO AS CODIGOAVALIACAO,
	                                          DATE(AMA.DATAHORACADASTRO) AS DATAAVALIACAO,
	                                          CA.DESCRICAO AS DESCRICAOCONFIGURADOR,
	                                          P.DESCRICAO AS MAQUINA,
	                                          PARCEIRO.NOME AS PARCEIROAVALIACAOMAQUINA,
	                                          U.NOME AS SOLICITANTE,
	                                          NULL AS DESCRICAOETAPA,
                                              AMA.SITUACAO AS SITUACAO, 
                                              AMA.SITUACAO AS IDSITUACAO,
                                              AMA.IDETAPA AS IDETAPAAVALIACAO
                                          
                                FROM AVALIACAOMAQUINAAPLICADA AMA
	                           INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = AMA.IDPARCEIRO
                               INNER JOIN CONFIGURADORAVALIACAO CA ON CA.IDCONFIGURADORAVALIACAO = AMA.IDCONFIGURADORAVALIACAO
	                           INNER JOIN MAQUINA M ON M.IDMAQUINA = AMA.IDMAQUINA
	                           INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
	                           INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
	                           INNER JOIN USUARIO U ON U.IDUSUARIO = AMA.IDUSUARIOCADASTRO
	                            LEFT JOIN AVALIACAOTECNICAAPLICADA ATA ON ATA.IDAVALIACAOMAQUINAAPLICADA = AMA.IDAVALIACAOMAQUINAAPLICADA
	                            LEFT JOIN AVALIACAOCOMERCIALAPLICADA ACA ON ACA.IDAVALIACAOMAQUINAAPLICADA = AMA.IDAVALIACAOMAQUINAAPLICADA
	                            LEFT JOIN AVALIACAOFINANCEIRAAPLICADA AFA ON AFA.IDAVALIACAOMAQUINAAPLICADA = AMA.IDAVALIACAOMAQUINAAPLICADA
                               WHERE 1 = 1
                                     AND AMA.IDFILIAL IN (@IDSFILIAL)
                                     " + sqlAvaliacaoCampoDemonstrativo;
                // Unlike the other branch filters, the branch array is passed as a single named
                // parameter instead of being joined into the SQL text.
                SQLQuery.ParamByName["IDSFILIAL"] = IDsFilial;

                // Returns one row per finished evaluation after DISTINCT, mapped onto the shared
                // container.
                return SQLQuery.Open<ContainerBuscaAprovacaoPendente>();
            }
        }

        /// <summary>
        /// Returns closing authorizations for demonstration fields in the given branches,
        /// optionally a single one. The joins are LEFT, but filtering on CD.IDFILIAL drops
        /// authorizations without a matching field. The consultant columns come from the
        /// authorization's registering user, not the field's.
        /// </summary>
        public List<ContainerBuscaAprovacaoPendente> GetListCampoDemonstrativoAutorizacaoFechamentoBloqueadosByFilial(long[] IDsFilial, long? IDCampoDemonstrativoAutorizacaoFechamento = null)
        {
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sqlCampoDemonstrativoAutorizacaoFechamento = "";
                // Adds the single-authorization filter and binds its value only when an ID is
                // given.
                if (IDCampoDemonstrativoAutorizacaoFechamento != null)
                {
                    sqlCampoDemonstrativoAutorizacaoFechamento = " AND CDAF.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO = @IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO";
                    SQLQuery.ParamByName["IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO"] = (long)IDCampoDemonstrativoAutorizacaoFechamento;
                }

                // Every alias carries an AUTORIZACAOFECHAMENTO suffix, so these values land in
                // container members separate from the other field-related queries.
                SQLQuery.SQL =
                    @"  SELECT CDAF.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO AS IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO
                                     , CDAF.IDCAMPODEMONSTRATIVO AS IDCAMPODEMONSTRATIVOAUTORIZACAO
                                     , CDAF.SITUACAO AS CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOSITUACAO
                                     , CDAF.DATAHORACADASTRO AS DATAHORACADASTROAUTORIZACAOFECHAMENTO
                                     , CDAF.IDUSUARIOCADASTRO AS IDCONSULTORAUTORIZACAOFECHAMENTO
                                     , CD.AREACAMPODEMONSTRATIVO AS AREACAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO
                                     , PAR.IDPARCEIRO AS IDPARCEIROAUTORIZACAOFECHAMENTO
                                     , PAR.NOME AS NOMEPARCEIROAUTORIZACAOFECHAMENTO
                                     , PRO.IDPROPRIEDADE AS IDPROPRIEDADEAUTORIZACAOFECHAMENTO
                                     , PRO.DESCRICAO AS DESCRICAOPROPRIEDADEAUTORIZACAOFECHAMENTO
                                     , CONS.NOME AS NOMECONSULTORAUTORIZACAOFECHAMENTO
                                     , CD.CODIGO AS CODIGOCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO
                                  FROM CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO CDAF
                                  LEFT JOIN CAMPODEMONSTRATIVO CD ON CD.IDCAMPODEMONSTRATIVO = CDAF.IDCAMPODEMONSTRATIVO
                                  LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = CD.IDPARCEIRO
                                  LEFT JOIN PROPRIEDADE PRO ON PRO.IDPROPRIEDADE = CD.IDPROPRIEDADE
                                  LEFT JOIN USUARIO CONS ON CONS.IDUSUARIO = CDAF.IDUSUARIOCADASTRO
                                   WHERE                
	                                    CD.IDFILIAL IN (" + string.Join(", ", IDsFilial) + @")
                                        " + sqlCampoDemonstrativoAutorizacaoFechamento;

                // Executes the query and maps each authorization row onto
                // ContainerBuscaAprovacaoPendente.
                return SQLQuery.Open<ContainerBuscaAprovacaoPendente>();
            }
        }
    }
}
