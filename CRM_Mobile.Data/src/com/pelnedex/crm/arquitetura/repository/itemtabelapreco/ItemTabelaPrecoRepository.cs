/*
 * Reads price table entries from the local database. GetItemTabelaPreco loads one entry by id and
 * works out whether it is in force today. The list method runs the shared FROM clause twice, once
 * to read the entries and once to read their payment terms, as two row lists in the same order. It
 * then loads the table with its PMR and all of the table's products. Finally it joins everything
 * in memory into fully populated entries, dropping those whose product and term appear in the
 * not-applied stock list.
 */
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.tabelapreco;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.itemtabelapreco
{
    public class ItemTabelaPrecoRepository : Repository
    {
        private static ItemTabelaPrecoRepository _Instance;
        /// <summary>
        /// Creates the repository on first access and returns that same instance on every later
        /// access.
        /// </summary>
        public static ItemTabelaPrecoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ItemTabelaPrecoRepository();
                }

                return _Instance;
            }
        }

        public async Task<ItemTabelaPreco> GetItemTabelaPreco(long idItemTabelaPreco)
        {
            // A DATAFIMVIGENCIA whose year is above 3000 comes back as null, so a far-future end
            // reads as no end. VIGENTE is computed from the stored column, and a null start or end
            // counts as today. Example: start two days ago and end null gives "today BETWEEN start
            // AND today", so VIGENTE is 1; a start of tomorrow gives 0.
            string sql = @"SELECT IDITEMTABELADEPRECO, 
                                   PRECO, 
                                   DESCONTOMAXIMO, 
                                   PRECOMAXIMO, 
                                   PRECOMINIMO, 
                                   DATACADASTRO, 
                                   IDPRODUTO, 
                                   IDTABELADEPRECO, 
                                   CHAVEERP, 
                                   CUSTOUNITARIO, 
                                   VALORPREMIACAO, 
                                   PERCENTUALPREMIACAO, 
                                   PROMOCAO, 
                                   PRECOCOOPERADO, 
                                   PERCENTUALANTECIPACAO, 
                                   PERCENTUALPOSTERGACAO, 
                                   DATA_BASE, 
                                   DATALIMITEVENCIMENTO, 
                                   PONTUALIDADE, 
                                   PONTUALIDADECONDICIONAL, 
                                   DATAFIMVIGENCIAPONTUALIDADE, 
                                   QUANTIDADEMAXIMAPORPEDIDO,
                                   DATAINICIOVIGENCIA, 
                                   CASE 
                                     WHEN CAST(STRFTIME('%Y', DATAFIMVIGENCIA) AS INTEGER) > 3000 THEN NULL 
                                     ELSE DATAFIMVIGENCIA 
                                   END DATAFIMVIGENCIA,
                                   CURRENT_DATE BETWEEN DATE(COALESCE(DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)) VIGENTE
                              FROM ITEMTABELADEPRECO
                             WHERE IDITEMTABELADEPRECO = {0}";

            // Writes the id into the {0} placeholder as text, whereas the other queries here pass
            // their values as ? parameters.
            sql = string.Format(sql, idItemTabelaPreco);

            List<ItemTabelaPreco> itemTabelaPreco = await SelectAsync<ItemTabelaPreco>(sql);

            // Null when no entry has this id.
            return itemTabelaPreco.FirstOrDefault();
        }
            /// <summary>
        /// FROM and WHERE of the entries of one table valid on a date, one row per entry and
        /// payment term linked to the table on that date. Values: table, date four times, product
        /// twice (0 = every product).
        /// </summary>
        private const string FROM_ITENS_POR_TABELA = @"
                              FROM ITEMTABELADEPRECO ITP
                             INNER JOIN PRODUTO P ON P.IDPRODUTO = ITP.IDPRODUTO
                             INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDTABELADEPRECO = ITP.IDTABELADEPRECO
                             INNER JOIN CONDICAODEPAGAMENTO CDP ON CDP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
                             WHERE ITP.IDTABELADEPRECO = ?
                               AND (ITP.DATAINICIOVIGENCIA IS NULL OR DATE(ITP.DATAINICIOVIGENCIA) <= DATE(?))
                               AND (ITP.DATAFIMVIGENCIA IS NULL OR DATE(ITP.DATAFIMVIGENCIA) >= DATE(?))
                               AND (CTP.DATAINICIOVIGENCIA IS NULL OR DATE(CTP.DATAINICIOVIGENCIA) <= DATE(?))
                               AND (CTP.DATAFIMVIGENCIA IS NULL OR DATE(CTP.DATAFIMVIGENCIA) >= DATE(?))
                               AND (? = 0 OR ITP.IDPRODUTO = ?)
                             GROUP BY ITP.IDITEMTABELADEPRECO, CTP.IDCONDICAODEPAGAMENTO
                             ORDER BY P.DESCRICAO, ITP.IDITEMTABELADEPRECO, CTP.IDCONDICAODEPAGAMENTO";

        /// <summary>
        /// Entries of a price table valid on the date, one per entry and linked payment term, each
        /// with its table (and PMR), product and term, the term's financial calculation bound to
        /// the entry's price. idProduto above 0 keeps that product. Entries whose product and term
        /// have stock that does not apply (listaEstoquesNaoAplicados) are left out, except for a
        /// delivery branch whose code starts with "01" (the head office), which gets every entry.
        /// </summary>
        public async Task<List<ItemTabelaPreco>> listaItemTabelaDePrecoPorTabelaEFilialEntregaAsync(long idTabelaDePreco,
                                                                                                   bool filialEntregaIniciaPor01 = false,
                                                                                                   DateTime dataAtendimento = default(DateTime),
                                                                                                   long idProduto = 0,
                                                                                                   List<Estoque> listaEstoquesNaoAplicados = null)
        {
            // An omitted date means today at midnight.
            if (dataAtendimento == default(DateTime))
                dataAtendimento = DateTime.Now.Date;

            // The order must match the ? marks in FROM_ITENS_POR_TABELA: the table, the four date
            // checks, then the product twice for "? = 0 OR ITP.IDPRODUTO = ?". The second query
            // reuses this same array, so both read the same rows.
            object[] parametros = { idTabelaDePreco, dataAtendimento, dataAtendimento, dataAtendimento, dataAtendimento,
                                    idProduto, idProduto };

            // VIGENTE is fixed at 1 because the WHERE clause already keeps only entries valid on
            // the date. PERCENTUALDESCONTO turns the maximum discount into a fraction:
            // DESCONTOMAXIMO 15 gives 0.15, and null gives 0.
            List<ItemTabelaPreco> itens = await SelectAsync<ItemTabelaPreco>(@"SELECT ITP.IDITEMTABELADEPRECO,
                                   ITP.IDTABELADEPRECO,
                                   P.DESCRICAO AS DESCRICAO,
                                   COALESCE(ITP.PRECO, 0) AS PRECO,
                                   COALESCE(ITP.PRECOCOOPERADO, 0) AS PRECOCOOPERADO,
                                   COALESCE(ITP.PRECOMINIMO, 0) AS PRECOMINIMO,
                                   COALESCE(ITP.PRECOMAXIMO, 0) AS PRECOMAXIMO,
                                   ITP.DESCONTOMAXIMO,
                                   COALESCE(ITP.DESCONTOMAXIMO, 0) / 100.0 AS PERCENTUALDESCONTO,
                                   ITP.PERCENTUALPREMIACAO,
                                   ITP.VALORPREMIACAO,
                                   COALESCE(ITP.CUSTOUNITARIO, 0) AS CUSTOUNITARIO,
                                   ITP.IDPRODUTO,
                                   1 AS VIGENTE,
                                   CTP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                   CDP.DESCRICAO AS DESCRICAOCONDICAODEPAGAMENTO,
                                   COALESCE(CDP.FINANCIAMENTOOBRIGATORIO, 0) AS FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO" + FROM_ITENS_POR_TABELA, parametros);

            // Returns before the term, table and product queries are run.
            if (itens == null || itens.Count == 0)
                return new List<ItemTabelaPreco>();

            // The same rows in the same order, read as payment terms: each entry gets a term object
            // of its own, so its financial calculation can hold the entry's price.
            List<CondicaoDePagamento> condicoes = await SelectAsync<CondicaoDePagamento>("SELECT CDP.*" + FROM_ITENS_POR_TABELA, parametros);

            // One table object, with its PMR for the service date, is shared by every returned
            // entry.
            TabelaDePreco tabelaDePreco = await TabelaPrecoRepository.Instance.getTabelaDePrecoComPMRAsync(idTabelaDePreco, dataAtendimento);

            // Loads the products of every entry in the table, whatever the date or idProduto
            // filter. GroupBy keeps the first row per id, so a repeated product id cannot make
            // ToDictionary throw.
            Dictionary<long, Produto> produtos = (await SelectAsync<Produto>(@"SELECT DISTINCT P.*
                                                                                FROM PRODUTO P
                                                                               INNER JOIN ITEMTABELADEPRECO ITP ON ITP.IDPRODUTO = P.IDPRODUTO
                                                                               WHERE ITP.IDTABELADEPRECO = ?", new object[] { idTabelaDePreco }))
                                                 .GroupBy(p => p.idProduto)
                                                 .ToDictionary(g => g.Key, g => g.First());

            List<ItemTabelaPreco> resultado = new List<ItemTabelaPreco>();
            for (int i = 0; i < itens.Count; i++)
            {
                ItemTabelaPreco item = itens[i];

                // Skipping by index leaves condicoes[i] paired with itens[i] for the entries that
                // are kept. When filialEntregaIniciaPor01 is true, the stock list is not checked.
                if (!filialEntregaIniciaPor01 && listaEstoquesNaoAplicados != null &&
                    listaEstoquesNaoAplicados.Exists(e => e.idProduto == item.idProduto && e.idCondicaoDePagamento == item.idCondicaoDePagamento))
                    continue;

                item.condicaoDePagamento = condicoes[i];
                // The calculation is built only after the entry's own term object is set, from
                // that entry's price.
                item.condicaoDePagamento.calculoFinanceiro = new CalculoFinanceiro(item.condicaoDePagamento, item.preco);
                item.tabelaDePreco = tabelaDePreco;
                // A product missing from the dictionary is replaced by a stub that carries only
                // the entry's product id and description.
                item.produto = produtos.TryGetValue(item.idProduto, out Produto produto) ? produto : new Produto() { idProduto = item.idProduto, descricao = item.descricao };
                resultado.Add(item);
            }

            return resultado;
        }
    }
}
