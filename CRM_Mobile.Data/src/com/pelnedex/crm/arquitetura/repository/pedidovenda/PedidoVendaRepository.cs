/*
 * Reads and writes sales orders (PEDIDOVENDA) and their report data in the local SQLite database
 * through one lazily created shared instance. List queries start from the per-user location
 * subquery in SP_LOCALPORUSUARIO, with @IDUSUARIO replaced by the current user, and join it as a
 * portfolio of visible locations or partners. Optional filters are appended as "AND" fragments
 * whose "?" values are pushed into a parameter list in the same order. Salvar picks insert or
 * update from ExistePedidoVenda; on insert it first assigns the id, the registration time and a
 * code built by GetProximoCodigoPedidoSmart and checked by VerificarCodigo. The report getters
 * each return one block of a printed order (header, client, products, identification) for a single
 * order id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.pedidovenda;
using CRM_Mobile.Domain;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.pedidovenda
{
    /// <summary>
    /// Classe que implementa a classe de respositório do Pedido de Venda
    /// </summary>
    public class PedidoVendaRepository : Repository
    {
        private string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

        /// <summary>
        /// Holds the single repository object. It is created on the first read of Instance, and
        /// every later read returns it, so SP_LOCALPORUSUARIO is read from the attribute only when
        /// that object is built.
        /// </summary>
        private static PedidoVendaRepository _Instance;

        /// <summary>
        /// Auxilia no acesso ao banco de dados do SQLITE. Padrão SINGLETON
        /// </summary>
        public static PedidoVendaRepository Instance
        {
            get
            {
                // The first caller builds the instance; no lock is taken around this check.
                if (_Instance == null)
                {
                    _Instance = new PedidoVendaRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Cached SQL expression for the billing location label. Once set it is never cleared, so
        /// configuration changes after the first use do not affect it.
        /// </summary>
        private static string _CAMPO_DESCRICAO_LOCAL_FATURAMENTO;
        /// <summary>
        /// Builds the label expression on first use and reuses it afterwards. It refers to the
        /// aliases LF, CLF and UFLF, so it only works inside a query that joins LOCAL, CIDADE and
        /// UNIDADEFEDERATIVA under those names, as GetPedidoVendaAsync does.
        /// </summary>
        private static string CAMPO_DESCRICAO_LOCAL_FATURAMENTO
        {
            get
            {
                // The value is non-empty after the first call, so both configuration reads below
                // run at most once per process.
                if (string.IsNullOrEmpty(_CAMPO_DESCRICAO_LOCAL_FATURAMENTO))
                {
                    // Plain description is the fallback when neither display option is on or when
                    // a lookup below throws.
                    _CAMPO_DESCRICAO_LOCAL_FATURAMENTO = "LF.DESCRICAO";

                    // An exception from either configuration read is swallowed, and the field
                    // keeps whatever expression was built up to that point. For example, if the
                    // CNPJ step succeeds and the city lookup throws, the CNPJ form is kept.
                    try
                    {
                        // With CNPJ display on, a location with a null or empty CNPJ shows only
                        // its description; otherwise it shows "CNPJ - description", using an empty
                        // string when the description is null.
                        if (MobileContext.Instance.exibeCNPJnoLocal())
                        {
                            _CAMPO_DESCRICAO_LOCAL_FATURAMENTO = @"CASE 
                                                                     WHEN COALESCE(LF.CNPJ, '') = '' THEN LF.DESCRICAO 
                                                                     ELSE TRIM(LF.CNPJ || ' - ' || COALESCE(LF.DESCRICAO, '')) 
                                                                   END";
                        }

                        // Wraps the previous expression rather than replacing it. In SQLite, ||
                        // with a NULL gives NULL, so a missing city or missing state falls back to
                        // the inner expression. Example: city "Rio Verde", state "GO", plain
                        // description "Matriz" gives "Rio Verde/GO - Matriz".
                        if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL, "1"))
                        {
                            _CAMPO_DESCRICAO_LOCAL_FATURAMENTO = @"CASE 
                                                                      WHEN (CLF.DESCRICAO || '/' || UFLF.SIGLA) IS NULL THEN " + _CAMPO_DESCRICAO_LOCAL_FATURAMENTO + @" 
                                                                      ELSE (CLF.DESCRICAO || '/' || UFLF.SIGLA) || ' - ' || " + _CAMPO_DESCRICAO_LOCAL_FATURAMENTO + @" 
                                                                    END";
                        }
                    }
                    catch { }
                }

                return _CAMPO_DESCRICAO_LOCAL_FATURAMENTO;
            }
        }

        /// <summary>
        /// Cached SQL expression for the delivery location label, built and kept the same way as
        /// the billing one.
        /// </summary>
        private static string _CAMPO_DESCRICAO_LOCAL_ENTREGA;
        /// <summary>
        /// Same construction as CAMPO_DESCRICAO_LOCAL_FATURAMENTO, but over the aliases LE, CLE and
        /// UFLE, which the single-order query joins for the delivery location.
        /// </summary>
        private static string CAMPO_DESCRICAO_LOCAL_ENTREGA
        {
            get
            {
                // After the first build this is always non-empty, so the expression is computed
                // once.
                if (string.IsNullOrEmpty(_CAMPO_DESCRICAO_LOCAL_ENTREGA))
                {
                    _CAMPO_DESCRICAO_LOCAL_ENTREGA = "LE.DESCRICAO";

                    // A failure in either configuration read leaves the expression built so far in
                    // place.
                    try
                    {
                        if (MobileContext.Instance.exibeCNPJnoLocal())
                        {
                            _CAMPO_DESCRICAO_LOCAL_ENTREGA = @"CASE 
                                                                     WHEN COALESCE(LE.CNPJ, '') = '' THEN LE.DESCRICAO 
                                                                     ELSE TRIM(LE.CNPJ || ' - ' || COALESCE(LE.DESCRICAO, '')) 
                                                                   END";
                        }

                        // The city/state prefix wraps the CNPJ or plain form chosen above. A NULL
                        // city or state drops the prefix.
                        if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL, "1"))
                        {
                            _CAMPO_DESCRICAO_LOCAL_ENTREGA = @"CASE 
                                                                      WHEN (CLE.DESCRICAO || '/' || UFLE.SIGLA) IS NULL THEN " + _CAMPO_DESCRICAO_LOCAL_ENTREGA + @" 
                                                                      ELSE (CLE.DESCRICAO || '/' || UFLE.SIGLA) || ' - ' || " + _CAMPO_DESCRICAO_LOCAL_ENTREGA + @" 
                                                                    END";
                        }
                    }
                    catch { }
                }

                return _CAMPO_DESCRICAO_LOCAL_ENTREGA;
            }
        }

        /// <summary>
        /// Retorna uma lista de todos os Pedidos de Venda que estao associados a um atendimento e ao IDPARCEIRO
        /// </summary>
        /// <param name="idParceiro">idParceiro</param>
        /// <param name="dataInicioAtendimento">Data de Início do Atendimento</param>
        /// <param name="codigo">Codigo do Pedido de Venda</param>
        /// <returns>Retorna uma lista do tipo PedidoVenda</returns>
        public async Task<List<PedidoVenda>> GetPedidosVendaAsync(long? idParceiro, DateTime? dataInicioAtendimento, DateTime? data, string codigo, int startRowIndex = 0, int maximumRows = 50)
        {
            // The local copy shadows the field. The user id is substituted on every call, so a
            // user change in MobileContext is picked up without rebuilding the singleton.
            string SP_LOCALPORUSUARIO = this.SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // Values must be added in the same order as their "?" appear in condicoesWhere: start
            // date, then registration date, then code.
            List<object> parametros = new List<object>();

            string condicoesWhere = "";
            if (dataInicioAtendimento.HasValue)
            {
                // Attendances with no start date are kept; otherwise only those starting on or
                // after the given day pass.
                condicoesWhere += " AND (DATE(ATENDIMENTO.DATAINICIO) >= DATE(?) OR ATENDIMENTO.DATAINICIO IS NULL) ";
                parametros.Add(dataInicioAtendimento.Value);
            }

            if (data.HasValue)
            {
                // DATE() on both sides compares only the calendar day, so an order registered at
                // any time on that day matches.
                condicoesWhere += " AND DATE(PEDIDOVENDA.DATACADASTRO) = DATE(?) ";
                parametros.Add(data.Value);
            }

            if (!codigo.IsNullOrEmpty()) // Aceita codigos em Branco.
            {
                // The code is wrapped in % on both sides, so it matches anywhere in the stored
                // code: "123" also matches "9912345".
                condicoesWhere += " AND PEDIDOVENDA.CODIGO LIKE ? ";
                parametros.Add("%" + codigo + "%");
            }

            if (idParceiro.HasValue)
            {
                // The partner id is written into the SQL as a number rather than bound, so it does
                // not take a slot in parametros.
                condicoesWhere += string.Format(" AND ATENDIMENTO.IDPARCEIRO = {0} ", idParceiro.Value);
            }

            // Restricts the list to attendances of the logged-in user. The synchronous
            // GetPedidosVenda adds no such filter.
            condicoesWhere += string.Format(" AND ATENDIMENTO.IDUSUARIO = {0} ", MobileContext.Instance.getIdUsuario());

            // Pairs each location visible to the user with the partner that owns it. The async
            // list joins on the location, and the sync list joins on the partner.
            string qDadosLocaisUsuario = @"SELECT SP_LOC.IDLOCAL,
                                                  LOCAL.IDPARCEIRO
                                             FROM (" + SP_LOCALPORUSUARIO + ") AS SP_LOC" + @"
                                            INNER JOIN LOCAL ON (SP_LOC.IDLOCAL = LOCAL.IDLOCAL)";

            // Status priority runs top down: quota waiting for release (VALIDARCOTA 1, not
            // approved, not finalized), reopened for lack of quota (2), quota waiting for approval
            // (1, finalized and approved), cancelled, open, attended, partially attended, blocked,
            // approved, and otherwise undefined. Example: VALIDARCOTA 1, FINALIZADO 1, APROVADO 1,
            // ATENDIDO 1 shows the quota-approval text, not ATENDIDO. Orders appear only when
            // their billing location is in the user's set. DATACADASTRO here is the attendance
            // start day. VALORTOTAL is the sum of installments and is NULL when there are none.
            // STATUSERP comes from the blocking row with the highest id for the order.
            string condicoesSql = string.Format(@"SELECT DISTINCT PEDIDOVENDA.IDPEDIDOVENDA AS IDPEDIDOVENDA, 
                                     PEDIDOVENDA.CODIGO AS CODIGO, 
                                     PEDIDOVENDA.TROCA AS TROCA, 
                                     DATE(ATENDIMENTO.DATAINICIO) DATACADASTRO,
                                     CASE WHEN COALESCE(PEDIDOVENDA.VALIDARCOTA, 0) = 1 AND PEDIDOVENDA.APROVADO = 0 AND PEDIDOVENDA.FINALIZADO = 0 THEN 'AGUARDANDO LIBERAÇÃO DE COTA'
                                         ELSE
                                         CASE WHEN COALESCE(PEDIDOVENDA.VALIDARCOTA, 0) = 2 THEN 'REABERTO POR FALTA DE COTA'
                                            ELSE
                                            CASE WHEN PEDIDOVENDA.VALIDARCOTA = 1 AND PEDIDOVENDA.FINALIZADO = 1 AND PEDIDOVENDA.APROVADO = 1 THEN 'AGUARDANDO APROVAÇÃO DE COTA'
                                                ELSE
                                                CASE WHEN COALESCE(PEDIDOVENDA.CANCELADO, 0) = 1 THEN 'CANCELADO'
                                                    ELSE 
                                                    CASE WHEN COALESCE(PEDIDOVENDA.FINALIZADO, 1) = 0 THEN 'EM ABERTO'                                                                 
                                                        ELSE 
                                                        CASE WHEN PEDIDOVENDA.ATENDIDO = 1 THEN 'ATENDIDO'
                                                            ELSE 
                                                            CASE WHEN PEDIDOVENDA.PARCIALMENTEATENDIDO = 1 THEN 'PARCIALMENTE ATENDIDO'
                                                                ELSE 
                                                                CASE WHEN PEDIDOVENDA.BLOQUEADO = 1 THEN 'BLOQUEADO'
                                                                    ELSE 
                                                                    CASE WHEN PEDIDOVENDA.APROVADO = 1 THEN 'APROVADO'
                                                                    ELSE 'INDEFINIDO' 
                                                                    END 
                                                                END 
                                                            END 
                                                        END
                                                    END 
                                                END 
                                            END
                                        END
                                       END STATUS,
                                     CASE
                                        WHEN INTEGRADO = 1 THEN 1
                                        ELSE 0
                                     END AS INTEGRADO,
                                    (SELECT SUM(PV.VALOR)
                                       FROM PEDIDOVENDA VTP
                                      INNER JOIN PEDIDOVENDAVENCIMENTO PV USING(IDPEDIDOVENDA) 
                                      WHERE VTP.IDPEDIDOVENDA = PEDIDOVENDA.IDPEDIDOVENDA) VALORTOTAL,
                                     PARCEIRO.IDPARCEIRO,
                                     PARCEIRO.NOME NOMEPARCEIRO,
                                     ATENDIMENTO.IDATENDIMENTO,
                                     COALESCE(TP.DOLAR, 0) AS DOLAR,
                                     COALESCE(PEDIDOVENDA.FINALIZADO, 0) AS FINALIZADO,
                                     TBPV.DESCRICAO AS STATUSERP
                                FROM PEDIDOVENDA
                                  INNER JOIN ATENDIMENTO ON (PEDIDOVENDA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO)
                                  INNER JOIN PARCEIRO ON (ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                  INNER JOIN ({0}) AS CARTEIRA_PARCEIROS ON (CARTEIRA_PARCEIROS.IDLOCAL = PEDIDOVENDA.IDLOCALFATURAMENTO)
                                  INNER JOIN TABELADEPRECO TP ON (TP.IDTABELADEPRECO = PEDIDOVENDA.IDTABELADEPRECO)
                                  LEFT JOIN TIPOBLOQUEIOPEDIDOVENDA TBPV ON TBPV.IDPEDIDOVENDA = PEDIDOVENDA.IDPEDIDOVENDA 
                                                              AND TBPV.IDTIPOBLOQUEIOPEDIDOVENDA = (SELECT MAX(IDTIPOBLOQUEIOPEDIDOVENDA) 
                                                                                                FROM TIPOBLOQUEIOPEDIDOVENDA 
                                                                                               WHERE IDPEDIDOVENDA = TBPV.IDPEDIDOVENDA)
                             WHERE ATENDIMENTO.IDFILIAL = {1} 
                               {2}", qDadosLocaisUsuario, MobileContext.Instance.getIdFilial(), condicoesWhere);

            // An empty clause means no paging at all.
            string whereLimit = "";
            // maximumRows 0 returns every row. Any other value pages with SQLite's "LIMIT offset,
            // count". Example: startRowIndex 50 and maximumRows 50 return rows 51 to 100.
            if (maximumRows != 0)
            {
                whereLimit = string.Format("LIMIT {0}, {1}", startRowIndex, maximumRows);
            }

            // Orders newest first by the order's own registration timestamp, not the aliased
            // attendance date. The ordering goes before the LIMIT so paging follows that order.
            return await SelectAsync<PedidoVenda>(condicoesSql, parametros.ToArray(), "ORDER BY PEDIDOVENDA.DATACADASTRO DESC " + whereLimit);
        }

        /// <summary>
        /// Atualiza a Assinatura do PedidoVenda
        /// </summary>
        /// <param name="idPedidoVenda">IdPedidoVenda</param>
        /// <param name="assinatura">Assinatura</param>
        /// <returns></returns>
        public bool UpdateAssinatura(long idPedidoVenda, byte[] assinatura)
        {
            // Returns true when a row was changed, and false when no order has that id.
            return Execute(@"UPDATE PEDIDOVENDA
                             SET ASSINATURA = ?                          
                             WHERE IDPEDIDOVENDA = ?", new object[] { assinatura, idPedidoVenda }) > 0;
        }

        /// <summary>
        /// Retorna o PedidoVenda pelo IdPedidoVenda
        /// </summary>
        /// <param name="idPedidoVenda">IdPedidoVenda</param>
        /// <returns>Retorna um objeto do tipo PedidoVenda</returns>
        public async Task<PedidoVenda> GetPedidoVendaAsync(long idPedidoVenda)
        {
            // The INNER JOINs require the attendance, partner, negotiation type, payment
            // condition, price table, season, crop and area unit to exist; if any is missing, no
            // row comes back. The location joins are LEFT, so an order without billing or delivery
            // location still loads, with its labels coming from the cached expressions. The first
            // due date is the installment with the lowest id. This STATUS has no quota states and
            // checks "open" before "cancelled". The order id is formatted into the text.
            string sql = string.Format(@"SELECT  P.IDPEDIDOVENDA AS IDPEDIDOVENDA,
                                    P.IDATENDIMENTO AS IDATENDIMENTO,
                                    P.IDLOCALFATURAMENTO AS IDLOCALFATURAMENTO,
                                    {0} AS LOCALFATURAMENTO,
                                    P.IDLOCALENTREGA AS IDLOCALENTREGA,
                                    {1} AS LOCALENTREGA,

                                    P.IDTIPONEGOCIACAO AS IDTIPONEGOCIACAO,
                                    TIPONEGOCIACAO.DESCRICAO AS TIPONEGOCIACAO,
                                    
                                    P.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                    CONDICAODEPAGAMENTO.DESCRICAO AS CONDICAODEPAGAMENTO,
                                    
                                    P.IDTABELADEPRECO As IDTABELADEPRECO,
                                    TABELADEPRECO.DESCRICAO AS TABELADEPRECO,
                                    TABELADEPRECO.DOLAR AS DOLAR,

                                    P.IDSAFRA AS IDSAFRA,
                                    SAFRA.DESCRICAO AS SAFRA,
                                    C.IDCULTURA AS IDCULTURA,
                                    C.DESCRICAO AS CULTURA,

                                    
                                    P.IDUNIDADEDEMEDIDAAREA AS IDUNIDADEDEMEDIDAAREA,
                                    UNIDADEDEMEDIDA.SIGLA AS SIGLA,
                                    
                                    P.AREAPLANOSAFRA AS AREAPLANOSAFRA,
                                    P.AREAPEDIDO AS AREAPEDIDO,
                                    P.DATAENTREGA AS DATAENTREGA,
                                    P.DATACADASTRO AS DATACADASTRO,
                                    P.CODIGO AS CODIGO,
                                    P.INTEGRADO AS INTEGRADO,
                                    P.FINALIZADO AS FINALIZADO,
                                    P.VALIDARCOTA AS VALIDARCOTA,
                                    P.CANCELADO AS CANCELADO,
                                    P.ATENDIDO AS ATENDIDO,
                                    P.PARCIALMENTEATENDIDO AS PARCIALMENTEATENDIDO,
                                    P.BLOQUEADO AS BLOQUEADO,
                                    P.APROVADO AS APROVADO,
                                    P.EXIBIRVALORCOMMODITY AS EXIBIRVALORCOMMODITY, 
                                    P.TROCA AS TROCA,
                                    P.CAMPANHA AS CAMPANHA,
                                    P.OBSERVACAO AS OBSERVACAO,
                                    P.ASSINATURA AS ASSINATURA,
                                    PAR.NOME AS NOMEPARCEIRO,
                                    PAR.IDPARCEIROSUPERIOR,
                                    (SELECT DATA 
                                       FROM PEDIDOVENDAVENCIMENTO
                                      WHERE IDPEDIDOVENDA = P.IDPEDIDOVENDA
                                      ORDER BY IDPEDIDOVENDAVENCIMENTO ASC
                                       LIMIT 1) AS DATAVENCIMENTOPEDIDO,
                                   (SELECT SUM(PV.VALOR)
                                       FROM PEDIDOVENDA VTP
                                      INNER JOIN PEDIDOVENDAVENCIMENTO PV USING(IDPEDIDOVENDA) 
                                      WHERE VTP.IDPEDIDOVENDA = P.IDPEDIDOVENDA) VALORTOTAL,
                                    CASE WHEN COALESCE(P.FINALIZADO, 1) = 0 THEN 'EM ABERTO'
                                     ELSE 
                                       CASE WHEN P.CANCELADO = 1 THEN 'CANCELADO'
                                       ELSE 
                                         CASE WHEN P.ATENDIDO = 1 THEN 'ATENDIDO'
                                         ELSE 
                                           CASE WHEN P.PARCIALMENTEATENDIDO = 1 THEN 'PARCIALMENTE ATENDIDO'
                                           ELSE 
                                             CASE WHEN P.BLOQUEADO = 1 THEN 'BLOQUEADO'
                                             ELSE 
                                               CASE WHEN P.APROVADO = 1 THEN 'APROVADO'
                                               ELSE 'INDEFINIDO' 
                                               END 
                                             END 
                                           END 
                                         END
                                       END 
                                     END STATUS
                               FROM PEDIDOVENDA P
                                 INNER JOIN ATENDIMENTO A ON (P.IDATENDIMENTO = A.IDATENDIMENTO)
                                 INNER JOIN PARCEIRO PAR ON (A.IDPARCEIRO = PAR.IDPARCEIRO)
                                 INNER JOIN TIPONEGOCIACAO ON (P.IDTIPONEGOCIACAO = TIPONEGOCIACAO.IDTIPONEGOCIACAO)
                                 INNER JOIN CONDICAODEPAGAMENTO ON (P.IDCONDICAODEPAGAMENTO = CONDICAODEPAGAMENTO.IDCONDICAODEPAGAMENTO)
                                 INNER JOIN TABELADEPRECO ON (P.IDTABELADEPRECO = TABELADEPRECO.IDTABELADEPRECO)
                                 INNER JOIN SAFRA ON (P.IDSAFRA = SAFRA.IDSAFRA)
                                 INNER JOIN CULTURA C ON (SAFRA.IDCULTURA = C.IDCULTURA)
                                 INNER JOIN UNIDADEDEMEDIDA ON (P.IDUNIDADEDEMEDIDAAREA = UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA)
                                
                                 LEFT JOIN LOCAL LF ON LF.IDLOCAL = P.IDLOCALFATURAMENTO
                                 LEFT JOIN CIDADE CLF ON CLF.IDCIDADE = LF.IDCIDADE
                                 LEFT JOIN UNIDADEFEDERATIVA UFLF ON UFLF.IDUNIDADEFEDERATIVA = CLF.IDUNIDADEFEDERATIVA

                                 LEFT JOIN LOCAL LE ON LE.IDLOCAL = P.IDLOCALENTREGA
                                 LEFT JOIN CIDADE CLE ON CLE.IDCIDADE = LE.IDCIDADE
                                 LEFT JOIN UNIDADEFEDERATIVA UFLE ON UFLE.IDUNIDADEFEDERATIVA = CLE.IDUNIDADEFEDERATIVA

                              WHERE P.IDPEDIDOVENDA = {2}", CAMPO_DESCRICAO_LOCAL_FATURAMENTO, CAMPO_DESCRICAO_LOCAL_ENTREGA, idPedidoVenda);

            // Any query or mapping exception is turned into null, the same result as an unknown
            // id, so callers cannot tell the two apart.
            try
            {
                return (await SelectAsync<PedidoVenda>(sql)).FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Exclui o PedidoVenda
        /// </summary>
        /// <param name="idPedidoVenda">IdPedidoVenda</param>
        /// <returns>Retorna um booleano que indica se o PedidoVenda foi excluido ou não</returns>
        public bool Excluir(long idPedidoVenda)
        {
            // All three deletes share one transaction, so either the whole order goes or nothing
            // does.
            BeginTransaction();

            try
            {
                // Child rows are removed before the order row: trade negotiations first, then
                // installments.
                if (!Delete("PEDIDOVENDANEGOCIACAOTROCA", "IDPEDIDOVENDA", idPedidoVenda))
                {
                    throw new Exception("Não foi possível excluir a Troca.");
                }

                // A false result from any step throws, which sends control to the rollback below.
                if (!Delete("PEDIDOVENDAVENCIMENTO", "IDPEDIDOVENDA", idPedidoVenda))
                {
                    throw new Exception("Não foi possível excluir o Vencimento do Pedido.");
                }

                if (!Delete("PEDIDOVENDA", "IDPEDIDOVENDA", idPedidoVenda))
                {
                    throw new Exception("Não foi possível excluir o Pedido.");
                }

                // Commit runs only after all three deletes reported success.
                Commit();

                return true;
            }
            catch (Exception ex)
            {
                // Undoes every delete already made in this call before the exception reaches the
                // caller.
                Rollback();
                throw ex;
            }
        }

        /// <summary>
        /// Método que verifica se o PedidoVenda existe no banco de dados
        /// </summary>
        /// <param name="idPedidoVenda">IdPedidoVenda</param>
        /// <returns>Retorna um booleano que indica se existe um PedidoVenda</returns>
        public bool ExistePedidoVenda(long idPedidoVenda)
        {
            // -1 is answered without a query. Salvar relies on this, so an object still carrying
            // -1 is always inserted.
            if (idPedidoVenda.Equals((long)-1))
            {
                return false;
            }
            // COUNT is read as decimal; any count above zero means the order exists.
            return ExecuteScalar<decimal>(@"SELECT COUNT(1) FROM PEDIDOVENDA WHERE IDPEDIDOVENDA = ?", idPedidoVenda) > 0;
        }
        
        /// <summary>
        /// Método que verifica se o PedidoVenda existe no banco de dados
        /// </summary>
        /// <param name="idAtendimento">IdPedidoVenda</param>
        /// <returns>Retorna um booleano que indica se existe um PedidoVenda</returns>
        public bool ExistePedidoVendaPorAtendimento(long idAtendimento)
        {
            // True when at least one order belongs to the attendance.
            return ExecuteScalar<decimal>(@"SELECT COUNT(1) FROM PEDIDOVENDA WHERE IDATENDIMENTO = ?", idAtendimento) > 0;
        }

        /// <summary>
        /// Testa se exite o codigo do pedido de venda
        /// </summary>
        /// <returns>esta function esta em recursão, em caso de querer modificar para não haver mais recursão, favor remover.</returns>
        private bool ExistePedidoComCodigo(string codigo)
        {
            // Matches by prefix, so candidate "12" counts as taken when "123" exists.
            // VerificarCodigo therefore skips any number that begins an existing code.
            string sql = "SELECT COUNT(*) FROM PEDIDOVENDA P WHERE P.CODIGO LIKE ? || '%'";
            return ExecuteScalar<decimal>(sql, codigo) > 0;
        }

        /// <summary>
        /// Returns the first code, starting at the given one and counting up by one, for which
        /// ExistePedidoComCodigo finds no code starting with it.
        /// </summary>
        private string VerificarCodigo(string codigo)
        {
            //verifica no banco se o proximo codigo existe
            if (!ExistePedidoComCodigo(codigo))
            {
                return codigo;
            }
            else
            {
                //se existe soma 1 o codigo
                long _proxCodigo = long.Parse(codigo);
                // Example: "5007" is taken, so "5008" is tried next. If "5008" is free, it is
                // returned.
                _proxCodigo++;

                codigo = _proxCodigo.ToString();

                //chama recursiva para validar se o proximo codigo existe;
                return VerificarCodigo(codigo);
            }
        }

        /// <summary>
        /// Retorna o Proximo Codigo para o pedido de venda.
        /// Criaremos codigo unico por Tablet, pois o java não faz atualizado, salvando as mesmas sequencias no banco central.
        /// esse código deverá ser feito de forma unica de 13 digitos para não incorrer rejeição no codigo de barra
        /// [9 digitos do Tablet][numero tablet para sincronia]
        /// </summary>
        /// <param name="idPedidoVenda">chave do pedido de venda</param>
        /// <returns>Código do Pedido</returns>
        private string GetProximoCodigoPedidoSmart(long idPedidoVenda)
        {
            // Concatenates the database id, as an integer string, with the absolute order id.
            // Example: database id 123456789 and order id 42 give "12345678942", which
            // VerificarCodigo then checks and may increase.
            string _Codigo = Convert.ToInt64(MobileContext.Instance.getDbid()).ToString() +
                                System.Math.Abs(idPedidoVenda).ToString();

            return VerificarCodigo(_Codigo);
        }

        /// <summary>
        /// Testa se vai atualizar ou inserir um PedidoVenda
        /// </summary>
        /// <param name="pedidoVenda">Objeto do tipo PedidoVenda</param>
        /// <returns>Retorna um booleano que indica se o Pedido de Venda foi inserido ou se foi atualizado</returns>
        public bool Salvar(PedidoVenda pedidoVenda)
        {
            // Any exception in this block is reported and turned into a false result.
            try
            {
                List<object> parametros = new List<object>();
                string query = null;
                // An id of -1, or one with no row in PEDIDOVENDA, means insert; an existing id
                // means update.
                DCTipoOperacao tipoOperacao = ExistePedidoVenda(pedidoVenda.idPedidoVenda) ? DCTipoOperacao.ALTERAR : DCTipoOperacao.INSERIR;

                switch (tipoOperacao)
                {
                    case DCTipoOperacao.INSERIR:
                        {
                            // On insert, the caller's object is changed in place: new id, current
                            // date and time, and code. The caller then sees the stored values.
                            pedidoVenda.idPedidoVenda = DralaTra.getInstance().getNextID("PEDIDOVENDA");
                            pedidoVenda.dataCadastro = Contexto.Instance.DataHoraAtual;
                            // The code is derived from the id just assigned, so the id must be set
                            // first.
                            pedidoVenda.codigo = GetProximoCodigoPedidoSmart(pedidoVenda.idPedidoVenda);


                        }
                        break;
                }


                // The area unit is always replaced, on insert and on update. The AREA
                // configuration wins; next comes the "AREA" parameter, and last the unit of the
                // tablet's context. Whatever the caller set is overwritten.
                string valorConfiguracaoArea = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                if (string.IsNullOrEmpty(valorConfiguracaoArea))
                {
                    //Obtem o parâmetro nos últimos pedidos de venda
                    string valorParametroUltimaArea = DCParametro.getParameterValue("AREA");

                    //Se ainda não foi encaminhado nem a configuração e nem o parâmetro, utilizamos a área do tablet.
                    if (string.IsNullOrEmpty(valorParametroUltimaArea))
                        pedidoVenda.idUnidadeDeMedidaArea = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                    else
                        pedidoVenda.idUnidadeDeMedidaArea = Convert.ToInt64(valorParametroUltimaArea);
                }
                else
                {
                    // A configuration value that is not numeric throws here, and Salvar returns
                    // false.
                    pedidoVenda.idUnidadeDeMedidaArea = Convert.ToInt64(valorConfiguracaoArea);
                }

                switch (tipoOperacao)
                {
                    case DCTipoOperacao.INSERIR:
                        // 27 columns and 27 placeholders. The Add calls below follow the column
                        // list one for one, so a new column needs both a placeholder and an Add in
                        // the same position.
                        query = @"INSERT INTO PEDIDOVENDA (IDPEDIDOVENDA, IDATENDIMENTO, IDLOCALFATURAMENTO, IDLOCALENTREGA, IDTIPONEGOCIACAO, 
                                                              IDCONDICAODEPAGAMENTO, IDTABELADEPRECO, IDSAFRA, IDUNIDADEDEMEDIDAAREA, AREAPLANOSAFRA,
                                                              AREAPEDIDO, DATAENTREGA, DATACADASTRO, CODIGO, INTEGRADO, FINALIZADO, CANCELADO, 
                                                              ATENDIDO, PARCIALMENTEATENDIDO, BLOQUEADO, APROVADO, EXIBIRVALORCOMMODITY, TROCA, CAMPANHA, OBSERVACAO, VALIDARCOTA, DATAFINALIZACAO)
                                                      VALUES (?, ?, ?, ?, ?,?,?,?,?,?,?,?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                        parametros.Add(pedidoVenda.idPedidoVenda);
                        parametros.Add(pedidoVenda.idAtendimento);
                        parametros.Add(pedidoVenda.idLocalFaturamento);
                        parametros.Add(pedidoVenda.idLocalEntrega);
                        parametros.Add(pedidoVenda.idTipoNegociacao);
                        parametros.Add(pedidoVenda.idCondicaoDePagamento);
                        parametros.Add(pedidoVenda.idTabelaDePreco);
                        parametros.Add(pedidoVenda.iDSafra);
                        parametros.Add(pedidoVenda.idUnidadeDeMedidaArea);
                        parametros.Add(pedidoVenda.areaPlanoSafra);
                        parametros.Add(pedidoVenda.areaPedido);
                        parametros.Add(pedidoVenda.dataEntrega);
                        parametros.Add(pedidoVenda.dataCadastro);
                        parametros.Add(pedidoVenda.codigo);
                        // Boolean flags are stored as 1 or 0.
                        parametros.Add(pedidoVenda.integrado ? 1 : 0);
                        parametros.Add(pedidoVenda.finalizado ? 1 : 0);
                        parametros.Add(pedidoVenda.cancelado ? 1 : 0);
                        parametros.Add(pedidoVenda.atendido ? 1 : 0);
                        parametros.Add(pedidoVenda.parcialmenteAtendido ? 1 : 0);
                        parametros.Add(pedidoVenda.bloqueado ? 1 : 0);
                        parametros.Add(pedidoVenda.aprovado ? 1 : 0);
                        parametros.Add(pedidoVenda.exibirValorCommodity ? 1 : 0);
                        parametros.Add(pedidoVenda.troca ? 1 : 0);
                        parametros.Add(pedidoVenda.campanha ? 1 : 0);
                        parametros.Add(pedidoVenda.observacao);
                        parametros.Add(pedidoVenda.ValidarCota);
                        parametros.Add(pedidoVenda.dataFinalizacao);

                        // True when the insert reports at least one affected row.
                        return Insert(query, parametros.ToArray()) > 0;
                    case DCTipoOperacao.ALTERAR:
                        // 24 SET columns plus the id in the WHERE clause make 25 values.
                        // DATACADASTRO, CODIGO and ASSINATURA are not touched by an update.
                        query = @"UPDATE PEDIDOVENDA SET
                                        IDATENDIMENTO = ?,
                                        IDLOCALFATURAMENTO = ?,
                                        IDLOCALENTREGA = ?,
                                        IDTIPONEGOCIACAO = ?,
                                        IDCONDICAODEPAGAMENTO = ?,
                                        IDTABELADEPRECO = ?,
                                        IDSAFRA = ?,
                                        IDUNIDADEDEMEDIDAAREA = ?,
                                        AREAPLANOSAFRA = ?,
                                        AREAPEDIDO = ?,
                                        DATAENTREGA = ?,
                                        INTEGRADO = ?,
                                        FINALIZADO = ?,
                                        CANCELADO = ?,
                                        ATENDIDO = ?,
                                        PARCIALMENTEATENDIDO = ?,
                                        BLOQUEADO = ?,
                                        APROVADO = ?,
                                        EXIBIRVALORCOMMODITY = ?,
                                        TROCA = ?,
                                        CAMPANHA = ?,
                                        OBSERVACAO = ?,
                                        VALIDARCOTA = ?,
                                        DATAFINALIZACAO = ?
                                  WHERE IDPEDIDOVENDA = ?";

                        parametros.Add(pedidoVenda.idAtendimento);
                        parametros.Add(pedidoVenda.idLocalFaturamento);
                        parametros.Add(pedidoVenda.idLocalEntrega);
                        parametros.Add(pedidoVenda.idTipoNegociacao);
                        parametros.Add(pedidoVenda.idCondicaoDePagamento);
                        parametros.Add(pedidoVenda.idTabelaDePreco);
                        parametros.Add(pedidoVenda.iDSafra);
                        parametros.Add(pedidoVenda.idUnidadeDeMedidaArea);
                        parametros.Add(pedidoVenda.areaPlanoSafra);
                        parametros.Add(pedidoVenda.areaPedido);
                        parametros.Add(pedidoVenda.dataEntrega);
                        parametros.Add(pedidoVenda.integrado ? 1 : 0);
                        parametros.Add(pedidoVenda.finalizado ? 1 : 0);
                        parametros.Add(pedidoVenda.cancelado ? 1 : 0);
                        parametros.Add(pedidoVenda.atendido ? 1 : 0);
                        parametros.Add(pedidoVenda.parcialmenteAtendido ? 1 : 0);
                        parametros.Add(pedidoVenda.bloqueado ? 1 : 0);
                        parametros.Add(pedidoVenda.aprovado ? 1 : 0);
                        parametros.Add(pedidoVenda.exibirValorCommodity ? 1 : 0);
                        parametros.Add(pedidoVenda.troca ? 1 : 0);
                        parametros.Add(pedidoVenda.campanha ? 1 : 0);
                        parametros.Add(pedidoVenda.observacao);
                        parametros.Add(pedidoVenda.ValidarCota);
                        parametros.Add(pedidoVenda.dataFinalizacao);
                        // The id goes last because it fills the WHERE placeholder.
                        parametros.Add(pedidoVenda.idPedidoVenda);

                        // True when the update changed a row.
                        return Execute(query, parametros) > 0;
                }
            }
            catch (Exception Error)
            {

                // The exception goes to DCUtils.EnviaInsights and is not rethrown. On a failed
                // insert, the object keeps the id, date and code assigned above.
                DCUtils.EnviaInsights(Error);
            }
            // Reached after an exception was caught.
            return false;
        }

        /// <summary>
        /// Changes only the observation text. Returns true when an order with that id exists and
        /// was updated.
        /// </summary>
        public bool SalvarObservacao(long idPedidoVenda, String observacao)
        {

            List<object> parametros = new List<object>();

            string query = @"UPDATE PEDIDOVENDA SET
                                        OBSERVACAO = ?
                                  WHERE IDPEDIDOVENDA = ?";

            parametros.Add(observacao);
            parametros.Add(idPedidoVenda);

            return Execute(query, parametros) > 0;
        }
        
        /// <summary>
        /// Retorna o Saldo da Area do Plano de Safra filtrado por IdParceiro e IdSafra
        /// </summary>
        /// <param name="idSafra">IdSafra</param>
        /// <param name="idParceiro">IdParceiro</param>
        /// <returns>Retorna um decimal com o Saldo da Area</returns>
        public async Task<decimal> GetAreaPlanoSafraAsync(long idSafra, long idParceiro)
        {
            // Substitutes the current user into the location procedure, as the list queries do.
            string SP_LOCALPORUSUARIO = this.SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // Limits the user's visible locations to those owned by the given partner. The partner
            // id is formatted into the text.
            string condicaoLocaisUser = string.Format(@"SELECT PARCEIRO.IDPARCEIRO,
                                       LOCAL.IDLOCAL
                                  FROM ({0}) SP
                                     INNER JOIN LOCAL ON (SP.IDLOCAL = LOCAL.IDLOCAL)
                                     INNER JOIN PARCEIRO ON (LOCAL.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                WHERE PARCEIRO.IDPARCEIRO = {1}", SP_LOCALPORUSUARIO, idParceiro);

            // Sums plan areas for the season whose location is visible to the user and owned by
            // the partner. A plan linked to a real-estate record uses that record's location;
            // otherwise it uses its own, and the LEFT JOIN keeps plans without a link. When
            // nothing matches, COALESCE returns 0.
            string query = string.Format(@"SELECT COALESCE(SUM(PLANODEINSUMO.AREA), 0) AS AREA
                                 FROM PLANODEINSUMO
                                    LEFT JOIN VINCULOIMOBILIARIO ON (PLANODEINSUMO.IDVINCULOIMOBILIARIO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO)
                                   INNER JOIN ({0}) AS LOCAIS_USER ON (COALESCE(VINCULOIMOBILIARIO.IDLOCAL, PLANODEINSUMO.IDLOCAL) = LOCAIS_USER.IDLOCAL)
                                    
                               WHERE PLANODEINSUMO.IDSAFRA = {1}", condicaoLocaisUser, idSafra);

            return await ExecuteScalarAsync<decimal>(query, null);
        }
        /// <summary>
        /// Retorna uma lista de todos os Pedidos de Venda que estao associados a um atendimento e ao IDPARCEIRO
        /// </summary>
        /// <param name="idParceiro">idParceiro</param>
        /// <param name="dataInicioAtendimento">Data de Início do Atendimento</param>
        /// <param name="codigo">Codigo do Pedido de Venda</param>
        /// <returns>Retorna uma lista do tipo PedidoVenda</returns>
        public List<PedidoVenda> GetPedidosVenda(long? idParceiro, DateTime? dataInicioAtendimento, DateTime? data, string codigo, int startRowIndex = 0, int maximumRows = 50)
        {
            // Unlike GetPedidosVendaAsync, the current user is not added as a filter, and ordering
            // is not requested.
            string SP_LOCALPORUSUARIO = this.SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // Bound values follow the "?" order: start date, registration date, code.
            List<object> parametros = new List<object>();

            string condicoesWhere = "";
            if (dataInicioAtendimento.HasValue)
            {
                // Attendances with a NULL start date also pass.
                condicoesWhere += " AND (DATE(ATENDIMENTO.DATAINICIO) >= DATE(?) OR ATENDIMENTO.DATAINICIO IS NULL) ";
                parametros.Add(dataInicioAtendimento.Value);
            }

            if (data.HasValue)
            {
                condicoesWhere += " AND DATE(PEDIDOVENDA.DATACADASTRO) = DATE(?) ";
                parametros.Add(data.Value);
            }

            // The code matches as a substring, with % added on both sides.
            if (!codigo.IsNullOrEmpty()) // Aceita codigos em Branco.
            {
                condicoesWhere += " AND PEDIDOVENDA.CODIGO LIKE ? ";
                parametros.Add("%" + codigo + "%");
            }

            if (idParceiro.HasValue)
            {
                // The partner id is formatted in and needs no bound value.
                condicoesWhere += string.Format(" AND ATENDIMENTO.IDPARCEIRO = {0}", idParceiro.Value);
            }

            // Locations visible to the user, with their owning partner. Here the main query joins
            // on that partner.
            string qDadosLocaisUsuario = @"SELECT SP_LOC.IDLOCAL,
                                                  LOCAL.IDPARCEIRO
                                             FROM (" + SP_LOCALPORUSUARIO + ") AS SP_LOC" + @"
                                            INNER JOIN LOCAL ON (SP_LOC.IDLOCAL = LOCAL.IDLOCAL)";

            // An order appears when its partner owns at least one location visible to the user,
            // whatever its billing location; DISTINCT removes duplicates when the partner owns
            // several. STATUS has no quota states. There are no FINALIZADO or STATUSERP columns,
            // and DATACADASTRO is again the attendance start day.
            string condicoesSql = string.Format(@"SELECT DISTINCT PEDIDOVENDA.IDPEDIDOVENDA AS IDPEDIDOVENDA, 
                                            PEDIDOVENDA.CODIGO AS CODIGO, 
                                            PEDIDOVENDA.TROCA AS TROCA, 
                                            DATE(ATENDIMENTO.DATAINICIO) DATACADASTRO,
                                            CASE 
                                              WHEN COALESCE(PEDIDOVENDA.FINALIZADO, 1) = 0 THEN 'EM ABERTO'
                                              ELSE 
                                                CASE 
                                                  WHEN PEDIDOVENDA.CANCELADO = 1 THEN 'CANCELADO'
                                                  ELSE 
                                                    CASE 
                                                      WHEN PEDIDOVENDA.ATENDIDO = 1 THEN 'ATENDIDO'
                                                      ELSE 
                                                        CASE 
                                                          WHEN PEDIDOVENDA.PARCIALMENTEATENDIDO = 1 THEN 'PARCIALMENTE ATENDIDO'
                                                          ELSE 
                                                            CASE 
                                                              WHEN PEDIDOVENDA.BLOQUEADO = 1 THEN 'BLOQUEADO'
                                                              ELSE 
                                                                CASE 
                                                                  WHEN PEDIDOVENDA.APROVADO = 1 THEN 'APROVADO'
                                                                  ELSE 'INDEFINIDO' 
                                                                END 
                                                            END 
                                                        END 
                                                    END
                                                END 
                                            END STATUS,
                                            CASE
                                              WHEN INTEGRADO = 1 THEN 1
                                              ELSE 0
                                            END AS INTEGRADO,
                                            (SELECT SUM(PV.VALOR)
                                               FROM PEDIDOVENDA VTP
                                              INNER JOIN PEDIDOVENDAVENCIMENTO PV USING(IDPEDIDOVENDA) 
                                              WHERE VTP.IDPEDIDOVENDA = PEDIDOVENDA.IDPEDIDOVENDA) VALORTOTAL,
                                            PARCEIRO.IDPARCEIRO,
                                            PARCEIRO.NOME NOMEPARCEIRO,
                                            ATENDIMENTO.IDATENDIMENTO,
                                            COALESCE(TP.DOLAR, 0) AS DOLAR
                              FROM PEDIDOVENDA
                             INNER JOIN ATENDIMENTO ON PEDIDOVENDA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                             INNER JOIN PARCEIRO ON ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                             INNER JOIN ({0}) AS CARTEIRA_PARCEIROS ON CARTEIRA_PARCEIROS.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                             INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = PEDIDOVENDA.IDTABELADEPRECO
                             WHERE ATENDIMENTO.IDFILIAL = {1} 
                               {2}", qDadosLocaisUsuario, MobileContext.Instance.getIdFilial(), condicoesWhere);

            string whereLimit = "";
            // 0 disables paging. Otherwise the clause is "LIMIT offset, count".
            if (maximumRows != 0)
            {
                whereLimit = string.Format("LIMIT {0}, {1}", startRowIndex, maximumRows);
            }

            // Only the LIMIT clause is passed after the query, so page contents follow whatever
            // order SQLite returns.
            return Select<PedidoVenda>(condicoesSql, parametros.ToArray(), whereLimit);
        }

        /// <summary>
        /// Maps a status key with underscores to an extra WHERE fragment. An unknown key or null
        /// gives an empty string, which means no status filter.
        /// </summary>
        private String GetCondicaoStatus(String STATUS)
        {
            switch (STATUS)
            {
                case "EM_ABERTO":
                    // A NULL FINALIZADO is treated as finalized, matching the "EM ABERTO" branch
                    // of the STATUS columns.
                    return " AND COALESCE(PEDIDOVENDA.FINALIZADO, 1) = 0";
                case "CANCELADO":
                    // Each fragment tests a single flag, unlike the prioritized STATUS CASE.
                    // "APROVADO" therefore also returns cancelled orders whose APROVADO is 1,
                    // although their STATUS column reads CANCELADO.
                    return " AND PEDIDOVENDA.CANCELADO = 1";
                case "ATENDIDO":
                    return " AND PEDIDOVENDA.ATENDIDO = 1";
                case "PARCIALMENTE_ATENDIDO":
                    return " AND PEDIDOVENDA.PARCIALMENTEATENDIDO = 1";
                case "BLOQUEADO":
                    return " AND PEDIDOVENDA.BLOQUEADO = 1";
                case "APROVADO":
                    return " AND PEDIDOVENDA.APROVADO = 1";
                default:
                    return String.Empty;
            }
        }
        
        /// <summary>
        /// Orders whose attendances belong to the given user and start on or after the given date,
        /// newest first. The optional partner and status conditions are inlined into the text.
        /// </summary>
        public List<PedidoVenda> GetPedidosDeVendaPorProfissional(long IDProfissional, long? IDParceiro, DateTime DataInicio, String STATUS)
        {
            // STATUS has no ELSE, so an order matching none of the flags gets NULL. VALORTOTAL
            // sums installments directly and is NULL without any.
            String condicoesSQL = $@"SELECT PEDIDOVENDA.IDPEDIDOVENDA,
                                                  PEDIDOVENDA.DATACADASTRO,
                                                  PEDIDOVENDA.CODIGO,
                                                  PARCEIRO.NOME AS NOMEPARCEIRO,
                                                  PEDIDOVENDA.ASSINATURA,
                                                  COALESCE(PEDIDOVENDA.FINALIZADO, 0) AS FINALIZADO,
                                                  CASE 
                                                     WHEN COALESCE(PEDIDOVENDA.FINALIZADO, 1) = 0 THEN 'EM ABERTO'
                                                     WHEN PEDIDOVENDA.CANCELADO = 1 THEN 'CANCELADO'
                                                     WHEN PEDIDOVENDA.ATENDIDO = 1 THEN 'ATENDIDO'
                                                     WHEN PEDIDOVENDA.PARCIALMENTEATENDIDO = 1 THEN 'PARCIALMENTE ATENDIDO'
                                                     WHEN PEDIDOVENDA.BLOQUEADO = 1 THEN 'BLOQUEADO'
                                                     WHEN PEDIDOVENDA.APROVADO = 1 THEN 'APROVADO'
                                                  END AS STATUS,
                                                  (SELECT SUM(PV.VALOR)
                                                     FROM PEDIDOVENDAVENCIMENTO PV
                                                   WHERE PV.IDPEDIDOVENDA = PEDIDOVENDA.IDPEDIDOVENDA) AS VALORTOTAL,
                                                  PEDIDOVENDA.OBSERVACAO
                                             FROM PEDIDOVENDA
                                              INNER JOIN ATENDIMENTO ON (PEDIDOVENDA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO)
                                              INNER JOIN PARCEIRO ON (ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                           WHERE ATENDIMENTO.IDUSUARIO = ?
                                             AND ATENDIMENTO.DATAINICIO >= DATE(?)
                                             {(IDParceiro.HasValue ? " AND ATENDIMENTO.IDPARCEIRO = " + IDParceiro.Value.ToString() : string.Empty)}
                                             {GetCondicaoStatus(STATUS)}
                                           ORDER BY PEDIDOVENDA.DATACADASTRO DESC";

            // The two bound values fill the "?" in order: user, then start date.
            return Select<PedidoVenda>(condicoesSQL, new List<object>() { IDProfissional, DataInicio });
        }

        /// <summary>
        /// Builds the report header from the location of the branch where the order's attendance
        /// took place.
        /// </summary>
        public RelatorioPedidoVendaCabecalho GetDadosCabecalho_PedidoVendaPorProfissional(long IDPedidoVenda)
        {
            // Missing CEP, state registration, phone or CNPJ come back as the text '<Nao
            // Informado>'. The inner joins to city and state mean that a location without either
            // gives no row, and the method returns null.
            return Select<RelatorioPedidoVendaCabecalho>(@"SELECT LOCAL.DESCRICAO AS EMPRESA,
                                                                   LOCAL.ENDERECO,
                                                                   LOCAL.BAIRRO,
                                                                   COALESCE(LOCAL.CEP, '<Nao Informado>') AS CEP,
                                                                   CIDADE.DESCRICAO AS CIDADE,
                                                                   UNIDADEFEDERATIVA.SIGLA AS UF,
                                                                   COALESCE(LOCAL.INSCRICAOESTADUAL, '<Nao Informado>') AS INSCRICAOESTADUAL,
                                                                   COALESCE(LOCAL.TELEFONE, '<Nao Informado>') AS TELEFONE,
                                                                   COALESCE(LOCAL.CNPJ, '<Nao Informado>') AS CNPJ
                                                              FROM FILIAL
                                                                INNER JOIN PARCEIRO ON (FILIAL.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                                                INNER JOIN LOCAL ON (FILIAL.IDLOCAL = LOCAL.IDLOCAL)
                                                                INNER JOIN CIDADE ON (LOCAL.IDCIDADE = CIDADE.IDCIDADE)
                                                                INNER JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
                                                            WHERE FILIAL.IDFILIAL IN (SELECT ATENDIMENTO.IDFILIAL 
                                                                                        FROM PEDIDOVENDA
                                                                                          INNER JOIN ATENDIMENTO ON (PEDIDOVENDA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO)
                                                                                      WHERE PEDIDOVENDA.IDPEDIDOVENDA = ?)", new List<object>() { IDPedidoVenda }).FirstOrDefault();
        }

        /// <summary>
        /// Builds the client block of the report. The client code and name come from the owner of
        /// the billing location when there is one, and otherwise from the attendance partner. The
        /// document is the CPF or CGC of that same party.
        /// </summary>
        public RelatorioPedidoVendaCliente GetDadosCliente_PedidoVendaPorProfissional(long IDPedidoVenda)
        {
            // For each payment condition, the CDP subquery keeps only the term with the highest
            // id. Because it is an inner join, a condition without terms gives no row and the
            // result is null. The LEFT JOINs to trade negotiation and installments can produce
            // several rows per order; only the first is returned. SIMULACAOVENDA is NULL when
            // FINALIZADO or BLOQUEADO is neither 0 nor 1.
            return Select<RelatorioPedidoVendaCliente>(@"SELECT PV.IDPEDIDOVENDA,
                                                                 PV.CODIGO AS CODIGOPV,
                                                                 COALESCE(PLOCFAT.CODIGO, CLI.CODIGO) AS CODCLIENTE,
                                                                 COALESCE(PLOCFAT.NOME, CLI.NOME) AS CLIENTE,
                                                                 PARCEIRO_PFPJ.DOCUMENTO AS CPFCNPJ,       
                                                                 LOCFAT.ENDERECO AS LOCALFATURAMENTO,
                                                                 CIDADE.DESCRICAO||' - '||UF.SIGLA AS CIDADE_ESTADO,
                                                                 LOCFAT.INSCRICAOESTADUAL,
                                                                 LOCFAT.CEP,
                                                                 LOCENT.DESCRICAO AS LOCAL,
                                                                 SAFRA.DESCRICAO AS SAFRA,
                                                                 CDP.DESCRICAO AS CONDICAODEPAGAMENTO,
                                                                 PVV.DATA AS DATAVENCIMENTO,
                                                                 PV.DATACADASTRO,
                                                                 PV.OBSERVACAO,
                                                                 PVT.VALORLIQUIDO AS VALORCOMMODITY,
                                                                 PVT.IDPEDIDOVENDANEGOCIACAOTROCA,
                                                                 USUARIO_PARCEIRO.NOME AS CONSULTORVENDAS,
                                                                 PV.ASSINATURA,
				                                                 CASE PV.FINALIZADO 
				                                                      WHEN 0 THEN 1 --'ABERTO' result 1
				                                                      WHEN 1 THEN CASE PV.BLOQUEADO 
				                                                                WHEN 0 THEN 0 --'APROVADO'
				                                                                WHEN 1 THEN 1 --'BLOQUEADO'
				                                                             END
				                                                 END AS SIMULACAOVENDA
                              FROM PEDIDOVENDA PV
                              INNER JOIN SAFRA ON (PV.IDSAFRA = SAFRA.IDSAFRA)
                              INNER JOIN (SELECT CDP.IDCONDICAODEPAGAMENTO,
                                                 PCDP.DATAVENCIMENTO,
                                                 PCDP.IDPRAZOCONDICAODEPAGAMENTO,
                                                 CDP.DESCRICAO
                                            FROM CONDICAODEPAGAMENTO CDP
                              INNER JOIN PRAZOCONDICAODEPAGAMENTO PCDP ON (CDP.IDCONDICAODEPAGAMENTO = PCDP.IDCONDICAODEPAGAMENTO)
                              INNER JOIN (SELECT MAX(IDPRAZOCONDICAODEPAGAMENTO) IDPRAZOCONDICAODEPAGAMENTO,
                                                 IDCONDICAODEPAGAMENTO
                                             FROM PRAZOCONDICAODEPAGAMENTO
                                            GROUP BY IDCONDICAODEPAGAMENTO
                                          ) MAXPRAZO ON (PCDP.IDPRAZOCONDICAODEPAGAMENTO = MAXPRAZO.IDPRAZOCONDICAODEPAGAMENTO
                                                      AND CDP.IDCONDICAODEPAGAMENTO = MAXPRAZO.IDCONDICAODEPAGAMENTO)
                              ) CDP ON (PV.IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO)
                              INNER JOIN ATENDIMENTO A ON (PV.IDATENDIMENTO = A.IDATENDIMENTO)
                              INNER JOIN USUARIO U ON (A.IDUSUARIO = U.IDUSUARIO)
                              INNER JOIN PARCEIRO CLI ON (A.IDPARCEIRO = CLI.IDPARCEIRO)
                               LEFT JOIN LOCAL LOCFAT ON (PV.IDLOCALFATURAMENTO = LOCFAT.IDLOCAL)
                               LEFT JOIN LOCAL LOCENT ON (PV.IDLOCALENTREGA = LOCENT.IDLOCAL)
                               LEFT JOIN PARCEIRO PLOCFAT ON (LOCFAT.IDPARCEIRO = PLOCFAT.IDPARCEIRO)
                               LEFT JOIN (SELECT PARCEIRO.IDPARCEIRO,
                                                 COALESCE(PESSOAFISICA.CPF, PESSOAJURIDICA.CGC) AS DOCUMENTO
                                            FROM PARCEIRO
                                              LEFT JOIN PESSOAFISICA ON (PARCEIRO.IDPARCEIRO = PESSOAFISICA.IDPESSOAFISICA)
                                              LEFT JOIN PESSOAJURIDICA ON (PARCEIRO.IDPARCEIRO = PESSOAJURIDICA.IDPESSOAJURIDICA)
                                 ) PARCEIRO_PFPJ ON (COALESCE(LOCFAT.IDPARCEIRO, CLI.IDPARCEIRO) = PARCEIRO_PFPJ.IDPARCEIRO)
                               LEFT JOIN CIDADE ON (LOCFAT.IDCIDADE = CIDADE.IDCIDADE)
                               LEFT JOIN UNIDADEFEDERATIVA UF ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                               LEFT JOIN PEDIDOVENDANEGOCIACAOTROCA PVT ON (PV.IDPEDIDOVENDA = PVT.IDPEDIDOVENDA)
                               LEFT JOIN PEDIDOVENDAVENCIMENTO PVV ON (PV.IDPEDIDOVENDA = PVV.IDPEDIDOVENDA)
                               LEFT JOIN (SELECT USUARIO.IDUSUARIO,
                                                 PARCEIRO.NOME
                                            FROM USUARIO
                                               INNER JOIN USUARIOPARCEIRO ON (USUARIO.IDUSUARIO = USUARIOPARCEIRO.IDUSUARIO)
                                               INNER JOIN (SELECT MAX(IDPARCEIRO) AS IDPARCEIRO,
                                                                  IDUSUARIO,
                                                                  IDUSUARIOPARCEIRO
                                                            FROM USUARIOPARCEIRO
                                                           GROUP BY IDUSUARIO, IDUSUARIOPARCEIRO) UP ON (USUARIOPARCEIRO.IDUSUARIOPARCEIRO = UP.IDUSUARIOPARCEIRO)
                                               INNER JOIN PARCEIRO ON (UP.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                               ) USUARIO_PARCEIRO ON (U.IDUSUARIO = USUARIO_PARCEIRO.IDUSUARIO)
                              WHERE PV.IDPEDIDOVENDA = ?", new List<object>() { IDPedidoVenda }).FirstOrDefault();
        }

        /// <summary>
        /// One row per item, with description, crop of the order's season and sales unit; a missing
        /// unit gives a NULL unit name.
        /// </summary>
        public List<RelatorioPedidoVendaProdutos> GetProdutosPedidoVendaPorProfissional(long IDPedidoVenda)
        {

            // For trade orders, the unit price is divided by the net value of the trade
            // negotiation. Example: price 200, net 50, quantity 10 give 4 and 40. A TROCA other
            // than 0 or 1 makes both values NULL, and an order with several negotiation rows
            // repeats each item once per row.
            return Select<RelatorioPedidoVendaProdutos>(@"SELECT ITEMPEDIDOVENDA.IDITEMPEDIDOVENDA,
                                                                  PRODUTO.CODIGO,
                                                                  PRODUTO.DESCRICAO AS PRODUTO,
                                                                  CULTURA.DESCRICAO AS CULTURA,
                                                                  UNIDADEDEMEDIDA.DESCRICAO AS UNIDADEMEDIDA,
                                                                  ITEMPEDIDOVENDA.QUANTIDADE,
                                                                  CASE 
                                                                    WHEN PEDIDOVENDA.TROCA = 1 THEN ITEMPEDIDOVENDA.VALORUNITARIO / PVNT.VALORLIQUIDO
                                                                    WHEN PEDIDOVENDA.TROCA = 0 THEN ITEMPEDIDOVENDA.VALORUNITARIO
                                                                  END AS VALORUNITARIO,
                                                                  (CASE 
                                                                    WHEN PEDIDOVENDA.TROCA = 1 THEN ITEMPEDIDOVENDA.VALORUNITARIO / PVNT.VALORLIQUIDO
                                                                    WHEN PEDIDOVENDA.TROCA = 0 THEN ITEMPEDIDOVENDA.VALORUNITARIO
                                                                  END) * ITEMPEDIDOVENDA.QUANTIDADE AS VALORTOTAL
                                                             FROM PEDIDOVENDA
                                                               INNER JOIN SAFRA ON (PEDIDOVENDA.IDSAFRA = SAFRA.IDSAFRA)
                                                               INNER JOIN CULTURA ON (SAFRA.IDCULTURA = CULTURA.IDCULTURA)
                                                               INNER JOIN ITEMPEDIDOVENDA ON (PEDIDOVENDA.IDPEDIDOVENDA = ITEMPEDIDOVENDA.IDPEDIDOVENDA)
                                                               INNER JOIN PRODUTO ON (ITEMPEDIDOVENDA.IDPRODUTO = PRODUTO.IDPRODUTO)
                                                                LEFT JOIN UNIDADEDEMEDIDA ON (PRODUTO.IDUNIDADEDEMEDIDAVENDA = UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA)	
                                                                LEFT JOIN PEDIDOVENDANEGOCIACAOTROCA PVNT ON (PEDIDOVENDA.IDPEDIDOVENDA = PVNT.IDPEDIDOVENDA)
                                                             WHERE PEDIDOVENDA.IDPEDIDOVENDA = ?", new List<object>() { IDPedidoVenda });
        }
        
        /// <summary>
        /// Returns the trade flag and the price table's dollar flag, with 0 for NULL. Returns null
        /// when the order or its price table is missing.
        /// </summary>
        public RelatorioPedidoVendaIdentificacao GetPedidoVendaIdentificacao(long IDPedidoVenda)
        {
            return Select<RelatorioPedidoVendaIdentificacao>(@"SELECT COALESCE(TROCA, 0) AS TROCA, COALESCE(TABELADEPRECO.DOLAR, 0) AS DOLAR
                                                                  FROM PEDIDOVENDA
                                                                    INNER JOIN TABELADEPRECO ON (PEDIDOVENDA.IDTABELADEPRECO = TABELADEPRECO.IDTABELADEPRECO)
                                                                WHERE PEDIDOVENDA.IDPEDIDOVENDA = ?", 
                                                                new List<Object>() { IDPedidoVenda }).FirstOrDefault();
        }
    }
}
