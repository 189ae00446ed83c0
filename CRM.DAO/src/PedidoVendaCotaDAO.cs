/*
 * Reads and writes sales-order quotas (PEDIDOVENDACOTA) and answers quota questions for other
 * layers. Simple get, save and delete calls go to the AbstractDAO generic helpers. The other
 * methods build SQL on a new ISQLQuery bound to the shared TransactionDB, so they run inside the
 * caller's transaction when one was passed in. A quota is treated as active once Finalizar sets
 * SITUACAO to 2, and both uniqueness checks and the lookup by filial and price table consider only
 * such quotas. The sales-force lookup has a sync and an async public method that share one private
 * builder, which writes both the SQL text and its parameters.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Each query opens its own ISQLQuery in a using block, so nothing is held between calls beyond
    /// the TransactionDB and Controller handed to the base class.
    /// </summary>
    public class PedidoVendaCotaDAO : AbstractDAO<PedidoVendaCota>
    {
        /// <summary>
        /// Construtor da classe class PedidoVendaCota
        /// </summary>
        /// <param name="TransactionDB"></param>
        public PedidoVendaCotaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Faz a catagem de um pedido de venda cota ao informar o ID.
        /// </summary>
        /// <param name="IDPedidoVendaCota"></param>
        /// <returns></returns>
        public async Task<PedidoVendaCota> GetAsync(long IDPedidoVendaCota)
        {
            return await GetGenericAsync(IDPedidoVendaCota);
        }

        /// <summary>
        /// Faz a catagem de um pedido de venda cota ao informar o ID.
        /// </summary>
        /// <param name="IDPedidoVendaCota"></param>
        /// <returns></returns>
        public PedidoVendaCota Get(long IDPedidoVendaCota)
        {
            return GetGeneric(IDPedidoVendaCota);
        }

        /// <summary>
        /// Retorna uma lista de container de cotas cadastradas.
        /// </summary>
        /// <returns></returns>
        public List<PedidoVendaCota> GetList()
        {
            // Returns every quota row with no filter, taking the column list from the entity's
            // persistable attributes.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTA";

                return SQL.Open<PedidoVendaCota>();
            }
        }

        /// <summary>
        /// Salva uma cota
        /// </summary>
        /// <param name="PedidoVendaCota"></param>
        public async Task SalvarAsync(PedidoVendaCota PedidoVendaCota)
        {
            await SaveChangesAsync(PedidoVendaCota);
        }

        /// <summary>
        /// Ao finaalizar a cota o campo Situação é alterado para 2 que indica que a cota foi finalizada.
        /// </summary>
        /// <param name="IDPedidoVendaCota"></param>
        public void Finalizar(long IDPedidoVendaCota)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Sets SITUACAO to 2, the value that the validation and lookup queries below
                // filter on; an ID that matches no row changes nothing.
                SQL.SQL = @"UPDATE PEDIDOVENDACOTA SET SITUACAO = 2 WHERE IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA";
                SQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;
                SQL.ExecSQL();
            }
        }

        /// <summary>
        /// Valida se existem cotas cadastradas para a filial e vigência informada.
        /// </summary>
        /// <param name="IDPedidoVendaCota"></param>
        /// <param name="ListaIDFilial"></param>
        /// <param name="DataInicioVigencia"></param>
        /// <param name="DataFimVigencia"></param>
        /// <returns></returns>
        public bool ValidarUnicidadeComFilial(long IDPedidoVendaCota, long[] ListaIDFilial, DateTime DataInicioVigencia, DateTime DataFimVigencia)
        {
            // Returns true when no other finalized quota that shares at least one of the given
            // filiais has a validity range overlapping the given one. The quota's own ID is
            // excluded, so saving it again does not clash with itself.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The four ORs test range overlap from both sides, and a missing end date is
                // treated as open-ended through 9999-01-01. Example: an existing quota from day 10
                // with no end and a new range of days 1 to 5 fail all four tests, so they do not
                // overlap. A new range of days 1 to 12 passes the first test, because day 10 lies
                // inside it.
                SQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes("PVC")}
                            FROM PEDIDOVENDACOTA PVC
                                INNER JOIN PEDIDOVENDACOTAFILIAL PVCF ON PVC.IDPEDIDOVENDACOTA = PVCF.IDPEDIDOVENDACOTA 
                                WHERE PVC.IDPEDIDOVENDACOTA != @IDPEDIDOVENDACOTA 
                                AND PVC.SITUACAO = 2 
                                AND (PVC.DATAINICIOVIGENCIA BETWEEN @DATAINICIOVIGENCIA::DATE AND @DATAFIMVIGENCIA::DATE
                                OR COALESCE(PVC.DATAFIMVIGENCIA,'9999-01-01')::DATE BETWEEN @DATAINICIOVIGENCIA::DATE AND @DATAFIMVIGENCIA::DATE
                                OR @DATAINICIOVIGENCIA::DATE BETWEEN PVC.DATAINICIOVIGENCIA::DATE AND COALESCE(PVC.DATAFIMVIGENCIA,'9999-01-01')::DATE
                                OR @DATAFIMVIGENCIA::DATE BETWEEN PVC.DATAINICIOVIGENCIA::DATE AND COALESCE(PVC.DATAFIMVIGENCIA,'9999-01-01')::DATE)
                                AND PVCF.IDFILIAL IN ({string.Join(", ", ListaIDFilial)})";

                SQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;
                // .Date drops the time part so the comparison is by calendar day, matching the
                // ::DATE casts in the SQL.
                SQL.ParamByName["DATAINICIOVIGENCIA"] = DataInicioVigencia.Date;
                SQL.ParamByName["DATAFIMVIGENCIA"] = DataFimVigencia.Date;

                // Any matching row means a conflict; a quota repeats once per shared filial, but
                // only the comparison of the count against zero matters.
                return SQL.Open<PedidoVendaCota>().Count == 0;
            }
        }

        /// <summary>
        /// Valida se existem cotas cadastradas para a vigência informada.
        /// </summary>
        /// <param name="IDPedidoVendaCota"></param>
        /// <param name="DataInicioVigencia"></param>
        /// <param name="DataFimVigencia"></param>
        /// <returns></returns>
        public bool ValidarUnicidadeSemFilial(long IDPedidoVendaCota, DateTime DataInicioVigencia, DateTime DataFimVigencia)
        {
            // Uses the same overlap test as ValidarUnicidadeComFilial, but checks only finalized
            // quotas with no filial at all. The LEFT JOIN leaves the PVCF columns null exactly
            // when a quota has no PEDIDOVENDACOTAFILIAL row, and the IS NULL filter keeps only
            // those quotas.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes("PVC")}
                            FROM PEDIDOVENDACOTA PVC 
                            LEFT JOIN PEDIDOVENDACOTAFILIAL PVCF ON PVC.IDPEDIDOVENDACOTA = PVCF.IDPEDIDOVENDACOTA
                                WHERE PVC.IDPEDIDOVENDACOTA != @IDPEDIDOVENDACOTA
                                AND PVC.SITUACAO = 2 
                                AND (PVC.DATAINICIOVIGENCIA BETWEEN @DATAINICIOVIGENCIA::DATE AND @DATAFIMVIGENCIA::DATE
                                OR COALESCE(PVC.DATAFIMVIGENCIA,'9999-01-01')::DATE BETWEEN @DATAINICIOVIGENCIA::DATE AND @DATAFIMVIGENCIA::DATE
                                OR @DATAINICIOVIGENCIA::DATE BETWEEN PVC.DATAINICIOVIGENCIA::DATE AND COALESCE(PVC.DATAFIMVIGENCIA,'9999-01-01')::DATE
                                OR @DATAFIMVIGENCIA::DATE BETWEEN PVC.DATAINICIOVIGENCIA::DATE AND COALESCE(PVC.DATAFIMVIGENCIA,'9999-01-01')::DATE)
                                AND PVCF.IDPEDIDOVENDACOTAFILIAL IS NULL";

                SQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;
                SQL.ParamByName["DATAINICIOVIGENCIA"] = DataInicioVigencia.Date;
                SQL.ParamByName["DATAFIMVIGENCIA"] = DataFimVigencia.Date;

                // True means no finalized quota without filiais overlaps the given range.
                return SQL.Open<PedidoVendaCota>().Count == 0;
            }
        }

        /// <summary>
        /// Faz a exclusão de um pedido de venda cota ao informar o ID.
        /// </summary>
        /// <param name="IDPedidoVendaCota"></param>
        /// <returns></returns>
        public void Excluir(long IDPedidoVendaCota)
        {
            Remove(IDPedidoVendaCota);
        }

        /// <summary>
        /// Lists pending quota movements (PROCESSADO = 0) of orders flagged VALIDARCOTA = 1, with
        /// item, product, filial and price-table data for each. Items and movements are both joined
        /// by IDPEDIDOVENDA alone, so an order with 2 items and 3 pending movements yields 6 rows.
        /// Once PedidoVendaCotaMovimentoDAO sets PROCESSADO = 1, through ProcessarMovimento or
        /// Excluir, the movement no longer appears here.
        /// </summary>
        public async Task<List<ContainerPedidoVendaCotaServico>> GetPedidosServicoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT PV.IDPEDIDOVENDA,IPV.IDITEMPEDIDOVENDA, CP.IDPEDIDOVENDACOTA, 
                                     IPV.IDPRODUTO,IPV.QUANTIDADE, PV.DATAFINALIZACAO,
                                     CM.IDPEDIDOVENDACOTAMOVIMENTO, CM.IDPEDIDOVENDACOTAPRODUTO,
                                     PV.FINALIZADO, PV.APROVADO, CM.QUANTIDADEUTILIZADA,
                                     A.IDFILIAL, PV.IDTABELADEPRECO
	                                FROM PEDIDOVENDA PV
		                                INNER JOIN ATENDIMENTO A ON PV.IDATENDIMENTO = A.IDATENDIMENTO
		                                INNER JOIN ITEMPEDIDOVENDA IPV ON PV.IDPEDIDOVENDA = IPV.IDPEDIDOVENDA
		                                INNER JOIN PEDIDOVENDACOTAMOVIMENTO CM ON PV.IDPEDIDOVENDA = CM.IDPEDIDOVENDA AND CM.PROCESSADO = 0
		                                INNER JOIN PEDIDOVENDACOTAPRODUTO CP ON CM.IDPEDIDOVENDACOTAPRODUTO = CP.IDPEDIDOVENDACOTAPRODUTO
				                                WHERE PV.VALIDARCOTA = 1";

                return await oSQL.OpenAsync<ContainerPedidoVendaCotaServico>(false);
            }

        }

        /// <summary>
        /// Finds finalized quotas whose validity overlaps the given range, filtered by SQL
        /// fragments the caller builds. whereFilial and whereTP are pasted verbatim right after
        /// WHERE, so together they must form a valid condition and may refer to the aliases PV, F
        /// and TP. Because of the two LEFT JOINs, each quota appears once per combination of its
        /// filial and price-table rows: 2 filiais and 3 tables give 6 rows.
        /// </summary>
        public async Task<List<PedidoVendaCota>> GetCotaByFilialAndTabelaPrecoAsync(string whereFilial, string whereTP, DateTime DataInicioVigencia, DateTime? DataFimVigencia)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT PV.IDPEDIDOVENDACOTA, PV.DESCRICAO, F.IDFILIAL, TP.IDTABELADEPRECO FROM PEDIDOVENDACOTA PV
                                    LEFT JOIN PEDIDOVENDACOTAFILIAL F ON F.IDPEDIDOVENDACOTA = PV.IDPEDIDOVENDACOTA
                                    LEFT JOIN PEDIDOVENDACOTATABELADEPRECO TP ON TP.IDPEDIDOVENDACOTA = PV.IDPEDIDOVENDACOTA
                                WHERE {whereFilial} {whereTP}
                                AND PV.SITUACAO = 2
                                AND (PV.DATAINICIOVIGENCIA BETWEEN @DATAINICIOVIGENCIA::DATE AND @DATAFIMVIGENCIA::DATE
                                OR COALESCE(PV.DATAFIMVIGENCIA,'9999-01-01')::DATE BETWEEN @DATAINICIOVIGENCIA::DATE AND @DATAFIMVIGENCIA::DATE
                                OR @DATAINICIOVIGENCIA::DATE BETWEEN PV.DATAINICIOVIGENCIA::DATE AND COALESCE(PV.DATAFIMVIGENCIA,'9999-01-01')::DATE
                                OR @DATAFIMVIGENCIA::DATE BETWEEN PV.DATAINICIOVIGENCIA::DATE AND COALESCE(PV.DATAFIMVIGENCIA,'9999-01-01')::DATE)";

                oSQL.ParamByName["DATAINICIOVIGENCIA"] = DataInicioVigencia.Date;
                // A null end date becomes DateTime.MaxValue.Date, which makes the searched range
                // open-ended: any finalized quota that starts on or after DataInicioVigencia, or
                // is still valid on it, overlaps.
                oSQL.ParamByName["DATAFIMVIGENCIA"] = DataFimVigencia.HasValue ? DataFimVigencia.Value.Date : DateTime.MaxValue.Date;

                return await oSQL.OpenAsync<PedidoVendaCota>(false);
            }
        }
        /// <summary>
        /// Async form of the sales-force lookup; it returns the first row of the available-balance
        /// query, or the default when the user has no current quota item for the product or class.
        /// </summary>
        public async Task<ContainerPVPedidoCota> GetByIDAreaDeNegocioEIDProdutoParaForcaDeVendasAsync(long IDAreaDeNegocio, long? IDProduto, long IDUsuario, long? IDClasseDeProduto, long? IDPVPedidoItem = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetByIDAreaDeNegocioEIDProdutoParaForcaDeVendas(IDAreaDeNegocio, IDProduto, IDUsuario, oSQL, IDClasseDeProduto, IDPVPedidoItem);

                return await oSQL.OpenFirstOrDefaultAsync<ContainerPVPedidoCota>(false);
            }
        }
        /// <summary>
        /// Synchronous twin of the method above, running the same prepared SQL through
        /// OpenFirstOrDefault.
        /// </summary>
        public ContainerPVPedidoCota GetByIDAreaDeNegocioEIDProdutoParaForcaDeVendas(long IDAreaDeNegocio, long? IDProduto, long IDUsuario, long? IDClasseDeProduto, long? IDPVPedidoItem = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetByIDAreaDeNegocioEIDProdutoParaForcaDeVendas(IDAreaDeNegocio, IDProduto, IDUsuario, oSQL, IDClasseDeProduto, IDPVPedidoItem);

                return oSQL.OpenFirstOrDefault<ContainerPVPedidoCota>();
            }
        }
        /// <summary>
        /// Verifica se a cota existe para produto ou para a classe de produto.
        /// Verifica se a cota foi alocada para o produto ou para a classe de produto.
        /// Verifica se a cota está vigente..
        /// Verifica se foi atingido o valor limite, caso não o valor seja atingido retorna o saldo de cota disponível.
        /// </summary>
        /// <param name="IDAreaDeNegocio"></param>
        /// <param name="IDProduto"></param>
        /// <param name="IDUsuario"></param>
        /// <param name="oSQL"></param>
        /// <param name="IDClasseDeProduto"></param>
        /// <param name="IDPVPedidoItem"></param>
        private void PrepareSQLGetByIDAreaDeNegocioEIDProdutoParaForcaDeVendas(long IDAreaDeNegocio, long? IDProduto, long IDUsuario, ISQLQuery oSQL,
            long? IDClasseDeProduto, long? IDPVPedidoItem = null)
        {
            // When a pedido item ID is given, its own movements are left out of the used-quota
            // sum, so an item that is checked again does not have its earlier consumption counted
            // against it.
            string sSQLWherePVMovimentoPedidoAtual = string.Empty;
            if (IDPVPedidoItem.HasValue)
            {
                sSQLWherePVMovimentoPedidoAtual = " AND PVM.IDPVPEDIDOITEM != @IDPVPEDIDOITEM";
                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;
            }

            string sSQLWhereIDProduto = string.Empty;
            if (IDProduto.HasValue)
            {
                // With a product ID, a user item matches when it names the product directly or
                // when its class contains the product through PRODUTOCLASSE. Without one, only
                // items set for the given class match, and IDClasseDeProduto is bound even when it
                // is null.
                sSQLWhereIDProduto = " AND (PVAUI.IDPRODUTO = @IDPRODUTO OR PC.IDPRODUTO = @IDPRODUTO)";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            }
            else
            {
                sSQLWhereIDProduto = " AND PVAUI.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
            }

            // The available balance is released quota minus used quota, with no movements counted
            // as 0: 100 released and 30 used gives 70, and 100 with no movements gives 100. The
            // NUMERIC(36,10) cast is added only when ContextoWeb() is true; otherwise the raw
            // difference is returned.
            string cotaDisponivelSql = "(PVAUI.COTALIBERADA - COALESCE(CU.COTAUTILIZADA, 0))::NUMERIC(36,10) AS COTADISPONIVEL";
            if (!Contexto.Instance.ContextoWeb())
                cotaDisponivelSql = "(PVAUI.COTALIBERADA - COALESCE(CU.COTAUTILIZADA, 0)) AS COTADISPONIVEL";

            // The COTAUTILIZADA CTE sums QUANTIDADEUTILIZADA per user item for this user and skips
            // movements marked EXCLUIDO. The main query joins quota, business area, user and user
            // item, then applies the area and product or class filters. It requires today to fall
            // within both the item's and the quota's validity; a missing end date counts as today,
            // so an open-ended range stays current. PORCLASSEDEPRODUTO is 1 when the item was
            // allocated by product class and 0 when by product.
            oSQL.SQL = $@"
                            WITH COTAUTILIZADA AS (
                               SELECT SUM(PVM.QUANTIDADEUTILIZADA) AS COTAUTILIZADA, PVM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM FROM PVPEDIDOCOTAMOVIMENTO PVM
                                INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM PUITEM ON PUITEM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM = PVM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
                                INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIO PVU ON PVU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = PUITEM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO 
                                WHERE PVU.IDUSUARIO = @IDUSUARIO
                                {sSQLWherePVMovimentoPedidoAtual}
                                AND PVM.EXCLUIDO = 0  
                                GROUP BY PVM.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
                            )

                            SELECT DISTINCT
                                PV.DESCRICAO,
                                {cotaDisponivelSql},
                                PVAUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM,
                                CASE WHEN PVAUI.IDCLASSEDEPRODUTO IS NOT NULL THEN 1 ELSE 0 END AS PORCLASSEDEPRODUTO
                              FROM PEDIDOVENDACOTA PV
                              INNER JOIN PEDIDOVENDACOTAAREANEGOCIO PVA ON PVA.IDPEDIDOVENDACOTA = PV.IDPEDIDOVENDACOTA
                              INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIO PVAU ON PVAU.IDPEDIDOVENDACOTAAREANEGOCIO = PVA.IDPEDIDOVENDACOTAAREANEGOCIO AND PVAU.IDUSUARIO = @IDUSUARIO
                              INNER JOIN PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM PVAUI ON PVAUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO = PVAU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO
							  LEFT JOIN COTAUTILIZADA CU ON CU.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM = PVAUI.IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM
                              LEFT JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = PVAUI.IDCLASSEDEPRODUTO
                              WHERE PVA.IDAREADENEGOCIO = @IDAREADENEGOCIO 
                                AND PVAU.IDUSUARIO = @IDUSUARIO 
                                {sSQLWhereIDProduto}
                                AND DATE(CURRENT_DATE) BETWEEN DATE(PVAUI.DATAINICIOVIGENCIA) AND DATE(COALESCE(PVAUI.DATAFIMVIGENCIA, CURRENT_DATE))
                                AND DATE(CURRENT_DATE) BETWEEN DATE(PV.DATAINICIOVIGENCIA) AND DATE(COALESCE(PV.DATAFIMVIGENCIA, CURRENT_DATE))";

            // Area and user are bound last; the single IDUSUARIO parameter is used by both the CTE
            // and the main query.
            oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }
    }
}
