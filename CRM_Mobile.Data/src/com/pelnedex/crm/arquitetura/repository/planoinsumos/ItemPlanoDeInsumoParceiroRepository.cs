/*
 * Stores and reads partner input-plan items in the ITEMPLANODEINSUMOPARCEIRO table through the
 * query, insert, update and delete helpers inherited from Repository. Callers reach it through a
 * single lazily created instance. Both read methods run the same joined query, which adds
 * descriptions from the plan package, product, branch location and price list. Where a stored
 * amount or percentage is null, the query computes it from other columns. Salvar first checks
 * whether the item id is already in the table, then runs either an INSERT or an UPDATE. Every
 * statement binds positional "?" parameters, so the order of each argument list must match the
 * order of its placeholders.
 */
using com.pelnedex.crm.contracts;
using System.Collections.Generic;
using com.pelnedex.crm.utils;
using System.Linq;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.planoinsumos;
using System;

namespace com.pelnedex.crm.arquitetura.repository.planoinsumos
{
    /// <summary>
    /// Implements IRepository for the item type, but only the id-based and plan-based reads, save,
    /// delete and existence check work; the unfiltered Select throws.
    /// </summary>
    public class ItemPlanoDeInsumoParceiroRepository : Repository, IRepository<ItemPlanoDeInsumoParceiro>
    {

