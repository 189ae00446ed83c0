/*
 * Reads quota figures for sales orders into ContainerQuantidadeCota rows, even though the class
 * derives from AbstractDAO<Produto>. Both reads are async, create a new ISQLQuery on the DAO's
 * TransactionDB and return only the first row. One reports the released amount of a quota item in
 * a business area. The other computes, for the user in Contexto.Instance, how much of the quota is
 * still available for a product.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;

namespace CRM.DAO.dao
{
    public class QuantidadeCotaDAO : AbstractDAO<Produto>
    {
        public QuantidadeCotaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns the first quota-item row for the business area. With no ORDER BY, which matching
        /// item comes first is up to the database.
        /// </summary>
        public async System.Threading.Tasks.Task<ContainerQuantidadeCota> GetValorProdutoByIDProdutoAsync(long IDAreaDeNegocio, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PrepareSQLGetValorProdutoByIDProduto(IDAreaDeNegocio, IDProduto, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ContainerQuantidadeCota>();
            }
        }

        private void PrepareSQLGetValorProdutoByIDProduto(long IDAreaDeNegocio, long? IDProduto, ISQLQuery oSQL) {
            // Reports COTALIBERADA as COTADISPONIVEL with no usage subtracted, unlike
            // GetValorCotaDisponivelByClasseDeProdutoAsync, which deducts recorded movements.
            oSQL.SQL = @"SELECT PVA.IDAREADENEGOCIO,
                                 PVAUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM,
                                 PVC.DESCRICAO AS DESCRICAOCOTA,
	                             PVAUI.COTALIBERADA AS COTADISPONIVEL
	                             FROM PEDIDOVENDACOTA PVC
	                             INNER JOIN PEDIDOVENDACOTAAREANEGOCIO PVA ON PVA.IDPEDIDOVENDACOTA = PVC.IDPEDIDOVENDACOTA
	                             INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIO PVAU ON PVAU.IDPEDIDOVENDACOTAAREANEGOCIO = PVA.IDPEDIDOVENDACOTAAREANEGOCIO
	                             INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM PVAUI ON PVAUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = PVAU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO
	                             WHERE IDAREADENEGOCIO = @IDAREADENEGOCIO";
            oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
        }

        /// <summary>
        /// Computes the remaining quota for one product in a business area, for the current user.
        /// </summary>
        public async System.Threading.Tasks.Task<ContainerQuantidadeCota> GetValorCotaDisponivelByClasseDeProdutoAsync(long IDAreaDeNegocio, long? IDProduto, long IDClasseDeProduto, Int64? IDPVPedidoItem = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                var cAddIDPVPedidoItemWhere = string.Empty;
                // When an order item is given, its own movements are left out of the used total,
                // so quantities already recorded for that item are not counted as used.
                if (IDPVPedidoItem != null)
                {
                    cAddIDPVPedidoItemWhere = " AND PVM.IDPVPEDIDOITEM != @IDPVPEDIDOITEM";
                    oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;
                }

                // The CTE sums QUANTIDADEUTILIZADA per quota item over the current user's
                // movements with EXCLUIDO = 0. The main query matches items by their own product
                // or by a product linked to the item's class through PRODUTOCLASSE, and DISTINCT
                // collapses the duplicates these joins can produce. Example: released 100, used 30
                // and default class quantity 20 give COTADISPONIVEL 70 and RESULTADO 70 / 20 =
                // 3.5. An item with no movements counts as 0 used.
                oSQL.SQL = string.Format(@"
                     WITH COTAUTILIZADA AS (
                                            SELECT SUM(PVM.QUANTIDADEUTILIZADA) AS COTAUTILIZADA, PVM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
				                            FROM PVPEDIDOCOTAMOVIMENTO PVM 
                                            INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM PUITEM ON PUITEM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM = PVM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
				                            INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIO PVU ON PVU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = PUITEM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO 
				                            WHERE PVU.IDUSUARIO = @IDUSUARIOCOTA
                                            {0}
                                            AND PVM.EXCLUIDO = 0
				                            GROUP BY PVM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
                                           )

                     SELECT DISTINCT CP.IDCLASSEDEPRODUTO,
		                             PVCANUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM,
		                             PROD.IDPRODUTO,
		                             PVC.DESCRICAO AS DESCRICAOCOTA,
		                             CU.COTAUTILIZADA AS COTAUTILIZADA,
		                             PVCANUI.COTALIBERADA - COALESCE(COTAUTILIZADA, 0) AS COTADISPONIVEL,
		                             COALESCE(CP.QUANTIDADEPADRAO, 0) AS PADRAOCOTA,		 	 		 
		                             PVCANUI.COTALIBERADA AS COTALIBERADA,
		                             COALESCE(P.QUANTIDADEAPRESENTACAO, PROD.QUANTIDADEAPRESENTACAO) AS APRESENTACAOCOTA,
		                             ROUND((PVCANUI.COTALIBERADA - COALESCE(CU.COTAUTILIZADA, 0)) / CP.QUANTIDADEPADRAO, 2) AS RESULTADO
	                                 FROM CLASSEDEPRODUTO CP
	                                 INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM PVCANUI ON PVCANUI.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
	                                 LEFT JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = PVCANUI.IDCLASSEDEPRODUTO
	                                 LEFT JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
	                                 LEFT JOIN PRODUTO PROD ON PROD.IDPRODUTO = PVCANUI.IDPRODUTO
	                                 INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIO PVCANU ON PVCANU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = PVCANUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO
	                                 INNER JOIN PEDIDOVENDACOTAAREANEGOCIO PVCA ON PVCA.IDPEDIDOVENDACOTAAREANEGOCIO = PVCANU.IDPEDIDOVENDACOTAAREANEGOCIO
	                                 INNER JOIN PEDIDOVENDACOTA PVC ON PVC.IDPEDIDOVENDACOTA = PVCA.IDPEDIDOVENDACOTA
	                                 LEFT JOIN PVPEDIDOCOTAMOVIMENTO PCM ON PCM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM = PVCANUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
	                                 LEFT JOIN COTAUTILIZADA CU ON CU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM = PVCANUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
                                     WHERE (PROD.IDPRODUTO = @IDPRODUTO OR P.IDPRODUTO = @IDPRODUTOCLASSE)
                                     AND IDAREADENEGOCIO = @IDAREADENEGOCIO
                                     AND PVCANU.IDUSUARIO = @IDUSUARIO",
                                           cAddIDPVPedidoItemWhere);
                // The same user ID is bound under two names, IDUSUARIOCOTA in the CTE and
                // IDUSUARIO in the outer WHERE. IDProduto is also bound twice, once for each side
                // of the OR.
                oSQL.ParamByName["IDUSUARIOCOTA"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDPRODUTOCLASSE"] = IDProduto;
                oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // Only the first row is returned; when several quota items match, no ORDER BY
                // decides which one.
                return await oSQL.OpenFirstOrDefaultAsync<ContainerQuantidadeCota>();
            }
        }


    }
}
