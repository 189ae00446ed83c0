/*
 * Loads, lists, saves and deletes the loading orders stored in ORDEMCARREGAMENTO, and builds
 * report rows and totals from the linked order and item tables. The plain lookups share
 * PreparaSQLGet, which starts from a WHERE 1 = 1 base and appends an AND clause plus its bound
 * parameter for each filter that is given. The report query grows the same way from its filter
 * container. Each method opens a SQL object on the DAO's TransactionDB inside a using block, so
 * the object is disposed after the read. Saving gives a new record an ID and audit fields before
 * passing it to SaveChanges.
 */
using System.Threading.Tasks;
using CRM.DAO.interfaces;

using CRM.Entidades.entidades;
using System.Linq;
using System.Collections.Generic;
using CRM.Entidades.container;
using System;

namespace CRM.DAO.dao
{
    public class OrdemCarregamentoDAO : AbstractDAO<OrdemCarregamento>
    {
        public OrdemCarregamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// WHERE 1 = 1 lets each optional filter be appended the same way with AND. Passing neither
        /// ID selects every row, and passing both combines the two filters. A parameter is bound
        /// only for a filter that is supplied.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDOrdemCarregamento = null, long? idParceiro = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ORDEMCARREGAMENTO
                           WHERE 1 = 1 ";

            if (IDOrdemCarregamento != null)
            {
                oSQL.SQL += " AND IDORDEMCARREGAMENTO = @IDORDEMCARREGAMENTO ";
                oSQL.ParamByName["IDORDEMCARREGAMENTO"] = IDOrdemCarregamento.GetValueOrDefault();
            }

            if(idParceiro != null)
            {
                oSQL.SQL += " AND IDPARCEIRO = @IDPARCEIRO ";
                oSQL.ParamByName["IDPARCEIRO"] = (long)idParceiro;
            }
        }

        /// <summary>
        /// With a null ID no filter is added, and the first row of the unfiltered result is
        /// returned.
        /// </summary>
        public OrdemCarregamento Get(long? IDOrdemCarregamento = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDOrdemCarregamento);

