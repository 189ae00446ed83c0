/*
 * Stores and reads links between sales orders and service attendances. Records can be fetched by
 * key through the inherited generic getters, or listed by order, by attendance or by service
 * attendance. The list queries select every column with SELECT * instead of the persistable
 * attribute list used elsewhere. Saving and deleting delegate to the inherited SaveChanges,
 * SaveChangesAsync and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoServicoAtendimentoDAO : AbstractDAO<PVPedidoServicoAtendimento>
    {
        #region Construtor
        public PVPedidoServicoAtendimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion
        #region Metodos Públicos

        public PVPedidoServicoAtendimento Get(long IDPVPedidoServicoAtendimento)
        {      
            return GetGeneric(IDPVPedidoServicoAtendimento);
        }
        public async Task<PVPedidoServicoAtendimento> GetAsync(long IDPVPedidoServicoAtendimento)
        {
            return await GetGenericAsync(IDPVPedidoServicoAtendimento);
        }

        /// <summary>
        /// Returns a list, not a single record, of every link for the order. Because of SELECT *,
        /// mapping relies on column names matching the entity's properties.
        /// </summary>
        public async Task<List<PVPedidoServicoAtendimento>> GetByIDPVPedido(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT * FROM PVPEDIDOSERVICOATENDIMENTO P WHERE IDPVPEDIDO = @IDPVPEDIDO";                
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                return await oSQL.OpenAsync<PVPedidoServicoAtendimento>();
            }
        }

        /// <summary>
        /// Lists every order link created from one attendance.
        /// PreparaSQLGetListPedidosGeradosByIDAtendimento must set the SQL and parameter before
        /// OpenAsync runs.
        /// </summary>
        public async Task<List<PVPedidoServicoAtendimento>> GetPedidosGeradosByIDAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPedidosGeradosByIDAtendimento(oSQL, IDAtendimento);
                return await oSQL.OpenAsync<PVPedidoServicoAtendimento>();
            }
        }

        private void PreparaSQLGetListPedidosGeradosByIDAtendimento(ISQLQuery oSQL, long IDAtendimento)
        {
            oSQL.SQL = $@"SELECT * FROM PVPEDIDOSERVICOATENDIMENTO P WHERE IDATENDIMENTO = @IDATENDIMENTO";
            oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
        }

        /// <summary>
        /// Same shape as the attendance query, but filtered on IDSERVICOATENDIMENTO and with the
        /// SQL written inline.
        /// </summary>
        public async Task<List<PVPedidoServicoAtendimento>> GetPedidosGeradosByIDServicoAtendimento(long IDServicoAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT * FROM PVPEDIDOSERVICOATENDIMENTO P WHERE IDSERVICOATENDIMENTO = @IDSERVICOATENDIMENTO";
                oSQL.ParamByName["IDSERVICOATENDIMENTO"] = IDServicoAtendimento;
                return await oSQL.OpenAsync<PVPedidoServicoAtendimento>();
            }
        }

        public void Salvar(PVPedidoServicoAtendimento PVPedidoServicoAtendimento)
        {
            SaveChanges(PVPedidoServicoAtendimento);
        }

        public async Task SalvarAsync(PVPedidoServicoAtendimento PVPedidoServicoAtendimento)
        {
            await SaveChangesAsync(PVPedidoServicoAtendimento);
        }

        /// <summary>
        /// Removal takes the key only and delegates to the inherited Remove.
        /// </summary>
        public void Excluir(long IDPVPedidoServicoAtendimento)
        {            
            Remove(IDPVPedidoServicoAtendimento);
        }
        #endregion
    }
}
