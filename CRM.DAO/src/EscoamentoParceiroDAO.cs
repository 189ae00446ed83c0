/*
 * Stores and queries a partner's product-outflow records in ESCOAMENTOPARCEIRO, together with
 * their product rows and monthly periods. The synchronous and asynchronous Get share
 * PreparaSQLGet, so both build the same SQL. Salvar stamps creation data before the generic save
 * when the record is new. CancelarEscoamento changes only the status column. The other queries
 * return partner or product ids linked to given users, rows for one record or partner, and a
 * report list filtered by branch, user, partner, product, status and month range.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class EscoamentoParceiroDAO : AbstractDAO<EscoamentoParceiro>
    {
        public EscoamentoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDEscoamentoParceiro = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM ESCOAMENTOPARCEIRO
                           WHERE 1 = 1 ";
            if (IDEscoamentoParceiro != null)
            {
                oSQL.SQL += @" AND IDESCOAMENTOPARCEIRO = @IDESCOAMENTOPARCEIRO ";
                oSQL.ParamByName["IDESCOAMENTOPARCEIRO"] = IDEscoamentoParceiro;
            }
        }

        /// <summary>
        /// Passing no id returns the first row of the unfiltered table rather than nothing.
        /// OpenFirstOrDefault gives the type's default when no row matches.
        /// </summary>
        public EscoamentoParceiro Get(long? IDEscoamentoParceiro = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {                
                PreparaSQLGet(oSQL, IDEscoamentoParceiro);
                return oSQL.OpenFirstOrDefault<EscoamentoParceiro>();
            }
        }

        public async System.Threading.Tasks.Task<EscoamentoParceiro> GetAsync(long? IDEscoamentoParceiro = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGet(oSQL, IDEscoamentoParceiro);
                return await oSQL.OpenFirstOrDefaultAsync<EscoamentoParceiro>();
            }
        }

        public List<long> GetParceirosComVinculoEscoamento(List<long> ListIDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The user ids are comma-joined straight into the IN list, so ids 3 and 8 give IN
                // (3,8). DISTINCT returns each partner once, even when several of those users
                // registered outflows for it.
                oSQL.SQL = "SELECT DISTINCT\r\n" +
                                    "IDPARCEIRO\r\n" +
                                    "FROM ESCOAMENTOPARCEIRO \r\n" +
                                   "WHERE  IDUSUARIOCADASTRO IN (" + string.Join(",", ListIDUsuario) + ")";

                
                return oSQL.Open<long>();
            }
        }

        public List<long> GetProdutosComVinculoEscoamento(List<long> ListIDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Although the join is LEFT, the WHERE test on PP.IDUSUARIOCADASTRO discards
                // outflows that have no product rows. The id list is checked against the product
                // row's registering user, not the outflow's.
                oSQL.SQL = "SELECT DISTINCT\r\n" +
                                    "PP.IDPRODUTO\r\n" +
                                    "FROM ESCOAMENTOPARCEIRO E\r\n" +
                                    "LEFT JOIN ESCOAMENTOPRODUTO PP ON E.IDESCOAMENTOPARCEIRO = PP.IDESCOAMENTOPARCEIRO\r\n" +
                                    "WHERE PP.IDUSUARIOCADASTRO IN(" + string.Join(",", ListIDUsuario) + ")";

                return oSQL.Open<long>();
            }
        }

        public List<EscoamentoParceiro> GetCustomerShare(long IDEscoamentoParceiro)
        {

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The id is formatted into the SQL text rather than bound as a parameter. Every
                // listed column of each matching row is returned, as a list.
                oSQL.SQL = string.Format(@"SELECT  IDESCOAMENTOPARCEIRO,
                                      IDPARCEIRO,
                                      IDPROPRIEDADE,
                                      VENDADIRETA,
                                      IDPARCEIROCANAL,
                                      DATAHORAINICIO,
                                      DATAHORATERMINO,
                                      IDSAFRA,
                                      QUANTIDADEESCOADA,
                                      POTENCIAL,
                                      QUANTIDADEPOTENCIAL,
                                      VALORESCOADO,
                                      CUSTOMERSHARE,
                                      QUANTIDADECUSTOMERSHARE,
                                      OBSERVACAO,
                                      IDUSUARIOCADASTRO,
                                      DATAHORACADASTRO
                                 FROM ESCOAMENTOPARCEIRO 
                                 WHERE IDESCOAMENTOPARCEIRO = {0} ", IDEscoamentoParceiro);
                return oSQL.Open<EscoamentoParceiro>();

            }
        }

        public async Task<List<EscoamentoParceiro>> GetEscoamentoPorIdParceiroAsync(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Only IDESCOAMENTOPARCEIRO and STATUS are selected, so the other properties of
                // the returned objects are not loaded from the row. Only rows with STATUS = 1 for
                // the partner are kept.
                oSQL.SQL = string.Format(@"SELECT  IDESCOAMENTOPARCEIRO,  
                                      STATUS
                                 FROM ESCOAMENTOPARCEIRO 
                                 WHERE IDPARCEIRO = {0} 
                                 AND STATUS = 1", IDParceiro);

                return await oSQL.OpenAsync<EscoamentoParceiro>();
            }
        }

        public async Task Salvar(EscoamentoParceiro EscoamentoParceiro)
        {

            // The creation stamps (time, user and branch from Contexto.Instance) are set only when
            // the record does not exist yet. Saving an existing record leaves those properties as
            // the caller passed them.
            if (!await GetGenericExistsAsync(EscoamentoParceiro))
            {
                EscoamentoParceiro.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                EscoamentoParceiro.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                EscoamentoParceiro.IDFilialCadastro = Contexto.Instance.IDFilial;

            }

            await SaveChangesAsync(EscoamentoParceiro);
            }
        public async Task<List<EscoamentoParceiro>> GetListConsultaRelatorio(ContainerConsultaEscoamentoParam containerConsultaEscoamentoParam)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The four id lists become comma-joined IN clauses, and a NULL IDFILIALCADASTRO
                // also passes the branch test. PERIODO is MM/YYYY text, and both bounds go through
                // TO_DATE with the same mask, so the end month itself is included. Because of the
                // inner joins, an outflow appears once per matching product-period row.
                oSQL.SQL = @"  SELECT 
                                    " + GetStringPersistableAttributes("EP") + @"
                                FROM
                                    ESCOAMENTOPARCEIRO EP
                                INNER JOIN ESCOAMENTOPRODUTO EPP ON EP.IDESCOAMENTOPARCEIRO = EPP.IDESCOAMENTOPARCEIRO
                                INNER JOIN ESCOAMENTOPRODUTOPERIODO EPPP ON EPP.IDESCOAMENTOPRODUTO = EPPP.IDESCOAMENTOPRODUTO
                                WHERE (EP.IDFILIALCADASTRO IN (" + string.Join(",", containerConsultaEscoamentoParam.ListFilialEntidade.Select(x => x.IDFilial)) + @") OR EP.IDFILIALCADASTRO IS NULL)
                                AND EP.IDUSUARIOCADASTRO IN (" + string.Join(",", containerConsultaEscoamentoParam.ListUsuarioEntidade.Select(x => x.IDUsuario)) + @")
                                AND EP.IDPARCEIRO IN (" + string.Join(",", containerConsultaEscoamentoParam.ListParceiroEntidade.Select(x => x.IDParceiro)) + @")
                                AND EPP.IDPRODUTO IN (" + string.Join(",", containerConsultaEscoamentoParam.ListProdutoEntidade.Select(x => x.IDProduto)) + @")
                                AND EP.STATUS = @STATUS
                                AND TO_DATE(EPPP.PERIODO, 'MM/YYYY') BETWEEN TO_DATE(@MESANOINICIO, 'MM/YYYY') AND TO_DATE(@MESANOFIM, 'MM/YYYY')";

                oSQL.ParamByName["STATUS"] = containerConsultaEscoamentoParam.Status;
                oSQL.ParamByName["MESANOINICIO"] = containerConsultaEscoamentoParam.MesAnoInicio;
                oSQL.ParamByName["MESANOFIM"] = containerConsultaEscoamentoParam.MesAnoFim;
                

                return await oSQL.OpenAsync<EscoamentoParceiro>();

            }
        }

        public async Task Excluir(long IDEscoamentoParceiro)
        {
            // There is no await, so Remove runs before the method returns. Any exception it throws
            // is carried by the returned task instead of being thrown at the call.
            Remove(IDEscoamentoParceiro);
        }

        public void CancelarEscoamento(long IDEscoamentoParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The cancelled status is the enum's integer value formatted into the text, while
                // the id is bound as a parameter. Only STATUS changes, and the row stays in the
                // table.
                oSQL.SQL = string.Format(@"UPDATE ESCOAMENTOPARCEIRO SET STATUS = {0} WHERE IDESCOAMENTOPARCEIRO = @IDESCOAMENTOPARCEIRO", (int)EscoamentoParceiro.EnumStatusEscoamento.Cancelado);
                oSQL.ParamByName["IDESCOAMENTOPARCEIRO"] = IDEscoamentoParceiro;
                oSQL.ExecSQL();
            }
        }
    
        /// <summary>
        /// The code the next product-outflow record takes: one above the highest numeric code
        /// stored (1 when there is none).
        /// </summary>
        public async Task<long> GetNextCodigoAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // CODIGO is cast to INTEGER before MAX, so codes compare as numbers. With codes 9
                // and 10 the result is 11, where comparing the text would give 10.
                oSQL.SQL = "SELECT COALESCE(MAX(CAST(CODIGO AS INTEGER)), 0) + 1 FROM ESCOAMENTOPARCEIRO";
                return await oSQL.OpenFirstOrDefaultAsync<long>();
            }
        }
    }
}