                return oSQL.OpenFirstOrDefault<OrdemCarregamento>();
            }
        }
        public async Task<OrdemCarregamento> GetAsync(long IDOrdemCarregamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDOrdemCarregamento);

                return await oSQL.OpenFirstOrDefaultAsync<OrdemCarregamento>(false);
            }
        }
        
        public List<OrdemCarregamento> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<OrdemCarregamento>();
            }
        }

        public List<OrdemCarregamento> GetListByIdParceiro(long idParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, null, idParceiro);

                return oSQL.Open<OrdemCarregamento>();
            }
        }

        /// <summary>
        /// Only IDORDEMCARREGAMENTO and STATUS are read from the database, and rows are limited to
        /// this partner's orders with STATUS 1.
        /// </summary>
        public async Task<List<OrdemCarregamento>> GetListEmAbertoByIdParceiroAsync(long idParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT IDORDEMCARREGAMENTO,
                                     STATUS
                            FROM ORDEMCARREGAMENTO	                        
	                        WHERE IDPARCEIRO = @IDPARCEIRO
                            AND STATUS = 1";

                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;

                return await oSQL.OpenAsync<OrdemCarregamento>(false);
            }
        }

        /// <summary>
        /// Joins through ORDEMCARREGAMENTOPEDIDO so that only loading orders linked to the given
        /// IDPVPEDIDO are returned.
        /// </summary>
        public List<OrdemCarregamento> GetListByIdPedido(long idPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ORDEMCARREGAMENTO
	                        INNER JOIN ORDEMCARREGAMENTOPEDIDO ON ORDEMCARREGAMENTO.IDORDEMCARREGAMENTO = ORDEMCARREGAMENTOPEDIDO.IDORDEMCARREGAMENTO
	                        WHERE ORDEMCARREGAMENTOPEDIDO.IDPVPEDIDO = @IDPVPEDIDO ";

                oSQL.ParamByName["IDPVPEDIDO"] = idPedido;

                return oSQL.Open<OrdemCarregamento>();
            }
        }

        public async Task<List<OrdemCarregamento>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<OrdemCarregamento>(false);
            }
        }

        /// <summary>
        /// A record that GetGenericExists does not find gets its ID from Controller.GetNextID for
        /// ORDEMCARREGAMENTO, plus the current user and time from Contexto.Instance. The ID has to
        /// be set before SaveChanges so the new row has its key. For an existing record these
        /// fields are not touched here.
        /// </summary>
        public void Salvar(OrdemCarregamento OrdemCarregamento)
        {
            if (!GetGenericExists(OrdemCarregamento))
            {
                OrdemCarregamento.IDOrdemCarregamento = Controller.GetNextID("ORDEMCARREGAMENTO", "", TransactionDB: TransactionDB);
                OrdemCarregamento.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                OrdemCarregamento.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
                        
            SaveChanges(OrdemCarregamento);
        }

        public void Remover(long IDOrdemCarregamento)
        {
            Remove(IDOrdemCarregamento);
        }

        /// <summary>
        /// Builds report rows for loading orders joined to their registering user, partner and
        /// linked orders. DISTINCT collapses the repeated rows that appear when one loading order
        /// links to several PVPEDIDO rows. Each filter in the container is applied only when it has
        /// a value, so an empty container returns every linked loading order.
        /// </summary>
        public List<ContainerRelatorioOrdemDeCarregamento> GetListParaRelatorio(ContainerBuscaRelatorioOrdemDeCarregamentoParam container)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT DISTINCT
	                                OC.IDORDEMCARREGAMENTO AS IDORDEMCARREGAMENTO,
	                                OC.CODIGO AS ORDEMDECARREGAMENTO,
	                                OC.DATAHORACADASTRO AS DATADEMOVIMENTO,
	                                U.NOME AS RESPONSAVEL,
	                                P.NOME AS PARCEIRO,
	                                OC.TIPOORDEMCARREGAMENTO AS TIPOORDEMDECARREGAMENTOENUM
                                from ORDEMCARREGAMENTO OC
	                                INNER JOIN USUARIO U ON U.IDUSUARIO = OC.IDUSUARIOCADASTRO
	                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = OC.IDPARCEIRO
                                    INNER JOIN ORDEMCARREGAMENTOPEDIDO OP ON OC.IDORDEMCARREGAMENTO = OP.IDORDEMCARREGAMENTO
                                    INNER JOIN PVPEDIDO PV ON PV.IDPVPEDIDO = OP.IDPVPEDIDO
                           WHERE 1 = 1 ";

                if ((container.Codigo.HasValue))
                {
                    oSQL.SQL += " AND OC.CODIGO = @CODIGO ";
                    oSQL.ParamByName["CODIGO"] = container.Codigo.Value;
                }

                if ((container.IDPVPedido.HasValue))
                {
                    oSQL.SQL += " AND OP.IDPVPEDIDO = @IDPVPEDIDO ";
                    oSQL.ParamByName["IDPVPEDIDO"] = container.IDPVPedido.Value;
                }

                if ((container.IDParceiro.HasValue))
                {
                    oSQL.SQL += " AND P.IDPARCEIRO = @IDPARCEIRO ";
                    oSQL.ParamByName["IDPARCEIRO"] = container.IDParceiro.Value;
                }

                if ((container.IDProfissional.HasValue))
                {
                    oSQL.SQL += " AND U.IDUSUARIO = @IDUSUARIO ";
                    oSQL.ParamByName["IDUSUARIO"] = container.IDProfissional.Value;
                }

                if ((container.IDFilial.HasValue))
                {
                    oSQL.SQL += " AND PV.IDFILIAL = @IDFILIAL ";
                    oSQL.ParamByName["IDFILIAL"] = container.IDFilial.Value;
                }

                // Dates are sent as short date strings and both sides are cast to date. The time
                // of day is therefore ignored, and both bounds include the whole day, so an order
                // registered late on the end day still matches.
                if ((container.DataFim.HasValue))
                {
                    oSQL.SQL += " AND OC.DATAHORACADASTRO::date <= @DATAFIM::date ";
                    oSQL.ParamByName["DATAFIM"] =container.DataFim.Value.ToShortDateString();
                }

                if ((container.DataInicio.HasValue))
                {
                    oSQL.SQL += " AND OC.DATAHORACADASTRO::date >= @DATAINICIO::date ";
                    oSQL.ParamByName["DATAINICIO"] = container.DataInicio.Value.ToShortDateString();
                }

                // Chave 1 keeps only loading orders that have a row in ORDEMCARREGAMENTOESTORNO,
                // and Chave 2 keeps only those without one. Any other value adds no filter.
                if ((container.OrdensEstornadas != null))
                {
                    if (container.OrdensEstornadas.Chave == 1)
                    {
                        oSQL.SQL += @" AND OC.IDORDEMCARREGAMENTO IN (SELECT IDORDEMCARREGAMENTO
                        FROM ORDEMCARREGAMENTOESTORNO)";
                    }

                    if (container.OrdensEstornadas.Chave == 2)
                    {
                        oSQL.SQL += @" AND OC.IDORDEMCARREGAMENTO NOT IN (SELECT IDORDEMCARREGAMENTO
                        FROM ORDEMCARREGAMENTOESTORNO)";
                    }
                }

                return oSQL.Open<ContainerRelatorioOrdemDeCarregamento>();
            }
        }

        /// <summary>
        /// Adds up SALDOACARREGAR over every item of every order linked to this loading order. The
        /// subquery maps the loading order to its ORDEMCARREGAMENTOPEDIDO IDs.
        /// </summary>
        public long GetSaldoACarregar(long idOrdemCarregamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
                                SUM (SALDOACARREGAR) AS SALDO
                                FROM ORDEMCARREGAMENTOPEDIDOITEM
                                WHERE IDORDEMCARREGAMENTOPEDIDO IN (
	                                SELECT OP.IDORDEMCARREGAMENTOPEDIDO FROM ORDEMCARREGAMENTO O
		                                INNER JOIN ORDEMCARREGAMENTOPEDIDO OP ON OP.IDORDEMCARREGAMENTO = O.IDORDEMCARREGAMENTO
	                                WHERE O.IDORDEMCARREGAMENTO = @IDORDEMCARREGAMENTO)";

                oSQL.ParamByName["IDORDEMCARREGAMENTO"] = idOrdemCarregamento;

                return oSQL.OpenFirstOrDefault<long>();
            }
        }

        /// <summary>
        /// Values the remaining load as each item's net unit price times its balance, summed over
        /// all items. For example, balances of 2 at 10.00 and 3 at 5.00 give 35.00. The items are
        /// picked by the same subquery as GetSaldoACarregar.
        /// </summary>
        public decimal GetValorTotal(long idOrdemCarregamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
                                SUM (PVI.VALORUNITARIOLIQUIDO * OI.SALDOACARREGAR) AS VALORESUNITARIOS FROM ORDEMCARREGAMENTOPEDIDOITEM OI
                                    INNER JOIN PVPEDIDOITEM PVI ON PVI.IDPVPEDIDOITEM = OI.IDPVPEDIDOITEM
                                WHERE IDORDEMCARREGAMENTOPEDIDO IN (
	                                SELECT OP.IDORDEMCARREGAMENTOPEDIDO FROM ORDEMCARREGAMENTO O
		                                INNER JOIN ORDEMCARREGAMENTOPEDIDO OP ON OP.IDORDEMCARREGAMENTO = O.IDORDEMCARREGAMENTO
	                                WHERE O.IDORDEMCARREGAMENTO = @IDORDEMCARREGAMENTO)";

                oSQL.ParamByName["IDORDEMCARREGAMENTO"] = idOrdemCarregamento;

                return oSQL.OpenFirstOrDefault<decimal>();
            }
        }
    }
}
