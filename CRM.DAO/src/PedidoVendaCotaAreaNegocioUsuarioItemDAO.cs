using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso a dados da table PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
    /// </summary> 
    public class PedidoVendaCotaAreaNegocioUsuarioItemDAO : AbstractDAO<PedidoVendaCotaAreaNegocioUsuarioItem>
    {
        /// <summary>
        /// Construtor padrão com opção de passagem de TransactionDB
        /// </summary> 
        public PedidoVendaCotaAreaNegocioUsuarioItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #region Get

        /// <summary>
        /// GetAsync
        /// Obtém as informações de uma PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
        /// </summary>  
        public async Task<PedidoVendaCotaAreaNegocioUsuarioItem> GetAsync(long IDPedidoVendaCotaAreaNegocioUsuarioItem)
        {
            // Looks up one row by primary key through the base class. Get below is the blocking
            // form of the same lookup.
            return await GetGenericAsync(IDPedidoVendaCotaAreaNegocioUsuarioItem);
        }

        /// <summary>
        /// Get
        /// Obtém as informações de uma PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
        /// </summary>  
        public PedidoVendaCotaAreaNegocioUsuarioItem Get(long IDPedidoVendaCotaAreaNegocioUsuarioItem)
        {
            return GetGeneric(IDPedidoVendaCotaAreaNegocioUsuarioItem);
        }

        /// <summary>
        /// GetListByAreaNegocioUsuario
        /// Obtem a lista de itens da cota de força de venda
        /// </summary>
        /// <param name="IDPedidoVendaCotaAreaNegocioUsuario">ID da cota do usuario da area de negócio informada</param>
        /// <returns>Lista de itens da cota</returns>
        public List<PedidoVendaCotaAreaNegocioUsuarioItem> GetListByAreaNegocioUsuario(long IDPedidoVendaCotaAreaNegocioUsuario)
        {
            // Returns every item of one user quota without checking the item's period. Use
            // GetVigenteAsync or GetNovoVigenteAsync when only items in force are wanted.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
                            WHERE IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = @IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO";

                oSQL.ParamByName["IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO"] = IDPedidoVendaCotaAreaNegocioUsuario;

                return oSQL.Open<PedidoVendaCotaAreaNegocioUsuarioItem>();
            }
        }

        /// <summary>
        /// GetListByAreaNegocioUsuarioAsync
        /// Obtem a lista de itens da cota de força de venda
        /// </summary>
        /// <param name="IDPedidoVendaCotaAreaNegocioUsuario">ID da cota do usuario da area de negócio informada</param>
        /// <returns>Lista de itens da cota</returns>
        public async Task<List<PedidoVendaCotaAreaNegocioUsuarioItem>> GetListByAreaNegocioUsuarioAsync(long IDPedidoVendaCotaAreaNegocioUsuario)
        {
            // This is the same statement as GetListByAreaNegocioUsuario; keep the two in step when
            // either changes.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
                            WHERE IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = @IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO";

                oSQL.ParamByName["IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO"] = IDPedidoVendaCotaAreaNegocioUsuario;

                return await oSQL.OpenAsync<PedidoVendaCotaAreaNegocioUsuarioItem>();
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// SalvarAsync
        /// Salva as alterações realizadas nos dados de uma PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
        /// </summary>  
        public async Task SalvarAsync(PedidoVendaCotaAreaNegocioUsuarioItem PedidoVendaCotaAreaNegocioUsuarioItem)
        {
            await SaveChangesAsync(PedidoVendaCotaAreaNegocioUsuarioItem);
        }

        #endregion

        #region Exclui

        /// <summary>
        /// Excluir
        /// Exclui o PedidoVendaCotaAreaNegocioUsuarioItem
        /// </summary>         
        public void Excluir(long IDPedidoVendaCotaAreaNegocioUsuarioItem)
        {
            Remove(IDPedidoVendaCotaAreaNegocioUsuarioItem);
        }

        #endregion

        #region Calculos
        /// <summary>
        /// GetCotaUtilizada
        /// Retorna a quantidade de cota utilizada no item
        /// </summary>
        /// <param name="IDPedidoVendaCotaAreaNegocioUsuarioItem">ID do item de cota usuario</param>        
        /// <returns>Quantidade de cota utilizada com base no parametro</returns>
        public decimal GetCotaUtilizada(long IDPedidoVendaCotaAreaNegocioUsuarioItem, bool SomenteProcessados = false)
        {
            // Empty by default, so without SomenteProcessados the sum counts processed and
            // unprocessed movements alike.
            string mWhereProcessado = string.Empty;

            if (SomenteProcessados)
                mWhereProcessado = $" AND PCM.PROCESSADO = 1";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Movements marked EXCLUIDO are never counted. In SQL, SUM over no matching row
                // gives NULL, not zero. Example: processed movements of 3 and 2 plus an
                // unprocessed one of 4 sum to 9, or to 5 when SomenteProcessados is true.
                oSQL.SQL = $@"SELECT 
                                SUM(PCM.QUANTIDADEUTILIZADA) 
                              FROM PVPEDIDOCOTAMOVIMENTO PCM
                              WHERE 
                                PCM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM = @IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
                                AND PCM.EXCLUIDO = 0
                                {mWhereProcessado}";

                oSQL.ParamByName["IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM"] = IDPedidoVendaCotaAreaNegocioUsuarioItem;

                return oSQL.OpenFirstOrDefault<decimal>();
            }

        }

        /// <summary>
        /// Verifica se existe cota de força de vendas em vaigencia em outras areas de negócio
        /// </summary>        
        /// <param name="IDAreaNegocio">Id da area de negócio</param>        
        /// <param name="IDPedidoVendaCota">Id da cota de pedido de venda</param>      
        /// <param name="IDProduto">Id do produto, se nulo pega pela classe de produto</param>   
        /// <param name="IDClasseDeProduto">Id da classe de produto, caso não tenha produto</param>   
        /// <param name="IDUsuario">Id usuario</param>        
        /// <param name="DataInicioVigencia">Data inicio de vigencia</param>   
        /// <param name="DataFimVigencia">Data fim de vigencia</param>        
        /// <returns>Lista de PedidoVendaCotaAreaNegocioUsuarioItem</returns>  
        public async Task<List<PedidoVendaCotaAreaNegocioUsuarioItem>> ValidaSeExisteCotaForcaVendas(long IDAreaNegocio, long IDPedidoVendaCota, long? IDProduto, long? IDClasseDeProduto, long IDUsuario, DateTime DataInicioVigencia, DateTime? DataFimVigencia)
        {
            // Product takes precedence over class. When IDProduto has a value, the class ID is
            // left out of the filter even if it is given.
            string mWhereProduto = string.Empty;
            if (IDProduto.HasValue)
                mWhereProduto = " AND CAUI.IDPRODUTO = @IDPRODUTO";
            else
                mWhereProduto = " AND CAUI.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Returns items of the same user and business area that belong to a quota other
                // than IDPedidoVendaCota. That quota must be in force today, and the new period must
                // overlap the item's period. A null end date on the quota or
                // the item counts as today, and BETWEEN includes both ends. Example: an item for
                // days 10 to 20 is returned for a new period of days 15 to 30, because day 15 lies
                // within it.
                oSQL.SQL = $@"
                            SELECT {GetStringPersistableAttributes("CAUI")}
                            FROM 
	                            PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM CAUI 
	                            INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIO CAU ON CAU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = CAUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO
	                            INNER JOIN PEDIDOVENDACOTAAREANEGOCIO CA ON CA.IDPEDIDOVENDACOTAAREANEGOCIO = CAU.IDPEDIDOVENDACOTAAREANEGOCIO
	                            INNER JOIN PEDIDOVENDACOTA C ON C.IDPEDIDOVENDACOTA = CA.IDPEDIDOVENDACOTA
                            WHERE
                                (CURRENT_DATE BETWEEN C.DATAINICIOVIGENCIA AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_DATE))
                                AND ((@DATAINICIOVIGENCIA BETWEEN CAUI.DATAINICIOVIGENCIA AND COALESCE(CAUI.DATAFIMVIGENCIA, CURRENT_DATE))
                                    OR (@DATAFIMVIGENCIA BETWEEN CAUI.DATAINICIOVIGENCIA AND COALESCE(CAUI.DATAFIMVIGENCIA, CURRENT_DATE))
                                    OR (CAUI.DATAINICIOVIGENCIA BETWEEN @DATAINICIOVIGENCIA AND @DATAFIMVIGENCIA))
                                {mWhereProduto}
                                AND CA.IDAREADENEGOCIO = @IDAREADENEGOCIO
                                AND C.IDPEDIDOVENDACOTA <> @IDPEDIDOVENDACOTA 
                                AND CAU.IDUSUARIO = @IDUSUARIO; ";

                // The time of day is dropped so that a value late on an item's last day still
                // falls within BETWEEN's inclusive end.
                oSQL.ParamByName["DATAINICIOVIGENCIA"] = DataInicioVigencia.Date;
                // An open-ended new period is tested at the date of
                // Contexto.Instance.DataHoraAtual. Null end dates in the tables fall back to the
                // database's CURRENT_DATE instead.
                oSQL.ParamByName["DATAFIMVIGENCIA"] = DataFimVigencia.HasValue ? DataFimVigencia.Value.Date : Contexto.Instance.DataHoraAtual.Date;
                // Both IDs are bound whichever filter was chosen above, but only the one named in
                // the SQL takes effect.
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaNegocio;
                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;

                return await oSQL.OpenAsync<PedidoVendaCotaAreaNegocioUsuarioItem>();
            }
        }
        
        /// <summary>
        /// Obtem o item de cota de um item de cota de usuario
        /// informado, caso esteja vigente.
        /// </summary>
        /// <param name="IDPedidoVendaCotaAreaNegocioUsuarioItem">ID itemcota usuario</param>        
        /// <returns>PedidoVendaCotaAreaNegocioUsuarioItem</returns>  
        public async Task<PedidoVendaCotaAreaNegocioUsuarioItem> GetVigenteAsync(long IDPedidoVendaCotaAreaNegocioUsuarioItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // An item counts as in force only when both its own period and its parent quota's
                // period contain today's date. If either has lapsed or has not yet begun, no row
                // comes back.
                oSQL.SQL = $@"
                            SELECT {GetStringPersistableAttributes("CAUI")}
                            FROM 
	                            PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM CAUI 
	                            INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIO CAU ON CAU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = CAUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO
	                            INNER JOIN PEDIDOVENDACOTAAREANEGOCIO CA ON CA.IDPEDIDOVENDACOTAAREANEGOCIO = CAU.IDPEDIDOVENDACOTAAREANEGOCIO
	                            INNER JOIN PEDIDOVENDACOTA C ON C.IDPEDIDOVENDACOTA = CA.IDPEDIDOVENDACOTA
                            WHERE
                                (CURRENT_DATE BETWEEN C.DATAINICIOVIGENCIA AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_DATE))
                                AND (CURRENT_DATE BETWEEN CAUI.DATAINICIOVIGENCIA AND COALESCE(CAUI.DATAFIMVIGENCIA, CURRENT_DATE))
                                AND CAUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM = @IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM";

                oSQL.ParamByName["IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM"] = IDPedidoVendaCotaAreaNegocioUsuarioItem;
                return await oSQL.OpenFirstOrDefaultAsync<PedidoVendaCotaAreaNegocioUsuarioItem>();
            }
        }

        /// <summary>
        /// Obtem o item da cota do usuario passado como parametro. Caso não tenha
        /// o item na cota do usuario passado como parametro, será procurado o item
        /// em outro periodo da mesma cota do usuario
        /// </summary>
        /// <param name="IDPedidoVendaCotaAreaNegocioUsuario">ID itemcota usuario</param>     
        /// <returns>PedidoVendaCotaAreaNegocioUsuarioItem</returns>  
        public async Task<PedidoVendaCotaAreaNegocioUsuarioItem> GetNovoVigenteAsync(long IDPedidoVendaCotaAreaNegocioUsuario, long? IDProduto, long? IDClasseDeProduto)
        {
            // Product takes precedence over class here too. A given IDProduto leaves
            // IDClasseDeProduto out of the filter.
            string mWhereProduto = string.Empty;
            if (IDProduto.HasValue)
                mWhereProduto = " AND CAUI.IDPRODUTO = @IDPRODUTO";
            else
                mWhereProduto = " AND CAUI.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Searches only within the given user quota for an item of the same product or
                // class that is in force today, under a quota also in force today. There is no
                // ORDER BY, so if several items match, which one comes first is up to the
                // database.
                oSQL.SQL = $@"
                            SELECT {GetStringPersistableAttributes("CAUI")}
                            FROM 
	                            PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM CAUI 
	                            INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIO CAU ON CAU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = CAUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO
	                            INNER JOIN PEDIDOVENDACOTAAREANEGOCIO CA ON CA.IDPEDIDOVENDACOTAAREANEGOCIO = CAU.IDPEDIDOVENDACOTAAREANEGOCIO
	                            INNER JOIN PEDIDOVENDACOTA C ON C.IDPEDIDOVENDACOTA = CA.IDPEDIDOVENDACOTA
                            WHERE
                                (CURRENT_DATE BETWEEN C.DATAINICIOVIGENCIA AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_DATE))
                                AND (CURRENT_DATE BETWEEN CAUI.DATAINICIOVIGENCIA AND COALESCE(CAUI.DATAFIMVIGENCIA, CURRENT_DATE))
                                AND CAU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = @IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO
                                {mWhereProduto}";

                // Both IDs are bound whichever filter was chosen above, but only the one named in
                // the SQL takes effect.
                oSQL.ParamByName["IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO"] = IDPedidoVendaCotaAreaNegocioUsuario;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                return await oSQL.OpenFirstOrDefaultAsync<PedidoVendaCotaAreaNegocioUsuarioItem>();
            }
        }
        #endregion
    }
}
