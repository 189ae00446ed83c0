/*
 * Stores and reads links between a sales order and the orders it references. IDPVPEDIDO is the
 * referencing order and IDPVPEDIDOREFERENCIA is the referenced one. Each public reader opens a
 * query and passes it to a private Prepara method that sets the SQL and binds parameters.
 * GetListPedidosReferenciados does not read stored links at all; it builds candidate entries from
 * approved orders. Saving and removal delegate to the inherited SaveChanges, SaveChangesAsync and
 * Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoReferenciadoDAO : AbstractDAO<PVPedidoReferenciado>
    {
        #region Construtor
        public PVPedidoReferenciadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion
        #region Metodos Públicos

        public void Salvar(PVPedidoReferenciado _PVPedidoReferenciado)
        {
            SaveChanges(_PVPedidoReferenciado);
        }

        public async Task SalvarAsync(PVPedidoReferenciado _PVPedidoReferenciado)
        {
            await SaveChangesAsync(_PVPedidoReferenciado);
        }

        /// <summary>
        /// The sync Get uses hand-written SQL through PreparaSQLGet, while GetAsync below goes
        /// through the inherited GetGenericAsync. A change to one lookup path does not carry over
        /// to the other.
        /// </summary>
        public PVPedidoReferenciado Get(long IDPedidoReferenciado)
        {            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPedidoReferenciado);
                return oSQL.OpenFirstOrDefault<PVPedidoReferenciado>();
            }
        }
        public async Task<PVPedidoReferenciado> GetAsync(long IDPedidoReferenciado) 
        {
            return await GetGenericAsync(IDPedidoReferenciado); 
        }
        /// <summary>
        /// Filters by the referencing order and returns just one link via OpenFirstOrDefaultAsync,
        /// even if that order has several stored links.
        /// </summary>
        public async Task<PVPedidoReferenciado> GetByIDPVPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetByIDPVPedido(oSQL, IDPVPedido);
                return await oSQL.OpenFirstOrDefaultAsync<PVPedidoReferenciado>();
            }
        }

        /// <summary>
        /// Despite the parameter name, the value is matched against IDPVPEDIDOREFERENCIA. The
        /// result lists every link in which the given order is the one being referenced.
        /// </summary>
        public async Task<List<PVPedidoReferenciado>> GetListByIDPVPedidoReferenciaAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVPedidoReferencia(oSQL, IDPVPedido);
                return await oSQL.OpenAsync<PVPedidoReferenciado>();
            }
        }

        /// <summary>
        /// Returns the whole PVPEDIDOREFERENCIADO table with no filter or ordering.
        /// </summary>
        public List<PVPedidoReferenciado> GetList()
        {            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetList(oSQL);
                return oSQL.Open<PVPedidoReferenciado>();
            }
        }

        public async Task<List<PVPedidoReferenciado>> GetListPedidosReferenciados(long IDTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPedidosReferenciados(oSQL, IDTipoNegociacao);
                return await oSQL.OpenAsync<PVPedidoReferenciado>();
            }
        }


        private void PreparaSQLGet(ISQLQuery oSQL, long IDPVPedidoReferenciado)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PVPEDIDOREFERENCIADO	
                            WHERE PVPEDIDOREFERENCIADO.IDPVPEDIDOREFERENCIADO = @IDPVPEDIDOREFERENCIADO";

            oSQL.ParamByName["IDPVPEDIDOREFERENCIADO"] = IDPVPedidoReferenciado;
        }

        private void PreparaSQLGetByIDPVPedido(ISQLQuery oSQL, long IDPVPedido)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PVPEDIDOREFERENCIADO	
                            WHERE PVPEDIDOREFERENCIADO.IDPVPEDIDO = @IDPVPEDIDO";

            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
        }

        private void PreparaSQLGetListByIDPVPedidoReferencia(ISQLQuery oSQL, long IDPVPedido)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PVPEDIDOREFERENCIADO	
                            WHERE PVPEDIDOREFERENCIADO.IDPVPEDIDOREFERENCIA = @IDPVPEDIDO";

            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
        }

        private void PreparaSQLGetList(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PVPEDIDOREFERENCIADO";
        }

        /// <summary>
        /// Lists orders that may be referenced under the given negotiation type. An order qualifies
        /// when it has the Aprovado situation and its own negotiation type appears among the
        /// document types configured in PVTIPODENEGOCIACAODOCUMENTOREFERENCIADO for that type. The
        /// situation is written into the SQL as its integer enum value; the negotiation type is
        /// bound as a parameter.
        /// </summary>
        private void PreparaSQLGetListPedidosReferenciados(ISQLQuery oSQL, long IDTipoNegociacao)
        {
            // Both IDs are the constant -1, so the rows describe no stored link. DESCRICAO joins
            // order code and partner name with ' - ', for example "123" and "X" give "123 - X".
            // DISTINCT drops duplicate rows, and the order ID fills IDPVPEDIDOREFERENCIA.
            oSQL.SQL = $@"SELECT DISTINCT 
                                -1 AS IDPVPEDIDOREFERENCIADO,
                                -1 AS IDPVPEDIDO,
		                        PVP.CODIGO || ' - ' || PAR.NOME AS DESCRICAO,		                        
		                        PVP.IDPVPEDIDO as IDPVPEDIDOREFERENCIA		
		                        FROM PVPEDIDO PVP 	
			                        INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = PVP.IDPARCEIRO	  	                        
		                        WHERE PVP.SITUACAO = {(int)Entidades.enums.PVPedidoSituacao.Aprovado}
		                            AND PVP.IDPVTIPODENEGOCIACAO IN (	    
			                            SELECT 
					                       PVTDR.IDDOCUMENTOREFERENCIADO AS IDTIPONEGOCIACAODOCREF		
					                    FROM 
					  	                    PVTIPODENEGOCIACAODOCUMENTOREFERENCIADO PVTDR 
					                    WHERE 
						                     PVTDR.IDPVTIPODENEGOCIACAO = @IDTIPONEGOCIACAO)
				                ORDER BY
			                        PVP.IDPVPEDIDO ASC";

            oSQL.ParamByName["IDTIPONEGOCIACAO"] = IDTipoNegociacao;
        }

        public void Remover(long IDPVPedidoReferenciado)
        {
            Remove(IDPVPedidoReferenciado);
        }
        #endregion
    }
}
