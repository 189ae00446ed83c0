/*
 * Loads, saves and removes the due-date rows in PEDIDOVENDAVENCIMENTO that belong to sales orders,
 * through AbstractDAO, with synchronous and async variants of the reads and saves. The list
 * readers share PreparaSQLGet, which fills the query's SQL and parameters before Open runs, so a
 * filter added there reaches every variant. GetVencimentosPedidoVenda is a separate query that
 * adds installment numbers and derives terms and dates from the order and its payment condition.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PedidoVendaVencimentoDAO : AbstractDAO<PedidoVendaVencimento>
    {
        public PedidoVendaVencimentoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public PedidoVendaVencimento Get(long IDPedidoVendaVencimento)
        {
            return GetGeneric(IDPedidoVendaVencimento);
        }

        public async Task<PedidoVendaVencimento> GetAsync(long IDPedidoVendaVencimento)
        {
            return await GetGenericAsync(IDPedidoVendaVencimento);
        }

        /// <summary>
        /// Starts with WHERE 1 = 1 so that each filter given can be appended as " AND ...". A null
        /// argument adds nothing, so a call with neither filter returns every row in the table. SQL
        /// is assigned before anything is appended, so any earlier text on oSQL is replaced.
        /// </summary>
        private void PreparaSQLGet(interfaces.ISQLQuery oSQL, long? IDPedidoVendaVencimento = null, long? IDPedidoVenda = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM PEDIDOVENDAVENCIMENTO
                           WHERE 1 = 1 ";

            if (IDPedidoVendaVencimento != null)
            {
                oSQL.SQL += " AND IDPEDIDOVENDAVENCIMENTO = @IDPEDIDOVENDAVENCIMENTO ";
                oSQL.ParamByName["IDPEDIDOVENDAVENCIMENTO"] = IDPedidoVendaVencimento;
            }

            if (IDPedidoVenda != null)
            {
                oSQL.SQL += " AND IDPEDIDOVENDA = @IDPEDIDOVENDA ";
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
            }

        }

        public List<PedidoVendaVencimento> GetList()
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL);

                return oSQL.Open<PedidoVendaVencimento>();
            }
        }

        public async Task<List<PedidoVendaVencimento>> GetListAsync()
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<PedidoVendaVencimento>();
            }
        }

        public List<PedidoVendaVencimento> GetListPorPedidoVenda(long IDPedidoVenda)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL: oSQL, IDPedidoVenda: IDPedidoVenda);

                return oSQL.Open<PedidoVendaVencimento>();
            }
        }

        public async Task<List<PedidoVendaVencimento>> GetListPorPedidoVendaAsync(long IDPedidoVenda)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL: oSQL, IDPedidoVenda: IDPedidoVenda);

                return await oSQL.OpenAsync<PedidoVendaVencimento>();
            }
        }

        /// <summary>
        /// A new key comes from Controller.GetNextID only when GetGenericExists finds no stored
        /// row; SaveChanges then writes the entity.
        /// </summary>
        public void Salvar(PedidoVendaVencimento PedidoVendaVencimento)
        {
            if (GetGenericExists(PedidoVendaVencimento) == false)
                PedidoVendaVencimento.IDPedidoVendaVencimento = Controller.GetNextID("PEDIDOVENDAVENCIMENTO", "", null, TransactionDB);

            SaveChanges(PedidoVendaVencimento);
        }

        /// <summary>
        /// Follows the same steps as Salvar but awaits the existence check and the save; GetNextID
        /// itself is called synchronously.
        /// </summary>
        public async Task SalvarAsync(PedidoVendaVencimento PedidoVendaVencimento)
        {
            if (await GetGenericExistsAsync(PedidoVendaVencimento) == false)
                PedidoVendaVencimento.IDPedidoVendaVencimento = Controller.GetNextID("PEDIDOVENDAVENCIMENTO", "", null, TransactionDB);

            await SaveChangesAsync(PedidoVendaVencimento);
        }

        public void Remover(long IDPedidoVendaVencimento)
        {
            Remove(IDPedidoVendaVencimento);
        }

        /// <summary>
        /// PARCELA is numbered by DENSE_RANK over each row's due date, which is DATA or else the
        /// order's registration date plus PRAZO days. Rows sharing a date share a number, and the
        /// next date gets the next number with no gap. PRAZO falls back to DATA minus the
        /// registration date plus one, so a date 10 days after registration gives 11. The PCP
        /// columns apply the same two fallbacks to the payment condition's term, and are null when
        /// the row has no IDPRAZOCONDICAODEPAGAMENTO.
        /// </summary>
        public List<PedidoVendaVencimento> GetVencimentosPedidoVenda(long IDPedidoVenda)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT PV.IDPEDIDOVENDAVENCIMENTO, 
                                    PV.IDPEDIDOVENDA,
                                    DENSE_RANK() OVER (ORDER BY COALESCE(PV.DATA, P.DATACADASTRO::DATE + PV.PRAZO::INT))::INT AS PARCELA,
                                    PV.VALOR,
                                    PV.VALORTOTAL, 
                                    COALESCE(PV.PRAZO, PV.DATA - P.DATACADASTRO::DATE + 1) PRAZO,
                                    PV.DATA,
                                    P.DATACADASTRO::DATE DATACADASTRO,
                                    CP.IDCONDICAODEPAGAMENTO,
                                    PCP.IDPRAZOCONDICAODEPAGAMENTO,
                                    COALESCE(PCP.DIASDEVENCIMENTO, PCP.DATAVENCIMENTO - P.DATACADASTRO::DATE + 1)  AS PRAZO_PCP,
                                    COALESCE(PCP.DATAVENCIMENTO, P.DATACADASTRO::DATE + PCP.DIASDEVENCIMENTO::INT) AS DATAVENCIMENTO_PCP
                               FROM PEDIDOVENDAVENCIMENTO PV
                              INNER JOIN PEDIDOVENDA P USING(IDPEDIDOVENDA)
                              INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                               LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                              WHERE P.IDPEDIDOVENDA = @IDPEDIDOVENDA
                              ORDER BY PV.DATA, PV.PRAZO";

                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                return oSQL.Open<PedidoVendaVencimento>();
            }
        }
    }
}
