using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso a dados da table PEDIDOVENDACOTAAREANEGOCIOUSUARIO
    /// </summary> 
    public class PedidoVendaCotaAreaNegocioUsuarioDAO : AbstractDAO<PedidoVendaCotaAreaNegocioUsuario>
    {
        /// <summary>
        /// Construtor padrão com opção de passagem de TransactionDB
        /// </summary> 
        public PedidoVendaCotaAreaNegocioUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #region Get

        /// <summary>
        /// GetAsync
        /// Obtém as informações de uma PEDIDOVENDACOTAAREANEGOCIOUSUARIO
        /// </summary>  
        public async Task<PedidoVendaCotaAreaNegocioUsuario> GetAsync(long IDPedidoVendaCotaAreaNegocioUsuario)
        {
            // Looks up one row by primary key through the base class. GetGeneric below is the
            // blocking form of the same lookup.
            return await GetGenericAsync(IDPedidoVendaCotaAreaNegocioUsuario);
        }

        /// <summary>
        /// Get
        /// Obtém as informações de uma PEDIDOVENDACOTAAREANEGOCIOUSUARIO
        /// </summary>  
        public PedidoVendaCotaAreaNegocioUsuario Get(long IDPedidoVendaCotaAreaNegocioUsuario)
        {
            return GetGeneric(IDPedidoVendaCotaAreaNegocioUsuario);
        }

        /// <summary>
        /// GetListByAreaNegocio
        /// Obtém a lista de PedidoVendaCotaAreaNegocioUsuario de acordo com a
        /// area de negócio da cota informada
        /// </summary> 
        /// <param name="IDPedidoVendaCotaAreaNegocio">Id da area de negócio da cota</param>
        /// <returns>Lista de itens, caso não haja cotas por
        /// usuario para a cota e area de negócio informada, será
        /// retornado uma lista vazia.</returns>
        public List<PedidoVendaCotaAreaNegocioUsuario> GetListByAreaNegocio(long IDPedidoVendaCotaAreaNegocio)
        {
            // The query object is disposed when the using block ends, including when Open throws.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Only rows tied to the given business-area quota are selected. No other filter,
                // such as user or period, is applied.
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTAAREANEGOCIOUSUARIO
                            WHERE IDPEDIDOVENDACOTAAREANEGOCIO = @IDPEDIDOVENDACOTAAREANEGOCIO";

                // The ID is bound as a parameter rather than written into the SQL text, so the
                // statement stays fixed and only the value changes.
                oSQL.ParamByName["IDPEDIDOVENDACOTAAREANEGOCIO"] = IDPedidoVendaCotaAreaNegocio;

                return oSQL.Open<PedidoVendaCotaAreaNegocioUsuario>();
            }
        }

        /// <summary>
        /// GetListByAreaNegocioAsync
        /// Obtém a lista de PedidoVendaCotaAreaNegocioUsuario de acordo com a
        /// area de negócio da cota informada
        /// </summary> 
        /// <param name="IDPedidoVendaCotaAreaNegocio">Id da area de negócio da cota</param>
        /// <returns>Lista de itens, caso não haja cotas por
        /// usuario para a cota e area de negócio informada, será
        /// retornado uma lista vazia.</returns>
        public async Task<List<PedidoVendaCotaAreaNegocioUsuario>> GetListByAreaNegocioAsync(long IDPedidoVendaCotaAreaNegocio)
        {
            // This is the same statement as GetListByAreaNegocio; keep the two in step when either
            // changes.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTAAREANEGOCIOUSUARIO
                            WHERE IDPEDIDOVENDACOTAAREANEGOCIO = @IDPEDIDOVENDACOTAAREANEGOCIO";

                oSQL.ParamByName["IDPEDIDOVENDACOTAAREANEGOCIO"] = IDPedidoVendaCotaAreaNegocio;

                return await oSQL.OpenAsync<PedidoVendaCotaAreaNegocioUsuario>();
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// SalvarAsync
        /// Salva as alterações realizadas nos dados de uma PEDIDOVENDACOTAAREANEGOCIOUSUARIO
        /// </summary>  
        public async Task SalvarAsync(PedidoVendaCotaAreaNegocioUsuario PedidoVendaCotaAreaNegocioUsuario)
        {
            // Persistence is left to the base class SaveChangesAsync, and this method adds no
            // checks of its own.
            await SaveChangesAsync(PedidoVendaCotaAreaNegocioUsuario);
        }

        #endregion

        #region Exclui

        /// <summary>
        /// Excluir
        /// Exclui o PedidoVendaCotaAreaNegocioUsuario
        /// </summary>         
        public void Excluir(long IDPedidoVendaCotaAreaNegocioUsuario)
        {
            Remove(IDPedidoVendaCotaAreaNegocioUsuario);
        }

        #endregion
    }
}
