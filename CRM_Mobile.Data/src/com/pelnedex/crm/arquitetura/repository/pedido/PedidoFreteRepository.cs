/*
 * Reads and writes an order's freight rows in SQLite through one shared repository instance. Both
 * read queries resolve each freight row against its branch, delivery place, product, price band
 * and branch-place link. Gaps in the row's own columns are filled from those tables or from the
 * order's items. The per-order read then numbers rows into groups by comparing a text key with the
 * previous row's, so its result depends on the sort order. Salvar chooses INSERT or UPDATE by
 * probing for the id, and Excluir deletes by id.
 */
using com.pelnedex.crm.contracts.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    /// <summary>
    /// Implements IPedidoFreteRepository, and all of its SQL runs through the inherited Select,
    /// ExecuteScalar, Insert and Delete helpers.
    /// </summary>
    public class PedidoFreteRepository : Repository, IPedidoFreteRepository
    {
        private static PedidoFreteRepository _Instance;

        /// <summary>
        /// Created on first read and handed back on every later read, so all callers share one
        /// repository.
        /// </summary>
        public static PedidoFreteRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoFreteRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Loads one freight row by its id with the same joins and fallbacks as
        /// findPedidoFretePorPedido, except that VALORCALCULADO is not read. IDAGRUPAMENTO stays at
        /// the constant 1 because no grouping pass runs here. FirstOrDefault yields the default
        /// value when the INNER JOINs find no branch, branch place, order or delivery place. If the
        /// LEFT JOINs yield more than one row for the id, the ORDER BY decides which row is kept.
        /// </summary>
        public PedidoFrete findPedidoFrete(long idPedidoFrete)
        {
            // AGRUPAMENTO joins five parts with '|': the freight type (own, else the product's,
            // else -1), the branch place name, the delivery place name, the distance (own, else
            // the stored link distance, else the link table's, else '-') and the delivery date.
            // For example, type 2, 'A', 'B' and distance 15 give '2|A|B|15|' followed by the date.
            // In SQLite a NULL in any unguarded part, such as a missing name or date, makes the
            // whole key NULL. The delivery place is the row's own IDLOCALENTREGA, else the
            // order's.
            return this.Select<PedidoFrete>(@"SELECT PF.IDPEDIDOFRETE, 
                                                PF.IDPEDIDO, 
                                                PF.IDFILIAL, 
                                                LF.DESCRICAO FILIAL,
                                                PF.DATAENTREGA,
                                                LE.IDLOCAL IDLOCALENTREGA,
                                                LE.DESCRICAO LOCALENTREGA,
                                                1 AS IDAGRUPAMENTO,
                                                CAST(COALESCE(PF.TIPOFRETE, PRO.TIPOFRETE, -1) || '|' || LF.DESCRICAO || '|' || LE.DESCRICAO || '|' || COALESCE(CAST(PF.DISTANCIA AS VARCHAR), CAST(PF.DISTANCIA_VINCULOLOCALFILIAL AS VARCHAR), CAST(VLF.DISTANCIA AS VARCHAR), '-') || '|' || PF.DATAENTREGA AS VARCHAR(200)) AGRUPAMENTO,
                                                COALESCE(PF.IDVINCULOLOCALFILIAL, VLF.IDVINCULOLOCALFILIAL) IDVINCULOLOCALFILIAL,
                                                COALESCE(PF.DISTANCIA_VINCULOLOCALFILIAL, VLF.DISTANCIA) DISTANCIA_VINCULOLOCALFILIAL,
                                                PF.DISTANCIA, 
                                                PRO.IDPRODUTO,
                                                PRO.DESCRICAO PRODUTO,
                                                (COALESCE(PRO.INDUSTRIALIZADO, 0) = 1) AS INDUSTRIALIZADO,
                                                CASE COALESCE(PF.PESO, 0) 
                                                  WHEN 0 THEN PRO.PESO  * (SELECT SUM(IP.QUANTIDADE) VALOR 
                                                                             FROM ITEMPEDIDO IP
                                                                            WHERE IP.IDPEDIDO = PF.IDPEDIDO 
                                                                              AND IP.IDPRODUTO = PF.IDPRODUTO) 
                                                  ELSE PF.PESO 
                                                END PESO,
                                                COALESCE(PF.VOLUME, PRO.VOLUMECUBICO * (SELECT SUM(IP.QUANTIDADE) VALOR 
                                                                                          FROM ITEMPEDIDO IP
                                                                                         WHERE IP.IDPEDIDO = PF.IDPEDIDO 
                                                                                           AND IP.IDPRODUTO = PF.IDPRODUTO)) VOLUME,
                                                (SELECT SUM(IP.VALORLIQUIDOUNITARIO * IP.QUANTIDADE) VALOR 
                                                   FROM ITEMPEDIDO IP
                                                  WHERE IP.IDPEDIDO = PF.IDPEDIDO 
                                                    AND IP.IDPRODUTO = PF.IDPRODUTO) VALORITEM,
                                                COALESCE(PF.TIPOFRETE, PRO.TIPOFRETE) TIPOFRETE,
                                                COALESCE(PF.IDTABELAPRECOFRETE, TBF.IDTABELAPRECOFRETE) IDTABELAPRECOFRETE,
                                                TBF.DESCRICAO TABELAPRECOFRETE,
                                                COALESCE(PF.TIPOFRETE_TABELAPRECOFRETE, TBF.TIPOFRETE) TIPOFRETE_TABELAPRECOFRETE,
                                                PF.IDFAIXAPRECOFRETE, 
                                                COALESCE(PF.VALOR_FAIXAPRECOFRETE, FPF.PRECO) VALOR_FAIXAPRECOFRETE,
                                                CASE COALESCE(PF.TIPOFRETE, PRO.TIPOFRETE) 
                                                  WHEN -1 THEN COALESCE(PF.VALOR, 0)
                                                  ELSE PF.VALOR
                                                END AS VALOR,

                                                0 AS NOVO,
                                                0 AS ALTERADO
                                           FROM PEDIDOFRETE PF 
                                          INNER JOIN FILIAL F ON F.IDFILIAL = PF.IDFILIAL
                                          INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                                          INNER JOIN PEDIDO P ON P.IDPEDIDO = PF.IDPEDIDO
                                          INNER JOIN LOCAL LE ON LE.IDLOCAL = COALESCE(PF.IDLOCALENTREGA, P.IDLOCALENTREGA)
                                           LEFT JOIN PRODUTO PRO ON PRO.IDPRODUTO = PF.IDPRODUTO
                                           LEFT JOIN FAIXAPRECOFRETE FPF ON FPF.IDFAIXAPRECOFRETE = PF.IDFAIXAPRECOFRETE
                                           LEFT JOIN TABELAPRECOFRETE TBF ON FPF.IDTABELAPRECOFRETE = TBF.IDTABELAPRECOFRETE
                                           LEFT JOIN VINCULOLOCALFILIAL VLF ON VLF.IDLOCAL = COALESCE(PF.IDLOCALENTREGA, P.IDLOCALENTREGA)
                                                                           AND VLF.IDFILIAL = PF.IDFILIAL
                                          WHERE PF.IDPEDIDOFRETE = ?
                                          ORDER BY PF.IDFILIAL, LE.IDLOCAL, PF.DATAENTREGA, COALESCE(PF.TIPOFRETE, PRO.TIPOFRETE)", idPedidoFrete).FirstOrDefault();
        }

        /// <summary>
        /// Lists an order's freight rows with the same resolved columns as findPedidoFrete plus
        /// VALORCALCULADO. It then replaces the constant IDAGRUPAMENTO with a group number for each
        /// run of equal AGRUPAMENTO keys.
        /// </summary>
        public List<PedidoFrete> findPedidoFretePorPedido(long idPedido)
        {
            // When the stored PESO is NULL or 0, it falls back to the product weight times the
            // summed item quantity for that order and product; weight 2.5 with items of 4 and 6
            // units gives 25. VOLUME falls back only when NULL, so a stored 0 stays 0. Without a
            // product or matching items, either fallback is NULL. VALOR turns NULL into 0 only
            // when the resolved freight type is -1. A type that is NULL on both sides keeps
            // PF.VALOR, even though AGRUPAMENTO writes that type as -1. TABELAPRECOFRETE is
            // reached through the price band, so its name needs a matching FAIXAPRECOFRETE row.
            List<PedidoFrete> fretesPorPedido = this.Select<PedidoFrete>(@"SELECT PF.IDPEDIDOFRETE, 
                                                                    PF.IDPEDIDO, 
                                                                    PF.IDFILIAL, 
                                                                    LF.DESCRICAO FILIAL,
                                                                    PF.DATAENTREGA,
                                                                    LE.IDLOCAL IDLOCALENTREGA,
                                                                    LE.DESCRICAO LOCALENTREGA,
                                                                    1 AS IDAGRUPAMENTO,
                                                                    CAST(COALESCE(PF.TIPOFRETE, PRO.TIPOFRETE, -1) || '|' || LF.DESCRICAO || '|' || LE.DESCRICAO || '|' || COALESCE(CAST(PF.DISTANCIA AS VARCHAR), CAST(PF.DISTANCIA_VINCULOLOCALFILIAL AS VARCHAR), CAST(VLF.DISTANCIA AS VARCHAR), '-') || '|' || PF.DATAENTREGA AS VARCHAR(200)) AGRUPAMENTO,
                                                                    COALESCE(PF.IDVINCULOLOCALFILIAL, VLF.IDVINCULOLOCALFILIAL) IDVINCULOLOCALFILIAL,
                                                                    COALESCE(PF.DISTANCIA_VINCULOLOCALFILIAL, VLF.DISTANCIA) DISTANCIA_VINCULOLOCALFILIAL,
                                                                    PF.DISTANCIA, 
                                                                    PRO.IDPRODUTO,
                                                                    PRO.DESCRICAO PRODUTO,
                                                                    (COALESCE(PRO.INDUSTRIALIZADO, 0) = 1) AS INDUSTRIALIZADO,
                                                                    CASE COALESCE(PF.PESO, 0) 
                                                                      WHEN 0 THEN PRO.PESO  * (SELECT SUM(IP.QUANTIDADE) VALOR 
                                                                                                 FROM ITEMPEDIDO IP
                                                                                                WHERE IP.IDPEDIDO = PF.IDPEDIDO 
                                                                                                  AND IP.IDPRODUTO = PF.IDPRODUTO) 
                                                                      ELSE PF.PESO 
                                                                    END PESO,
                                                                    COALESCE(PF.VOLUME, PRO.VOLUMECUBICO * (SELECT SUM(IP.QUANTIDADE) VALOR 
                                                                                                              FROM ITEMPEDIDO IP
                                                                                                             WHERE IP.IDPEDIDO = PF.IDPEDIDO 
                                                                                                               AND IP.IDPRODUTO = PF.IDPRODUTO)) VOLUME,
                                                                    (SELECT SUM(IP.VALORLIQUIDOUNITARIO * IP.QUANTIDADE) VALOR 
                                                                       FROM ITEMPEDIDO IP
                                                                      WHERE IP.IDPEDIDO = PF.IDPEDIDO 
                                                                        AND IP.IDPRODUTO = PF.IDPRODUTO) VALORITEM,
                                                                    COALESCE(PF.TIPOFRETE, PRO.TIPOFRETE) TIPOFRETE,
                                                                    COALESCE(PF.IDTABELAPRECOFRETE, TBF.IDTABELAPRECOFRETE) IDTABELAPRECOFRETE,
                                                                    TBF.DESCRICAO TABELAPRECOFRETE,
                                                                    COALESCE(PF.TIPOFRETE_TABELAPRECOFRETE, TBF.TIPOFRETE) TIPOFRETE_TABELAPRECOFRETE,
                                                                    PF.IDFAIXAPRECOFRETE, 
                                                                    COALESCE(PF.VALOR_FAIXAPRECOFRETE, FPF.PRECO) VALOR_FAIXAPRECOFRETE,
                                                                    CASE COALESCE(PF.TIPOFRETE, PRO.TIPOFRETE) 
                                                                      WHEN -1 THEN COALESCE(PF.VALOR, 0)
                                                                      ELSE PF.VALOR
                                                                    END AS VALOR,
                                                                    PF.VALORCALCULADO,
                                                  
                                                                    0 AS NOVO,
                                                                    0 AS ALTERADO
                                                               FROM PEDIDOFRETE PF 
                                                              INNER JOIN FILIAL F ON F.IDFILIAL = PF.IDFILIAL
                                                              INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                                                              INNER JOIN PEDIDO P ON P.IDPEDIDO = PF.IDPEDIDO
                                                              INNER JOIN LOCAL LE ON LE.IDLOCAL = COALESCE(PF.IDLOCALENTREGA, P.IDLOCALENTREGA)
                                                               LEFT JOIN PRODUTO PRO ON PRO.IDPRODUTO = PF.IDPRODUTO
                                                               LEFT JOIN FAIXAPRECOFRETE FPF ON FPF.IDFAIXAPRECOFRETE = PF.IDFAIXAPRECOFRETE
                                                               LEFT JOIN TABELAPRECOFRETE TBF ON FPF.IDTABELAPRECOFRETE = TBF.IDTABELAPRECOFRETE
                                                               LEFT JOIN VINCULOLOCALFILIAL VLF ON VLF.IDLOCAL = COALESCE(PF.IDLOCALENTREGA, P.IDLOCALENTREGA)
                                                                                               AND VLF.IDFILIAL = PF.IDFILIAL
                                                              WHERE PF.IDPEDIDO = ?", idPedido, @" ORDER BY PF.IDFILIAL, LE.IDLOCAL, PF.DATAENTREGA, COALESCE(PF.TIPOFRETE, PRO.TIPOFRETE)");

            // A null or empty result is returned as it came, so the code below can read element 0
            // without another check.
            if (fretesPorPedido == null || fretesPorPedido.Count == 0)
                return fretesPorPedido;

            // Numbering starts from the first row's IDAGRUPAMENTO, which the query fixes at 1. The
            // ORDER BY clause, passed to Select as a separate argument, sorts by branch, delivery
            // place, date and freight type. It does not sort by distance, which the key also
            // holds.
            long idAgrupamento = fretesPorPedido[0].IDAgrupamento;
            string agrupamento = fretesPorPedido[0].Agrupamento;

            // The number rises each time the key differs from the previous row's, so it counts
            // runs rather than distinct keys: keys A, A, B, A give 1, 1, 2, 3. string.Equals
            // treats two NULL keys as equal, and treats a NULL next to a non-NULL key as a change.
            foreach (PedidoFrete frete in fretesPorPedido)
            {
                if (!string.Equals(agrupamento, frete.Agrupamento))
                {
                    agrupamento = frete.Agrupamento;
                    idAgrupamento++;
                }

                // Every row, the first included, gets the current number written into the object
                // that is returned to the caller.
                frete.IDAgrupamento = idAgrupamento;
            }

            return fretesPorPedido;
        }

        /// <summary>
        /// Deletes the freight row with the given id through the base Delete helper. Delete's
        /// outcome is not inspected, so this returns true whenever Delete returns without throwing.
        /// </summary>
        public bool Excluir(long ID)
        {
            base.Delete("PEDIDOFRETE", "IDPEDIDOFRETE", ID, true);

            return true;
        }

        /// <summary>
        /// Inserts or updates one freight row. When the object came from the finds above, the
        /// fallback values they resolved are written into PEDIDOFRETE's own columns. These include
        /// the product's freight type and a weight computed from item quantities. Later reads then
        /// take those values from the row instead of recomputing them.
        /// </summary>
        public bool Salvar(PedidoFrete pedidoFrete)
        {
            // Starts as an update and switches to insert only when the probe below finds no row
            // with this id.
            DCTipoOperacao tipoOperacao = DCTipoOperacao.ALTERAR;

            // The probe selects the constant 1 for a matching id, and a result of 0, taken as no
            // row, chooses INSERT. No id is generated here, so for a new row the caller must have
            // filled IDPedidoFrete already.
            if (base.ExecuteScalar<int>(@"SELECT 1 FROM PEDIDOFRETE WHERE IDPEDIDOFRETE = ?", pedidoFrete.IDPedidoFrete) == 0)
            {
                tipoOperacao = DCTipoOperacao.INSERIR;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERIR:
                    // Writes all eighteen columns, the id included, in the same order as the
                    // parameter array. A NULL Valor or ValorCalculado is stored as 0 through
                    // GetValueOrDefault, while the other fields are passed unchanged. The branch
                    // reports success only when the helper returns 1.
                    return base.Insert(@"INSERT 
                                      INTO PEDIDOFRETE(IDPEDIDOFRETE, 
                                                       IDPEDIDO, 
                                                       IDFILIAL, 
                                                       DATAENTREGA,
                                                       IDLOCALENTREGA,
                                                       IDVINCULOLOCALFILIAL,
                                                       DISTANCIA_VINCULOLOCALFILIAL,
                                                       DISTANCIA, 
                                                       IDPRODUTO,
                                                       PESO, 
                                                       VOLUME,
                                                       TIPOFRETE,
                                                       IDTABELAPRECOFRETE,
                                                       TIPOFRETE_TABELAPRECOFRETE, 
                                                       IDFAIXAPRECOFRETE, 
                                                       VALOR_FAIXAPRECOFRETE,
                                                       VALOR,
                                                       VALORCALCULADO) 
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                                    new object[] {
                                    pedidoFrete.IDPedidoFrete,
                                    pedidoFrete.IDPedido,
                                    pedidoFrete.IDFilial,
                                    pedidoFrete.DataEntrega,
                                    pedidoFrete.IDLocalEntrega,
                                    pedidoFrete.IDVinculoLocalFilial,
                                    pedidoFrete.Distancia_VinculoLocalFilial,
                                    pedidoFrete.Distancia,
                                    pedidoFrete.IDProduto,
                                    pedidoFrete.Peso,
                                    pedidoFrete.Volume,
                                    pedidoFrete.TipoFrete,
                                    pedidoFrete.IDTabelaPrecoFrete,
                                    pedidoFrete.TipoFrete_TabelaPrecoFrete,
                                    pedidoFrete.IDFaixaPrecoFrete,
                                    pedidoFrete.Valor_FaixaPrecoFrete,
                                    pedidoFrete.Valor.GetValueOrDefault(),
                                    pedidoFrete.ValorCalculado.GetValueOrDefault() }, true, true) == 1;

                case DCTipoOperacao.ALTERAR:
                    // The UPDATE also runs through base.Insert, with the seventeen SET values
                    // first and IDPedidoFrete last to fill the WHERE placeholder. A new column's
                    // value must go into the array before the id.
                    return base.Insert(@"UPDATE PEDIDOFRETE
                                       SET IDPEDIDO = ?, 
                                           IDFILIAL = ?, 
                                           DATAENTREGA = ?,
                                           IDLOCALENTREGA = ?,
                                           IDVINCULOLOCALFILIAL = ?,
                                           DISTANCIA_VINCULOLOCALFILIAL = ?,
                                           DISTANCIA = ?, 
                                           IDPRODUTO = ?,
                                           PESO = ?, 
                                           VOLUME = ?,
                                           TIPOFRETE = ?,
                                           IDTABELAPRECOFRETE = ?,
                                           TIPOFRETE_TABELAPRECOFRETE = ?,
                                           IDFAIXAPRECOFRETE = ?, 
                                           VALOR_FAIXAPRECOFRETE = ?,
                                           VALOR = ?,
                                           VALORCALCULADO = ?
                                     WHERE IDPEDIDOFRETE = ?",
                                    new object[] {
                                    pedidoFrete.IDPedido,
                                    pedidoFrete.IDFilial,
                                    pedidoFrete.DataEntrega,
                                    pedidoFrete.IDLocalEntrega,
                                    pedidoFrete.IDVinculoLocalFilial,
                                    pedidoFrete.Distancia_VinculoLocalFilial,
                                    pedidoFrete.Distancia,
                                    pedidoFrete.IDProduto,
                                    pedidoFrete.Peso,
                                    pedidoFrete.Volume,
                                    pedidoFrete.TipoFrete,
                                    pedidoFrete.IDTabelaPrecoFrete,
                                    pedidoFrete.TipoFrete_TabelaPrecoFrete,
                                    pedidoFrete.IDFaixaPrecoFrete,
                                    pedidoFrete.Valor_FaixaPrecoFrete,
                                    pedidoFrete.Valor.GetValueOrDefault(),
                                    pedidoFrete.ValorCalculado.GetValueOrDefault(),
                                    pedidoFrete.IDPedidoFrete }, true, true) == 1;
            }

            // Reached only if tipoOperacao is neither value, which the two assignments above never
            // produce.
            return false;
        }
    }
}
