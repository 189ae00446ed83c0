using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Links between a quota and its branches, one row per quota and branch.
    /// ValidarUnicidadeComFilial checks quotas that have rows here. Quotas with no rows here are
    /// handled by ValidarUnicidadeSemFilial.
    /// </summary>
    public class PedidoVendaCotaFilialDAO : AbstractDAO<PedidoVendaCotaFilial>
    {
        /// <summary>
        /// Construtor da classe class PedidoVendaCotaFilial
        /// </summary>
        /// <param name="TransactionDB"></param>
        public PedidoVendaCotaFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Faz a catagem de um pedido de venda cota filial ao informar o ID.
        /// </summary>
        /// <param name="IDPedidoVendaCotaFilial"></param>
        /// <returns></returns>
        public async Task<PedidoVendaCotaFilial> GetAsync(long IDPedidoVendaCotaFilial)
        {
            return await GetGenericAsync(IDPedidoVendaCotaFilial);
        }

        /// <summary>
        /// Faz a catagem de um pedido de venda cota filial ao informar o ID.
        /// </summary>
        /// <param name="IDPedidoVendaCotaFilial"></param>
        /// <returns></returns>
        public PedidoVendaCotaFilial Get(long IDPedidoVendaCotaFilial)
        {
            return GetGeneric(IDPedidoVendaCotaFilial);
        }

        /// <summary>
        /// Retorna uma lista de container de cotas filial cadastradas.
        /// </summary>
        /// <returns></returns>
        public List<PedidoVendaCotaFilial> GetList()
        {
            // No filter is applied: this returns the links of every quota, whatever its SITUACAO.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTAFILIAL";

                return SQL.Open<PedidoVendaCotaFilial>();
            }
        }

        /// <summary>
        /// Retorna uma lista de container de cotas filial cadastradas por ID pedido venda cota.
        /// </summary>
        /// <param name="IDPedidoVendaCota"></param>
        /// <returns></returns>
        public async Task<List<PedidoVendaCotaFilial>> GetListByIDPedidoVendaCotaAsync(long IDPedidoVendaCota)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same query as GetListByIDPedidoVendaCota; the two must be kept in step.
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTAFILIAL
                            WHERE IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA";

                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;

                return await oSQL.OpenAsync<PedidoVendaCotaFilial>(false);
            }
        }

        /// <summary>
        /// Retorna uma lista de container de cotas filial cadastradas por ID pedido venda cota.
        /// </summary>
        /// <param name="IDPedidoVendaCota"></param>
        /// <returns></returns>
        public List<PedidoVendaCotaFilial> GetListByIDPedidoVendaCota(long IDPedidoVendaCota)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTAFILIAL
                            WHERE IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA";

                SQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;

                return SQL.Open<PedidoVendaCotaFilial>();
            }
        }

        /// <summary>
        /// Retorna uma lista de filiais distintas vinculadas a um pedido de venda cota filial.
        /// </summary>
        /// <returns></returns>
        public List<long> GetListIDFilial()
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DISTINCT lists a branch once even when several quotas link to it. Links of
                // quotas that are not finalized are included too.
                SQL.SQL = $@"SELECT DISTINCT IDFILIAL
                            FROM PEDIDOVENDACOTAFILIAL";

                return SQL.Open<long>();
            }
        }

        /// <summary>
        /// Faz a exclusão de um pedido de venda cota filial ao informar o ID.
        /// </summary>
        /// <param name="IDPedidoVendaCotaFilial"></param>
        /// <returns></returns>
        public void Excluir(long IDPedidoVendaCotaFilial)
        {
            Remove(IDPedidoVendaCotaFilial);
        }

        /// <summary>
        /// Salva uma cota filial.
        /// </summary>
        /// <param name="PedidoVendaCotaFilial"></param>
        public void Salvar(PedidoVendaCotaFilial PedidoVendaCotaFilial)
        {
            // Synchronous twin of SalvarAsync; both persist through the base DAO.
            SaveChanges(PedidoVendaCotaFilial);
        }

        /// <summary>
        /// Salva uma cota filial.
        /// </summary>
        /// <param name="PedidoVendaCotaFilial"></param>
        public async Task SalvarAsync(PedidoVendaCotaFilial PedidoVendaCotaFilial)
        {
            await SaveChangesAsync(PedidoVendaCotaFilial);
        }
    }
}
