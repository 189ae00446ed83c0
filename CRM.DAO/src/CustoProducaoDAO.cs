/*
 * Reads cost plans (CENARIOCABECALHO rows) with their scenarios (CENARIOPRODUCAO rows), and reads,
 * inserts and deletes the rows that link them to credit proposals. Reads cascade: a plan query
 * calls GetListaCenarios or its async twin for scenario IDs, and each ID goes to GetCenario or
 * GetCenarioAsync, whose SQL works out the scenario's figures. Proposal links follow the same
 * pattern, filling each link with its plan through GetCustoProducao and each linked scenario
 * through GetCenario. Every query is a new query object on the same TransactionDB, and nested
 * loads run while the outer query's using block is still open.
 */
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for cost plans, which are stored in CENARIOCABECALHO. Their scenarios are stored
    /// in CENARIOPRODUCAO, and the links to credit proposals are kept as well.
    /// </summary>
    public class CustoProducaoDAO : AbstractDAO<CustoProducao>
    {
        /// <summary>
        /// Both arguments default to null and are only passed on to AbstractDAO, which supplies the
        /// TransactionDB and Contexto used by every query here.
        /// </summary>
        public CustoProducaoDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Returns the partner's cost plans, newest first by DATACADASTRO. The INNER JOIN on SAFRA
        /// drops plans without a harvest, while a missing crop, unit or property only leaves that
        /// description null.
        /// </summary>
        public List<CustoProducao> GetListaCustoProducao(long IDParceiro)
        {
            // This query object stays undisposed until the method returns, so it is still alive
            // while the scenario loads below create and dispose their own queries.
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLQuery.SQL =
                    @"
                    SELECT CN.IDCENARIOCABECALHO AS ID, 
                            CN.DESCRICAO, 
                            CN.IDSAFRA, 
                            SAFRA.DESCRICAO AS SAFRADESCRICAO, 
                            CN.IDPROPRIEDADE, 
                            PROPRIEDADE.DESCRICAO AS PROPRIEDADEDESCRICAO,
                            UM.DESCRICAO AS UNIDADEMEDIDAPRODUTIVIDADE
                       FROM CENARIOCABECALHO CN                             
                            INNER JOIN SAFRA USING (IDSAFRA)
   		                    LEFT JOIN CULTURA USING(IDCULTURA)
						    LEFT JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = CULTURA.IDUNIDADEMEDIDAPRODUTIVIDADE)							
                            LEFT JOIN PROPRIEDADE USING (IDPROPRIEDADE)
                      WHERE CN.IDPARCEIRO = @IDPARCEIRO
                      ORDER BY CN.DATACADASTRO DESC";

                // Parameters are keyed without the @ that marks them in the SQL text, and every
                // method in this class follows that convention.
                SQLQuery.ParamByName["IDPARCEIRO"] = IDParceiro;

                // Aliasing IDCENARIOCABECALHO to ID is what gives cp.id the plan key that the
                // scenario load below depends on.
                var lista = SQLQuery.Open<CustoProducao>();

                // This runs one query per plan for its scenario IDs, then one more per scenario
                // through GetCenario.
                lista.ForEach(cp =>
                {
                    cp.ListCenarios = GetListaCenarios(cp.id);
                });

                return lista;
            }
        }

        /// <summary>
        /// Uses the same SELECT and joins as GetListaCustoProducao, filtered by the plan key
        /// instead of the partner, so a plan whose IDSAFRA matches no SAFRA row is not found here
        /// either.
        /// </summary>
        public CustoProducao GetCustoProducao(long Id)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLQuery.SQL =
                    @"
                    SELECT CN.IDCENARIOCABECALHO AS ID, 
                            CN.DESCRICAO, 
                            CN.IDSAFRA, 
                            SAFRA.DESCRICAO AS SAFRADESCRICAO, 
                            CN.IDPROPRIEDADE, 
                            PROPRIEDADE.DESCRICAO AS PROPRIEDADEDESCRICAO,
                            UM.DESCRICAO AS UNIDADEMEDIDAPRODUTIVIDADE
                       FROM CENARIOCABECALHO CN                             
                            INNER JOIN SAFRA USING (IDSAFRA)
   		                    LEFT JOIN CULTURA USING(IDCULTURA)
						    LEFT JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = CULTURA.IDUNIDADEMEDIDAPRODUTIVIDADE)							
                            LEFT JOIN PROPRIEDADE USING (IDPROPRIEDADE)
                      WHERE CN.IDCENARIOCABECALHO = @IDCENARIOCABECALHO";

                SQLQuery.ParamByName["IDCENARIOCABECALHO"] = Id;

                var lista = SQLQuery.Open<CustoProducao>();

                // The key filter yields at most one plan, but its scenarios are still loaded in
                // full before the result is returned.
                lista.ForEach(cp =>
                {
                    cp.ListCenarios = GetListaCenarios(cp.id);
                });
                // Returns null when no cost plan has this ID.
                return lista.FirstOrDefault();
            }
        }

        /// <summary>
        /// Async counterpart of GetCustoProducao for several keys at once. Duplicate IDs still
        /// return each plan only once, because they only repeat values in the IN list, and a null
        /// list fails at the Select before any query runs.
        /// </summary>
        public async Task<List<CustoProducao>> GetCustoProducaoByIdsCenarioAsync(List<long> IDs)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs become one placeholder each (@ID0, @ID1, ...), so an empty list leaves
                // the IN list empty. The IDs are matched against IDCENARIOCABECALHO, the cost plan
                // key.
                var parametros = IDs.Select((id, indice) => "@ID" + indice).ToList();

                oSQL.SQL = @"
                    SELECT CN.IDCENARIOCABECALHO AS ID, 
                            CN.DESCRICAO, 
                            CN.IDSAFRA, 
                            SAFRA.DESCRICAO AS SAFRADESCRICAO, 
                            CN.IDPROPRIEDADE, 
                            PROPRIEDADE.DESCRICAO AS PROPRIEDADEDESCRICAO,
                            UM.DESCRICAO AS UNIDADEMEDIDAPRODUTIVIDADE
                       FROM CENARIOCABECALHO CN                             
                            INNER JOIN SAFRA USING (IDSAFRA)
   		                    LEFT JOIN CULTURA USING(IDCULTURA)
						    LEFT JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = CULTURA.IDUNIDADEMEDIDAPRODUTIVIDADE)							
                            LEFT JOIN PROPRIEDADE USING (IDPROPRIEDADE)
                      WHERE CN.IDCENARIOCABECALHO IN (" + string.Join(",", parametros) + ")";

                // The parameter names must match the placeholders by index: for IDs [7, 9] the SQL
                // reads IN (@ID0,@ID1), and this loop sets ID0 = 7 and ID1 = 9.
                for (int indice = 0; indice < IDs.Count; indice++)
                {
                    oSQL.ParamByName["ID" + indice] = IDs[indice];
                }

                var lista = await oSQL.OpenAsync<CustoProducao>(false);

                // Scenarios load one plan at a time on the same TransactionDB, with each awaited
                // before the next starts.
                foreach (var item in lista)
                {
                    item.ListCenarios = await GetListaCenariosAsync(item.id);
                }

                return lista;
            }
        }

        /// <summary>
        /// This query fetches only scenario IDs, and each scenario's figures are then loaded by its
        /// own GetCenario call in the same order.
        /// </summary>
        public List<CenarioCustoProducao> GetListaCenarios(long IDCustoProducao)
        {
            // The INNER JOIN to CENARIOCABECALHO skips scenarios whose plan row is missing. With
            // no ORDER BY, this query does not fix the order of the scenarios.
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLQuery.SQL =
                    @"
                     SELECT CP.IDCENARIOPRODUCAO AS ID
		               FROM CENARIOPRODUCAO CP
			                INNER JOIN CENARIOCABECALHO CB ON CB.IDCENARIOCABECALHO = CP.IDCENARIOCABECALHO
		              WHERE CP.IDCENARIOCABECALHO = @IDCENARIOCABECALHO";

                SQLQuery.ParamByName["IDCENARIOCABECALHO"] = IDCustoProducao;

                var lista = SQLQuery.Open<CenarioCustoProducao>();
                // A new list is built because the ID-only rows from the query are replaced by the
                // fully computed scenarios.
                var listaFinal = new List<CenarioCustoProducao>();

                // Each ID costs one more round trip, so a plan with three scenarios runs four
                // queries here, plus the one that loaded the plan itself.
                lista.ForEach(c => { listaFinal.Add(GetCenario(c.id)); });

                return listaFinal;
            }
        }

        /// <summary>
        /// Async twin of GetListaCenarios with the same SQL. Each GetCenarioAsync is awaited before
        /// the next starts, so listaFinal keeps the order in which the ID query returned the
        /// scenarios.
        /// </summary>
        public async Task<List<CenarioCustoProducao>> GetListaCenariosAsync(long IDCustoProducao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                    @"
                     SELECT CP.IDCENARIOPRODUCAO AS ID
		               FROM CENARIOPRODUCAO CP
			                INNER JOIN CENARIOCABECALHO CB ON CB.IDCENARIOCABECALHO = CP.IDCENARIOCABECALHO
		              WHERE CP.IDCENARIOCABECALHO = @IDCENARIOCABECALHO";

                oSQL.ParamByName["IDCENARIOCABECALHO"] = IDCustoProducao;

                var lista = await oSQL.OpenAsync<CenarioCustoProducao>(false);
                var listaFinal = new List<CenarioCustoProducao>();

                foreach (var item in lista)
                {
                    listaFinal.Add(await GetCenarioAsync(item.id));
                }

                return listaFinal;
            }
        }

        /// <summary>
        /// Returns one scenario with its figures, or null when the ID has no CENARIOPRODUCAO row or
        /// its plan row is missing. The inner query works in product units per area. SALDO starts
        /// at PRODUTIVIDADE and subtracts the service-plus-input spend per AREAPLANTIO, converted
        /// to units at PRECOPRODUTO * 0.977. It also subtracts the harvest, transport and staff
        /// percentages of PRODUTIVIDADE, fixed and percentage rent weighted by AREAARRENDADA over
        /// AREAPLANTIO, and CONTRATOINSUMOS per AREAPLANTIO.
        /// </summary>
        public CenarioCustoProducao GetCenario(long Id)
        {
            // Example: PRODUTIVIDADE 60, AREAPLANTIO 100, PRECOPRODUTO 100, services plus inputs
            // 29310, harvest 5%, transport 2%, other terms 0. The spend is 29310 / 100 / 97.7 = 3
            // units, so SALDO = 60 - 3 - 3 - 1.2 = 52.8, CUSTOTOTAL = (60 - 52.8) * 97.7 / 60 =
            // 11.724, PROJECAOSOBRA = 5280 and PROJECAOSOBRAEMVALORES = 5280 * 97.7 = 515856.
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Every product price in this query is multiplied by the same 0.977 factor, so a
                // change to it must reach every occurrence here and in GetCenarioAsync.
                SQLQuery.SQL =
                    @"
                     SELECT DISTINCT 
		                    AUX.DESCRICAO,
		                    AUX.IDCENARIOPRODUCAO AS ID,
		                    AUX.IDCUSTOPRODUCAO,
		                    AUX.AREAPLANTIO,
                            CAST((((AUX.PRODUTIVIDADE - AUX.SALDO) * (AUX.PRECOPRODUTO * 0.977)) / AUX.PRODUTIVIDADE) AS NUMERIC(18, 5)) AS CUSTOTOTAL,									   
		                    CAST((AUX.SALDO * AUX.AREAPLANTIO) AS NUMERIC(18, 5)) AS PROJECAOSOBRA,
		                    CAST((AUX.SALDO * AUX.AREAPLANTIO * AUX.PRECOPRODUTO * 0.977) AS NUMERIC(18, 5)) AS PROJECAOSOBRAEMVALORES,
		                    CAST(VALORPRODUTOSSERVICOS AS NUMERIC(18, 5)) AS VALORPRODUTOSSERVICOS
                       FROM (SELECT CP.DESCRICAO,
			                    CP.IDCENARIOPRODUCAO,
			                    CP.IDCENARIOCABECALHO AS IDCUSTOPRODUCAO,
			                    CP.AREAPLANTIO,
			                    CP.PRECOPRODUTO,
							 	CP.PRODUTIVIDADE,
		                            (COALESCE(SERV.TOTAL_SERVICO,0) + COALESCE(INS.TOTAL_INSUMO,0)) AS VALORPRODUTOSSERVICOS,
			                    CAST (CP.PRODUTIVIDADE - (((COALESCE(SERV.TOTAL_SERVICO,0) + COALESCE(INS.TOTAL_INSUMO,0))/ CP.AREAPLANTIO) / (PRECOPRODUTO * 0.977))
										- (CP.PRODUTIVIDADE * PERCENTUALCOLHEITA / 100)
										- (CP.PRODUTIVIDADE * PERCENTUALTRANSPORTE / 100)
										- (CP.PRODUTIVIDADE * PERCENTUALFUNCIONARIO / 100)
										- (CP.AREAARRENDADA * ARRENDAMENTOFIXO) / CP.AREAPLANTIO
										- (CP.AREAARRENDADA * (CP.PRODUTIVIDADE * ARRENDAMENTOPERCENTUAL / 100) / CP.AREAPLANTIO)
										- (CONTRATOINSUMOS / CP.AREAPLANTIO) AS NUMERIC (18, 2)) AS SALDO
		                       FROM CENARIOPRODUCAO CP
			                        INNER JOIN CENARIOCABECALHO CB ON CB.IDCENARIOCABECALHO = CP.IDCENARIOCABECALHO
			                     LEFT JOIN (SELECT SUM(CSP.QUANTIDADE * SC.CONSUMOCOMBUSTIVEL * CP.AREAPLANTIO * CP.VALORCOMBUSTIVEL) AS TOTAL_SERVICO,
								                       CSP.IDCENARIOPRODUCAO
							                      FROM SERVICODECAMPO SC
								                       INNER JOIN CENARIOPRODUCAOSERVICO CSP ON CSP.IDSERVICODECAMPO = SC.IDSERVICODECAMPO
								                       INNER JOIN CENARIOPRODUCAO CP ON CP.IDCENARIOPRODUCAO = CSP.IDCENARIOPRODUCAO
							                     GROUP BY CSP.IDCENARIOPRODUCAO)SERV
					                        ON SERV.IDCENARIOPRODUCAO = CP.IDCENARIOPRODUCAO
				                     LEFT JOIN (SELECT SUM(ROUND(CPI.VALOR * CPI.QUANTIDADE, 2)) AS TOTAL_INSUMO,
								                       CPI.IDCENARIOPRODUCAO
							                      FROM CENARIOPRODUCAOINSUMO CPI
							                     GROUP BY CPI.IDCENARIOPRODUCAO)INS
					                        ON INS.IDCENARIOPRODUCAO = CP.IDCENARIOPRODUCAO
		                      WHERE CP.IDCENARIOPRODUCAO = @IDCENARIOPRODUCAO
						    ) AS AUX ";

                // SERV sums QUANTIDADE * CONSUMOCOMBUSTIVEL * AREAPLANTIO * VALORCOMBUSTIVEL over
                // the scenario's field services. INS sums each input's VALOR * QUANTIDADE after
                // rounding it to two places. COALESCE makes a scenario with no services or no
                // inputs count that part as 0 instead of nulling SALDO.
                SQLQuery.ParamByName["IDCENARIOPRODUCAO"] = Id;

                // The subquery is filtered to one scenario, and SERV and INS are each grouped per
                // scenario, so at most one row comes back and FirstOrDefault yields null only when
                // nothing matched.
                return SQLQuery.Open<CenarioCustoProducao>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Async twin of GetCenario. It returns null through OpenFirstOrDefaultAsync when the
        /// scenario or its plan row is not found.
        /// </summary>
        public async Task<CenarioCustoProducao> GetCenarioAsync(long Id)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // This SQL must stay identical to the query in GetCenario, or the sync and async
                // paths will report different figures.
                oSQL.SQL =
                    @"
                     SELECT DISTINCT 
		                    AUX.DESCRICAO,
		                    AUX.IDCENARIOPRODUCAO AS ID,
		                    AUX.IDCUSTOPRODUCAO,
		                    AUX.AREAPLANTIO,
                            CAST((((AUX.PRODUTIVIDADE - AUX.SALDO) * (AUX.PRECOPRODUTO * 0.977)) / AUX.PRODUTIVIDADE) AS NUMERIC(18, 5)) AS CUSTOTOTAL,									   
		                    CAST((AUX.SALDO * AUX.AREAPLANTIO) AS NUMERIC(18, 5)) AS PROJECAOSOBRA,
		                    CAST((AUX.SALDO * AUX.AREAPLANTIO * AUX.PRECOPRODUTO * 0.977) AS NUMERIC(18, 5)) AS PROJECAOSOBRAEMVALORES,
		                    CAST(VALORPRODUTOSSERVICOS AS NUMERIC(18, 5)) AS VALORPRODUTOSSERVICOS
                       FROM (SELECT CP.DESCRICAO,
			                    CP.IDCENARIOPRODUCAO,
			                    CP.IDCENARIOCABECALHO AS IDCUSTOPRODUCAO,
			                    CP.AREAPLANTIO,
			                    CP.PRECOPRODUTO,
							 	CP.PRODUTIVIDADE,
		                            (COALESCE(SERV.TOTAL_SERVICO,0) + COALESCE(INS.TOTAL_INSUMO,0)) AS VALORPRODUTOSSERVICOS,
			                    CAST (CP.PRODUTIVIDADE - (((COALESCE(SERV.TOTAL_SERVICO,0) + COALESCE(INS.TOTAL_INSUMO,0))/ CP.AREAPLANTIO) / (PRECOPRODUTO * 0.977))
										- (CP.PRODUTIVIDADE * PERCENTUALCOLHEITA / 100)
										- (CP.PRODUTIVIDADE * PERCENTUALTRANSPORTE / 100)
										- (CP.PRODUTIVIDADE * PERCENTUALFUNCIONARIO / 100)
										- (CP.AREAARRENDADA * ARRENDAMENTOFIXO) / CP.AREAPLANTIO
										- (CP.AREAARRENDADA * (CP.PRODUTIVIDADE * ARRENDAMENTOPERCENTUAL / 100) / CP.AREAPLANTIO)
										- (CONTRATOINSUMOS / CP.AREAPLANTIO) AS NUMERIC (18, 2)) AS SALDO
		                       FROM CENARIOPRODUCAO CP
			                        INNER JOIN CENARIOCABECALHO CB ON CB.IDCENARIOCABECALHO = CP.IDCENARIOCABECALHO
			                     LEFT JOIN (SELECT SUM(CSP.QUANTIDADE * SC.CONSUMOCOMBUSTIVEL * CP.AREAPLANTIO * CP.VALORCOMBUSTIVEL) AS TOTAL_SERVICO,
								                       CSP.IDCENARIOPRODUCAO
							                      FROM SERVICODECAMPO SC
								                       INNER JOIN CENARIOPRODUCAOSERVICO CSP ON CSP.IDSERVICODECAMPO = SC.IDSERVICODECAMPO
								                       INNER JOIN CENARIOPRODUCAO CP ON CP.IDCENARIOPRODUCAO = CSP.IDCENARIOPRODUCAO
							                     GROUP BY CSP.IDCENARIOPRODUCAO)SERV
					                        ON SERV.IDCENARIOPRODUCAO = CP.IDCENARIOPRODUCAO
				                     LEFT JOIN (SELECT SUM(ROUND(CPI.VALOR * CPI.QUANTIDADE, 2)) AS TOTAL_INSUMO,
								                       CPI.IDCENARIOPRODUCAO
							                      FROM CENARIOPRODUCAOINSUMO CPI
							                     GROUP BY CPI.IDCENARIOPRODUCAO)INS
					                        ON INS.IDCENARIOPRODUCAO = CP.IDCENARIOPRODUCAO
		                      WHERE CP.IDCENARIOPRODUCAO = @IDCENARIOPRODUCAO
						    ) AS AUX ";

                oSQL.ParamByName["IDCENARIOPRODUCAO"] = Id;

                // Awaiting inside the using block keeps oSQL undisposed until the read has
                // finished.
                return await oSQL.OpenFirstOrDefaultAsync<CenarioCustoProducao>(false);
            }
        }

        /// <summary>
        /// Returns the cost-plan links of one credit proposal, each with its plan and its linked
        /// scenarios filled in.
        /// </summary>
        public List<PropostaCreditoCustoProducao> GetListaCustoProducaoDaPropostaCredito(long IdPropostaCredito)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDCENARIOCABECALHO is aliased to IDCUSTOPRODUCAO so that idCustoProducao carries
                // the plan key passed to GetCustoProducao below.
                SQLQuery.SQL =
                    @"
                    SELECT IDPROPOSTACREDITOCUSTOPRODUCAO AS ID,
                           IDPROPOSTACREDITO,
                           IDCENARIOCABECALHO AS IDCUSTOPRODUCAO
                      FROM PROPOSTACREDITOCUSTOPRODUCAO
                     WHERE IDPROPOSTACREDITO = @IDPROPOSTACREDITO";

                SQLQuery.ParamByName["IDPROPOSTACREDITO"] = IdPropostaCredito;

                var lista = SQLQuery.Open<PropostaCreditoCustoProducao>();

                // Each link costs a full GetCustoProducao load, including every scenario of the
                // plan, plus a separate load of the linked scenarios, so the query count grows
                // with both lists.
                lista.ForEach(cp =>
                {
                    // The cost plan is loaded by its own ID, but the linked scenarios are looked
                    // up by the ID of this proposal link row.
                    cp.CustoProducao = GetCustoProducao(cp.idCustoProducao);
                    // cp.CustoProducao.ListCenarios holds every scenario of the plan, while this
                    // list holds only the scenario links recorded for this proposal.
                    cp.ListCenarios = GetListaCenariosDaPropostaCredito(cp.id);
                });

                return lista;
            }
        }

        /// <summary>
        /// Returns the scenario links stored under one proposal cost-plan link, each filled with
        /// its computed figures from GetCenario.
        /// </summary>
        public List<PropostaCreditoCenario> GetListaCenariosDaPropostaCredito(long IdPropostaCreditoCustoProducao)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDCENARIOPRODUCAO is read twice so that both the idcenario and the
                // idcenarioproducao properties of PropostaCreditoCenario receive the scenario key.
                SQLQuery.SQL =
                    @"
                    SELECT IDPROPOSTACREDITOCENARIO AS ID,
                           IDPROPOSTACREDITOCUSTOPRODUCAO,
                           IDCENARIOPRODUCAO AS IDCENARIO,
                           IDCENARIOPRODUCAO
                      FROM PROPOSTACREDITOCENARIO
                     WHERE IDPROPOSTACREDITOCUSTOPRODUCAO = @IDPROPOSTACREDITOCUSTOPRODUCAO";

                SQLQuery.ParamByName["IDPROPOSTACREDITOCUSTOPRODUCAO"] = IdPropostaCreditoCustoProducao;

                var lista = SQLQuery.Open<PropostaCreditoCenario>();

                lista.ForEach(c =>
                {
                    // CenarioCustoProducao ends up null for a link whose scenario GetCenario can
                    // no longer find.
                    c.CenarioCustoProducao = GetCenario(c.idcenarioproducao);
                });

                return lista;
            }
        }

        /// <summary>
        /// Returns true only when exactly one link row was deleted, so a missing ID gives false.
        /// </summary>
        public bool RemoveCustoProducaoDaPropostaCredito(long Id)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLQuery.SQL =
                    @"DELETE FROM PROPOSTACREDITOCUSTOPRODUCAO
                              WHERE IDPROPOSTACREDITOCUSTOPRODUCAO = @IDPROPOSTACREDITOCUSTOPRODUCAO";

                SQLQuery.ParamByName["IDPROPOSTACREDITOCUSTOPRODUCAO"] = Id;

                return SQLQuery.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Deletes a single scenario link by its own key and returns true only when exactly one row
        /// went away.
        /// </summary>
        public bool RemoveCenarioDaPropostaCredito(long Id)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLQuery.SQL =
                    @"DELETE FROM PROPOSTACREDITOCENARIO
                              WHERE IDPROPOSTACREDITOCENARIO = @IDPROPOSTACREDITOCENARIO";

                SQLQuery.ParamByName["IDPROPOSTACREDITOCENARIO"] = Id;

                return SQLQuery.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// The link ID comes from the caller and is not generated here. idCustoProducao is stored
        /// in IDCENARIOCABECALHO, and the call returns true only when one row is inserted.
        /// </summary>
        public bool InserirPropostaCreditoCustoProducao(PropostaCreditoCustoProducao propostaCreditoCustoProducao)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLQuery.SQL =
                    @"INSERT INTO PROPOSTACREDITOCUSTOPRODUCAO (IDPROPOSTACREDITOCUSTOPRODUCAO, IDPROPOSTACREDITO, IDCENARIOCABECALHO)
                                                               VALUES (@IDPROPOSTACREDITOCUSTOPRODUCAO, @IDPROPOSTACREDITO, @IDCENARIOCABECALHO);";

                // The ID is written exactly as given, so the caller must supply a key that is not
                // already in use.
                SQLQuery.ParamByName["IDPROPOSTACREDITOCUSTOPRODUCAO"] = propostaCreditoCustoProducao.id;
                SQLQuery.ParamByName["IDPROPOSTACREDITO"] = propostaCreditoCustoProducao.idPropostaCredito;
                // This is the value GetListaCustoProducaoDaPropostaCredito later reads back as
                // idCustoProducao and passes to GetCustoProducao.
                SQLQuery.ParamByName["IDCENARIOCABECALHO"] = propostaCreditoCustoProducao.idCustoProducao;

                return SQLQuery.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// The caller supplies the ID, and the call returns true only when exactly one row is
        /// inserted.
        /// </summary>
        public bool InserirPropostaCreditoCenario(PropostaCreditoCenario propostaCreditoCenario)
        {
            using (var SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLQuery.SQL =
                    @"INSERT INTO PROPOSTACREDITOCENARIO (IDPROPOSTACREDITOCENARIO, IDPROPOSTACREDITOCUSTOPRODUCAO, IDCENARIOPRODUCAO)
                                                         VALUES (@IDPROPOSTACREDITOCENARIO, @IDPROPOSTACREDITOCUSTOPRODUCAO, @IDCENARIOPRODUCAO);";

                SQLQuery.ParamByName["IDPROPOSTACREDITOCENARIO"] = propostaCreditoCenario.id;
                SQLQuery.ParamByName["IDPROPOSTACREDITOCUSTOPRODUCAO"] = propostaCreditoCenario.idpropostacreditocustoproducao;
                // GetListaCenariosDaPropostaCredito later passes this stored scenario key to
                // GetCenario to fill in the figures.
                SQLQuery.ParamByName["IDCENARIOPRODUCAO"] = propostaCreditoCenario.idcenarioproducao;

                return SQLQuery.ExecSQL() == 1;
            }
        }
    }
}
