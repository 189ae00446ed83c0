/*
 * Reads and writes billing-request items (ITEMSOLICITACAOFATURAMENTO) through positional SQL run
 * by the inherited Select, Insert, Execute and Delete helpers, exposed through one lazily created
 * shared instance. Salvar looks the row up by key with GetPorID and then chooses between INSERT
 * and UPDATE. GetPorIDPlanoDeInsumoParceiro builds one list per plan that mixes the real request
 * items with synthetic "available" rows whose ids are -1. The two get… filters split that list by
 * those ids, so both depend on the -1 marker the SQL writes.
 */
using System.Linq;
using System.Collections.Generic;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.planoinsumos
{
    public class ItemSolicitacaoFaturamentoRepository : Repository<ItemSolicitacaoFaturamento>, IRepository<ItemSolicitacaoFaturamento>
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance.
        /// </summary>
        private static ItemSolicitacaoFaturamentoRepository instance;

        /// <summary>
        /// Builds the repository on first access and returns that same object on every later call.
        /// </summary>
        public static ItemSolicitacaoFaturamentoRepository Instance
        {
            get
            {
                if (instance == null)
                    instance = new ItemSolicitacaoFaturamentoRepository();
                return instance;
            }
        }

        /// <summary>
        /// Returns true only when Delete returns exactly 1 for the given key; any other result,
        /// including 0 for a missing id, gives false.
        /// </summary>
        public bool Excluir(long IDItemSolicitacaoFaturamento)
        {
            return Delete("ITEMSOLICITACAOFATURAMENTO", IDItemSolicitacaoFaturamento) == 1;
        }

        /// <summary>
        /// Returns the row with the given key, or null when no row matches, because FirstOrDefault
        /// runs on an empty result.
        /// </summary>
        public ItemSolicitacaoFaturamento GetPorID(long IDItemSolicitacaoFaturamento)
        {
            var sql = @"SELECT IDITEMSOLICITACAOFATURAMENTO,
                                  IDSOLICITACAOFATURAMENTO,
                                  IDITEMPLANODEINSUMOPARCEIRO,
                                  QUANTIDADESOLICITADA,
                                  VALORSOLICITADO,
                                  SITUACAO,
                                  SITUACAOCODIGO,
                                  MENSAGEMEXPORTACAO,
                                  DATAHORAEXPORTACAO,
                                  QUANTIDADEATENDIDA,
                                  VALORATENDIDO
                             FROM ITEMSOLICITACAOFATURAMENTO
                            WHERE IDITEMSOLICITACAOFATURAMENTO = ?";
            return Select<ItemSolicitacaoFaturamento>(sql, IDItemSolicitacaoFaturamento).FirstOrDefault();
        }

        /// <summary>
        /// Upserts one item: it inserts when no row with its IDItemSolicitacaoFaturamento exists
        /// and updates otherwise. It returns true only when the insert or update call returns 1.
        /// The columns SITUACAOCODIGO, MENSAGEMEXPORTACAO and DATAHORAEXPORTACAO are never written
        /// here.
        /// </summary>
        public bool Salvar(ItemSolicitacaoFaturamento itemSolicitacaoFaturamento)
        {
            var parameters = new List<object>();
            // An existing row, found through GetPorID, picks Atualizar; a null result picks
            // Inserir. This costs one extra SELECT on every save.
            switch (GetPorID(itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento) != null ? DCTipoOperacao.Atualizar : DCTipoOperacao.Inserir)
            {
                case DCTipoOperacao.Inserir:
                    // Values are bound by position, so the order of these Add calls must match the
                    // column list of the INSERT exactly, with QUANTIDADEATENDIDA and VALORATENDIDO
                    // before SITUACAO.
                    parameters.Add(itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento);
                    parameters.Add(itemSolicitacaoFaturamento.IDSolicitacaoFaturamento);
                    parameters.Add(itemSolicitacaoFaturamento.IDItemPlanoDeInsumoParceiro);
                    parameters.Add(itemSolicitacaoFaturamento.QuantidadeSolicitada);
                    parameters.Add(itemSolicitacaoFaturamento.ValorSolicitado);
                    parameters.Add(itemSolicitacaoFaturamento.QuantidadeAtendida);
                    parameters.Add(itemSolicitacaoFaturamento.ValorAtendido);
                    parameters.Add(itemSolicitacaoFaturamento.Situacao);

                    var sqlInserir = @"INSERT 
                                      INTO ITEMSOLICITACAOFATURAMENTO(IDITEMSOLICITACAOFATURAMENTO, 
                                                                      IDSOLICITACAOFATURAMENTO, 
                                                                      IDITEMPLANODEINSUMOPARCEIRO, 
                                                                      QUANTIDADESOLICITADA, 
                                                                      VALORSOLICITADO, 
                                                                      QUANTIDADEATENDIDA, 
                                                                      VALORATENDIDO,
                                                                      SITUACAO)
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?)";
                    return Insert(sqlInserir, parameters.ToArray()) == 1;
                case DCTipoOperacao.Atualizar:
                    // The SET columns come first in placeholder order, and the key is added last
                    // because it binds to the WHERE placeholder.
                    parameters.Add(itemSolicitacaoFaturamento.IDSolicitacaoFaturamento);
                    parameters.Add(itemSolicitacaoFaturamento.IDItemPlanoDeInsumoParceiro);
                    parameters.Add(itemSolicitacaoFaturamento.QuantidadeSolicitada);
                    parameters.Add(itemSolicitacaoFaturamento.ValorSolicitado);
                    parameters.Add(itemSolicitacaoFaturamento.QuantidadeAtendida);
                    parameters.Add(itemSolicitacaoFaturamento.ValorAtendido);
                    parameters.Add(itemSolicitacaoFaturamento.Situacao);
                    parameters.Add(itemSolicitacaoFaturamento.IDItemSolicitacaoFaturamento);

                    var sqlAtualizar = @"UPDATE ITEMSOLICITACAOFATURAMENTO
                                        SET IDSOLICITACAOFATURAMENTO = ?, 
                                            IDITEMPLANODEINSUMOPARCEIRO = ?, 
                                            QUANTIDADESOLICITADA = ?, 
                                            VALORSOLICITADO = ?, 
                                            QUANTIDADEATENDIDA = ?, 
                                            VALORATENDIDO = ?,
                                            SITUACAO = ?
                                      WHERE IDITEMSOLICITACAOFATURAMENTO = ?";
                    return Execute(sqlAtualizar, parameters.ToArray()) == 1;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns, for one plan, two kinds of rows combined by UNION and then sorted by Produto in
        /// memory. The first SELECT gives one row per existing request item of the plan; its
        /// pending quantity is plan quantity minus that item's attended quantity. The second SELECT
        /// gives one synthetic row per APROVADO plan item, with -1 ids and NULL request fields; its
        /// pending quantity is plan quantity minus attended quantities summed over every request of
        /// the plan, and the row is kept only while that result is above zero. Example: quantity
        /// 100, unit 2, two items attended 30 and 20 give real rows pending 70 (value 140) and 80
        /// (value 160), plus one synthetic row pending 50.
        /// </summary>
        public List<ItemSolicitacaoFaturamento> GetPorIDPlanoDeInsumoParceiro(long IDPlanoDeInsumoParceiro)
        {
            var sql = @"SELECT IPIP.IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,
                                  IPIP.IDITEMPLANODEINSUMOPARCEIRO AS IDITEMPLANODEINSUMOPARCEIRO,
                                  P.IDPRODUTO AS IDPRODUTO,
                                  P.DESCRICAO AS PRODUTO,
                                  IPIP.VALORUNITARIOLIQUIDO AS VALORUNITARIOLIQUIDO,
                                  IPIP.QUANTIDADE AS QUANTIDADEPLANO,
                                  IPIP.VALORTOTALLIQUIDO AS VALORPLANO,
                                  ISF.IDITEMSOLICITACAOFATURAMENTO AS IDITEMSOLICITACAOFATURAMENTO,
                                  ISF.IDSOLICITACAOFATURAMENTO AS IDSOLICITACAOFATURAMENTO,
                                  ISF.QUANTIDADESOLICITADA AS QUANTIDADESOLICITADA,
                                  ISF.VALORSOLICITADO AS VALORSOLICITADO,
                                  ISF.QUANTIDADEATENDIDA AS QUANTIDADEATENDIDA,
                                  ISF.VALORATENDIDO AS VALORATENDIDO,
                                  IPIP.QUANTIDADE - ISF.QUANTIDADEATENDIDA AS QUANTIDADEPENDENTE,
                                  (IPIP.QUANTIDADE - ISF.QUANTIDADEATENDIDA) * IPIP.VALORUNITARIOLIQUIDO AS VALORPENDENTE,
                                  ISF.SITUACAO AS SITUACAO
                             FROM ITEMPLANODEINSUMOPARCEIRO IPIP
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = IPIP.IDPRODUTO
                            INNER JOIN ITEMSOLICITACAOFATURAMENTO ISF ON ISF.IDITEMPLANODEINSUMOPARCEIRO = IPIP.IDITEMPLANODEINSUMOPARCEIRO
                                                                     --AND ISF.SITUACAO = 'FATURADO'
                            INNER JOIN SOLICITACAOFATURAMENTO SF ON SF.IDSOLICITACAOFATURAMENTO = ISF.IDSOLICITACAOFATURAMENTO
                                                                AND SF.IDPLANODEINSUMOPARCEIRO = IPIP.IDPLANODEINSUMOPARCEIRO
                            WHERE IPIP.IDPLANODEINSUMOPARCEIRO = ?
                           UNION
                           SELECT IPIP.IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,
                                  IPIP.IDITEMPLANODEINSUMOPARCEIRO AS IDITEMPLANODEINSUMOPARCEIRO,
                                  P.IDPRODUTO AS IDPRODUTO,
                                  P.DESCRICAO AS PRODUTO,
                                  IPIP.VALORUNITARIOLIQUIDO AS VALORUNITARIOLIQUIDO,
                                  IPIP.QUANTIDADE AS QUANTIDADEPLANO,
                                  IPIP.VALORTOTALLIQUIDO AS VALORPLANO,
                                  -1 AS IDITEMSOLICITACAOFATURAMENTO,
                                  -1 AS IDSOLICITACAOFATURAMENTO,
                                  NULL AS QUANTIDADESOLICITADA,
                                  NULL AS VALORSOLICITADO,
                                  NULL AS QUANTIDADEATENDIDA,
                                  NULL AS VALORATENDIDO,
                                  IPIP.QUANTIDADE - SUM(COALESCE(ISF.QUANTIDADEATENDIDA, 0)) AS QUANTIDADEPENDENTE,
                                  IPIP.VALORTOTALLIQUIDO - SUM(COALESCE(ISF.VALORATENDIDO, 0)) AS VALORPENDENTE,
                                  IPIP.SITUACAO AS SITUACAO
                             FROM ITEMPLANODEINSUMOPARCEIRO IPIP
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = IPIP.IDPRODUTO
                             LEFT JOIN SOLICITACAOFATURAMENTO SF ON SF.IDPLANODEINSUMOPARCEIRO = IPIP.IDPLANODEINSUMOPARCEIRO
                             LEFT JOIN ITEMSOLICITACAOFATURAMENTO ISF ON ISF.IDITEMPLANODEINSUMOPARCEIRO = IPIP.IDITEMPLANODEINSUMOPARCEIRO
                                                                     AND ISF.IDSOLICITACAOFATURAMENTO = SF.IDSOLICITACAOFATURAMENTO
                                                                     --AND ISF.SITUACAO = 'APROVADO'
                            WHERE IPIP.IDPLANODEINSUMOPARCEIRO = ?
                              AND IPIP.SITUACAO = 'APROVADO'
                            GROUP BY IPIP.IDPLANODEINSUMOPARCEIRO, IPIP.IDITEMPLANODEINSUMOPARCEIRO, P.IDPRODUTO
                           HAVING IPIP.QUANTIDADE - SUM(COALESCE(ISF.QUANTIDADEATENDIDA, 0)) > 0";

            var parameters = new List<object>();
            // The same id is added twice because the SQL has one placeholder in each half of the
            // UNION.
            parameters.Add(IDPlanoDeInsumoParceiro);
            parameters.Add(IDPlanoDeInsumoParceiro);
            return Select<ItemSolicitacaoFaturamento>(sql, parameters.ToArray()).OrderBy(i => i.Produto).ToList();
        }

        /// <summary>
        /// Keeps only the synthetic rows marked with IDItemSolicitacaoFaturamento -1. These are
        /// approved plan items that still have quantity left to request.
        /// </summary>
        public List<ItemSolicitacaoFaturamento> getItemSolicitacaoFaturamentoDisponiveis(long IDPlanoDeInsumoParceiro)
        {
            return GetPorIDPlanoDeInsumoParceiro(IDPlanoDeInsumoParceiro).Where(i => i.IDItemSolicitacaoFaturamento == -1).ToList();
        }

        /// <summary>
        /// Keeps the rows whose request id matches. Passing -1 would instead return the synthetic
        /// available rows, since they carry -1 as IDSolicitacaoFaturamento.
        /// </summary>
        public List<ItemSolicitacaoFaturamento> getItemSolicitacaoFaturamentoSolicitados(long IDPlanoDeInsumoParceiro, long IDSolicitacaoFaturamento)
        {
            return GetPorIDPlanoDeInsumoParceiro(IDPlanoDeInsumoParceiro).Where(i => i.IDSolicitacaoFaturamento == IDSolicitacaoFaturamento).ToList();
        }
    }
}
