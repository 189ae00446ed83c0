/*
 * Reads and writes the trade-negotiation record attached to a sales order, and looks up the
 * price-table, commodity, silo, tax and quotation data needed to fill it in. Each method sends one
 * or two parameterised SQL statements through the inherited Repository helpers and maps the rows
 * onto domain objects. Some reads are async and some are synchronous. Salvar decides between
 * insert and update by asking ExistePedidoVendaNegociacaoTroca first. SavaDadosImpostoTroca must
 * run after the record is saved, because it reads the stored VALORFIXADO back, derives the tax
 * breakdown and net value, and writes them onto the same row.
 */
using PCLStorage;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.condicaotabelapreco;
using System.Linq;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.silo;
using System.Threading.Tasks;
using System;
using com.pelnedex.crm.utils;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.unidadefederativa;
using com.pelnedex.crm.domain.impostotroca;
using com.pelnedex.crm.domain.condicaotabelaprecotroca;

namespace com.pelnedex.crm.arquitetura.repository.pedidovenda
{
    /// <summary>
    /// Repository for the PEDIDOVENDANEGOCIACAOTROCA table and the lookups around it. It is reached
    /// through the Instance property rather than constructed per use.
    /// </summary>
    public class PedidoVendaNegociacaoTrocaRepository : Repository
    {
        /// <summary>
        /// Lazily created shared instance. It is null until Instance is first read.
        /// </summary>
        private static PedidoVendaNegociacaoTrocaRepository _Instance;

