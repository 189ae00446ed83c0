/*
 * Reads and writes rows of the COTACAOITEM table as CotacaoItem entities, using parameterized SQL.
 * Each method opens its own query object from Contexto.Util.SQLQueryNewInstance with the
 * instance's TransactionDB, binds values by parameter name, and disposes the query at the end of
 * its using block, so no query state carries from one call to the next. Three readers load the
 * items of one quotation, each with a different set of joined descriptions, and a fourth loads a
 * single item. Salvar and SalvarStatusHistorico send an entity to Inserir or Atualizar depending
 * on whether its id already exists. The write methods report success only when exactly one row was
 * affected.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// TransactionDB and Contexto are not declared in this class but are used by every method, so
    /// they come from AbstractDAO. Each method stands alone, and the only state its methods share
    /// is the transaction passed to the constructor.
    /// </summary>
    public class CotacaoItemDAO : AbstractDAO<CotacaoItem>
    {

        /// <summary>
        /// Both arguments are optional and are handed straight to the base class. Whatever
        /// TransactionDB ends up holding is passed to every SQLQueryNewInstance call below, so all
        /// reads and writes made through one instance use the same transaction object. What a null
        /// transaction means is decided by the base class and the query factory, not here.
        /// </summary>
        public CotacaoItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }


        /// <summary>
        /// Lists every item of quotation idCotacao, with the product description, the selected
        /// formula's code and the branch and delivery-place descriptions attached. The three INNER
        /// JOINs on FILIAL and LOCAL mean an item whose IDFILIALDISTRIBUICAO or IDLOCALENTREGA has
        /// no matching row is left out of the result. Product and formula are LEFT JOINs, so those
        /// columns come back null instead of dropping the item.
        /// </summary>
        public List<CotacaoItem> GetItens(long idCotacao)
        {

            // The query object is scoped to this call and disposed after the list is returned.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // FORMULADOR_FORMULA is joined only on rows with SELECIONADA = 1. If a formulador
                // has two such rows, the item comes back twice, once per code. IDSTATUSCOTACAO is
                // read into both STATUS and STATUSANTERIOR, so a freshly loaded item carries the
                // same stored status under both names.
                SQL.SQL = @"SELECT CI.IDCOTACAOITEM AS IDCOTACAOITEM,
                                  CI.IDCOTACAO AS IDCOTACAO,
                                  CI.TIPOITEM AS TIPOITEM,
                                  CI.IDPRODUTO AS IDPRODUTO,
                                  CI.IDFORMULADOR AS IDFORMULADOR,
                                  CI.UNIDADEMEDIDAVENDA AS UNIDADEMEDIDAVENDA,
                                  CI.IDLOCALENTREGA AS IDLOCALENTREGA,
                                  CI.IDFILIALDISTRIBUICAO AS IDFILIALDISTRIBUICAO,
                                  CI.IDTABELADEPRECO AS IDTABELADEPRECO,
                                  CI.QUANTIDADE AS QUANTIDADE,
                                  CI.QUANTIDADESALDO as QUANTIDADESALDO,
                                  CI.VALORTABELA AS VALORTABELA,
                                  CI.VALORUNITARIO AS VALORUNITARIO,
                                  CI.VALORDESCONTO AS VALORDESCONTO,
                                  CI.PERCENTUALDESCONTO AS PERCENTUALDESCONTO,
                                  CI.VALORALVO AS VALORALVO,
                                  CI.PERCENTUALALVO AS PERCENTUALALVO,
                                  CI.VALORTOTAL AS VALORTOTAL,
                                  CI.VALORFINANCEIRO AS VALORFINANCEIRO,
                                  CI.IDEMBALAGEM AS IDEMBALAGEM,
                                  CI.DESCONTOEMBALAGEMPORTON AS DESCONTOEMBALAGEMPORTON,
                                  CI.FRETEUNITARIOPORTON AS FRETEUNITARIOPORTON,
                                  CI.FRETENEGOCIADOPORTON AS FRETENEGOCIADOPORTON,
                                  CI.IDSAFRA AS IDSAFRA,
                                  CI.IDAGENTE AS IDAGENTE,
                                  CI.PERCENTUALCOMISSAOAGENTE AS PERCENTUALCOMISSAOAGENTE,
                                  CI.OBSERVACAO AS OBSERVACAO,
                                  PRO.DESCRICAO AS PRODUTO,
                                  FF.CODIFICACAO AS CODIFICACAO,
                                  LFIL.DESCRICAO AS FILIALDISTRIBUICAO,
                                  LENT.DESCRICAO AS LOCALENTREGA,
                                  CI.IDSTATUSCOTACAO AS STATUS,
                                  CI.IDSTATUSCOTACAO AS STATUSANTERIOR  ,
                                  CI.DATAENTREGA as DATAENTREGA                                 
                             FROM COTACAOITEM CI
                             LEFT JOIN PRODUTO PRO ON PRO.IDPRODUTO = CI.IDPRODUTO
                             LEFT JOIN FORMULADOR_FORMULA FF ON FF.IDFORMULADOR = CI.IDFORMULADOR AND FF.SELECIONADA = 1
                             INNER JOIN FILIAL FIL ON FIL.IDFILIAL = CI.IDFILIALDISTRIBUICAO
                             INNER JOIN LOCAL LFIL ON LFIL.IDLOCAL = FIL.IDLOCAL
                             INNER JOIN LOCAL LENT ON LENT.IDLOCAL = CI.IDLOCALENTREGA
                            WHERE CI.IDCOTACAO = @IDCOTACAO ";

                // The id is bound as a parameter rather than placed in the SQL text, so the
                // statement text is the same for every quotation.
                SQL.ParamByName["IDCOTACAO"] = idCotacao;

                return SQL.Open<CotacaoItem>();

            }

        }
        /// <summary>
        /// Loads one item by its primary key with a wider set of descriptions than GetItens: price
        /// table, packaging, season and product class as well. Every INNER JOIN must find a match
        /// for the item to be returned: product, delivery place, branch and its place, price table
        /// and season. Otherwise the method returns null, just as it does for an unknown id.
        /// </summary>
        public CotacaoItem GetCotacaoItem(long IDCotacaoItem)
        {

            // As in the other readers, the query lives only for this call.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // FORMULADOR and AGENTE are constant literals here, not looked up. The product
                // class is reached through USUARIOPRODUTO by product id and then through
                // PRODUTOCLASSE by class id. If several USUARIOPRODUTO rows exist for the product,
                // the query yields several rows, and OpenFirstOrDefault keeps only one of them.
                // The status is exposed both as IDSTATUSCOTACAO and as STATUS.
                SQL.SQL = @"SELECT C.IDCOTACAOITEM,
                                    C.IDCOTACAO,
                                    C.TIPOITEM,
                                    C.IDPRODUTO,
                                    C.IDFORMULADOR,
                                    C.UNIDADEMEDIDAVENDA,
                                    C.IDLOCALENTREGA,
                                    C.IDFILIALDISTRIBUICAO,
                                    C.IDTABELADEPRECO,
                                    C.QUANTIDADE,
                                    C.QUANTIDADESALDO,
                                    C.VALORTABELA,
                                    C.VALORUNITARIO,
                                    C.VALORDESCONTO,
                                    C.PERCENTUALDESCONTO,
                                    C.VALORALVO,
                                    C.VALORTOTAL,
                                    C.VALORFINANCEIRO,
                                    C.PERCENTUALALVO,
                                    C.IDEMBALAGEM,
                                    C.DESCONTOEMBALAGEMPORTON,
                                    C.FRETEUNITARIOPORTON,
                                    C.FRETENEGOCIADOPORTON,
                                    C.IDSAFRA,
                                    C.IDAGENTE,
                                    C.PERCENTUALCOMISSAOAGENTE,
                                    C.OBSERVACAO,
                                    C.DATAENTREGA,

                                    P.DESCRICAO AS PRODUTO,
                                    '' AS  FORMULADOR,
                                    LE.DESCRICAO AS LOCALENTREGA,
                                    LD.DESCRICAO AS FILIALDISTRIBUICAO,
                                    TP.DESCRICAO AS TABELADEPRECO,
                                    EM.DESCRICAO AS EMBALAGEM,
                                    SA.DESCRICAO AS SAFRA,
                                    '' As AGENTE,
                                    CDP.IDCLASSEDEPRODUTO,
                                    CDP.DESCRICAO AS CLASSEDEPRODUTO,
                                    C.IDSTATUSCOTACAO, C.IDSTATUSCOTACAO AS STATUS
                                      
                               FROM COTACAOITEM C
                               INNER JOIN PRODUTO P ON (P.IDPRODUTO = C.IDPRODUTO)
                               INNER JOIN LOCAL LE ON LE.IDLOCAL = C.IDLOCALENTREGA
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = C.IDFILIALDISTRIBUICAO
                               INNER JOIN LOCAL LD ON LD.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN PVTABELAPRECO TP ON TP.IDPVTABELAPRECO = C.IDTABELADEPRECO
                               INNER JOIN SAFRA SA ON SA.IDSAFRA = C.IDSAFRA 
                               LEFT JOIN EMBALAGEM EM ON EM.IDEMBALAGEM = C.IDEMBALAGEM 
                               LEFT  JOIN USUARIOPRODUTO UP ON (UP.IDPRODUTO = C.IDPRODUTO)
                               LEFT JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                               LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              WHERE C.IDCOTACAOITEM = @IDCOTACAOITEM";

                // The key is bound under the same name used in the WHERE clause. A missing row is
                // not an error here.
                SQL.ParamByName["IDCOTACAOITEM"] = IDCotacaoItem;

                // Null when no row matches.
                return SQL.OpenFirstOrDefault<CotacaoItem>();

            }

        }
        /// <summary>
        /// Same joins and descriptions as GetCotacaoItem, but it returns every item of quotation
        /// IDCotacao as a list. It adds two columns: IDFRETE, which repeats the item id, and
        /// QUANTIDADEFRACAO. Unlike GetCotacaoItem, it does not alias the status as STATUS.
        /// </summary>
        public List<CotacaoItem> GetCotacaoItemPorCotacao(long IDCotacao)
        {

            // A fresh query object per call, disposed when the list is returned.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // COALESCE makes QUANTIDADEFRACAO 1 when the product's value is null. For example,
                // a product with no fraction stored yields 1, while one with 25 yields 25. Because
                // of the LEFT JOIN chain through USUARIOPRODUTO, an item whose product has two
                // USUARIOPRODUTO rows appears twice in the list. Items failing any INNER JOIN are
                // omitted instead of returned with nulls.
                SQL.SQL = @"SELECT C.IDCOTACAOITEM,
                                    C.IDCOTACAOITEM AS IDFRETE,
                                    C.IDCOTACAO,
                                    C.TIPOITEM,
                                    C.IDPRODUTO,
                                    C.IDFORMULADOR,
                                    C.UNIDADEMEDIDAVENDA,
                                    C.IDLOCALENTREGA,
                                    C.IDFILIALDISTRIBUICAO,
                                    C.IDTABELADEPRECO,
                                    C.QUANTIDADE,
                                    C.QUANTIDADESALDO,
                                    C.VALORTABELA,
                                    C.VALORUNITARIO,
                                    C.VALORDESCONTO,
                                    C.PERCENTUALDESCONTO,
                                    C.VALORALVO,
                                    C.VALORTOTAL,
                                    C.VALORFINANCEIRO,
                                    C.PERCENTUALALVO,
                                    C.IDEMBALAGEM,
                                    C.DESCONTOEMBALAGEMPORTON,
                                    C.FRETEUNITARIOPORTON,
                                    C.FRETENEGOCIADOPORTON,
                                    C.IDSAFRA,
                                    C.IDAGENTE,
                                    C.PERCENTUALCOMISSAOAGENTE,
                                    C.OBSERVACAO,
                                    C.DATAENTREGA,
                                    P.DESCRICAO AS PRODUTO,
                                    '' AS  FORMULADOR,
                                    LE.DESCRICAO AS LOCALENTREGA,
                                    LD.DESCRICAO AS FILIALDISTRIBUICAO,
                                    TP.DESCRICAO AS TABELADEPRECO,
                                    EM.DESCRICAO AS EMBALAGEM,
                                    SA.DESCRICAO AS SAFRA,
                                    '' As AGENTE,
                                    CDP.IDCLASSEDEPRODUTO,
                                    CDP.DESCRICAO AS CLASSEDEPRODUTO,
                                    C.IDSTATUSCOTACAO,
                                    COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO
                                      
                               FROM COTACAOITEM C
                               INNER JOIN PRODUTO P ON (P.IDPRODUTO = C.IDPRODUTO)
                               INNER JOIN LOCAL LE ON LE.IDLOCAL = C.IDLOCALENTREGA
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = C.IDFILIALDISTRIBUICAO
                               INNER JOIN LOCAL LD ON LD.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN PVTABELAPRECO TP ON TP.IDPVTABELAPRECO = C.IDTABELADEPRECO
                               INNER JOIN SAFRA SA ON SA.IDSAFRA = C.IDSAFRA 
                               LEFT JOIN EMBALAGEM EM ON EM.IDEMBALAGEM = C.IDEMBALAGEM 
                               LEFT  JOIN USUARIOPRODUTO UP ON (UP.IDPRODUTO = C.IDPRODUTO)
                               LEFT JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                               LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                               WHERE C.IDCOTACAO = @IDCOTACAO";

                // One parameter selects every item of the quotation.
                SQL.ParamByName["IDCOTACAO"] = IDCotacao;

                return SQL.Open<CotacaoItem>();

            }

        }
        /// <summary>
        /// Returns a reduced projection of each item of quotation IDCotacao: id, quotation, product
        /// code and description, formulation, a brand label, quantity, unit price, total and
        /// delivery date. Every join is a LEFT JOIN, so each item row is kept even when product,
        /// formulador or class data is missing.
        /// </summary>
        public List<CotacaoItem> GetCotacaoItem_AprovacaoCotacao(long IDCotacao)
        {

            // The query object is disposed once the list is built.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // The CTE climbs the class tree up to four levels: CP1 is the product's own class
                // and CP2 to CP4 are successive superiors. NIVEL_1 is always the highest ancestor
                // found and NIVEL_n counts down from there. For the chain A (own class) → B → C,
                // NIVEL_1 is C, NIVEL_2 is B, NIVEL_3 is A and NIVEL_4 is null. With deeper trees,
                // NIVEL_1 is the fourth level up, not the top. MARCA reads the CONFIGURACOES row
                // keyed 'PARAM_NIVEL_MAQUINA_MARCA', casts it to INT in PostgreSQL style and
                // subtracts 1. A setting of 3 selects NIVEL_2. Settings outside 2 to 5, or a
                // missing row, give null. A product in two classes yields two rows for the same
                // item.
                SQL.SQL = @"WITH PRODUTONIVELCLASSE AS (
                                SELECT PR.IDPRODUTO, 
                                     CASE
                                       WHEN CP4.DESCRICAO IS NOT NULL THEN CP4.DESCRICAO
                                       WHEN CP3.DESCRICAO IS NOT NULL THEN CP3.DESCRICAO  
                                       WHEN CP2.DESCRICAO IS NOT NULL THEN CP2.DESCRICAO
                                       ELSE CP1.DESCRICAO
                                     END AS NIVEL_1, 
                                     CASE
                                       WHEN CP4.DESCRICAO IS NOT NULL THEN CP3.DESCRICAO
                                       WHEN CP3.DESCRICAO IS NOT NULL THEN CP2.DESCRICAO
                                       WHEN CP2.DESCRICAO IS NOT NULL THEN CP1.DESCRICAO
                                       ELSE NULL
                                     END AS NIVEL_2, 
                                     CASE
                                       WHEN CP4.DESCRICAO IS NOT NULL THEN CP2.DESCRICAO
                                       WHEN CP3.DESCRICAO IS NOT NULL THEN CP1.DESCRICAO
                                       ELSE NULL
                                     END AS NIVEL_3, 
                                     CASE
                                       WHEN CP4.DESCRICAO IS NOT NULL THEN CP1.DESCRICAO
                                       ELSE NULL
                                     END AS NIVEL_4
                                FROM PRODUTO PR
                               INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PR.IDPRODUTO
                                LEFT JOIN CLASSEDEPRODUTO CP1 ON CP1.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                LEFT JOIN CLASSEDEPRODUTO CP2 ON CP2.IDCLASSEDEPRODUTO = CP1.IDCLASSEDEPRODUTOSUPERIOR
                                LEFT JOIN CLASSEDEPRODUTO CP3 ON CP3.IDCLASSEDEPRODUTO = CP2.IDCLASSEDEPRODUTOSUPERIOR
                                LEFT JOIN CLASSEDEPRODUTO CP4 ON CP4.IDCLASSEDEPRODUTO = CP3.IDCLASSEDEPRODUTOSUPERIOR
                            )
                            SELECT 
                                C.IDCOTACAOITEM
                                , C.IDCOTACAO
                                , CASE 
                                    WHEN PROD.CODIGO IS NOT NULL THEN PROD.CODIGO
                                  END AS CODIGO
                                , CASE COMARCA.VALOR::INT - 1
                                   WHEN 1 THEN PC.NIVEL_1
                                   WHEN 2 THEN PC.NIVEL_2
                                   WHEN 3 THEN PC.NIVEL_3
                                   WHEN 4 THEN PC.NIVEL_4
                                   ELSE NULL
                                  END AS MARCA
                                , CASE 
                                    WHEN PROD.DESCRICAO IS NOT NULL THEN PROD.DESCRICAO
                                  END AS PRODUTO
                                , CASE
                                    WHEN FORM.FORMULACAO IS NOT NULL THEN FORM.FORMULACAO
                                  END AS FORMULADOR
                                , C.QUANTIDADE
                                , C.VALORUNITARIO
                                , C.VALORTOTAL
                                , C.DATAENTREGA
                            FROM
                                COTACAOITEM C
                                LEFT JOIN FORMULADOR FORM USING (IDFORMULADOR)
                                LEFT JOIN PRODUTO PROD USING (IDPRODUTO)
                                LEFT JOIN CONFIGURACOES COMARCA ON COMARCA.CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA'
                                LEFT JOIN PRODUTONIVELCLASSE PC ON PC.IDPRODUTO = PROD.IDPRODUTO
                            WHERE
                                C.IDCOTACAO = @IDCOTACAO";

                // Bound once and used only in the outer WHERE. The CTE itself covers every product
                // that has a class.
                SQL.ParamByName["IDCOTACAO"] = IDCotacao;

                // Only the selected columns are present in the result, so other properties of the
                // returned entities are not loaded by this query.
                return SQL.Open<CotacaoItem>();

            }

        }

        /// <summary>
        /// Checks existence by selecting only the key column. If no row comes back,
        /// OpenFirstOrDefault gives null, and the method turns that into false. Salvar and
        /// SalvarStatusHistorico use it to pick between insert and update.
        /// </summary>
        private bool ExisteCotacaoItem(long IDCotacaoItem)
        {
            // A separate query object from the one the later write will use.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only IDCOTACAOITEM is read because the row's contents do not matter here, only
                // whether one exists.
                SQL.SQL = @"SELECT C.IDCOTACAOITEM FROM COTACAOITEM C WHERE C.IDCOTACAOITEM = @IDCOTACAOITEM";
                SQL.ParamByName["IDCOTACAOITEM"] = IDCotacaoItem;
                // Any non-null result means a row with that id exists.
                return SQL.OpenFirstOrDefault<CotacaoItem>() != null;
            }
        }

        /// <summary>
        /// Insert or update is decided only by whether a COTACAOITEM row with the item's id
        /// exists.
        /// </summary>
        public bool Salvar(CotacaoItem CotacaoItem)
        {
            // The existence check in the condition below is the one that decides the branch.
            var RetornoCotacao = GetCotacaoItem(CotacaoItem.IDCotacaoItem);

            // Example: an entity whose IDCotacaoItem has no row is inserted, and one whose id is
            // already stored is updated in full.
            if (!ExisteCotacaoItem(CotacaoItem.IDCotacaoItem))
            {
                // Inserir writes the id the caller placed on the entity, so the id must already be
                // set before Salvar is called.
                return Inserir(CotacaoItem);
            }
            else
            {
                // Atualizar overwrites every column of the stored row with the entity's values.
                return Atualizar(CotacaoItem);
            }
        }
        /// <summary>
        /// Same insert-or-update rule as Salvar, with existence decided by ExisteCotacaoItem.
        /// </summary>
        public bool SalvarStatusHistorico(CotacaoItem CotacaoItem)
        {
            // The same two-step choice as Salvar, without the extra single-item load.
            if (!ExisteCotacaoItem(CotacaoItem.IDCotacaoItem))
            {
                // The insert uses the caller-supplied IDCotacaoItem as the key.
                return Inserir(CotacaoItem);
            }
            else
            {
                // The update replaces all stored columns, status included.
                return Atualizar(CotacaoItem);
            }
        }

        /// <summary>
        /// Inserts one row built from every persisted property of the entity, including the key. It
        /// returns true only when ExecSQL reports exactly one affected row, and false for any other
        /// count.
        /// </summary>
        public bool Inserir(CotacaoItem CotacaoItem)
        {

            // A fresh query object is created with the shared transaction.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // The column list and VALUES list are in the same order, and each parameter name
                // matches its column. Joined description fields such as PRODUTO or SAFRA are not
                // written, because they do not belong to this table.
                SQL.SQL = @"INSERT 
                               INTO COTACAOITEM (IDCOTACAOITEM, 
                                                 IDCOTACAO, 
                                                 TIPOITEM, 
                                                 IDPRODUTO, 
                                                 IDFORMULADOR, 
                                                 UNIDADEMEDIDAVENDA, 
                                                 IDLOCALENTREGA, 
                                                 IDFILIALDISTRIBUICAO, 
                                                 IDTABELADEPRECO, 
                                                 QUANTIDADE,
                                                 QUANTIDADESALDO, 
                                                 VALORTABELA, 
                                                 VALORUNITARIO, 
                                                 VALORDESCONTO, 
                                                 PERCENTUALDESCONTO, 
                                                 VALORALVO, 
                                                 VALORTOTAL, 
                                                 VALORFINANCEIRO, 
                                                 PERCENTUALALVO, 
                                                 IDEMBALAGEM, 
                                                 DESCONTOEMBALAGEMPORTON, 
                                                 FRETEUNITARIOPORTON, 
                                                 FRETENEGOCIADOPORTON, 
                                                 IDSAFRA, 
                                                 IDAGENTE, 
                                                 PERCENTUALCOMISSAOAGENTE, 
                                                 DATAENTREGA, 
                                                 OBSERVACAO, 
                                                 IDSTATUSCOTACAO)
                             VALUES (@IDCOTACAOITEM,
                                     @IDCOTACAO,
                                     @TIPOITEM,
                                     @IDPRODUTO,
                                     @IDFORMULADOR,
                                     @UNIDADEMEDIDAVENDA,
                                     @IDLOCALENTREGA,
                                     @IDFILIALDISTRIBUICAO,
                                     @IDTABELADEPRECO,
                                     @QUANTIDADE,
                                     @QUANTIDADESALDO,
                                     @VALORTABELA,
                                     @VALORUNITARIO,
                                     @VALORDESCONTO,
                                     @PERCENTUALDESCONTO,
                                     @VALORALVO,
                                     @VALORTOTAL,
                                     @VALORFINANCEIRO,
                                     @PERCENTUALALVO,
                                     @IDEMBALAGEM,
                                     @DESCONTOEMBALAGEMPORTON,
                                     @FRETEUNITARIOPORTON,
                                     @FRETENEGOCIADOPORTON,
                                     @IDSAFRA,
                                     @IDAGENTE,
                                     @PERCENTUALCOMISSAOAGENTE, 
                                     @DATAENTREGA, 
                                     @OBSERVACAO, 
                                     @IDSTATUSCOTACAO)";

                // The key is taken from the entity rather than generated by this statement.
                SQL.ParamByName["IDCOTACAOITEM"] = CotacaoItem.IDCotacaoItem;
                SQL.ParamByName["IDCOTACAO"] = CotacaoItem.IDCotacao;
                SQL.ParamByName["TIPOITEM"] = CotacaoItem.TipoItem;
                SQL.ParamByName["IDPRODUTO"] = CotacaoItem.IDProduto;
                // IDFormulador and IDEmbalagem are bound like any other value. Whether an absent
                // one can be stored is decided by the entity's types and the table, not here.
                SQL.ParamByName["IDFORMULADOR"] = CotacaoItem.IDFormulador;
                SQL.ParamByName["UNIDADEMEDIDAVENDA"] = CotacaoItem.UnidadeMedidaVenda;
                SQL.ParamByName["IDLOCALENTREGA"] = CotacaoItem.IDLocalEntrega;
                SQL.ParamByName["IDFILIALDISTRIBUICAO"] = CotacaoItem.IDFilialDistribuicao;
                SQL.ParamByName["IDTABELADEPRECO"] = CotacaoItem.IDTabelaDePreco;
                SQL.ParamByName["QUANTIDADE"] = CotacaoItem.Quantidade;
                SQL.ParamByName["QUANTIDADESALDO"] = CotacaoItem.QuantidadeSaldo;
                SQL.ParamByName["VALORTABELA"] = CotacaoItem.ValorTabela;
                SQL.ParamByName["VALORUNITARIO"] = CotacaoItem.ValorUnitario;
                SQL.ParamByName["VALORDESCONTO"] = CotacaoItem.ValorDesconto;
                SQL.ParamByName["PERCENTUALDESCONTO"] = CotacaoItem.PercentualDesconto;
                SQL.ParamByName["VALORALVO"] = CotacaoItem.ValorAlvo;
                SQL.ParamByName["VALORTOTAL"] = CotacaoItem.ValorTotal;
                SQL.ParamByName["VALORFINANCEIRO"] = CotacaoItem.ValorFinanceiro;
                SQL.ParamByName["PERCENTUALALVO"] = CotacaoItem.PercentualAlvo;
                SQL.ParamByName["IDEMBALAGEM"] = CotacaoItem.IDEmbalagem;
                SQL.ParamByName["DESCONTOEMBALAGEMPORTON"] = CotacaoItem.DescontoEmbalagemPorTon;
                SQL.ParamByName["FRETEUNITARIOPORTON"] = CotacaoItem.FreteUnitarioPorTon;
                SQL.ParamByName["FRETENEGOCIADOPORTON"] = CotacaoItem.FreteNegociadoPorTon;
                SQL.ParamByName["IDSAFRA"] = CotacaoItem.IDSafra;
                SQL.ParamByName["IDAGENTE"] = CotacaoItem.IDAgente;
                SQL.ParamByName["PERCENTUALCOMISSAOAGENTE"] = CotacaoItem.PercentualComissaoAgente;
                SQL.ParamByName["DATAENTREGA"] = CotacaoItem.DataEntrega;
                SQL.ParamByName["OBSERVACAO"] = CotacaoItem.Observacao;
                // The entity's Status property is what fills the IDSTATUSCOTACAO column.
                SQL.ParamByName["IDSTATUSCOTACAO"] = CotacaoItem.Status;

                // An insert that affects no row, or more than one, is reported as false instead of
                // raising here.
                return SQL.ExecSQL() == 1;

            }

        }

        /// <summary>
        /// Rewrites every non-key column of the row whose IDCOTACAOITEM matches the entity. Fields
        /// left at their defaults on the entity overwrite the stored values, so the entity should
        /// be fully loaded before it is passed in. The result is false when no row has that id.
        /// </summary>
        public bool Atualizar(CotacaoItem CotacaoItem)
        {

            // Like Inserir, the update runs on the shared transaction.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // IDCOTACAO is among the columns set, so updating an entity with a different
                // IDCotacao moves the stored item to that quotation. The key appears only in the
                // WHERE clause and is never changed.
                SQL.SQL = @"UPDATE COTACAOITEM 
                                SET IDCOTACAO = @IDCOTACAO,
                                    TIPOITEM = @TIPOITEM,
                                    IDPRODUTO = @IDPRODUTO,
                                    IDFORMULADOR = @IDFORMULADOR,
                                    UNIDADEMEDIDAVENDA = @UNIDADEMEDIDAVENDA,
                                    IDLOCALENTREGA = @IDLOCALENTREGA,
                                    IDFILIALDISTRIBUICAO = @IDFILIALDISTRIBUICAO,
                                    IDTABELADEPRECO = @IDTABELADEPRECO,
                                    QUANTIDADE = @QUANTIDADE,
                                    QUANTIDADESALDO = @QUANTIDADESALDO,
                                    VALORTABELA = @VALORTABELA,
                                    VALORUNITARIO = @VALORUNITARIO,
                                    VALORDESCONTO = @VALORDESCONTO,
                                    PERCENTUALDESCONTO = @PERCENTUALDESCONTO,
                                    VALORALVO = @VALORALVO,
                                    VALORTOTAL = @VALORTOTAL,
                                    VALORFINANCEIRO = @VALORFINANCEIRO,
                                    PERCENTUALALVO = @PERCENTUALALVO,
                                    IDEMBALAGEM = @IDEMBALAGEM,
                                    DESCONTOEMBALAGEMPORTON = @DESCONTOEMBALAGEMPORTON,
                                    FRETEUNITARIOPORTON = @FRETEUNITARIOPORTON,
                                    FRETENEGOCIADOPORTON = @FRETENEGOCIADOPORTON,
                                    IDSAFRA = @IDSAFRA,
                                    IDAGENTE = @IDAGENTE,
                                    PERCENTUALCOMISSAOAGENTE = @PERCENTUALCOMISSAOAGENTE,
                                    DATAENTREGA = @DATAENTREGA,
                                    OBSERVACAO = @OBSERVACAO,
                                    IDSTATUSCOTACAO = @IDSTATUSCOTACAO
                              WHERE IDCOTACAOITEM = @IDCOTACAOITEM";

                // The key binds only the WHERE condition.
                SQL.ParamByName["IDCOTACAOITEM"] = CotacaoItem.IDCotacaoItem;
                SQL.ParamByName["IDCOTACAO"] = CotacaoItem.IDCotacao;
                SQL.ParamByName["TIPOITEM"] = CotacaoItem.TipoItem;
                SQL.ParamByName["IDPRODUTO"] = CotacaoItem.IDProduto;
                SQL.ParamByName["IDFORMULADOR"] = CotacaoItem.IDFormulador;
                SQL.ParamByName["UNIDADEMEDIDAVENDA"] = CotacaoItem.UnidadeMedidaVenda;
                SQL.ParamByName["IDLOCALENTREGA"] = CotacaoItem.IDLocalEntrega;
                SQL.ParamByName["IDFILIALDISTRIBUICAO"] = CotacaoItem.IDFilialDistribuicao;
                SQL.ParamByName["IDTABELADEPRECO"] = CotacaoItem.IDTabelaDePreco;
                SQL.ParamByName["QUANTIDADE"] = CotacaoItem.Quantidade;
                SQL.ParamByName["QUANTIDADESALDO"] = CotacaoItem.QuantidadeSaldo;
                SQL.ParamByName["VALORTABELA"] = CotacaoItem.ValorTabela;
                SQL.ParamByName["VALORUNITARIO"] = CotacaoItem.ValorUnitario;
                SQL.ParamByName["VALORDESCONTO"] = CotacaoItem.ValorDesconto;
                SQL.ParamByName["PERCENTUALDESCONTO"] = CotacaoItem.PercentualDesconto;
                SQL.ParamByName["VALORALVO"] = CotacaoItem.ValorAlvo;
                SQL.ParamByName["VALORTOTAL"] = CotacaoItem.ValorTotal;
                SQL.ParamByName["VALORFINANCEIRO"] = CotacaoItem.ValorFinanceiro;
                SQL.ParamByName["PERCENTUALALVO"] = CotacaoItem.PercentualAlvo;
                SQL.ParamByName["IDEMBALAGEM"] = CotacaoItem.IDEmbalagem;
                SQL.ParamByName["DESCONTOEMBALAGEMPORTON"] = CotacaoItem.DescontoEmbalagemPorTon;
                SQL.ParamByName["FRETEUNITARIOPORTON"] = CotacaoItem.FreteUnitarioPorTon;
                SQL.ParamByName["FRETENEGOCIADOPORTON"] = CotacaoItem.FreteNegociadoPorTon;
                SQL.ParamByName["IDSAFRA"] = CotacaoItem.IDSafra;
                SQL.ParamByName["IDAGENTE"] = CotacaoItem.IDAgente;
                SQL.ParamByName["PERCENTUALCOMISSAOAGENTE"] = CotacaoItem.PercentualComissaoAgente;
                SQL.ParamByName["DATAENTREGA"] = CotacaoItem.DataEntrega;
                SQL.ParamByName["OBSERVACAO"] = CotacaoItem.Observacao;
                // Status is written back to IDSTATUSCOTACAO, so changing the entity's Status and
                // saving it is enough to change the stored status.
                SQL.ParamByName["IDSTATUSCOTACAO"] = CotacaoItem.Status;

                // Exactly one updated row means success. Zero, from an unknown id, gives false.
                return SQL.ExecSQL() == 1;

            }

        }

        /// <summary>
        /// Deletes a single item by key. It returns false when no row had that id, so a repeated
        /// delete of the same id reports false the second time.
        /// </summary>
        public bool Excluir(long IDCotacaoItem)
        {

            // The delete runs on the same transaction as the other methods of this instance.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // Only COTACAOITEM is touched. Rows in other tables are not removed by this
                // statement.
                SQL.SQL = @"DELETE FROM COTACAOITEM WHERE IDCOTACAOITEM = @IDCOTACAOITEM";

                SQL.ParamByName["IDCOTACAOITEM"] = IDCotacaoItem;

                // Success means exactly one row was removed.
                return SQL.ExecSQL() == 1;

            }

        }

    }
}
