/*
 * Lists, saves and deletes the PEDIDOVENDACOTATABELADEPRECO rows linked to a quota. Saving and
 * deleting go through the inherited generic DAO, and the list by quota id uses hand-written SQL on
 * the DAO's transaction.
 */
using CRM.DAO;
using CRM.DAO.utils.Attributes;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PedidoVendaCotaTabelaDePrecoDAO : AbstractDAO<PedidoVendaCotaTabelaDePreco>
    {
        public PedidoVendaCotaTabelaDePrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB,Controller)
        {

        }

        /// <summary>
        /// Returns every row of the quota. Although its name lacks the Async suffix, it is
        /// asynchronous and must be awaited.
        /// </summary>
        public async Task<List<PedidoVendaCotaTabelaDePreco>> GetListByIDPedidoVendaCota(long IDPedidoVendaCota)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB,true,false))
            {
                oSQL.SQL = @"SELECT
                                " + base.GetStringPersistableAttributes() + @"
                            FROM PEDIDOVENDACOTATABELADEPRECO
                            WHERE IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA";

                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;
                return await oSQL.OpenAsync<PedidoVendaCotaTabelaDePreco>(false);
            }
        }

        public async Task SalvarAsync(PedidoVendaCotaTabelaDePreco PedidoVendaCotaTabelaDePreco)
        {
            await this.SaveChangesAsync(PedidoVendaCotaTabelaDePreco);
        }

        /// <summary>
        /// Deletes by primary key through the base class. It is synchronous, unlike SalvarAsync.
        /// </summary>
        public void Excluir(long IDPedidoVendaCotaTabelaDePreco)
        {
            this.Remove(IDPedidoVendaCotaTabelaDePreco);
        }

    }
}