        /// <summary>
        /// Creates the repository on first access and returns that same object on every later
        /// access.
        /// </summary>
        public static PedidoVendaNegociacaoTrocaRepository Instance
        {
            get
            {

                if (_Instance == null)
                {
                    _Instance = new PedidoVendaNegociacaoTrocaRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Returns the negotiation of the given order with its culture description and a composed
        /// "silo - city - state" label, or null when no row matches.
        /// </summary>
        public async Task<PedidoVendaNegociacaoTroca> GetNegociacaoTroca(long IDPedidoVenda)
        {

            // CULTURA is an inner join, so a negotiation whose culture row is missing is not
            // returned. The location, city, state and silo joins are left joins, so a missing
            // delivery place only empties the label columns. Concatenation with || yields NULL
            // when any part is NULL. The two PREFIXADO flags are coalesced to 0 so an unset flag
            // reads as "not fixed".
            const string query = @"SELECT   P.IDPEDIDOVENDANEGOCIACAOTROCA AS IDPEDIDOVENDANEGOCIACAOTROCA,
                                    P.IDPEDIDOVENDA AS IDPEDIDOVENDA,
                                    P.IDCONDICAOTABELAPRECOTROCA AS IDCONDICAOTABELAPRECOTROCA,
                                    P.IDCULTURA AS IDCULTURA,
                                    CULTURA.DESCRICAO AS CULTURA,
                                    P.DATAINICIOENTREGA AS DATAINICIOENTREGA,
                                    P.DATAFIMENTREGA AS DATAFIMENTREGA,
                                    P.VALORFIXADO AS VALORFIXADO,
                                    P.VALORLIQUIDO AS VALORLIQUIDO,
                                    P.QUANTIDADEENTREGAR AS QUANTIDADEENTREGAR,
                                    P.VALORPTAX AS VALORPTAX,
                                    P.VALORCOMMODITY AS VALORCOMMODITY,
                                    COALESCE(P.PREFIXADODOLLAR, 0) AS PREFIXADODOLLAR,
                                    COALESCE(P.PREFIXADOREAIS, 0) AS PREFIXADOREAIS,
                                    P.IDLOCALENTREGA AS IDLOCALENTREGA,
                                    S.DESCRICAO || ' - ' || CL.DESCRICAO || ' - ' || UFL.SIGLA AS SILO_LOCAL,
                                    S.IDSILO,
                                    P.VALORORIGINAL
                               FROM PEDIDOVENDANEGOCIACAOTROCA P 
                                 INNER JOIN CULTURA ON (P.IDCULTURA = CULTURA.IDCULTURA)
                                 LEFT JOIN LOCAL L ON L.IDLOCAL = P.IDLOCALENTREGA
                                 LEFT JOIN CIDADE CL ON CL.IDCIDADE = L.IDCIDADE
                                 LEFT JOIN UNIDADEFEDERATIVA UFL ON UFL.IDUNIDADEFEDERATIVA = CL.IDUNIDADEFEDERATIVA
                                 LEFT JOIN SILO S ON S.IDLOCAL = P.IDLOCALENTREGA AND S.IDSILO = P.IDSILO
                              WHERE P.IDPEDIDOVENDA = ?";

            // Only the first row is kept. If an order has several negotiation rows, the rest are
            // ignored.
            return (await this.SelectAsync<PedidoVendaNegociacaoTroca>(query, IDPedidoVenda)).FirstOrDefault();
        }

        /// <summary>
        /// Reads the DOLAR flag of a price table. A NULL flag comes back as 0, so a non-zero result
        /// means the table is priced in dollars.
        /// </summary>
        public int TabelaDePrecoIsDolar(Object idTabelaDePreco)
        {

            const string query = @"SELECT COALESCE(DOLAR, 0) AS DOLLAR FROM TABELADEPRECO WHERE IDTABELADEPRECO = ?";

            return base.ExecuteScalar<int>(query, idTabelaDePreco);

        }

        /// <summary>
        /// Fetches only the net value of the order's negotiation. It maps through the full entity
        /// type and projects valorLiquido, giving null when the order has no row.
        /// </summary>
        public async Task<Decimal?> GetValorLiquidoNegociacaoTroca(long idPedidoVenda)
        {
            const string query = @"SELECT   
                                  P.VALORLIQUIDO AS VALORLIQUIDO
                               FROM PEDIDOVENDANEGOCIACAOTROCA P 
                                 INNER JOIN CULTURA ON (P.IDCULTURA = CULTURA.IDCULTURA)
                              WHERE P.IDPEDIDOVENDA = ?";

            return (await this.SelectAsync<PedidoVendaNegociacaoTroca>(query, idPedidoVenda)).Select(s=>s.valorLiquido).FirstOrDefault();
        }


        /// <summary>
        /// Returns the TROCA and EXIBIRVALORPRODUTO flags of the payment-condition and price-table
        /// pair that is in force today, or null when none is. Both flags default to 0 when NULL.
        /// </summary>
        public CondicaoTabelaPreco IsCondicaoTabelaPrecoIsTroca(long idCondicaoDePagamento, long idTabelaDePreco)
        {
            // A NULL end date is replaced by CURRENT_DATE, so an open-ended condition counts as
            // valid from its start date onward. The start date is passed through DATE() to drop
            // any time part before comparing.
            const string query = @"SELECT COALESCE(TROCA, 0) AS TROCA,
                                  COALESCE(EXIBIRVALORPRODUTO, 0) AS EXIBIRVALORPRODUTO 
                               FROM CONDICAOTABELAPRECO
                             WHERE IDCONDICAODEPAGAMENTO = ?
                               AND IDTABELADEPRECO = ?
                               AND CURRENT_DATE BETWEEN DATE(DATAINICIOVIGENCIA) AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)";

            return this.Select<CondicaoTabelaPreco>(query, new object[] {
                 idCondicaoDePagamento,
                 idTabelaDePreco
            }).FirstOrDefault();
        }

        /// <summary>
        /// Lists the active commodities (cultures) allowed for a payment condition and price table
        /// under a condition in force today. The optional description filter and paging defaults
        /// return every match.
        /// </summary>
        public async Task<List<CondicaoTabelaPrecoTroca>> GetCommodity(long idCondicaoDePagamento, long idTabelaDePreco, string descricao = "", int startRowIndex = 0, int maximumRows = 99999)
        {
            // startRowIndex and maximumRows are formatted straight into SQLite's LIMIT offset,
            // count form. For example, 20 and 10 skip 20 rows and return the next 10. The
            // description goes in as a bound parameter wrapped in % wildcards, so an empty string
            // builds '%%' and matches every culture.
            string query = string.Format(@"SELECT CONDICAOTABELAPRECOTROCA.IDCONDICAOTABELAPRECOTROCA AS IDCONDICAOTABELAPRECOTROCA,
                                   CULTURA.IDCULTURA AS IDCULTURA,
                                   CULTURA.DESCRICAO AS CULTURA
                                 FROM CONDICAOTABELAPRECO
                                  INNER JOIN CONDICAOTABELAPRECOTROCA ON (CONDICAOTABELAPRECO.IDCONDICAOTABELAPRECO = CONDICAOTABELAPRECOTROCA.IDCONDICAOTABELAPRECO)
                                  INNER JOIN CULTURA ON (CONDICAOTABELAPRECOTROCA.IDCULTURA = CULTURA.IDCULTURA)
                              WHERE CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)
                                AND CONDICAOTABELAPRECO.IDCONDICAODEPAGAMENTO = ?
                                AND CONDICAOTABELAPRECO.IDTABELADEPRECO = ?
                                AND UPPER(CULTURA.DESCRICAO) LIKE UPPER('%' || ? || '%')
                                AND CONDICAOTABELAPRECOTROCA.ATIVO = 1 LIMIT {0}, {1}", startRowIndex, maximumRows);

            // A null description is turned into an empty string so the LIKE still matches
            // everything instead of comparing against NULL.
            return await this.SelectAsync<CondicaoTabelaPrecoTroca>(query, new Object[] { idCondicaoDePagamento, idTabelaDePreco, descricao ?? string.Empty });
        }

        /// <summary>
        /// Lists silos with a "silo - city - state" label, filtered by text. When a billing
        /// location is given, it also keeps only silos in that location's state. -1 is the sentinel
        /// meaning "no billing location".
        /// </summary>
        public async Task<List<SiloLocal>> GetSilosLocais(String descricao = "", long IDLocalFaturamento = -1)
        {

            string query = string.Empty;
            string whereUFIgualUFLocalFaturamento = string.Empty;

            // First step, run only with a real billing location: find the state(s) that location's
            // city belongs to.
            if (IDLocalFaturamento != -1)
            {
                query = string.Format(@"SELECT UF.IDUNIDADEFEDERATIVA FROM UNIDADEFEDERATIVA UF
                                    INNER JOIN CIDADE C ON C.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                                    INNER JOIN LOCAL L ON L.IDCIDADE = C.IDCIDADE
                                    WHERE L.IDLOCAL = {0}", IDLocalFaturamento);


                // This lookup has no parameters, because the location id is already formatted into
                // the text.
                var lstUF = await base.SelectAsync<UnidadeFederativa>(query);

                // If the location resolves to no state, the filter stays empty and silos from all
                // states are returned. Otherwise the state ids are joined into an IN list. For
                // example, ids 11 and 12 produce " AND UF.IDUNIDADEFEDERATIVA IN (11,12)".
                if (lstUF.Count > 0)
                    whereUFIgualUFLocalFaturamento = " AND UF.IDUNIDADEFEDERATIVA IN (" + string.Join(",",(from x in lstUF select x.idUnidadeFederativa).ToList()) + ")";
            }
            
            // The text filter is applied to the composed label, so a search can hit the silo, city
            // or state acronym. ORDER BY 4 sorts by that label, the fourth selected column.
            query = @"SELECT S.IDSILO, S.IDLOCAL, S.DESCRICAO AS SILO,
                                   S.DESCRICAO || ' - ' || C.DESCRICAO || ' - ' || UF.SIGLA AS SILO_LOCAL
                            FROM SILO S
                            INNER JOIN LOCAL L ON L.IDLOCAL = S.IDLOCAL
                            INNER JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                            INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                            where UPPER(SILO_LOCAL) LIKE UPPER('%' || ? || '%')
                            " + whereUFIgualUFLocalFaturamento + @"
                            ORDER BY 4";

            // The description is the only bound parameter. Null becomes empty, which matches every
            // label.
            return await base.SelectAsync<SiloLocal>(query, new Object[] { descricao ?? string.Empty });
        }

        /// <summary>
        /// Returns the active tax rates (FACS, FETHAB, FUNRURAL, SENAR) for a culture in the state
        /// of the billing location. It also returns the partner's FUNRURAL collection modality in
        /// force today, or null when no tax row applies.
        /// </summary>
        public async Task<ImpostoTroca> GetImpostoTroca(long idCultura, long idLocalFaturamento)
        {

            #region query localFaturamento
            // This first query is never executed on its own. Its text is embedded as the derived
            // table LOCAL_PARCEIRO in the next statement to supply the location's state and
            // partner.
            string query = string.Format(@"SELECT UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA,
                                       LOCAL.IDLOCAL,   
                                       LOCAL.IDPARCEIRO
                                  FROM LOCAL
                                   INNER JOIN CIDADE ON (LOCAL.IDCIDADE = CIDADE.IDCIDADE)
                                   INNER JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
                                  WHERE LOCAL.IDLOCAL = {0}", idLocalFaturamento);
            #endregion

            // Tax values default to 0 and a missing modality to -1. TIPOPESSOA 0 or NULL applies
            // to any partner. Otherwise it must equal the partner's TIPOPESSOA plus one, so a
            // partner with 0 matches a tax row with 1. Modality rows with NULL start or end dates
            // count as open on that side.
            query = string.Format(@"SELECT  IMPOSTOTROCA.IDIMPOSTOTROCA AS IDIMPOSTOTROCA,
                                    COALESCE(IMPOSTOTROCA.FACS, 0) AS FACS,
                                    COALESCE(IMPOSTOTROCA.FETHAB, 0) AS FETHAB,
                                    COALESCE(IMPOSTOTROCA.FUNRURAL, 0) AS FUNRURAL,
                                    COALESCE(IMPOSTOTROCA.SENAR, 0) AS SENAR,
                                    COALESCE(M.IDMODALIDADE, -1) AS IDMODALIDADE
                               FROM IMPOSTOTROCA
                                INNER JOIN ({0}) AS LOCAL_PARCEIRO ON (IMPOSTOTROCA.IDUNIDADEFEDERATIVA = LOCAL_PARCEIRO.IDUNIDADEFEDERATIVA)
                                INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = LOCAL_PARCEIRO.IDPARCEIRO)
                                 LEFT JOIN MODALIDADERECOLHIMENTOFUNRURAL M ON (M.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                                                           AND CURRENT_DATE BETWEEN COALESCE(M.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(M.DATAFIMVIGENCIA, CURRENT_DATE)
                             WHERE IMPOSTOTROCA.ATIVO = 1
                               AND IMPOSTOTROCA.IDCULTURA = {1}
                               AND (COALESCE(IMPOSTOTROCA.TIPOPESSOA, 0) = 0 OR IMPOSTOTROCA.TIPOPESSOA = (PARCEIRO.TIPOPESSOA + 1))", query, idCultura);

            // Only the first matching tax row is used when several qualify.
            return (await this.SelectAsync<ImpostoTroca>(query)).FirstOrDefault();
        }

        /// <summary>
        /// Returns the quotation data of a commodity condition: fixed flags, culture, percentage
        /// range, commodity price and exchange rate. It returns null when the id does not exist.
        /// </summary>
        public async Task<CondicaoTabelaPrecoTroca> GetCotacao(long IDCondicaoTabelaPrecoTroca)

        {
            // When PREFIXADO is 0, the commodity price is looked up from COTACAOCULTURA for the
            // same culture and the same dollar flag as the price table. When it is 1, the stored
            // fixed value is used instead. The exchange rate follows the same rule with
            // PREFIXADODOLLAR, using COTACAOPTAX or VALORFIXAXAODOLAR. In each lookup the UNION
            // gathers today's rows and earlier rows, and ORDER BY DATACOTACAO DESC LIMIT 1 keeps
            // the most recent. Today's quote wins when present; otherwise the latest earlier one
            // is used.
            const string query = @"SELECT COALESCE(CONDICAOTABELAPRECOTROCA.PREFIXADO, 0) AS PREFIXADO,
                                    COALESCE(CONDICAOTABELAPRECOTROCA.PREFIXADODOLLAR, 0) AS PREFIXADODOLLAR,
                                    CULTURA.IDCULTURA AS IDCULTURA,
                                    CASE 
                                        WHEN COALESCE(CONDICAOTABELAPRECOTROCA.PREFIXADO, 0) = 0 THEN
                                               (SELECT VALOR
                                                       FROM (SELECT IDCOTACAOCULTURA,
                                                                     DATACOTACAO,
                                                                     VALOR
                                                             FROM COTACAOCULTURA
                                                             WHERE DATE(DATACOTACAO) = CURRENT_DATE
                                                             AND CULTURA.IDCULTURA = COTACAOCULTURA.IDCULTURA
                                                             AND COTACAOCULTURA.DOLAR = TABELADEPRECO.DOLAR 
                                                               UNION
                                                             SELECT IDCOTACAOCULTURA,
                                                                    MAX(DATACOTACAO) AS DATACOTACAO,
                                                                    VALOR
                                                               FROM COTACAOCULTURA
                                                             WHERE DATE(DATACOTACAO) < CURRENT_DATE
                                                              AND CULTURA.IDCULTURA = COTACAOCULTURA.IDCULTURA
                                                              AND COTACAOCULTURA.DOLAR = TABELADEPRECO.DOLAR 
                                                              GROUP BY IDCOTACAOCULTURA
                                         ) AS VALORCOTACAO
                                       ORDER BY DATACOTACAO DESC
                                      LIMIT 1)
                                      WHEN COALESCE(CONDICAOTABELAPRECOTROCA.PREFIXADO, 0) = 1 THEN CONDICAOTABELAPRECOTROCA.VALORFIXAXAOREAIS
                                    END AS VALORFIXAXAOREAIS,
                                    CASE
                                      WHEN COALESCE(CONDICAOTABELAPRECOTROCA.PREFIXADODOLLAR, 0) = 0 THEN 
                                            (SELECT COALESCE(VALOR, 0)
                                                    FROM (SELECT IDCOTACAOPTAX,
                                                                 DATACOTACAO,
                                                                 VALOR
                                                            FROM COTACAOPTAX
                                                            WHERE DATE(DATACOTACAO) = CURRENT_DATE
                                                           UNION
                                                            SELECT IDCOTACAOPTAX,
                                                                   MAX(DATACOTACAO) AS DATACOTACAO,
                                                                   VALOR
                                                             FROM COTACAOPTAX
                                                             WHERE DATE(DATACOTACAO) < CURRENT_DATE 
                                                             GROUP BY IDCOTACAOPTAX
                                             ) AS VALORCOTACAO
                                           ORDER BY DATACOTACAO DESC
                                         LIMIT 1)
                                      WHEN COALESCE(CONDICAOTABELAPRECOTROCA.PREFIXADODOLLAR, 0) = 1 THEN CONDICAOTABELAPRECOTROCA.VALORFIXAXAODOLAR
                                    END AS COTACAOPTAX,
                                    CONDICAOTABELAPRECOTROCA.PERCENTUALINICIAL AS PERCENTUALINICIAL,
                                    CONDICAOTABELAPRECOTROCA.PERCENTUALFINAL AS PERCENTUALFINAL
                               FROM CONDICAOTABELAPRECOTROCA
                                    INNER JOIN CONDICAOTABELAPRECO ON (CONDICAOTABELAPRECOTROCA.IDCONDICAOTABELAPRECO = CONDICAOTABELAPRECO.IDCONDICAOTABELAPRECO)
                                    INNER JOIN TABELADEPRECO ON (CONDICAOTABELAPRECO.IDTABELADEPRECO = TABELADEPRECO.IDTABELADEPRECO)
                                    INNER JOIN CULTURA ON CONDICAOTABELAPRECOTROCA.IDCULTURA = CULTURA.IDCULTURA
                             WHERE IDCONDICAOTABELAPRECOTROCA = ?";

            // The id is the primary key of CONDICAOTABELAPRECOTROCA, so at most one row is
            // expected.
            return (await this.SelectAsync<CondicaoTabelaPrecoTroca>(query, IDCondicaoTabelaPrecoTroca)).FirstOrDefault();
        }

        /// <summary>
        /// Inserts or updates a negotiation depending on whether its id already exists. On insert,
        /// it writes the newly generated id back into the passed object. It returns true when the
        /// statement affected at least one row.
        /// </summary>
        public Boolean Salvar(PedidoVendaNegociacaoTroca pedidoVendaNegociacaoTroca)
        {
            List<Object> vls = new List<Object>();
            String query = null;

            // An id of -1 short-circuits to "not found", so a new object reaches the insert branch
            // without a database round trip.
            DCTipoOperacao tipoOperacao = ExistePedidoVendaNegociacaoTroca(pedidoVendaNegociacaoTroca.idPedidoVendaNegociacaoTroca) ? DCTipoOperacao.ALTERACAO : DCTipoOperacao.INSERCAO;

            if (tipoOperacao == DCTipoOperacao.INSERCAO)
            {
                // The new key is requested by table name before the insert, so the caller's object
                // carries its id even before the row is written.
                pedidoVendaNegociacaoTroca.idPedidoVendaNegociacaoTroca = DralaTra.getInstance().getNextID("PEDIDOVENDANEGOCIACAOTROCA");
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERCAO: {
                        // The sixteen placeholders are bound by position. The values added below
                        // must follow this column list exactly, which differs from the UPDATE's
                        // order.
                        query = @"INSERT INTO PEDIDOVENDANEGOCIACAOTROCA (
                                            IDPEDIDOVENDANEGOCIACAOTROCA,
                                            IDPEDIDOVENDA,
                                            IDCONDICAOTABELAPRECOTROCA,
                                            IDCULTURA,
                                            DATAINICIOENTREGA,
                                            DATAFIMENTREGA,
                                            VALORFIXADO,
                                            VALORLIQUIDO, 
                                            QUANTIDADEENTREGAR,
                                            VALORPTAX,
                                            VALORCOMMODITY,
                                            PREFIXADODOLLAR,
                                            PREFIXADOREAIS,
                                            IDLOCALENTREGA,
                                            VALORORIGINAL,
                                            IDSILO)
                                     VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

                        vls.Add(pedidoVendaNegociacaoTroca.idPedidoVendaNegociacaoTroca);
                        vls.Add(pedidoVendaNegociacaoTroca.idPedidoVenda);
                        vls.Add(pedidoVendaNegociacaoTroca.idCondicaoTabelaPrecoTroca);
                        vls.Add(pedidoVendaNegociacaoTroca.idCultura);
                        vls.Add(pedidoVendaNegociacaoTroca.dataInicioEntrega);
                        vls.Add(pedidoVendaNegociacaoTroca.dataFimEntrega);
                        vls.Add(pedidoVendaNegociacaoTroca.valorFixado);
                        vls.Add(pedidoVendaNegociacaoTroca.valorLiquido);
                        vls.Add(pedidoVendaNegociacaoTroca.quantidadeEntregar);
                        vls.Add(pedidoVendaNegociacaoTroca.valorPtax);
                        vls.Add(pedidoVendaNegociacaoTroca.valorCommodity);
                        vls.Add(pedidoVendaNegociacaoTroca.preFixadoDollar);
                        vls.Add(pedidoVendaNegociacaoTroca.preFixadoReais);
                        vls.Add(pedidoVendaNegociacaoTroca.idLocalEntrega);
                        vls.Add(pedidoVendaNegociacaoTroca.valorOriginal);
                        vls.Add(pedidoVendaNegociacaoTroca.IDSilo);

                        // The insert helper takes an array, so the list is converted here.
                        return base.Insert(query, vls.ToArray()) > 0;
                    }
                case DCTipoOperacao.ALTERACAO: {

                        // Fifteen columns are set and the key goes last for the WHERE clause.
                        // IDCONDICAOTABELAPRECOTROCA sits twelfth here, not third as in the
                        // INSERT.
                        query = @"UPDATE PEDIDOVENDANEGOCIACAOTROCA SET
                                        IDPEDIDOVENDA = ?,
                                        IDCULTURA = ?,
                                        DATAINICIOENTREGA = ?,
                                        DATAFIMENTREGA = ?,
                                        VALORFIXADO = ?,
                                        VALORLIQUIDO = ?,
                                        QUANTIDADEENTREGAR = ?,
                                        VALORPTAX = ?,
                                        VALORCOMMODITY = ?,
                                        PREFIXADODOLLAR = ?,
                                        PREFIXADOREAIS = ?,
                                        IDCONDICAOTABELAPRECOTROCA = ?,
                                        IDLOCALENTREGA = ?,
                                        VALORORIGINAL = ?,
                                        IDSILO = ?
                                  WHERE IDPEDIDOVENDANEGOCIACAOTROCA = ?";

                        // Values are added in the SET order above. Moving a column in the SQL
                        // requires moving its Add to the same position.
                        vls.Add(pedidoVendaNegociacaoTroca.idPedidoVenda);
                        vls.Add(pedidoVendaNegociacaoTroca.idCultura);
                        vls.Add(pedidoVendaNegociacaoTroca.dataInicioEntrega);
                        vls.Add(pedidoVendaNegociacaoTroca.dataFimEntrega);
                        vls.Add(pedidoVendaNegociacaoTroca.valorFixado);
                        vls.Add(pedidoVendaNegociacaoTroca.valorLiquido);
                        vls.Add(pedidoVendaNegociacaoTroca.quantidadeEntregar);
                        vls.Add(pedidoVendaNegociacaoTroca.valorPtax);
                        vls.Add(pedidoVendaNegociacaoTroca.valorCommodity);
                        vls.Add(pedidoVendaNegociacaoTroca.preFixadoDollar);
                        vls.Add(pedidoVendaNegociacaoTroca.preFixadoReais);
                        vls.Add(pedidoVendaNegociacaoTroca.idCondicaoTabelaPrecoTroca);
                        vls.Add(pedidoVendaNegociacaoTroca.idLocalEntrega);
                        vls.Add(pedidoVendaNegociacaoTroca.valorOriginal);
                        vls.Add(pedidoVendaNegociacaoTroca.IDSilo);
                        vls.Add(pedidoVendaNegociacaoTroca.idPedidoVendaNegociacaoTroca);

                        // Returns false when no row has that id, for example if it was deleted
                        // between the existence check and this update.
                        return base.Execute(query, vls) > 0;
                    }
                // Unreachable in practice, since tipoOperacao is always one of the two cases
                // above.
                default: {
                        return false;

                    }

            }
        }

        /// <summary>
        /// Updates only the quantity to deliver on an existing negotiation. It returns false when
        /// the id matches no row, and leaves all other columns untouched.
        /// </summary>
        public Boolean SalvarQuantidadeEntregar(long idPedidoVendaNegociacaoTroca, decimal quantidadeEntregar)
        {
            List<Object> vls = new List<Object>();

            String query = @"UPDATE PEDIDOVENDANEGOCIACAOTROCA SET
                                        QUANTIDADEENTREGAR = ?
                                  WHERE IDPEDIDOVENDANEGOCIACAOTROCA = ?";

            vls.Add(quantidadeEntregar);
            vls.Add(idPedidoVendaNegociacaoTroca);

            return base.Execute(query, vls) > 0;
        }

        /// <summary>
        /// Checks whether a negotiation row with this primary key exists. Salvar relies on it to
        /// choose between insert and update.
        /// </summary>
        public Boolean ExistePedidoVendaNegociacaoTroca(long idPedidoVendaNegociacaoTroca)
        {
            // -1 is the "not yet saved" sentinel, so it answers false without querying.
            if (idPedidoVendaNegociacaoTroca == -1)
            {
                return false;
            }

            const string query = "SELECT COUNT(1) FROM PEDIDOVENDANEGOCIACAOTROCA WHERE IDPEDIDOVENDANEGOCIACAOTROCA = ?";

            return base.ExecuteScalar<decimal>(query, idPedidoVendaNegociacaoTroca) > 0;

        }

        /// <summary>
        /// Checks whether the given sales order already has any negotiation row. -1 again means an
        /// order that does not exist yet.
        /// </summary>
        public Boolean ExistePedidoVendaNegociacaoTrocaNoPedidoVenda(long idPedidoVenda)
        {
            if (idPedidoVenda == -1)
            {
                return false;
            }

            const string query = "SELECT COUNT(1) FROM PEDIDOVENDANEGOCIACAOTROCA WHERE IDPEDIDOVENDA = ?";

            return base.ExecuteScalar<decimal>(query, idPedidoVenda) > 0;

        }

        /// <summary>
        /// Deletes every negotiation row of the given order inside a transaction. It returns true
        /// on commit and false after any exception.
        /// </summary>
        public Boolean Excluir(long idPedidoVenda)
        {
            // The transaction must be opened before the delete so the failure path has something
            // to roll back.
            base.BeginTransaction();

            try
            {
                base.Delete("PEDIDOVENDANEGOCIACAOTROCA", "IDPEDIDOVENDA", idPedidoVenda);
                base.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Rollback runs before the exception is reported, so the table is restored even if
                // reporting throws.
                base.Rollback();

                DCUtils.EnviaInsights(ex);

                return false;
            }
        }

        /// <summary>
        /// Recomputes the tax breakdown and net value of the order's negotiation from its stored
        /// VALORFIXADO, then writes the results onto that row. It returns false when the order has
        /// no negotiation with an applicable tax row. IsDolar and Ptax say whether FACS and FETHAB
        /// must be converted into dollars.
        /// </summary>
        public Boolean SavaDadosImpostoTroca(long idPedidoVenda, Boolean IsDolar, Decimal Ptax)
        {
            List<Object> vls = new List<Object>();
            // The tax row is matched through the order's delivery location, its city's state and
            // the location's partner. Inactive rows are skipped, and a NULL ATIVO counts as
            // active. The TIPOPESSOA rule is the same as in GetImpostoTroca, and a missing
            // modality comes back as -1.
            String query = @"
                SELECT PVNT.IDPEDIDOVENDANEGOCIACAOTROCA,
                        PVNT.VALORFIXADO, 
                        COALESCE(IT.FACS, 0) AS FACS, 
                        COALESCE(IT.FETHAB, 0) AS FETHAB, 
                        COALESCE(IT.FUNRURAL, 0) AS FUNRURAL, 
                        COALESCE(IT.SENAR, 0) AS SENAR,
                        COALESCE(M.IDMODALIDADE, -1) AS IDMODALIDADE
                    FROM PEDIDOVENDANEGOCIACAOTROCA PVNT 
                        INNER JOIN PEDIDOVENDA PV USING(IDPEDIDOVENDA) 
                	    INNER JOIN LOCAL ON (LOCAL.IDLOCAL = PV.iDLOCALENTREGA) 
                        INNER JOIN CIDADE ON (LOCAL.IDCIDADE = CIDADE.IDCIDADE) 
                        INNER JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA) 
                        INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO)
                        INNER JOIN IMPOSTOTROCA IT ON IT.IDCULTURA = PVNT.IDCULTURA 
                			                      AND IT.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA 
                                                  AND COALESCE(IT.ATIVO, 1) = 1
                                                  AND (COALESCE(IT.TIPOPESSOA, 0) = 0 OR IT.TIPOPESSOA = (PARCEIRO.TIPOPESSOA + 1))
                         LEFT JOIN MODALIDADERECOLHIMENTOFUNRURAL M ON (M.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                                                   AND CURRENT_DATE BETWEEN COALESCE(M.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(M.DATAFIMVIGENCIA, CURRENT_DATE)
                    WHERE PVNT.IDPEDIDOVENDA = ? ";

            vls.Add(idPedidoVenda);

            // Only the first row is used, so with several negotiation rows only one is
            // recalculated.
            ImpostoTrocaDoPedido impostoTrocaDoPedido = this.Select<ImpostoTrocaDoPedido>(query, vls).FirstOrDefault();

            if (impostoTrocaDoPedido != null)
            {
                // FUNRURAL is treated as a percentage of the fixed value, rounded to 5 decimals.
                // For example, a fixed value of 100 at 1.5 gives 1.5.
                Decimal ValorUnitarioFunrural = Math.Round((impostoTrocaDoPedido.ValorFixado * impostoTrocaDoPedido.PercentualFunrural) / 100, 5);

                // Modality 0 cancels FUNRURAL entirely, both the rate and the value. The default
                // -1, meaning no modality in force, does not cancel it.
                if (impostoTrocaDoPedido.IdModalidade == 0)
                {
                    impostoTrocaDoPedido.PercentualFunrural = 0;
                    ValorUnitarioFunrural = 0;
                }

                // FACS and FETHAB are used as per-unit amounts. In dollar mode they are divided by
                // the PTAX rate; a zero rate sets them to 0 instead of dividing. For example, 2.00
                // at a rate of 5 becomes 0.4.
                if (IsDolar)
                {
                    if (Ptax == 0)
                    {
                        impostoTrocaDoPedido.ValorUnitarioFacs = 0;
                        impostoTrocaDoPedido.ValorUnitarioFethab = 0;
                    }
                    else
                    {
                        impostoTrocaDoPedido.ValorUnitarioFacs = Math.Round(impostoTrocaDoPedido.ValorUnitarioFacs / Ptax, 5);
                        impostoTrocaDoPedido.ValorUnitarioFethab = Math.Round(impostoTrocaDoPedido.ValorUnitarioFethab / Ptax, 5);
                    }
                }

                // SENAR is charged on the fixed value after FUNRURAL. With 100, a FUNRURAL of 1.5
                // and a SENAR rate of 0.2, the result is (100 - 1.5) * 0.002 = 0.197.
                Decimal ValorUnitarioSenar = Math.Round((impostoTrocaDoPedido.ValorFixado - ValorUnitarioFunrural) * (impostoTrocaDoPedido.PercentualSenar / 100), 5);

                // FACS is turned back into a percentage of what remains after FUNRURAL and SENAR.
                // FETHAB is a percentage of what remains after FACS as well. Continuing the
                // example with FACS 2 and FETHAB 1: 200 / 98.303 ≈ 2.0345 and 100 / 96.303 ≈
                // 1.0384.
                Decimal PercentualFacs = (impostoTrocaDoPedido.ValorUnitarioFacs * 100) / (impostoTrocaDoPedido.ValorFixado - (ValorUnitarioFunrural + ValorUnitarioSenar));
                Decimal PercentualFethab = (impostoTrocaDoPedido.ValorUnitarioFethab * 100) / (impostoTrocaDoPedido.ValorFixado - (ValorUnitarioFunrural + ValorUnitarioSenar) - impostoTrocaDoPedido.ValorUnitarioFacs);

                // The net value is the fixed value minus all four unit amounts. In the example,
                // 100 - (1.5 + 0.197 + 2 + 1) = 95.303.
                Decimal ValorLiquido = impostoTrocaDoPedido.ValorFixado - (ValorUnitarioFunrural + ValorUnitarioSenar + impostoTrocaDoPedido.ValorUnitarioFacs +
                                                                           impostoTrocaDoPedido.ValorUnitarioFethab);
                query = @"
                    UPDATE PEDIDOVENDANEGOCIACAOTROCA SET
                           PERCENTUALFUNRURAL = ?,
                           PERCENTUALSENAR = ?,
                           PERCENTUALFACS = ?,
                           PERCENTUALFETHAB = ?,
                           VALORUNITARIOFUNRURAL = ?,
                           VALORUNITARIOSENAR = ?,
                           VALORUNITARIOFACS = ?,
                           VALORUNITARIOFETHAB = ?,
                           VALORLIQUIDO = ?
                     WHERE IDPEDIDOVENDANEGOCIACAOTROCA = ?";
                // The list still holds the order id from the SELECT, so it is cleared before the
                // ten UPDATE values are added in placeholder order.
                vls.Clear();
                vls.Add(impostoTrocaDoPedido.PercentualFunrural);
                vls.Add(impostoTrocaDoPedido.PercentualSenar);
                vls.Add(PercentualFacs);
                vls.Add(PercentualFethab);
                vls.Add(ValorUnitarioFunrural);
                vls.Add(ValorUnitarioSenar);
                vls.Add(impostoTrocaDoPedido.ValorUnitarioFacs);
                vls.Add(impostoTrocaDoPedido.ValorUnitarioFethab);
                vls.Add(ValorLiquido);
                vls.Add(impostoTrocaDoPedido.Id);

                return base.Execute(query, vls) > 0;
            }

            // Reached when the order has no negotiation or no tax row applies; nothing is written
            // in that case.
            return false;

        }

        /// <summary>
        /// Tells whether the partner has a FUNRURAL collection modality in force today. Missing
        /// start or end dates are treated as open.
        /// </summary>
        public Boolean ValidaModalidadeRecolhimentoFUNRURALVigente(long idParceiro)
        {
            String query = @"SELECT M.IDMODALIDADERECOLHIMENTOFUNRURAL
                             FROM MODALIDADERECOLHIMENTOFUNRURAL M                                    
                            WHERE M.IDPARCEIRO = ?
                              AND CURRENT_DATE BETWEEN COALESCE(M.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(M.DATAFIMVIGENCIA, CURRENT_DATE)";

            // The first column of the first matching row is the modality id, and a positive id
            // counts as a modality in force.
            return base.ExecuteScalar<decimal>(query, idParceiro) > 0;
        }
    }
}
