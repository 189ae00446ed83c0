/*
 * Reads sales-order quotas and their per-product balances for a tracking screen, and lists the
 * finalized orders that drew on each quota. Every method opens a query object from the shared
 * context inside a using block and maps the rows onto container types. GetCota and GetListCota
 * share their SELECT through PreparaSQLGet and only differ in the WHERE text they pass in.
 * GetListGrid builds its filters by joining SQL fragments, choosing between a branch list and the
 * current user's web-profile branches. The two GetPRODUTO_DETALHAMENTO overloads run the same
 * movement query, one for a single product and one for every product of the quota.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class AcompanhamentoDeSaldoDeCotasDAO : AbstractDAO<ContainerAcompanhamentoDeSaldoDeCotas>
    {
        /// <summary>
        /// Date text of DateTime.MaxValue used as the open end of a period; for example "31/12/9999
        /// 23:59:59" becomes "31-12-9999", so its exact form follows the current culture's date
        /// format.
        /// </summary>
        private string DateTimeMaxValueToPostgre;
        /// <summary>
        /// Date text of DateTime.MinValue built the same way; GetListGrid uses it only when no
        /// start date is given, and in that case the start filter is left out of the SQL.
        /// </summary>
        private string DateTimeMinValueToPostgre;
        /// <summary>
        /// Both arguments default to null and go straight to the base class, which supplies the
        /// TransactionDB used by every query here.
        /// </summary>
        public AcompanhamentoDeSaldoDeCotasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
            // Takes the first ten characters of the culture-formatted date and turns slashes into
            // dashes.
            DateTimeMaxValueToPostgre = DateTime.MaxValue.ToString().Substring(0, 10).Replace("/", "-");
            DateTimeMinValueToPostgre = DateTime.MinValue.ToString().Substring(0, 10).Replace("/", "-");
        }

        /// <summary>
        /// Returns the first row, or the default value if none is found; with the default -1 no
        /// WHERE is built, so the first quota the database returns comes back.
        /// </summary>
        public ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCota GetCota(long IDPedidoVendaCota = -1)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                string where = "";
                if (IDPedidoVendaCota != -1)
                {
                    where = $" WHERE IDPEDIDOVENDACOTA = {IDPedidoVendaCota} ";
                }

                PreparaSQLGet(oSQL, where);

                return oSQL.OpenFirstOrDefault<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCota>();
            }
        }

        /// <summary>
        /// A null branch list counts as empty, and an empty string for descricao means no
        /// description filter.
        /// </summary>
        public List<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCota> GetListGrid(List<Filial> filial, DateTime? inicioPeriodo, DateTime? fimPeriodo, string descricao = "")
        {
            filial = filial == null ? new List<Filial>() : filial;

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Default branch restriction: keeps quotas with no branch row, or with a branch
                // tied to the current user through a web ('W') access profile whose validity range
                // contains today; an open end date counts as 9999-12-31.
                string whereUsuario = $@"
                            AND (PVCF.IDFILIAL IS NULL OR PVCF.IDFILIAL IN 
                                (
                                    SELECT F.IDFILIAL FROM PERFILUSUARIOFILIALWEB PUFW 
                                    INNER JOIN USUARIO U ON U.IDUSUARIO = PUFW.IDUSUARIO
                                    INNER JOIN FILIAL F ON F.IDFILIAL = PUFW.IDFILIAL
                                    INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                    INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = PUFW.IDPERFILACESSOWEB 
                                    WHERE PUFW.IDUSUARIO = {Contexto.Instance.IDUsuario}
                                    AND CURRENT_DATE BETWEEN PUFW.DATAINICIOVIGENCIA AND COALESCE(PUFW.DATAFIMVIGENCIA, DATE('9999-12-31'))
                                    AND PAW.AMBIENTE = 'W'
                                ))";

                string periodo;
                string descricaoStr = "";

                // Nullable ToString gives the same culture-formatted text as the value itself, so
                // the same ten-character cut applies.
                var inicioPeriodoStr = inicioPeriodo.HasValue ? inicioPeriodo.ToString().Substring(0, 10).Replace("/", "-") : DateTimeMinValueToPostgre;
                var fimPeriodoStr = fimPeriodo.HasValue ? fimPeriodo.ToString().Substring(0, 10).Replace("/", "-") : DateTimeMaxValueToPostgre;

                // Start filter: keeps quotas whose validity starts on or after the given date.
                var whereDataInicioPeriodo = !inicioPeriodo.HasValue ? "" : " AND DATE('"+ inicioPeriodoStr + "') <= PVC.DATAINICIOVIGENCIA  ";
                // End filter: a quota with no end date is compared as DateTimeMaxValueToPostgre,
                // so it only passes when the given end date reaches that maximum.
                var whereDataFimPeriodo = !fimPeriodo.HasValue ? "" : " AND DATE('" + fimPeriodoStr + "') >= COALESCE(PVC.DATAFIMVIGENCIA, DATE('"+ DateTimeMaxValueToPostgre + "')) ";

                // An explicit branch list replaces the user-profile restriction entirely, so
                // quotas with no branch row are no longer kept in this case.
                if (filial.Count > 0)
                {
                    // Branch IDs are joined into the SQL text, e.g. branches 3 and 7 give " AND
                    // PVCF.IDFILIAL IN (3,7) ".
                    whereUsuario = " AND PVCF.IDFILIAL IN (" + string.Join(",", filial.Select(x => { return x.IDFilial; } )) + ") ";
                }

                // Wrapping in "1 = 1" keeps the group valid when both date fragments are empty.
                periodo = $@" AND 
                                (
                                    1 = 1
                                    {whereDataInicioPeriodo}
                                    {whereDataFimPeriodo}
                                )
                                ";
                // A null descricao also passes this test; the parameter then becomes "%%", which
                // matches every non-null description.
                if (descricao != "")
                {
                    descricaoStr = " AND PVC.DESCRICAO ILIKE @DESCRICAO";
                }

                // DISTINCT is needed because the left join to PEDIDOVENDACOTAFILIAL yields one row
                // per branch of a quota.
                oSQL.SQL = $@"SELECT DISTINCT
                                PVC.IDPEDIDOVENDACOTA, PVC.CODIGO, PVC.DATAINICIOVIGENCIA, PVC.DATAFIMVIGENCIA, PVC.DESCRICAO, PVC.SITUACAO
                                FROM PEDIDOVENDACOTA PVC
                                LEFT JOIN PEDIDOVENDACOTAFILIAL PVCF ON PVC.IDPEDIDOVENDACOTA = PVCF.IDPEDIDOVENDACOTA
                                LEFT JOIN FILIAL F ON F.IDFILIAL = PVCF.IDFILIAL
                                LEFT JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                            
                                WHERE 1 = 1
                                {whereUsuario}
                                {periodo}
                                {descricaoStr}
                                ";

                if (descricao != "")
                {
                    // PostgreSQL ILIKE with % on both sides matches the text anywhere in the
                    // description, ignoring case.
                    oSQL.ParamByName["DESCRICAO"] = "%" + descricao + "%";
                }

                return oSQL.Open<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCota>();
            }
        }

        /// <summary>
        /// A null or empty array builds no WHERE, so every quota is returned.
        /// </summary>
        public List<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCota> GetListCota(long[] arrayIdPedidoVendaCota)
        {
            string lista = "";
            string where = "";
            if (arrayIdPedidoVendaCota != null && arrayIdPedidoVendaCota.Any())
            {
                // IDs are joined into the SQL text, e.g. {4, 9} gives " WHERE IDPEDIDOVENDACOTA IN
                // (4,9)".
                lista = string.Join(",", arrayIdPedidoVendaCota);
                where = " WHERE IDPEDIDOVENDACOTA IN (" + lista + ")";
            }


            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, where);

                return oSQL.Open<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCota>();
            }
        }

        /// <summary>
        /// The where text is appended verbatim after the FROM clause, so callers must pass either
        /// an empty string or a fragment that begins with WHERE.
        /// </summary>
        private static void PreparaSQLGet(ISQLQuery oSQL, string where = "")
        {   
            oSQL.SQL = $@"SELECT
                                IDPEDIDOVENDACOTA,
                                CODIGO,
                                DATAINICIOVIGENCIA,
                                DATAFIMVIGENCIA,
                                DESCRICAO,
                                SITUACAO
                            FROM PEDIDOVENDACOTA
                                {where}";
        }

        /// <summary>
        /// Lists the product lines of one quota with their full and remaining quantities, newest
        /// validity start first, then by product ID.
        /// </summary>
        public List<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCotaProduto> GetListProdutoCota(long IDPedidoVendaCota)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT DISTINCT
                                    PRODUTO.IDPEDIDOVENDACOTAPRODUTO,
                                    PRODUTO.IDPEDIDOVENDACOTA,
                                    PRODUTO.IDPRODUTO,
                                    PRODUTO.QUANTIDADE,
                                    PRODUTO.QUANTIDADERESTANTE,
                                    PRODUTO.DATAINICIOVIGENCIA,
                                    PRODUTO.DATAFIMVIGENCIA
                                FROM PEDIDOVENDACOTAPRODUTO PRODUTO
                               WHERE PRODUTO.IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA 
                                 ORDER BY DATAINICIOVIGENCIA DESC, PRODUTO.IDPRODUTO";

                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;

                return oSQL.Open<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCotaProduto>();
            }
        }

        /// <summary>
        /// IDsFiliais must not be null, because Length is read before anything else.
        /// </summary>
        public List<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCotaProduto> GetPRODUTO_DETALHAMENTO(long IDProduto, long[] IDsFiliais, long IDPedidoVendaCota)
        {
            // An empty array would produce "IN ()", which is invalid SQL; -1 matches no branch, so
            // only quotas without any branch row remain.
            if (IDsFiliais.Length == 0)
            {
                IDsFiliais = new long[] { -1 };
            } 
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Only finalized orders that have a finalization date and movements not flagged as
                // excluded are included; PROCESSADO values other than 0 and 1 give a null
                // SITUACAO.
                oSQL.SQL = $@"SELECT DATE(PV.DATAFINALIZACAO) AS DATA,
                            PVCP.IDPEDIDOVENDACOTAPRODUTO, 
                            PV.CODIGO AS NPEDIDO, 
                            UPPER(U.NOME) AS RESPONSAVEL,
                            UPPER(P.NOME) AS CLIENTE,
                            PVCM.QUANTIDADEUTILIZADA AS QTDEVENDIDA,

                            CASE
	                            WHEN PVCM.PROCESSADO = 0 THEN 'A PROCESSAR'
	                            WHEN PVCM.PROCESSADO = 1 THEN 'PROCESSADO'
                            END AS SITUACAO, 
                            PVCP.IDPRODUTO,
                            PVCP.QUANTIDADE,
                            PVCP.QUANTIDADERESTANTE

                            FROM PEDIDOVENDA PV
                            INNER JOIN ATENDIMENTO A ON PV.IDATENDIMENTO = A.IDATENDIMENTO
                            INNER JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO 
                            INNER JOIN PARCEIRO P ON A.IDPARCEIRO = P.IDPARCEIRO
                            INNER JOIN ITEMPEDIDOVENDA IPV ON PV.IDPEDIDOVENDA = IPV.IDPEDIDOVENDA
                            INNER JOIN PEDIDOVENDACOTAMOVIMENTO PVCM ON PVCM.IDPEDIDOVENDA = PV.IDPEDIDOVENDA
                            INNER JOIN PEDIDOVENDACOTAPRODUTO PVCP ON PVCP.IDPEDIDOVENDACOTAPRODUTO = PVCM.IDPEDIDOVENDACOTAPRODUTO
                            INNER JOIN PEDIDOVENDACOTA PVC ON PVC.IDPEDIDOVENDACOTA = PVCP.IDPEDIDOVENDACOTA
                            LEFT JOIN PEDIDOVENDACOTAFILIAL PVCF ON PVC.IDPEDIDOVENDACOTA = PVCF.IDPEDIDOVENDACOTA
                            WHERE PV.FINALIZADO = 1 AND PV.DATAFINALIZACAO IS NOT NULL 
                            AND (PVCF.IDFILIAL IS NULL OR PVCF.IDFILIAL IN ({string.Join(",", IDsFiliais)}) )
                            AND PVCP.IDPRODUTO = @IDPRODUTO AND PVC.IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA
                            AND PVCM.EXCLUIDO = 0
                            GROUP BY 1,2,3,4,5,6,7,8,9";

                // Product and quota IDs are bound as parameters, while the branch list is joined
                // into the SQL text above.
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;

                return oSQL.Open<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCotaProduto>();
            }
        }

        /// <summary>
        /// Same query as the overload above minus the product filter, so it returns movements for
        /// every product of the quota; IDsFiliais must not be null here either.
        /// </summary>
        public List<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCotaProduto> GetPRODUTO_DETALHAMENTO(long[] IDsFiliais, long IDPedidoVendaCota)
        {
            if (IDsFiliais.Length == 0)
            {
                IDsFiliais = new long[] { -1 };
            }
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // GROUP BY on the first nine output columns merges the duplicate rows that the
                // joins produce, such as one row per order item and one per quota branch.
                oSQL.SQL = $@"SELECT DATE(PV.DATAFINALIZACAO) AS DATA,
                            PVCP.IDPEDIDOVENDACOTAPRODUTO, 
                            PV.CODIGO AS NPEDIDO, 
                            UPPER(U.NOME) AS RESPONSAVEL,
                            UPPER(P.NOME) AS CLIENTE,
                            PVCM.QUANTIDADEUTILIZADA AS QTDEVENDIDA,

                            CASE
	                            WHEN PVCM.PROCESSADO = 0 THEN 'A PROCESSAR'
	                            WHEN PVCM.PROCESSADO = 1 THEN 'PROCESSADO'
                            END AS SITUACAO, 
                            PVCP.IDPRODUTO,
                            PVCP.QUANTIDADE,
                            PVCP.QUANTIDADERESTANTE

                            FROM PEDIDOVENDA PV
                            INNER JOIN ATENDIMENTO A ON PV.IDATENDIMENTO = A.IDATENDIMENTO
                            INNER JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO 
                            INNER JOIN PARCEIRO P ON A.IDPARCEIRO = P.IDPARCEIRO
                            INNER JOIN ITEMPEDIDOVENDA IPV ON PV.IDPEDIDOVENDA = IPV.IDPEDIDOVENDA
                            INNER JOIN PEDIDOVENDACOTAMOVIMENTO PVCM ON PVCM.IDPEDIDOVENDA = PV.IDPEDIDOVENDA
                            INNER JOIN PEDIDOVENDACOTAPRODUTO PVCP ON PVCP.IDPEDIDOVENDACOTAPRODUTO = PVCM.IDPEDIDOVENDACOTAPRODUTO
                            INNER JOIN PEDIDOVENDACOTA PVC ON PVC.IDPEDIDOVENDACOTA = PVCP.IDPEDIDOVENDACOTA
                            LEFT JOIN PEDIDOVENDACOTAFILIAL PVCF ON PVC.IDPEDIDOVENDACOTA = PVCF.IDPEDIDOVENDACOTA
                            WHERE PV.FINALIZADO = 1 AND PV.DATAFINALIZACAO IS NOT NULL 
                            AND (PVCF.IDFILIAL IS NULL OR PVCF.IDFILIAL IN ({string.Join(",", IDsFiliais)}) )
                            AND PVC.IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA
                            AND PVCM.EXCLUIDO = 0
                            GROUP BY 1,2,3,4,5,6,7,8,9";
                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;

                return oSQL.Open<ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCotaProduto>();
            }
        }
    }
}
