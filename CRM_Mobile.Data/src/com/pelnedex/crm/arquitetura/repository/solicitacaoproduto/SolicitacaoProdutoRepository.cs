/*
 * Manages the product items of a solicitação in SOLICITACAOPRODUTO, joining each with its PRODUTO
 * row for name and packaging. Reads offer a paged list, a lookup by item id and a lookup by
 * solicitação plus product. GetQuantidadeProdutosNaSolicitacaoAsync gives the unpaged total.
 * Salvar uses ExisteSolicitacaoProduto to choose insert or update. Salvar and Remover call
 * UpdateDataHoraUltimaAtualizacao for the parent SOLICITACAO only after a write affects a row.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.solicitacaoproduto;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.solicitacaoproduto
{
    public class SolicitacaoProdutoRepository : Repository
    {
        #region Propriedades
        private static SolicitacaoProdutoRepository _Instance;
        /// <summary>
        /// Created on first access and reused on every later call.
        /// </summary>
        public static SolicitacaoProdutoRepository Instance { get { _Instance = (_Instance == null) ? new SolicitacaoProdutoRepository() : _Instance; return _Instance; } }
        #endregion Propriedades

        #region Métodos

        /// <summary>
        /// Returns one page of items, newest first. LIMIT {1}, {2} is offset then count: the
        /// defaults 0 and 50 yield rows 1–50, and StartRowIndex 50 yields rows 51–100. Items whose
        /// product is missing from PRODUTO are excluded by the INNER JOIN. This list does not
        /// select QUANTIDADEFRACAO; only the two single-item lookups read it.
        /// </summary>
        public async Task<List<SolicitacaoProduto>> GetSolicitacaoProdutosAsync(long IDSolicitacao, int StartRowIndex = 0, int MaximumRows = 50)
        {
            String sSQL = String.Format(@"SELECT SP.IDSOLICITACAOPRODUTO AS IDSOLICITACAOPRODUTO,
                                   SP.IDSOLICITACAO AS IDSOLICITACAO,
                                   SP.IDPRODUTO AS IDPRODUTO,
                                   SP.LOTE AS LOTE,
                                   SP.DATAFABRICACAO AS DATAFABRICACAO,
                                   SP.QUANTIDADE AS QUANTIDADE,
                                   SP.DISPOSICAOIMEDIATA AS DISPOSICAOIMEDIATA,
                                   P.DESCRICAO AS NOMEPRODUTO,
                                   P.EMBALAGEM AS EMBALAGEM,
                                   SP.NUMERONOTAFISCAL AS NUMERONOTAFISCAL,
                                   SP.DATAHORACADASTRO AS DATAHORACADASTRO
                               FROM SOLICITACAOPRODUTO SP 
                               INNER JOIN PRODUTO P ON (P.IDPRODUTO = SP.IDPRODUTO)
                               WHERE SP.IDSOLICITACAO = {0}
                              ORDER BY SP.DATAHORACADASTRO DESC LIMIT {1}, {2}", IDSolicitacao, StartRowIndex, MaximumRows);


            return await SelectAsync<SolicitacaoProduto>(sSQL);
        }

        /// <summary>
        /// Returns the item with this id, or null when no row comes back.
        /// </summary>
        public async Task<SolicitacaoProduto> GetSolicitacaoProdutoAsync(long IDSolicitacaoProduto)
        {
            String sSQL = String.Format(@"SELECT SP.IDSOLICITACAOPRODUTO AS IDSOLICITACAOPRODUTO,
                                   SP.IDSOLICITACAO AS IDSOLICITACAO,
                                   SP.IDPRODUTO AS IDPRODUTO,
                                   SP.LOTE AS LOTE,
                                   SP.DATAFABRICACAO AS DATAFABRICACAO,
                                   SP.QUANTIDADE AS QUANTIDADE,
                                   SP.DISPOSICAOIMEDIATA AS DISPOSICAOIMEDIATA,
                                   P.DESCRICAO AS NOMEPRODUTO,
                                   P.EMBALAGEM AS EMBALAGEM,
                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                   SP.NUMERONOTAFISCAL AS NUMERONOTAFISCAL,
                                   SP.DATAHORACADASTRO AS DATAHORACADASTRO
                               FROM SOLICITACAOPRODUTO SP 
                               INNER JOIN PRODUTO P ON (P.IDPRODUTO = SP.IDPRODUTO)
                              WHERE SP.IDSOLICITACAOPRODUTO = {0}", IDSolicitacaoProduto);


            return (await SelectAsync<SolicitacaoProduto>(sSQL)).FirstOrDefault();
        }

        /// <summary>
        /// Finds the item for one product inside one solicitação. There is no ORDER BY, so if the
        /// product was added more than once, which row FirstOrDefault gets is left to the database.
        /// </summary>
        public async Task<SolicitacaoProduto> GetProdutoSolicitacaoAsync(long IDSolicitacao, long IDProduto)
        {
            String sSQL = String.Format(@"SELECT SP.IDSOLICITACAOPRODUTO AS IDSOLICITACAOPRODUTO,
                                   SP.IDSOLICITACAO AS IDSOLICITACAO,
                                   SP.IDPRODUTO AS IDPRODUTO,
                                   SP.LOTE AS LOTE,
                                   SP.DATAFABRICACAO AS DATAFABRICACAO,
                                   SP.QUANTIDADE AS QUANTIDADE,
                                   SP.DISPOSICAOIMEDIATA AS DISPOSICAOIMEDIATA,
                                   P.DESCRICAO AS NOMEPRODUTO,
                                   P.EMBALAGEM AS EMBALAGEM,
                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                   SP.NUMERONOTAFISCAL AS NUMERONOTAFISCAL,
                                   SP.DATAHORACADASTRO AS DATAHORACADASTRO
                               FROM SOLICITACAOPRODUTO SP 
                               INNER JOIN PRODUTO P ON (P.IDPRODUTO = SP.IDPRODUTO)
                              WHERE SP.IDSOLICITACAO = {0} AND SP.IDPRODUTO = {1}", IDSolicitacao, IDProduto);

            return (await SelectAsync<SolicitacaoProduto>(sSQL)).FirstOrDefault();
        }

        /// <summary>
        /// Returns true when the insert or update affected at least one row. On insert, the passed
        /// object receives its new id and DATAHORACADASTRO, which the caller can read back
        /// afterwards.
        /// </summary>
        public bool Salvar(SolicitacaoProduto solicitacaoProduto)
        {
            List<object> oLstParametro = new List<object>();
            String sSQL = null;
            Boolean bResultado = true;

            // An id of -1 makes ExisteSolicitacaoProduto answer false without querying, which
            // routes unsaved items to the insert branch.
            DCTipoOperacao enTipoOperacao = (ExisteSolicitacaoProduto(solicitacaoProduto.IDSolicitacaoProduto) == false) ? DCTipoOperacao.Inclusao : DCTipoOperacao.Alteracao;

            if (enTipoOperacao == DCTipoOperacao.Inclusao)
            {
                solicitacaoProduto.IDSolicitacaoProduto = DralaTra.getInstance().getNextID("SOLICITACAOPRODUTO");
                solicitacaoProduto.DataHoraCadastro = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual;
            }

            switch (enTipoOperacao)
            {
                case DCTipoOperacao.Inclusao:
                    {
                        sSQL = @"INSERT INTO SOLICITACAOPRODUTO (IDSOLICITACAOPRODUTO, IDSOLICITACAO, IDPRODUTO, LOTE, DATAFABRICACAO, QUANTIDADE, DISPOSICAOIMEDIATA, NUMERONOTAFISCAL, DATAHORACADASTRO)
                                                            VALUES (?,?,?,?,?,?,?,?,?)";
                        // Positional parameters: the order must follow the INSERT column list,
                        // nine values for nine placeholders.
                        oLstParametro.Add(solicitacaoProduto.IDSolicitacaoProduto);
                        oLstParametro.Add(solicitacaoProduto.IDSolicitacao);
                        oLstParametro.Add(solicitacaoProduto.IDProduto);
                        oLstParametro.Add(solicitacaoProduto.Lote);
                        oLstParametro.Add(solicitacaoProduto.DataFabricacao);
                        oLstParametro.Add(solicitacaoProduto.Quantidade);
                        oLstParametro.Add(solicitacaoProduto.DisposicaoImediata);
                        oLstParametro.Add(solicitacaoProduto.NumeroNotaFiscal);
                        oLstParametro.Add(solicitacaoProduto.DataHoraCadastro);

                        bResultado = Insert(sSQL, oLstParametro.ToArray()) > 0;
                        break;
                    }

                case DCTipoOperacao.Alteracao:
                    {
                        // IDSOLICITACAO and DATAHORACADASTRO are not in the SET list, so an item
                        // cannot move to another solicitação here and keeps its creation time.
                        // IDPRODUTO can still change.
                        sSQL = @"UPDATE SOLICITACAOPRODUTO SET
                                        IDPRODUTO = ?,
                                        LOTE = ?,
                                        DATAFABRICACAO = ?,
                                        QUANTIDADE = ?,
                                        DISPOSICAOIMEDIATA = ?,
                                        NUMERONOTAFISCAL = ?
                                  WHERE IDSOLICITACAOPRODUTO = ?";

                        oLstParametro.Add(solicitacaoProduto.IDProduto);
                        oLstParametro.Add(solicitacaoProduto.Lote);
                        oLstParametro.Add(solicitacaoProduto.DataFabricacao);
                        oLstParametro.Add(solicitacaoProduto.Quantidade);
                        oLstParametro.Add(solicitacaoProduto.DisposicaoImediata);
                        oLstParametro.Add(solicitacaoProduto.NumeroNotaFiscal);
                        // The id goes last because it fills the WHERE placeholder.
                        oLstParametro.Add(solicitacaoProduto.IDSolicitacaoProduto);

                        bResultado = Execute(sSQL, oLstParametro.ToArray()) > 0;
                        break;
                    }
            }

            // Runs only when the write affected a row.
            if (bResultado == true)
                this.UpdateDataHoraUltimaAtualizacao("SOLICITACAO", "SOLICITACAOPRODUTO", solicitacaoProduto.IDSolicitacaoProduto);

            return bResultado;
        }

        /// <summary>
        /// Returns true for -1, an item never stored, so nothing is deleted. Returns false when
        /// Delete reports zero rows, and then the parent's last-update call is skipped.
        /// </summary>
        public bool Remover(long IDSolicitacaoProduto)
        {
            if (IDSolicitacaoProduto == -1)
                return true;

            if (this.Delete("SOLICITACAOPRODUTO", IDSolicitacaoProduto) == 0)
                return false;

            this.UpdateDataHoraUltimaAtualizacao("SOLICITACAO", "SOLICITACAOPRODUTO", IDSolicitacaoProduto);
            return true;
        }

        public bool ExisteSolicitacaoProduto(long IDSolicitacaoProduto)
        {
            if (IDSolicitacaoProduto == -1)
                return false;

            // COUNT(1) is read as Decimal; a positive count means the id is stored.
            return ExecuteScalar<Decimal>("SELECT COUNT(1) FROM SOLICITACAOPRODUTO WHERE IDSOLICITACAOPRODUTO = ?", IDSolicitacaoProduto) > 0;
        }

        /// <summary>
        /// Counts every item of the solicitação, regardless of paging. For example, 120 items read
        /// in pages of 50 need offsets 0, 50 and 100 in GetSolicitacaoProdutosAsync.
        /// </summary>
        public async Task<int> GetQuantidadeProdutosNaSolicitacaoAsync(long IDSolicitacao)
        {
            return await ExecuteScalarAsync<int>(String.Format("SELECT COUNT(1) FROM SOLICITACAOPRODUTO WHERE IDSOLICITACAO = {0}", IDSolicitacao));
        }
        #endregion Métodos
    }
}
