/*
 * Reads and writes PEDIDOVENDACOTAPRODUTO rows, keyed by quota and product, using the inherited
 * generic DAO for loading by key, saving and deleting, and hand-written SQL for everything else.
 * Each query method opens its own SQL object bound to the DAO's transaction, sets named
 * parameters, and maps the result rows to entities or containers. Two private builders produce the
 * product-lookup query: one limits it to a given branch, the other to quotas that have no branch
 * row. Each public lookup has a sync and an async twin that share the same builder.
 */
using CRM.DAO;
using CRM.DAO.utils.Attributes;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PedidoVendaCotaProdutoDAO : AbstractDAO<PedidoVendaCotaProduto>
    {
        public PedidoVendaCotaProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB,Controller) {

        }

        public async Task<PedidoVendaCotaProduto> GetAsync(long IDPedidoVendaCotaProduto)
        {
            return await this.GetGenericAsync(IDPedidoVendaCotaProduto, null, null);
        }

        public async Task<PedidoVendaCotaProduto> GetNovoVigenteAsync(long IDPedidoVendaCota, long IDProduto)
        {
            // Every query here uses the same flags and disposes the SQL object through using when
            // the call ends.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                // A row with a null DATAFIMVIGENCIA counts as valid up to CURRENT_DATE. If several
                // rows match, only the first one read is returned, and null is returned when none
                // match.
                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @"
                                FROM PEDIDOVENDACOTAPRODUTO
                               WHERE IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA
                                 AND IDPRODUTO = @IDPRODUTO
                                 AND DATE(@DATA) BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA,CURRENT_DATE)";

                // .Date drops the time of day, so the validity check is by calendar day and uses
                // the current date from Contexto, not a date from the caller.
                oSQL.ParamByName["DATA"] = Contexto.Instance.DataHoraAtual.Date;
                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return await oSQL.OpenFirstOrDefaultAsync<PedidoVendaCotaProduto>(false);
            }
        }

        /// <summary>
        /// Synchronous twin of GetListPorPedidoVendaCotaAsync. It returns every row of the quota
        /// whatever its validity dates.
        /// </summary>
        public List<PedidoVendaCotaProduto> GetListPorPedidoVendaCota(long IDPedidoVendaCota)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @"
                                FROM PEDIDOVENDACOTAPRODUTO
                               WHERE IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA";

                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;
                return oSQL.Open<PedidoVendaCotaProduto>();
            }
        }

        public async Task<List<PedidoVendaCotaProduto>> GetListPorPedidoVendaCotaAsync(long IDPedidoVendaCota)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @"
                                FROM PEDIDOVENDACOTAPRODUTO
                               WHERE IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA";

                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;
                return await oSQL.OpenAsync<PedidoVendaCotaProduto>(false);
            }
        }

        public void Salvar(PedidoVendaCotaProduto PedidoVendaCotaProduto)
        {
            this.SaveChanges(PedidoVendaCotaProduto);
        }

        public async Task SalvarAsync(PedidoVendaCotaProduto PedidoVendaCotaProduto)
        {
            await this.SaveChangesAsync(PedidoVendaCotaProduto);
        }

        public void Excluir(long IDPedidoVendaCotaProduto)
        {
            this.Remove(IDPedidoVendaCotaProduto);
        }

        /// <summary>
        /// Changes only QUANTIDADERESTANTE through a direct UPDATE, bypassing SaveChanges, so the
        /// row's other columns stay as they are. An ID that matches no row updates nothing.
        /// </summary>
        public void AtualizarQuantidadeRestante(long IDPedidoVendaCotaProduto, decimal QuantidadeRestante)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = "UPDATE PEDIDOVENDACOTAPRODUTO SET QUANTIDADERESTANTE = @QUANTIDADERESTANTE WHERE IDPEDIDOVENDACOTAPRODUTO = @IDPEDIDOVENDACOTAPRODUTO ";
                oSQL.ParamByName["IDPEDIDOVENDACOTAPRODUTO"] = IDPedidoVendaCotaProduto;
                oSQL.ParamByName["QUANTIDADERESTANTE"] = QuantidadeRestante;
                oSQL.ExecSQL();

            }
        }

        /// <summary>
        /// Finds the product's quota line for one branch on a given day. Pending use is reported in
        /// QUANTIDADEAPROCESSAR, separate from the stored QUANTIDADERESTANTE, so the two can be
        /// combined by the caller.
        /// </summary>
        public async Task<ContainerPedidoVendaCotaConsulta> GetProdutoByParametrosAsync(long IDFilial, DateTime DataUtilizacao, long? IDTabelaDePreco, long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = this.SQLGetProdutoByParametros(IDTabelaDePreco);
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["DATAUTILIZACAO"] = DataUtilizacao.Date;
                // Bound even when null. The SQL refers to @IDTABELADEPRECO only when the id is not
                // null.
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                // ?. covers a null list. The query has no ORDER BY, so when several quotas match,
                // which row comes first is not fixed.
                return (await oSQL.OpenAsync<ContainerPedidoVendaCotaConsulta>(false))?.FirstOrDefault();
            }
        }

        public ContainerPedidoVendaCotaConsulta GetProdutoByParametros(long IDFilial, DateTime DataUtilizacao, long? IDTabelaDePreco, long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = this.SQLGetProdutoByParametros(IDTabelaDePreco);
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["DATAUTILIZACAO"] = DataUtilizacao.Date;
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return oSQL.Open<ContainerPedidoVendaCotaConsulta>()?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Same lookup as GetProdutoByParametrosAsync, but only quotas with no
        /// PEDIDOVENDACOTAFILIAL row qualify, so no IDFILIAL parameter is bound.
        /// </summary>
        public async Task<ContainerPedidoVendaCotaConsulta> GetProdutoSemFilialByParametrosAsync(DateTime DataUtilizacao, long? IDTabelaDePreco, long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = this.SQLGetProdutoSemFilialByParametros(IDTabelaDePreco);
                oSQL.ParamByName["DATAUTILIZACAO"] = DataUtilizacao.Date;
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return (await oSQL.OpenAsync<ContainerPedidoVendaCotaConsulta>(false))?.FirstOrDefault();
            }
        }

        public ContainerPedidoVendaCotaConsulta GetProdutoSemFilialByParametros(DateTime DataUtilizacao, long? IDTabelaDePreco, long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = this.SQLGetProdutoSemFilialByParametros(IDTabelaDePreco);
                oSQL.ParamByName["DATAUTILIZACAO"] = DataUtilizacao.Date;
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return oSQL.Open<ContainerPedidoVendaCotaConsulta>()?.FirstOrDefault();
            }
        }

        /// <summary>
        /// With no price table given, only quotas with no price-table row (or a null
        /// IDTABELADEPRECO in it) match. With an id, quotas linked to that table also match,
        /// alongside the unlinked ones.
        /// </summary>
        private string SQLGetProdutoByParametros(long? IDTabelaDePreco)
        {            
            string sqlTabPreco = "CT.IDTABELADEPRECO IS NULL";

            if (IDTabelaDePreco != null)
            {
                sqlTabPreco = "(CT.IDTABELADEPRECO = @IDTABELADEPRECO OR CT.IDTABELADEPRECO IS NULL)";
            }

            // Both the quota and its product line must be valid on the requested day, and the
            // quota must have SITUACAO 2. Movements join only while PROCESSADO is null or 0, so a
            // line with no pending movement still appears, with 0. GROUP BY 1..6 groups on the six
            // plain columns so SUM totals movements per product line. Example: QUANTIDADE 100,
            // QUANTIDADERESTANTE 40 and unprocessed movements of 5 and 10 give
            // QUANTIDADEAPROCESSAR 15.
            return @"SELECT
                            CP.IDPRODUTO,
                            CP.IDPEDIDOVENDACOTAPRODUTO,
	                        CP.BLOQUEIADESCONTOS,
	                        CP.BLOQUEIAVALORUNITARIO,
	                        CP.QUANTIDADE,
	                        COALESCE(CP.QUANTIDADERESTANTE,0) AS QUANTIDADERESTANTE,
	                        COALESCE(SUM(CM.QUANTIDADEUTILIZADA),0) AS QUANTIDADEAPROCESSAR
                            FROM PEDIDOVENDACOTA C
                                INNER JOIN PEDIDOVENDACOTAFILIAL CF ON C.IDPEDIDOVENDACOTA = CF.IDPEDIDOVENDACOTA 
                                INNER JOIN PEDIDOVENDACOTAPRODUTO CP ON C.IDPEDIDOVENDACOTA = CP.IDPEDIDOVENDACOTA
                                LEFT JOIN PEDIDOVENDACOTATABELADEPRECO CT ON C.IDPEDIDOVENDACOTA = CT.IDPEDIDOVENDACOTA
                                LEFT JOIN PEDIDOVENDACOTAMOVIMENTO CM ON CP.IDPEDIDOVENDACOTAPRODUTO = CM.IDPEDIDOVENDACOTAPRODUTO AND (CM.PROCESSADO IS NULL OR CM.PROCESSADO = 0)
                                WHERE CF.IDFILIAL = @IDFILIAL
                                AND C.SITUACAO = 2 
                                AND DATE(@DATAUTILIZACAO) BETWEEN DATE(C.DATAINICIOVIGENCIA) AND DATE(COALESCE(C.DATAFIMVIGENCIA,CURRENT_DATE))
                                AND DATE(@DATAUTILIZACAO) BETWEEN DATE(CP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CP.DATAFIMVIGENCIA,CURRENT_DATE))
                                AND CP.IDPRODUTO = @IDPRODUTO 
                                AND " + sqlTabPreco + @"
                            GROUP BY 1,2,3,4,5,6";
        }

        /// <summary>
        /// Differs from SQLGetProdutoByParametros only in the branch join. It is a LEFT JOIN
        /// filtered on CF.IDFILIAL is null, so only quotas with no branch row remain.
        /// </summary>
        private string SQLGetProdutoSemFilialByParametros(long? IDTabelaDePreco)
        {
            string sqlTabPreco = "CT.IDTABELADEPRECO IS NULL";

            if (IDTabelaDePreco != null)
            {
                sqlTabPreco = "(CT.IDTABELADEPRECO = @IDTABELADEPRECO OR CT.IDTABELADEPRECO IS NULL)";
            }

            return @"SELECT
                            CP.IDPRODUTO,
                            CP.IDPEDIDOVENDACOTAPRODUTO,
	                        CP.BLOQUEIADESCONTOS,
	                        CP.BLOQUEIAVALORUNITARIO,
	                        CP.QUANTIDADE,
	                        COALESCE(CP.QUANTIDADERESTANTE,0) AS QUANTIDADERESTANTE,
	                        COALESCE(SUM(CM.QUANTIDADEUTILIZADA),0) AS QUANTIDADEAPROCESSAR
                            FROM PEDIDOVENDACOTA C
                                LEFT JOIN PEDIDOVENDACOTAFILIAL CF ON C.IDPEDIDOVENDACOTA = CF.IDPEDIDOVENDACOTA 
                                INNER JOIN PEDIDOVENDACOTAPRODUTO CP ON C.IDPEDIDOVENDACOTA = CP.IDPEDIDOVENDACOTA
                                LEFT JOIN PEDIDOVENDACOTATABELADEPRECO CT ON C.IDPEDIDOVENDACOTA = CT.IDPEDIDOVENDACOTA
                                LEFT JOIN PEDIDOVENDACOTAMOVIMENTO CM ON CP.IDPEDIDOVENDACOTAPRODUTO = CM.IDPEDIDOVENDACOTAPRODUTO AND (CM.PROCESSADO IS NULL OR CM.PROCESSADO = 0)
                                WHERE CF.IDFILIAL is null
                                AND C.SITUACAO = 2 
                                AND DATE(@DATAUTILIZACAO) BETWEEN DATE(C.DATAINICIOVIGENCIA) AND DATE(COALESCE(C.DATAFIMVIGENCIA,CURRENT_DATE))
                                AND DATE(@DATAUTILIZACAO) BETWEEN DATE(CP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CP.DATAFIMVIGENCIA,CURRENT_DATE))
                                AND CP.IDPRODUTO = @IDPRODUTO 
                                AND " + sqlTabPreco + @"
                            GROUP BY 1,2,3,4,5,6";
        }

    }
}
