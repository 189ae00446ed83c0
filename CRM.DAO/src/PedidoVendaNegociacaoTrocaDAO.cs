/*
 * Reads and writes the negotiation rows in PEDIDOVENDANEGOCIACAOTROCA that belong to a sales
 * order, each tied to a crop (CULTURA), a delivery location and a silo. It also gathers the lookup
 * data those rows need. Every query runs on an ISQLQuery made by Contexto.Util for the DAO's
 * TransactionDB, so all reads and writes share the transaction the caller passed in. GetCommodity
 * lists the crop conditions in force for a payment condition and price table. GetCotacao then
 * gives the quote or fixed values for one chosen condition, and GetImpostoTroca and GetSilosLocais
 * supply its taxes and delivery silos. SalvaDadosImpostoTroca loads a stored negotiation, works
 * out its tax amounts and net value, and writes it back through Salvar.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Adds entity-specific queries on top of AbstractDAO, whose GetGeneric, GetGenericExists and
    /// SaveChanges this class uses to load and save a single row.
    /// </summary>
    public class PedidoVendaNegociacaoTrocaDAO : AbstractDAO<PedidoVendaNegociacaoTroca>
    {
        /// <summary>
        /// Both arguments go straight to AbstractDAO; the TransactionDB given here is the one every
        /// query in this class runs under.
        /// </summary>
        public PedidoVendaNegociacaoTrocaDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// OpenFirstOrDefault takes the first row of the ordered result, so this returns the
        /// order's negotiation with the lowest IDPEDIDOVENDANEGOCIACAOTROCA, or the default when
        /// there is none. The INNER JOIN on CULTURA drops rows whose crop is missing. The location,
        /// city, state and silo joins are LEFT, so with standard || concatenation SILO_LOCAL comes
        /// back null when any of its parts is missing. The SELECT is the same as in
        /// GetNegociacaoTrocaDataTable, so a change to one belongs in the other.
        /// </summary>
        public PedidoVendaNegociacaoTroca GetNegociacaoTroca(long IDPedidoVenda)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT P.IDPEDIDOVENDANEGOCIACAOTROCA,
                                    P.IDPEDIDOVENDA,
                                    P.IDCONDICAOTABELAPRECOTROCA,
                                    P.IDCULTURA,
                                    CULTURA.DESCRICAO AS CULTURA,
                                    P.DATAINICIOENTREGA,
                                    P.DATAFIMENTREGA,
                                    P.VALORFIXADO,
                                    P.VALORLIQUIDO,
                                    P.QUANTIDADEENTREGAR,
                                    P.VALORPTAX,
                                    P.VALORCOMMODITY,
                                    P.IDLOCALENTREGA,
                                    P.VALORORIGINAL,
                                    S.DESCRICAO || ' - ' || CL.DESCRICAO || ' - ' || UFL.SIGLA AS SILO_LOCAL,
                                    S.IDSILO,
                                    COALESCE(P.PREFIXADODOLLAR, 0) AS PREFIXADODOLLAR,
                                    COALESCE(P.PREFIXADOREAIS, 0) AS PREFIXADOREAIS
                               FROM PEDIDOVENDANEGOCIACAOTROCA P 
                                 INNER JOIN CULTURA ON (P.IDCULTURA = CULTURA.IDCULTURA)
                                 LEFT JOIN LOCAL L ON L.IDLOCAL = P.IDLOCALENTREGA
                                 LEFT JOIN CIDADE CL ON CL.IDCIDADE = L.IDCIDADE
                                 LEFT JOIN UNIDADEFEDERATIVA UFL ON UFL.IDUNIDADEFEDERATIVA = CL.IDUNIDADEFEDERATIVA
                                 LEFT JOIN SILO S ON S.IDLOCAL = P.IDLOCALENTREGA AND S.IDSILO = P.IDSILO
                              WHERE P.IDPEDIDOVENDA = @IDPEDIDOVENDA
                              ORDER BY P.IDPEDIDOVENDANEGOCIACAOTROCA";
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

               return oSQL.OpenFirstOrDefault<PedidoVendaNegociacaoTroca>();
            }
        }

        /// <summary>
        /// A key is assigned only when GetGenericExists reports the entity missing.
        /// Controller.GetNextID yields the next IDPEDIDOVENDANEGOCIACAOTROCA inside the same
        /// transaction, and SaveChanges then writes the row. An entity that already exists keeps
        /// its ID.
        /// </summary>
        public void Salvar(PedidoVendaNegociacaoTroca PedidoVendaNegociacaoTroca)
        {

            if (GetGenericExists(PedidoVendaNegociacaoTroca) == false)
                PedidoVendaNegociacaoTroca.IDPedidoVendaNegociacaoTroca = Controller.GetNextID("PEDIDOVENDANEGOCIACAOTROCA", "IDPEDIDOVENDANEGOCIACAOTROCA", null, TransactionDB);

            SaveChanges(PedidoVendaNegociacaoTroca);
        }

        /// <summary>
        /// Lists active crop conditions (CONDICAOTABELAPRECOTROCA.ATIVO = 1) whose price-table
        /// condition matches the payment condition and price table and is in force today. A null
        /// DATAFIMVIGENCIA counts as open-ended. Descricao is matched as a case-insensitive
        /// substring of the crop description.
        /// </summary>
        public List<CondicaoTabelaPrecoTroca> GetCommodity(long IDCondicaoDePagamento, long IDTabelaDePreco, string Descricao)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT CONDICAOTABELAPRECOTROCA.IDCONDICAOTABELAPRECOTROCA,
                                     CULTURA.IDCULTURA,
                                     CULTURA.DESCRICAO
                                 FROM CONDICAOTABELAPRECO
                                  INNER JOIN CONDICAOTABELAPRECOTROCA ON (CONDICAOTABELAPRECO.IDCONDICAOTABELAPRECO = CONDICAOTABELAPRECOTROCA.IDCONDICAOTABELAPRECO)
                                  INNER JOIN CULTURA ON (CONDICAOTABELAPRECOTROCA.IDCULTURA = CULTURA.IDCULTURA)
                              WHERE CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)
                                AND CONDICAOTABELAPRECO.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                AND CONDICAOTABELAPRECO.IDTABELADEPRECO = @IDTABELADEPRECO
                                AND UPPER(CULTURA.DESCRICAO) LIKE UPPER(@DESCRICAO)
                                AND CONDICAOTABELAPRECOTROCA.ATIVO = 1";

                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                // C# concatenation turns a null Descricao into an empty string, so a null or empty
                // argument gives %% and matches any description.
                oSQL.ParamByName["DESCRICAO"] = "%" + Descricao + "%";

                List<CondicaoTabelaPrecoTroca> List = oSQL.Open<CondicaoTabelaPrecoTroca>();

                // CulturaEntidade is filled one row at a time by a new CulturaDAO built without
                // arguments, so each result costs one more query and that lookup is not given this
                // DAO's TransactionDB. Null rows and rows without IDCultura are skipped and keep
                // CulturaEntidade unset.
                foreach (CondicaoTabelaPrecoTroca item in List)
                {
                    if(item != null)
                    {
                        if (item.IDCultura.HasValue)
                        {
                            item.CulturaEntidade = new CulturaDAO().Get(item.IDCultura.Value);
                        }
                    }
                }

                return List;
            }
        }

        /// <summary>
        /// Lists silos whose label "silo - city - state code" contains Descricao, ignoring case.
        /// Silos at inactive or eliminated locations are left out; a null ATIVO counts as active
        /// and a null ELIMINADO as not eliminated. With the default IDLocalFaturamento of -1, silos
        /// of every state are returned; any other value narrows the list to the state of that
        /// billing location.
        /// </summary>
        public async Task<List<Silo>> GetSilosLocais(string Descricao = "", long IDLocalFaturamento = -1)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string WhereUnidadeFederativa = string.Empty;

                //Verifica se o local de faturamento selecionado está vazio, se tiver busca todos os silos
                if (IDLocalFaturamento != -1)
                {
                    //Realiza a consulta das unidades federativas dos locais de faturamento
                    oSQL.SQL = string.Format(@"SELECT UF.IDUNIDADEFEDERATIVA FROM UNIDADEFEDERATIVA UF
                                    INNER JOIN CIDADE C ON C.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                                    INNER JOIN LOCAL L ON L.IDCIDADE = C.IDCIDADE
                                    WHERE L.IDLOCAL = {0}", IDLocalFaturamento);

                    // The long ID is formatted into the SQL text and so renders only digits. If
                    // the location is not found the list is empty, no state filter is added, and
                    // all states are searched.
                    List<long> IDsUF = oSQL.Open<long>();

                    //Caso tenha alguma unidade, salva os id's e adiciona no SQL para retornar também somente os silos da UF
                    if (IDsUF.Count > 0)
                    {
                        // For state IDs 3 and 5 this builds " AND UF.IDUNIDADEFEDERATIVA IN
                        // (3,5)", which is spliced into the next query after the active checks and
                        // before ORDER BY.
                        WhereUnidadeFederativa = " AND UF.IDUNIDADEFEDERATIVA IN (" + string.Join(",", IDsUF) + ")";
                    }
                }

                // The same query object is reused, and setting SQL replaces the state lookup
                // above. ORDER BY 5 sorts by the fifth column, SILO_LOCAL.
                oSQL.SQL = @"SELECT S.IDSILO, 
                                     S.IDLOCAL, 
                                     S.DESCRICAO AS SILO,
                                     L.DESCRICAO AS LOCALDESCRICAO,
                                     S.DESCRICAO || ' - ' || C.DESCRICAO || ' - ' || UF.SIGLA AS SILO_LOCAL
                            FROM SILO S
                            INNER JOIN LOCAL L ON L.IDLOCAL = S.IDLOCAL
                            INNER JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                            INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                            where UPPER(S.DESCRICAO || ' - ' || C.DESCRICAO || ' - ' || UF.SIGLA) LIKE UPPER(@DESCRICAO)
                              AND COALESCE(L.ATIVO, 1) = 1 AND COALESCE(L.ELIMINADO,0) = 0
                            " + WhereUnidadeFederativa + @"
                            ORDER BY 5";
                // The default Descricao of "" gives %%, which applies no text filter.
                oSQL.ParamByName["DESCRICAO"] = "%" + Descricao + "%";

                return await oSQL.OpenAsync<Silo>();
            }
        }

        /// <summary>
        /// Returns, for one crop condition, its PREFIXADO and PREFIXADODOLLAR flags (null read as
        /// 0), the crop value and dollar rate to use, and the PERCENTUALINICIAL and PERCENTUALFINAL
        /// range. For each flag, 1 takes the stored VALORFIXAXAOREAIS or VALORFIXAXAODOLAR and 0
        /// takes the latest quote. Any other value leaves the column null, because neither CASE has
        /// an ELSE.
        /// </summary>
        public ContainerPedidoVendaCotacao GetCotacao(long IDCondicaoTabelaPrecoTroca)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The crop quote comes from COTACAOCULTURA rows for the condition's crop whose
                // DOLAR flag equals the price table's. The query unions today's rows with rows
                // from earlier days and keeps the one with the latest DATACOTACAO, so a day
                // without a quote falls back to the most recent earlier one. The PTAX quote works
                // the same way over COTACAOPTAX, without a crop or currency filter. When no quote
                // row exists at all, the scalar subquery yields null despite its inner COALESCE.
                oSQL.SQL = @"SELECT COALESCE(CONDICAOTABELAPRECOTROCA.PREFIXADO, 0) AS PREFIXADO,
                                    COALESCE(CONDICAOTABELAPRECOTROCA.PREFIXADODOLLAR, 0) AS PREFIXADODOLLAR,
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
                                      WHEN COALESCE(CONDICAOTABELAPRECOTROCA.PREFIXADO, 0) = 1 THEN 
                                           CONDICAOTABELAPRECOTROCA.VALORFIXAXAOREAIS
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
                                    CONDICAOTABELAPRECOTROCA.PERCENTUALINICIAL,
                                    CONDICAOTABELAPRECOTROCA.PERCENTUALFINAL
                               FROM CONDICAOTABELAPRECOTROCA
                                 INNER JOIN CONDICAOTABELAPRECO ON (CONDICAOTABELAPRECOTROCA.IDCONDICAOTABELAPRECO = CONDICAOTABELAPRECO.IDCONDICAOTABELAPRECO)
                                 INNER JOIN TABELADEPRECO ON (CONDICAOTABELAPRECO.IDTABELADEPRECO = TABELADEPRECO.IDTABELADEPRECO)
                                 INNER JOIN CULTURA ON CONDICAOTABELAPRECOTROCA.IDCULTURA = CULTURA.IDCULTURA
                             WHERE IDCONDICAOTABELAPRECOTROCA = @IDCONDICAOTABELAPRECOTROCA";

                oSQL.ParamByName["IDCONDICAOTABELAPRECOTROCA"] = IDCondicaoTabelaPrecoTroca;

                return oSQL.OpenFirstOrDefault<ContainerPedidoVendaCotacao>();
            }
        }

        /// <summary>
        /// Finds the active tax row for the crop in the state of the billing location; the CTE
        /// resolves that location to its state and partner. A row with TIPOPESSOA null or 0 applies
        /// to every partner; otherwise it must equal the partner's TIPOPESSOA plus one, so a
        /// partner of type 0 matches tax type 1. Null FACS, FETHAB, FUNRURAL and SENAR read as 0.
        /// IDMODALIDADE is the partner's MODALIDADERECOLHIMENTOFUNRURAL row in force today, or -1
        /// when there is none. No ORDER BY decides which row comes back when several match.
        /// </summary>
        public ContainerPedidoVendaImpostoTroca GetImpostoTroca(long IDCultura, long IDLocalFaturamento)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"WITH LOCAL_PARCEIRO AS (
                                SELECT UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA,
                                       LOCAL.IDLOCAL,   
                                       LOCAL.IDPARCEIRO
                                  FROM LOCAL
                                   INNER JOIN CIDADE ON (LOCAL.IDCIDADE = CIDADE.IDCIDADE)
                                   INNER JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
                                  WHERE LOCAL.IDLOCAL = @IDLOCAL
                             )
                             
                             SELECT IMPOSTOTROCA.IDIMPOSTOTROCA,
                                    COALESCE(IMPOSTOTROCA.FACS, 0) AS FACS,
                                    COALESCE(IMPOSTOTROCA.FETHAB, 0) AS FETHAB,
                                    COALESCE(IMPOSTOTROCA.FUNRURAL, 0) AS FUNRURAL,
                                    COALESCE(IMPOSTOTROCA.SENAR, 0) AS SENAR,
                                    COALESCE(M.IDMODALIDADE, -1) AS IDMODALIDADE
                               FROM IMPOSTOTROCA
                                INNER JOIN LOCAL_PARCEIRO ON (IMPOSTOTROCA.IDUNIDADEFEDERATIVA = LOCAL_PARCEIRO.IDUNIDADEFEDERATIVA)
                                INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = LOCAL_PARCEIRO.IDPARCEIRO)
                                 LEFT JOIN MODALIDADERECOLHIMENTOFUNRURAL M ON (M.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                                                           AND CURRENT_DATE BETWEEN COALESCE(M.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(M.DATAFIMVIGENCIA, CURRENT_DATE)
                             WHERE IMPOSTOTROCA.ATIVO = 1
                               AND IMPOSTOTROCA.IDCULTURA = @IDCULTURA
                               AND (COALESCE(IMPOSTOTROCA.TIPOPESSOA, 0) = 0 OR IMPOSTOTROCA.TIPOPESSOA = (PARCEIRO.TIPOPESSOA + 1))";

                oSQL.ParamByName["IDLOCAL"] = IDLocalFaturamento;
                oSQL.ParamByName["IDCULTURA"] = IDCultura;

                return oSQL.OpenFirstOrDefault<ContainerPedidoVendaImpostoTroca>();
            }
        }

        /// <summary>
        /// Recomputes the tax figures and net value of the order's negotiation and stores them. The
        /// tax row is chosen as in GetImpostoTroca, except that the state and partner come from the
        /// order's IDLOCALENTREGA and a null IT.ATIVO counts as active. FUNRURAL and SENAR are used
        /// as percentages of the fixed value, FACS and FETHAB as amounts. The method returns false
        /// without saving when no row matches or the negotiation cannot be loaded, and true after
        /// Salvar.
        /// </summary>
        public bool SalvaDadosImpostoTroca(long IDPedidoVenda, bool IsDolar, decimal Ptax)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT PVNT.IDPEDIDOVENDANEGOCIACAOTROCA,
                                    PVNT.VALORFIXADO, 
                                    COALESCE(IT.FACS, 0) AS FACS, 
                                    COALESCE(IT.FETHAB, 0) AS FETHAB, 
                                    COALESCE(IT.FUNRURAL, 0) AS FUNRURAL, 
                                    COALESCE(IT.SENAR, 0) AS SENAR,
                                    COALESCE(M.IDMODALIDADE, -1) AS IDMODALIDADE
                               FROM PEDIDOVENDANEGOCIACAOTROCA PVNT 
                              INNER JOIN PEDIDOVENDA PV USING(IDPEDIDOVENDA) 
                	          INNER JOIN LOCAL ON LOCAL.IDLOCAL = PV.iDLOCALENTREGA
                              INNER JOIN CIDADE ON LOCAL.IDCIDADE = CIDADE.IDCIDADE
                              INNER JOIN UNIDADEFEDERATIVA ON CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA
                              INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                              INNER JOIN IMPOSTOTROCA IT ON IT.IDCULTURA = PVNT.IDCULTURA 
                			                            AND IT.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA 
                                                        AND COALESCE(IT.ATIVO, 1) = 1
                                                        AND (COALESCE(IT.TIPOPESSOA, 0) = 0 OR IT.TIPOPESSOA = (PARCEIRO.TIPOPESSOA + 1))
                               LEFT JOIN MODALIDADERECOLHIMENTOFUNRURAL M ON M.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                                         AND CURRENT_DATE BETWEEN COALESCE(M.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(M.DATAFIMVIGENCIA, CURRENT_DATE)
                      WHERE PVNT.IDPEDIDOVENDA = @IDPEDIDOVENDA ";

                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                // Only the first row is used, so for an order with several negotiations only one
                // is updated, with no ORDER BY choosing which.
                ContainerPedidoVendaImpostoTroca oContainer = oSQL.OpenFirstOrDefault<ContainerPedidoVendaImpostoTroca>();

                if (oContainer == null)
                    return false;

                // The negotiation is reloaded through GetGeneric by the ID the query returned,
                // with a null ID passed as -1. The computed values are set on this loaded entity
                // and saved.
                var oPedidoVendaNegociacaoTroca = GetGeneric(oContainer.IDPedidoVendaNegociacaoTroca ?? -1);

                if (oPedidoVendaNegociacaoTroca == null)
                    return false;

                // A null ValorFixado is treated as 0.
                decimal ValorFixado = oContainer.ValorFixado.GetValueOrDefault();
                decimal FUN_PER = oContainer.FUNRURAL;
                decimal SENAR_PER = oContainer.SENAR;
                decimal FACS_VAL = oContainer.FACS;
                decimal FETHAB_VAL = oContainer.FETHAB;

                decimal FUN_VAL;

                // For a dollar negotiation, the FACS and FETHAB amounts are converted by dividing
                // by Ptax, so FACS 0.30 at a Ptax of 5 becomes 0.06. A Ptax of 0 zeroes both
                // instead of dividing.
                if (IsDolar)
                {
                    if (Ptax == 0)
                    {
                        FACS_VAL = 0;
                        FETHAB_VAL = 0;
                    }
                    else
                    {
                        FACS_VAL = System.Math.Round(FACS_VAL / Ptax, 5);
                        FETHAB_VAL = System.Math.Round(FETHAB_VAL / Ptax, 5);
                    }
                }

                // FUNRURAL amount is the percentage of the fixed value: 100 at 1.5% gives 1.5.
                // Like every amount here, it is rounded to five decimals.
                FUN_VAL = System.Math.Round(ValorFixado * FUN_PER / 100, 5);

                // Only modality 0 clears FUNRURAL; -1, returned when no modality is in force,
                // keeps it.
                if (oContainer.IDModalidade == 0)//SE CLIENTE FOR "PF - ISENTO" ZERA O FUNRURAL
                {
                    FUN_PER = 0;
                    FUN_VAL = 0;
                }


                // SENAR is taken on what is left after FUNRURAL: (100 - 1.5) x 0.2% = 0.197. When
                // FUNRURAL was cleared above, the base is the whole fixed value.
                decimal SENAR_VAL = System.Math.Round((ValorFixado - FUN_VAL) * (SENAR_PER / 100), 5);

                // These percentages are not rounded. The base is the fixed value less the FUNRURAL
                // and SENAR amounts, and for FETHAB also less the FACS amount. With 100, 1.5,
                // 0.2, FACS 0.30 and FETHAB 0.20: FACS is 30 / 98.303 ≈ 0.30518 and FETHAB is 20 /
                // 98.003 ≈ 0.20408. A zero base throws DivideByZeroException.
                decimal FACS_PER = FACS_VAL * 100 / (ValorFixado - (FUN_VAL + SENAR_VAL));
                decimal FETHAB_PER = FETHAB_VAL * 100 / (ValorFixado - (FUN_VAL + SENAR_VAL) - FACS_VAL);
                // With the same figures, the net value is 100 - (1.5 + 0.197 + 0.30 + 0.20) =
                // 97.803.
                decimal ValorLiquido = ValorFixado - (FUN_VAL + SENAR_VAL + FACS_VAL + FETHAB_VAL);

                // Percentages and amounts are written back in pairs; FUN_PER is 0 here when the
                // modality cleared it.
                oPedidoVendaNegociacaoTroca.PercentualFUNRURAL = FUN_PER;
                oPedidoVendaNegociacaoTroca.ValorUnitarioFUNRURAL = FUN_VAL;

                oPedidoVendaNegociacaoTroca.PercentualSENAR = SENAR_PER;
                oPedidoVendaNegociacaoTroca.ValorUnitarioSENAR = SENAR_VAL;

                oPedidoVendaNegociacaoTroca.PercentualFACS = FACS_PER;
                oPedidoVendaNegociacaoTroca.ValorUnitarioFACS = FACS_VAL;

                oPedidoVendaNegociacaoTroca.PercentualFETHAB = FETHAB_PER;
                oPedidoVendaNegociacaoTroca.ValorUnitarioFETHAB = FETHAB_VAL;

                oPedidoVendaNegociacaoTroca.ValorLiquido = ValorLiquido;

                // Saved through Salvar, which keeps the loaded entity's ID because it already
                // exists.
                this.Salvar(oPedidoVendaNegociacaoTroca);

                return true;
            }
        }

        /// <summary>
        /// Runs the same SELECT as GetNegociacaoTroca but returns every negotiation of the order in
        /// ID order instead of only the first.
        /// </summary>
        public List<PedidoVendaNegociacaoTroca> GetNegociacaoTrocaDataTable(long IDPedidoVenda)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT P.IDPEDIDOVENDANEGOCIACAOTROCA,
                                    P.IDPEDIDOVENDA,
                                    P.IDCONDICAOTABELAPRECOTROCA,
                                    P.IDCULTURA,
                                    CULTURA.DESCRICAO AS CULTURA,
                                    P.DATAINICIOENTREGA,
                                    P.DATAFIMENTREGA,
                                    P.VALORFIXADO,
                                    P.VALORLIQUIDO,
                                    P.QUANTIDADEENTREGAR,
                                    P.VALORPTAX,
                                    P.VALORCOMMODITY,
                                    P.IDLOCALENTREGA,
                                    P.VALORORIGINAL,
                                    S.DESCRICAO || ' - ' || CL.DESCRICAO || ' - ' || UFL.SIGLA AS SILO_LOCAL,
                                    S.IDSILO,
                                    COALESCE(P.PREFIXADODOLLAR, 0) AS PREFIXADODOLLAR,
                                    COALESCE(P.PREFIXADOREAIS, 0) AS PREFIXADOREAIS
                               FROM PEDIDOVENDANEGOCIACAOTROCA P 
                                 INNER JOIN CULTURA ON (P.IDCULTURA = CULTURA.IDCULTURA)
                                 LEFT JOIN LOCAL L ON L.IDLOCAL = P.IDLOCALENTREGA
                                 LEFT JOIN CIDADE CL ON CL.IDCIDADE = L.IDCIDADE
                                 LEFT JOIN UNIDADEFEDERATIVA UFL ON UFL.IDUNIDADEFEDERATIVA = CL.IDUNIDADEFEDERATIVA
                                 LEFT JOIN SILO S ON S.IDLOCAL = P.IDLOCALENTREGA AND S.IDSILO = P.IDSILO
                              WHERE P.IDPEDIDOVENDA = @IDPEDIDOVENDA
                              ORDER BY P.IDPEDIDOVENDANEGOCIACAOTROCA";
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                return oSQL.Open<PedidoVendaNegociacaoTroca>();
            }
        }
    }
}