        /// <summary>
        /// Holds the shared repository; it stays null until Instance is first read, and the same
        /// object is returned after that.
        /// </summary>
        private static ItemPlanoDeInsumoParceiroRepository instance = null;
        public static ItemPlanoDeInsumoParceiroRepository Instance
        {
            get
            {
                // The instance is created on the first access and reused on later ones, so no
                // state is rebuilt per call.
                if (instance == null)
                {
                    instance = new ItemPlanoDeInsumoParceiroRepository();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns true only when Delete reports exactly one affected row. An id with no row gives
        /// 0, and so false. The meaning of the trailing true argument is set by the base class.
        /// </summary>
        public bool Excluir(long IDItemPlanoDeInsumoParceiro)
        {
            return Delete("ITEMPLANODEINSUMOPARCEIRO", IDItemPlanoDeInsumoParceiro, true) == 1;
        }

        /// <summary>
        /// Returns the item with the given id, or null when the query yields no row. Because every
        /// join is INNER, an item whose plan, package, product, billing branch, branch location or
        /// price list row is missing also comes back as null, even though the item row itself
        /// exists.
        /// </summary>
        public ItemPlanoDeInsumoParceiro GetPorID(long IDItemPlanoDeInsumoParceiro)
        {
            // The COALESCE columns return the stored value when it is not null and otherwise
            // compute one. Example: a table price of 100, a practiced price of 90 and a quantity
            // of 5, with nothing stored, give a commercial discount of (100-90)/100*100 = 10.000
            // percent, a discount value of 10 and a total acquired of 90*5 = 450. When the
            // practiced price is equal to or above the table price, both discount columns stay
            // NULL. Punctuality and package values fall back to the calculated total times
            // percent/100, for example 1000 * (2/100) = 20. SITUACAO is upper-cased before it is
            // mapped.
            var sql = @"SELECT IPIP.IDITEMPLANODEINSUMOPARCEIRO AS IDITEMPLANODEINSUMOPARCEIRO,
                                  IPIP.IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,
                                  PPDI.IDPACOTEPLANODEINSUMO AS IDPACOTEPLANODEINSUMO,
                                  PPDI.DESCRICAO AS PACOTEPLANODEINSUMO,
                                  IPIP.IDLISTADEPRECO AS IDLISTADEPRECO,
                                  LDP.DESCRICAO AS LISTADEPRECO,
                                  IPIP.IDITEMLISTADEPRECO AS IDITEMLISTADEPRECO,
                                  P.IDPRODUTO AS IDPRODUTO,
                                  P.DESCRICAO AS PRODUTO,
                                  IPIP.VALORUNITARIOTABELA AS VALORUNITARIOTABELA,
                                  COALESCE(IPIP.PERCENTUALDESCONTOCOMERCIAL, CASE WHEN IPIP.VALORUNITARIOPRATICADO >= IPIP.VALORUNITARIOTABELA
                                    THEN NULL
                                    ELSE CAST((CAST(IPIP.VALORUNITARIOTABELA - IPIP.VALORUNITARIOPRATICADO AS NUMERIC(18,5))/IPIP.VALORUNITARIOTABELA) * 100 AS NUMERIC(6,3))
                                  END) AS PERCENTUALDESCONTOCOMERCIAL,
                                  COALESCE(IPIP.VALORDESCONTOCOMERCIAL, CASE WHEN IPIP.VALORUNITARIOPRATICADO >= IPIP.VALORUNITARIOTABELA
                                    THEN NULL
                                    ELSE CAST(IPIP.VALORUNITARIOTABELA - IPIP.VALORUNITARIOPRATICADO AS NUMERIC(18,5))
                                  END) AS VALORDESCONTOCOMERCIAL,
                                  IPIP.VALORUNITARIOPRATICADO AS VALORUNITARIOPRATICADO,
                                  IPIP.QUANTIDADE AS QUANTIDADE,
                                  COALESCE(IPIP.VALORTOTALADQUIRIDO, CAST(IPIP.VALORUNITARIOPRATICADO * IPIP.QUANTIDADE AS NUMERIC(18,5))) AS VALORTOTALADQUIRIDO,
                                  IPIP.PERCENTUALANTECIPACAO AS PERCENTUALANTECIPACAO,
                                  IPIP.VALORANTECIPACAO AS VALORANTECIPACAO,
                                  IPIP.PERCENTUALCORRECAO AS PERCENTUALCORRECAO,
                                  IPIP.VALORCORRECAO AS VALORCORRECAO,
                                  IPIP.VALORUNITARIOCALCULADO AS VALORUNITARIOCALCULADO,
                                  IPIP.VALORTOTALCALCULADO AS VALORTOTALCALCULADO,
                                  IPIP.PERCENTUALPONTUALIDADE AS PERCENTUALPONTUALIDADE,
                                  COALESCE(IPIP.VALORPONTUALIDADE, CAST(IPIP.VALORTOTALCALCULADO * (IPIP.PERCENTUALPONTUALIDADE/100) AS NUMERIC(18,5))) AS VALORPONTUALIDADE,
                                  IPIP.PERCENTUALBONUS AS PERCENTUALBONUS,
                                  IPIP.DATABONUS AS DATABONUS,
                                  IPIP.VALORBONUS AS VALORBONUS,
                                  IPIP.PERCENTUALPACOTE AS PERCENTUALPACOTE,
                                  COALESCE(IPIP.VALORPACOTE, CAST(IPIP.VALORTOTALCALCULADO * (IPIP.PERCENTUALPACOTE/100) AS NUMERIC(18,5))) AS VALORPACOTE,
                                  IPIP.VALORUNITARIOLIQUIDO AS VALORUNITARIOLIQUIDO,
                                  IPIP.VALORTOTALLIQUIDO AS VALORTOTALLIQUIDO,
                                  IPIP.IDFILIALPREVISAOFATURAMENTO AS IDFILIALPREVISAOFATURAMENTO,
                                  LF.DESCRICAO AS FILIALPREVISAOFATURAMENTO,
                                  IPIP.DATAPAGAMENTO AS DATAPAGAMENTO,
                                  IPIP.DATASEGUNDOPAGAMENTO AS DATASEGUNDOPAGAMENTO,
                                  IPIP.DATADEENTREGA AS DATADEENTREGA,
                                  IPIP.DATACADASTRO AS DATACADASTRO,
                                  IPIP.DATAULTIMAALTERACAO AS DATAULTIMAALTERACAO,
                                  UPPER(IPIP.SITUACAO) AS SITUACAO,
                                  IPIP.TIPO AS TIPO,
                                  IPIP.IDLISTADEPRECO AS IDLISTADEPRECO,
                                  IPIP.IDFILIALPREVISAOFATURAMENTO AS IDFILIALPREVISAOFATURAMENTO,
                                  IPIP.IDENTIFICACAO AS IDENTIFICACAO,
                                  IPIP.CONDICAOCAMPANHA AS CONDICAOCAMPANHA,
                                  IPIP.DATARECEBIMENTO AS DATARECEBIMENTO
                             FROM ITEMPLANODEINSUMOPARCEIRO IPIP
                            INNER JOIN PLANODEINSUMOPARCEIRO PIP ON PIP.IDPLANODEINSUMOPARCEIRO = IPIP.IDPLANODEINSUMOPARCEIRO
                            INNER JOIN PACOTEPLANODEINSUMO PPDI ON PPDI.IDPACOTEPLANODEINSUMO = PIP.IDPACOTEPLANODEINSUMO
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = IPIP.IDPRODUTO
                            INNER JOIN FILIAL F ON F.IDFILIAL = IPIP.IDFILIALPREVISAOFATURAMENTO
                            INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                            INNER JOIN LISTADEPRECO LDP ON LDP.IDLISTADEPRECO = IPIP.IDLISTADEPRECO
                            WHERE IPIP.IDITEMPLANODEINSUMOPARCEIRO = ?";

            // The id is the only bound parameter. FirstOrDefault turns an empty result into null,
            // which existe depends on.
            return Select<ItemPlanoDeInsumoParceiro>(sql, IDItemPlanoDeInsumoParceiro, "").FirstOrDefault();
        }

        /// <summary>
        /// Returns every item of one partner plan, with the same columns and computed fallbacks as
        /// GetPorID. Items missing any joined row are left out of the list, in the same way that
        /// GetPorID returns null for them.
        /// </summary>
        public List<ItemPlanoDeInsumoParceiro> GetPorIDPlanoDeInsumoParceiro(long IDPlanoDeInsumoParceiro)
        {
            // Apart from its WHERE clause, which filters on the plan id through the joined plan
            // row, this text repeats the query in GetPorID. A column added to or changed in one
            // copy must be changed in the other, or the two reads will fill the entity
            // differently.
            var sql = @"SELECT IPIP.IDITEMPLANODEINSUMOPARCEIRO AS IDITEMPLANODEINSUMOPARCEIRO,
                                  IPIP.IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,
                                  PPDI.IDPACOTEPLANODEINSUMO AS IDPACOTEPLANODEINSUMO,
                                  PPDI.DESCRICAO AS PACOTEPLANODEINSUMO,
                                  IPIP.IDLISTADEPRECO AS IDLISTADEPRECO,
                                  LDP.DESCRICAO AS LISTADEPRECO,
                                  IPIP.IDITEMLISTADEPRECO AS IDITEMLISTADEPRECO,
                                  P.IDPRODUTO AS IDPRODUTO,
                                  P.DESCRICAO AS PRODUTO,
                                  IPIP.VALORUNITARIOTABELA AS VALORUNITARIOTABELA,
                                  COALESCE(IPIP.PERCENTUALDESCONTOCOMERCIAL, CASE WHEN IPIP.VALORUNITARIOPRATICADO >= IPIP.VALORUNITARIOTABELA
                                    THEN NULL
                                    ELSE CAST((CAST(IPIP.VALORUNITARIOTABELA - IPIP.VALORUNITARIOPRATICADO AS NUMERIC(18,5))/IPIP.VALORUNITARIOTABELA) * 100 AS NUMERIC(6,3))
                                  END) AS PERCENTUALDESCONTOCOMERCIAL,
                                  COALESCE(IPIP.VALORDESCONTOCOMERCIAL, CASE WHEN IPIP.VALORUNITARIOPRATICADO >= IPIP.VALORUNITARIOTABELA
                                    THEN NULL
                                    ELSE CAST(IPIP.VALORUNITARIOTABELA - IPIP.VALORUNITARIOPRATICADO AS NUMERIC(18,5))
                                  END) AS VALORDESCONTOCOMERCIAL,
                                  IPIP.VALORUNITARIOPRATICADO AS VALORUNITARIOPRATICADO,
                                  IPIP.QUANTIDADE AS QUANTIDADE,
                                  COALESCE(IPIP.VALORTOTALADQUIRIDO, CAST(IPIP.VALORUNITARIOPRATICADO * IPIP.QUANTIDADE AS NUMERIC(18,5))) AS VALORTOTALADQUIRIDO,
                                  IPIP.PERCENTUALANTECIPACAO AS PERCENTUALANTECIPACAO,
                                  IPIP.VALORANTECIPACAO AS VALORANTECIPACAO,
                                  IPIP.PERCENTUALCORRECAO AS PERCENTUALCORRECAO,
                                  IPIP.VALORCORRECAO AS VALORCORRECAO,
                                  IPIP.VALORUNITARIOCALCULADO AS VALORUNITARIOCALCULADO,
                                  IPIP.VALORTOTALCALCULADO AS VALORTOTALCALCULADO,
                                  IPIP.PERCENTUALPONTUALIDADE AS PERCENTUALPONTUALIDADE,
                                  COALESCE(IPIP.VALORPONTUALIDADE, CAST(IPIP.VALORTOTALCALCULADO * (IPIP.PERCENTUALPONTUALIDADE/100) AS NUMERIC(18,5))) AS VALORPONTUALIDADE,
                                  IPIP.PERCENTUALBONUS AS PERCENTUALBONUS,
                                  IPIP.DATABONUS AS DATABONUS,
                                  IPIP.VALORBONUS AS VALORBONUS,
                                  IPIP.PERCENTUALPACOTE AS PERCENTUALPACOTE,
                                  COALESCE(IPIP.VALORPACOTE, CAST(IPIP.VALORTOTALCALCULADO * (IPIP.PERCENTUALPACOTE/100) AS NUMERIC(18,5))) AS VALORPACOTE,
                                  IPIP.VALORUNITARIOLIQUIDO AS VALORUNITARIOLIQUIDO,
                                  IPIP.VALORTOTALLIQUIDO AS VALORTOTALLIQUIDO,
                                  IPIP.IDFILIALPREVISAOFATURAMENTO AS IDFILIALPREVISAOFATURAMENTO,
                                  LF.DESCRICAO AS FILIALPREVISAOFATURAMENTO,
                                  IPIP.DATAPAGAMENTO AS DATAPAGAMENTO,
                                  IPIP.DATASEGUNDOPAGAMENTO AS DATASEGUNDOPAGAMENTO,
                                  IPIP.DATADEENTREGA AS DATADEENTREGA,
                                  IPIP.DATACADASTRO AS DATACADASTRO,
                                  IPIP.DATAULTIMAALTERACAO AS DATAULTIMAALTERACAO,
                                  UPPER(IPIP.SITUACAO) AS SITUACAO,
                                  IPIP.TIPO AS TIPO,
                                  IPIP.IDLISTADEPRECO AS IDLISTADEPRECO,
                                  IPIP.IDFILIALPREVISAOFATURAMENTO AS IDFILIALPREVISAOFATURAMENTO,
                                  IPIP.IDENTIFICACAO AS IDENTIFICACAO,
                                  IPIP.CONDICAOCAMPANHA AS CONDICAOCAMPANHA,
                                  IPIP.DATARECEBIMENTO AS DATARECEBIMENTO
                             FROM ITEMPLANODEINSUMOPARCEIRO IPIP
                            INNER JOIN PLANODEINSUMOPARCEIRO PIP ON PIP.IDPLANODEINSUMOPARCEIRO = IPIP.IDPLANODEINSUMOPARCEIRO
                            INNER JOIN PACOTEPLANODEINSUMO PPDI ON PPDI.IDPACOTEPLANODEINSUMO = PIP.IDPACOTEPLANODEINSUMO
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = IPIP.IDPRODUTO
                            INNER JOIN FILIAL F ON F.IDFILIAL = IPIP.IDFILIALPREVISAOFATURAMENTO
                            INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                            INNER JOIN LISTADEPRECO LDP ON LDP.IDLISTADEPRECO = IPIP.IDLISTADEPRECO
                            WHERE PIP.IDPLANODEINSUMOPARCEIRO = ?";

            // The list from Select is returned as it is, with no sorting or filtering in code, so
            // the item order is whatever the database returns.
            return Select<ItemPlanoDeInsumoParceiro>(sql, IDPlanoDeInsumoParceiro, "");
        }

        /// <summary>
        /// Inserts the item when its id is not yet in the table and updates it otherwise. It
        /// returns true only when the chosen statement affects exactly one row. The caller must set
        /// IDItemPlanoDeInsumoParceiro beforehand, because the id is written as given and is not
        /// generated here.
        /// </summary>
        public bool Salvar(ItemPlanoDeInsumoParceiro itemPlanoDeInsumoParceiro)
        {
            // One list collects the arguments for whichever branch runs. Its order is the contract
            // with the "?" placeholders, so an entry added, removed or moved puts every later
            // value into the wrong column.
            var argSqlInsert = new List<object>();
            // Whether the item already exists decides between INSERT and UPDATE. The lookup reads
            // the item table alone, so an item whose related rows are absent still takes the
            // UPDATE path when its id is already in the table.
            switch (Select<ItemPlanoDeInsumoParceiro>("SELECT IDITEMPLANODEINSUMOPARCEIRO AS IDITEMPLANODEINSUMOPARCEIRO FROM ITEMPLANODEINSUMOPARCEIRO WHERE IDITEMPLANODEINSUMOPARCEIRO = ?", itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro, "").Any() ? DCTipoOperacao.UPDATE : DCTipoOperacao.INSERT)
            {
                // INSERT binds 36 values in column order, starting with the item's own id and
                // ending with the delivery date. This matches the 36 columns and 36 placeholders
                // in the statement below.
                case DCTipoOperacao.INSERT:
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDProduto);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.Quantidade);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorTotalAdquirido);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorUnitarioPraticado);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorUnitarioCalculado);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorTotalCalculado);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorUnitarioLiquido);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorTotalLiquido);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorUnitarioTabela);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataUltimaAlteracao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataPagamento);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataBonus);
                    // DataCadastro is written only on insert. The UPDATE branch leaves it out, so
                    // the stored registration date is kept on later saves.
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataCadastro);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataSegundoPagamento);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualAntecipacao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorAntecipacao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualCorrecao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorCorrecao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualPontualidade);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorPontualidade);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualBonus);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorBonus);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualPacote);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorPacote);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.Situacao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.Tipo);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDListaDePreco);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDFilialPrevisaoFaturamento);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.Identificacao);
                    // The boolean campaign condition is stored as the integer 1 or 0. The read
                    // query returns CONDICAOCAMPANHA unchanged, and the mapper turns it back into
                    // a bool.
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.CondicaoCampanha ? 1 : 0);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualDescontoComercial);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorDescontoComercial);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDItemListaDePreco);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataDeEntrega);

                    // Returns true only when Insert reports one affected row. The two trailing
                    // flags are passed to the base-class helper, whose meaning is set there.
                    return Insert(@"INSERT 
                                       INTO ITEMPLANODEINSUMOPARCEIRO(IDITEMPLANODEINSUMOPARCEIRO, 
                                                                      IDPLANODEINSUMOPARCEIRO, 
                                                                      IDPRODUTO, 
                                                                      QUANTIDADE, 
                                                                      VALORTOTALADQUIRIDO, 
                                                                      VALORUNITARIOPRATICADO, 
                                                                      VALORUNITARIOCALCULADO, 
                                                                      VALORTOTALCALCULADO, 
                                                                      VALORUNITARIOLIQUIDO, 
                                                                      VALORTOTALLIQUIDO, 
                                                                      VALORUNITARIOTABELA, 
                                                                      DATAULTIMAALTERACAO, 
                                                                      DATAPAGAMENTO, 
                                                                      DATABONUS, 
                                                                      DATACADASTRO, 
                                                                      DATASEGUNDOPAGAMENTO, 
                                                                      PERCENTUALANTECIPACAO, 
                                                                      VALORANTECIPACAO, 
                                                                      PERCENTUALCORRECAO, 
                                                                      VALORCORRECAO, 
                                                                      PERCENTUALPONTUALIDADE, 
                                                                      VALORPONTUALIDADE, 
                                                                      PERCENTUALBONUS, 
                                                                      VALORBONUS, 
                                                                      PERCENTUALPACOTE, 
                                                                      VALORPACOTE, 
                                                                      SITUACAO, 
                                                                      TIPO, 
                                                                      IDLISTADEPRECO, 
                                                                      IDFILIALPREVISAOFATURAMENTO, 
                                                                      IDENTIFICACAO, 
                                                                      CONDICAOCAMPANHA,
                                                                      PERCENTUALDESCONTOCOMERCIAL,
                                                                      VALORDESCONTOCOMERCIAL,
                                                                      IDITEMLISTADEPRECO,
                                                                      DATADEENTREGA)
                                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,?)", argSqlInsert.ToArray(), true, true) == 1;

                // UPDATE binds 35 values: 34 for the SET columns, in the same relative order as
                // the insert without the id and DataCadastro, and then the id for the WHERE
                // clause.
                case DCTipoOperacao.UPDATE:
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDProduto);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.Quantidade);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorTotalAdquirido);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorUnitarioPraticado);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorUnitarioCalculado);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorTotalCalculado);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorUnitarioLiquido);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorTotalLiquido);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorUnitarioTabela);
                    // DataUltimaAlteracao is taken from the entity as it is, so the caller must
                    // refresh it before saving if it should change.
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataUltimaAlteracao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataPagamento);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataBonus);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataSegundoPagamento);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualAntecipacao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorAntecipacao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualCorrecao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorCorrecao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualPontualidade);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorPontualidade);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualBonus);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorBonus);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualPacote);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorPacote);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.Situacao);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.Tipo);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDListaDePreco);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDFilialPrevisaoFaturamento);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.Identificacao);
                    // Same 1/0 conversion as in the insert branch, so both paths store the
                    // campaign flag the same way.
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.CondicaoCampanha ? 1 : 0);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.PercentualDescontoComercial);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.ValorDescontoComercial);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDItemListaDePreco);
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.DataDeEntrega);
                    // The id goes last because it binds to the WHERE placeholder at the end of the
                    // statement. If it were placed anywhere else, the values would shift and a
                    // different row, or none, would be updated.
                    argSqlInsert.Add(itemPlanoDeInsumoParceiro.IDItemPlanoDeInsumoParceiro);

                    // Returns true only when Execute reports exactly one updated row. If the row
                    // was deleted between the existence check and this statement, 0 rows are
                    // affected and the method returns false.
                    return Execute(@"UPDATE ITEMPLANODEINSUMOPARCEIRO
                                        SET IDPLANODEINSUMOPARCEIRO = ?,
                                            IDPRODUTO = ?,
                                            QUANTIDADE = ?,
                                            VALORTOTALADQUIRIDO = ?,
                                            VALORUNITARIOPRATICADO = ?,
                                            VALORUNITARIOCALCULADO = ?,
                                            VALORTOTALCALCULADO = ?,
                                            VALORUNITARIOLIQUIDO = ?,
                                            VALORTOTALLIQUIDO = ?,
                                            VALORUNITARIOTABELA = ?,
                                            DATAULTIMAALTERACAO = ?,
                                            DATAPAGAMENTO = ?,
                                            DATABONUS = ?,
                                            DATASEGUNDOPAGAMENTO = ?,
                                            PERCENTUALANTECIPACAO = ?,
                                            VALORANTECIPACAO = ?,
                                            PERCENTUALCORRECAO = ?,
                                            VALORCORRECAO = ?,
                                            PERCENTUALPONTUALIDADE = ?,
                                            VALORPONTUALIDADE = ?,
                                            PERCENTUALBONUS = ?,
                                            VALORBONUS = ?,
                                            PERCENTUALPACOTE = ?,
                                            VALORPACOTE = ?,
                                            SITUACAO = ?,
                                            TIPO = ?,
                                            IDLISTADEPRECO = ?,
                                            IDFILIALPREVISAOFATURAMENTO = ?,
                                            IDENTIFICACAO = ?,
                                            CONDICAOCAMPANHA = ?,
                                            PERCENTUALDESCONTOCOMERCIAL = ?,
                                            VALORDESCONTOCOMERCIAL = ?,
                                            IDITEMLISTADEPRECO = ?,
                                            DATADEENTREGA = ?
                                      WHERE IDITEMPLANODEINSUMOPARCEIRO = ?", argSqlInsert.ToArray(), true) == 1;
            }
            // The existence check yields only UPDATE or INSERT, and both cases return, so this
            // line is never reached. C# still requires a return value after a switch that has no
            // default.
            return false;
        }

        /// <summary>
        /// Goes through the full joined GetPorID, not a plain id lookup. An item row whose related
        /// plan, product, branch or price list row is missing therefore reports false here, while
        /// Salvar, which checks only the item table, treats the same id as existing and updates it.
        /// </summary>
        public bool existe(long IDItemPlanoDeInsumoParceiro)
        {
            return GetPorID(IDItemPlanoDeInsumoParceiro) != null;
        }

        /// <summary>
        /// Reading every item without a filter is not supported. Callers must use GetPorID or
        /// GetPorIDPlanoDeInsumoParceiro, and any caller that relies on the IRepository interface
        /// will get NotSupportedException.
        /// </summary>
        public List<ItemPlanoDeInsumoParceiro> Select()
        {
            throw new NotSupportedException();
        }
    }
}
