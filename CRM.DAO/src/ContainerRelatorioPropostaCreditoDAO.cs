/*
 * Reads the data behind a credit proposal report (approval history, order closing figures,
 * instalment details and planned crop inputs) and maps the rows into container entities. Each
 * public method follows the same path: it creates an ISQLQuery from Contexto.Util with the DAO's
 * TransactionDB, sets one of the constant SQL texts, adds a filter and calls Open. The array-based
 * methods share a pattern: their SQL ends in WHERE 1 = 1, and the method appends either AND 1 = 0
 * for an empty array or an IN list of ids. GetArrayIdParcela returns a long[] of instalment ids
 * from order ids, which is the argument type GetDadosParcela takes.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Report data for a credit proposal: approval history, order closing figures, instalment
    /// details and planned crop inputs.
    /// </summary>
    public class ContainerRelatorioPropostaCreditoDAO : AbstractDAO<ContainerRelatorioPropostaCredito_SubReport>
    {
        /// <summary>
        /// Both arguments are optional and are handed unchanged to AbstractDAO. The TransactionDB
        /// seen by the query methods is what every query below is created with, so they run inside
        /// that transaction when one is given.
        /// </summary>
        public ContainerRelatorioPropostaCreditoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Gives one row per approval record of each blocking step of the proposal. The INNER JOINs
        /// leave out steps that have no approval, rule or user. VALORSOLICITADO repeats on every
        /// row. ACAO is the step's situation, not a field of the approval.
        /// </summary>
        private const string SQLHistoricoAprovacao = @"
                                            SELECT
                                                RE.DESCRICAO AS TIPOAPROVADOR,
                                                PROP.VALORSOLICITADO,
                                                BLOQETAPAAPROVACAO.VALORSUGERIDO AS VALORSUGERIDO,
                                                U.NOME AS APROVADOR,
                                                BLOQETAPAAPROVACAO.DATAHORACADASTRO AS DATA,
                                                BLOQETAPA.SITUACAO AS ACAO,
                                                BLOQETAPAAPROVACAO.JUSTIFICATIVA AS PARECER
                                            FROM PROPOSTACREDITOBLOQUEIOETAPA BLOQETAPA
                                            INNER JOIN REGRAETAPA RE ON RE.IDREGRAETAPA = BLOQETAPA.IDREGRAETAPA
                                            INNER JOIN PROPOSTACREDITOBLOQUEIOETAPAAPROVACAO BLOQETAPAAPROVACAO ON BLOQETAPAAPROVACAO.IDPROPOSTACREDITOBLOQUEIOETAPA = BLOQETAPA.IDPROPOSTACREDITOBLOQUEIOETAPA
                                            INNER JOIN PROPOSTACREDITO PROP ON PROP.IDPROPOSTACREDITO = BLOQETAPA.IDPROPOSTACREDITO
                                            INNER JOIN USUARIO U ON U.IDUSUARIO = BLOQETAPAAPROVACAO.IDUSUARIO
                                                WHERE BLOQETAPA.IDPROPOSTACREDITO = @IDPROPOSTACREDITO
                                        ";
        /// <summary>
        /// This is the only method that binds its filter as a named parameter. Its result holds one
        /// entry per approval record, so a step approved by two users yields two entries.
        /// </summary>
        public List<ContainerRelatorioPropostaCredito_HistoricoDeAprovacao> GetHistoricoAprovacao(long IdPropostaCredito)
        {
            // The using block disposes the query when the method returns, after Open has produced
            // the list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQLHistoricoAprovacao;
                // The key matches @IDPROPOSTACREDITO in SQLHistoricoAprovacao without the @ sign.
                // A proposal with no blocking step or no approval gives an empty list.
                oSQL.ParamByName["IDPROPOSTACREDITO"] = IdPropostaCredito;
                return oSQL.Open<ContainerRelatorioPropostaCredito_HistoricoDeAprovacao>();
            }
        }

        /// <summary>
        /// WHERE 1 = 1 lets the caller append its filter with AND. VALORTOTALENTRADA sums only
        /// instalments flagged COMPOEVALORENTRADA = 1 and is NULL when there are none. The LEFT
        /// JOIN keeps orders without a collection document type, leaving DESCRICAO null.
        /// </summary>
        private const string SQLContainerFechamento = @"
                                            SELECT 
                                                PVP.IDPVPEDIDO AS IDPVPEDIDO,
                                                PVP.TIPOAPLICACAODOCCOBRANCA AS APLICARDOCUMENTOCOBRANCAENUM,
                                                PVP.VALOREMPENHO AS VALORPENHOR,
                                                (SELECT SUM(VALOR) FROM PVPEDIDOPARCELA WHERE IDPVPEDIDO = PVP.IDPVPEDIDO AND COMPOEVALORENTRADA = 1) VALORTOTALENTRADA,
                                                TDC.DESCRICAO,
                                                PVP.VALORTOTALITENS,
                                                PVP.VALORTOTALLIQUIDO
                                            FROM PVPEDIDO PVP
                                            LEFT JOIN PVTIPODOCUMENTOCOBRANCA TDC ON TDC.IDPVTIPODOCUMENTOCOBRANCA = PVP.IDPVTIPODOCUMENTOCOBRANCA
                                                WHERE 1 = 1 
                                        ";
        /// <summary>
        /// Takes order ids and returns one closing row per matching order. Ids with no PVPEDIDO row
        /// are simply absent from the result. Repeated ids do not repeat rows, because IN matches
        /// each order once.
        /// </summary>
        public List<ContainerRelatorioPropostaCredito_PedidoFechamento> GetPedidoFechamento(long[] ArrayIdPvPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The constant must be set before the filter is appended, since the filter relies
                // on its trailing WHERE 1 = 1.
                oSQL.SQL = SQLContainerFechamento;

                // An empty IN () is invalid SQL, so an empty array becomes AND 1 = 0 and yields an
                // empty list. A null array throws at Length.
                if (ArrayIdPvPedido.Length == 0)
                {
                    oSQL.SQL += " AND 1 = 0 ";
                }
                else
                {
                    // The ids are written into the SQL text as a comma list rather than bound as
                    // parameters.
                    oSQL.SQL += " AND PVP.IDPVPEDIDO IN (" + string.Join(",", ArrayIdPvPedido) + ") ";
                }

                // Open runs the text built so far. For ids [5, 8] that text ends in " AND
                // PVP.IDPVPEDIDO IN (5,8) ".
                return oSQL.Open<ContainerRelatorioPropostaCredito_PedidoFechamento>();
            }
        }

        /// <summary>
        /// Selects a single column so that GetArrayIdParcela can read each row as a long. Like the
        /// other filtered queries, it ends in WHERE 1 = 1 so a filter can be appended.
        /// </summary>
        private const string SQLGetArrayParcela = @"
                                            SELECT 
                                               P.IDPVPEDIDOPARCELA
                                            FROM PVPEDIDOPARCELA P
                                            WHERE 1 = 1 
                                        ";
        /// <summary>
        /// PostgreSQL query. The recursive GRUPOS CTE numbers the product class tree from NIVEL 1
        /// at the roots. GA to GF then climb up to six ancestors from the machine's product class.
        /// UNION, not UNION ALL, drops duplicate CTE rows.
        /// </summary>
        private const string SQLDadosParcela = @"
                                             WITH RECURSIVE GRUPOS AS (SELECT IDCLASSEDEPRODUTOSUPERIOR,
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
                                            	SELECT 
												    DISTINCT ON (PARCELA.IDPVPEDIDOPARCELA) PARCELA.IDPVPEDIDOPARCELA,
                                                    PARCELA.IDPVPEDIDO,
												    PARCELA.NUMERO AS CODIGOPARCELA,
												    PARCELA.VALOR AS VALORPARCELA,
												    PARCELA.VENCIMENTO AS VENCIMENTOPARCELA,
												    PARCELA.COMPOEVALORENTRADA,
												    PARCELA.OBSERVACAO AS OBSERVACAOPARCELA,
                                                    PVB.IDPVPEDIDODADOBANCARIO,-- 
												    CASE
												        WHEN PVB.IDPVPEDIDODADOBANCARIO IS NOT NULL THEN PVB.AGENCIA
												        WHEN C.IDPVPEDIDODADOCHEQUE IS NOT NULL THEN C.AGENCIABANCARIA
												    END AS AGENCIA,
												    CASE
												        WHEN PVB.IDPVPEDIDODADOBANCARIO IS NOT NULL THEN PVB.CONTABANCARIA
												        WHEN C.IDPVPEDIDODADOCHEQUE IS NOT NULL THEN C.CONTABANCARIA
												    END AS CONTA,
												    CASE
												        WHEN PVB.IDPVPEDIDODADOBANCARIO IS NOT NULL THEN B.DESCRICAO
												        WHEN C.IDPVPEDIDODADOCHEQUE IS NOT NULL THEN BC.DESCRICAO
												    END AS BANCO,
												    CASE
												        WHEN PVB.IDPVPEDIDODADOBANCARIO IS NOT NULL THEN PVB.VALOR
												        WHEN C.IDPVPEDIDODADOCHEQUE IS NOT NULL THEN C.VALOR
												        WHEN PVPM.IDPVPEDIDOMAQUINARIOUSADO IS NOT NULL THEN M.VALOR
												    END AS VALOR,
                                                    MO.DESCRICAO AS MODALIDADEFINANCIAMENTO,
                                                    C.IDPVPEDIDODADOCHEQUE,--
                                                    C.NUMEROCHEQUE,
                                                    C.VENCIMENTO,
                                                    C.ORIGEM AS ORIGEMCHEQUEENUM,
                                                    C.CPFCNPJEMISSOR,
                                                    C.CPFCNPJPORTADOR,
                                                    PVPM.IDPVPEDIDOMAQUINARIOUSADO,--
                                                    P.DESCRICAO AS MAQUINARIO,
                                                    M.CHASSI,
                                                    CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL::TEXT THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL::TEXT THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL::TEXT THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL::TEXT THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL::TEXT THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS GRUPO,
                                                    M.ANO AS ANOMODELO
                                            FROM PVPEDIDOPARCELA PARCELA
                                            LEFT JOIN PVPEDIDODADOBANCARIO PVB ON PARCELA.IDPVPEDIDOPARCELA = PVB.IDPVPEDIDOPARCELA
                                            LEFT JOIN BANCOCOOPERATIVA B ON B.IDBANCOCOOPERATIVA = PVB.IDBANCOCOOPERATIVA
                                            LEFT JOIN MODALIDADEFINANCIAMENTO MO ON MO.IDMODALIDADEFINANCIAMENTO = PVB.IDMODALIDADEFINANCIAMENTO
                                            LEFT JOIN PVPEDIDODADOCHEQUE C ON PARCELA.IDPVPEDIDOPARCELA = C.IDPVPEDIDOPARCELA
                                            LEFT JOIN BANCOCOOPERATIVA BC ON BC.IDBANCOCOOPERATIVA = C.IDBANCOCOOPERATIVA
                                            LEFT JOIN PVPEDIDOMAQUINARIOUSADO PVPM ON PARCELA.IDPVPEDIDOPARCELA = PVPM.IDPVPEDIDOPARCELA
                                            LEFT JOIN MAQUINA M ON M.IDMAQUINA = PVPM.IDMAQUINA
                                            LEFT JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                            LEFT JOIN PRODUTOCLASSE ON PRODUTOCLASSE.IDPRODUTO = P.IDPRODUTO
                                            LEFT JOIN GRUPOS GA ON GA.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
                                            LEFT JOIN GRUPOS GB ON GB.IDCLASSEDEPRODUTO = GA.IDCLASSEDEPRODUTOSUPERIOR
                                            LEFT JOIN GRUPOS GC ON GC.IDCLASSEDEPRODUTO = GB.IDCLASSEDEPRODUTOSUPERIOR
                                            LEFT JOIN GRUPOS GD ON GD.IDCLASSEDEPRODUTO = GC.IDCLASSEDEPRODUTOSUPERIOR
                                            LEFT JOIN GRUPOS GE ON GE.IDCLASSEDEPRODUTO = GD.IDCLASSEDEPRODUTOSUPERIOR
                                            LEFT JOIN GRUPOS GF ON GF.IDCLASSEDEPRODUTO = GE.IDCLASSEDEPRODUTOSUPERIOR
                                            WHERE 1 = 1 
                                        ";
        /// <summary>
        /// Takes instalment ids, not order ids. Empty input gives an empty list.
        /// </summary>
        public List<ContainerRelatorioPropostaCredito_PedidoParcela> GetDadosParcela(long[] IdPvParcela)
        {
            // A null array throws at Length below, as in the other array methods.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The appended filter lands after the final WHERE of the outer SELECT. It
                // therefore restricts instalments only, while the GRUPOS CTE still walks the whole
                // product class tree.
                oSQL.SQL = SQLDadosParcela;

                // Without this branch, an empty array would give IN (), which is invalid SQL.
                if (IdPvParcela.Length == 0)
                {
                    oSQL.SQL += " AND 1 = 0 ";
                }
                else
                {
                    // For [10, 11] the SQL gains " AND PARCELA.IDPVPEDIDOPARCELA IN (10,11) ".
                    // DISTINCT ON then keeps one row per instalment, even when the joins multiply
                    // rows, for example when a product belongs to several classes. For the
                    // bank-related columns, bank data wins over cheque data when an instalment has
                    // both, and VALOR falls back to the used machine's value. GRUPO compares the
                    // configured level text with each ancestor's NIVEL and takes the first match.
                    // With config '2' and a machine class at level 4, GA is level 4, GB is level 3
                    // and GC is level 2, so GRUPO is GC.DESCRICAO. When no ancestor matches, GRUPO
                    // is NULL.
                    oSQL.SQL += " AND PARCELA.IDPVPEDIDOPARCELA IN (" + string.Join(",", IdPvParcela) + ") ";
                }

                // Instalments with no bank, cheque or machine data still return a row, because
                // every join is a LEFT JOIN. Their AGENCIA, CONTA, BANCO and VALOR are null.
                return oSQL.Open<ContainerRelatorioPropostaCredito_PedidoParcela>();
            }
        }

        /// <summary>
        /// The INNER JOIN leaves out planned inputs whose product row is missing. IDPLANODEINSUMO
        /// is returned as IDPLANOSAFRA.
        /// </summary>
        private const string SQLGetItensPlanoSafra = @"
                                            SELECT
                                                INP.IDPLANODEINSUMO AS IDPLANOSAFRA,
                                                P.DESCRICAO,
                                                INP.QUANTIDADENECESSARIA AS DOSE,
                                                AREA,
                                                NUMERODEUNIDADESDOPRODUTO AS QUANTIDADE,
                                                VALOR AS VALOR,
                                                INP.VALORTOTAL AS VALORTOTALINSUMOPLANEJADO
                                            FROM INSUMOPLANEJADO INP
                                            INNER JOIN PRODUTO P ON P.IDPRODUTO = INP.IDPRODUTO
                                                WHERE 1 = 1    
                                        ";
        /// <summary>
        /// Empty input gives an empty list rather than every planned input.
        /// </summary>
        public List<ContainerRelatorioPropostaCredito_Produto> GetItensPlanoSafra(long[] IdPlanoDeInsumo)
        {
            // Takes plan ids and returns one row per planned input of those plans, so a single id
            // can produce many rows.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The filter below needs this text first, since it ends in WHERE 1 = 1.
                oSQL.SQL = SQLGetItensPlanoSafra;

                // An empty array becomes AND 1 = 0, so no rows are returned instead of the
                // unfiltered table.
                if (IdPlanoDeInsumo.Length == 0)
                {
                    // 1 = 0 is false for every row, which makes Open return an empty list rather
                    // than fail.
                    oSQL.SQL += " AND 1 = 0 ";
                }
                else
                {
                    // For [3] the SQL gains " AND INP.IDPLANODEINSUMO IN (3) ". Each returned
                    // row's IDPLANOSAFRA is therefore one of the ids given.
                    oSQL.SQL += " AND INP.IDPLANODEINSUMO IN (" + string.Join(",", IdPlanoDeInsumo) + ") ";
                }

                // Planned inputs whose product is missing are already dropped by the INNER JOIN,
                // so the count can be lower than the number of INSUMOPLANEJADO rows.
                return oSQL.Open<ContainerRelatorioPropostaCredito_Produto>();
            }
        }

        /// <summary>
        /// Returns the ids of all instalments of the given orders, empty when the array is empty.
        /// </summary>
        public long[] GetArrayIdParcela(long[] IdPvPedido)
        {
            // One query covers all the given orders, rather than one query per order.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // SQLGetArrayParcela returns only IDPVPEDIDOPARCELA, so each row maps to a single
                // long.
                oSQL.SQL = SQLGetArrayParcela;

                // As in the other methods, a null array throws here and an empty one is turned
                // into AND 1 = 0.
                if (IdPvPedido.Length == 0)
                {
                    // This makes the result an empty array instead of every instalment in
                    // PVPEDIDOPARCELA.
                    oSQL.SQL += " AND 1 = 0 ";
                }
                else
                {
                    // For orders [5, 8], every instalment of order 5 and of order 8 is returned.
                    // Orders with no instalments add nothing.
                    oSQL.SQL += " AND P.IDPVPEDIDO IN (" + string.Join(",", IdPvPedido) + ") ";
                }

                // ToArray turns the list from Open into the long[] result. No order is requested
                // in the SQL, so the ids come back in the order the database returns them.
                return oSQL.Open<long>().ToArray();
            }
        }
    }
}
