/*
 * Reads and writes sales orders and builds the SQL behind the order list and the approval screens.
 * Most methods open their own query object on the shared TransactionDB, set the SQL text and named
 * parameters, and then either map the rows into entity or container types or run an update; the
 * query is disposed when its using block ends. The current user, filial and clock come from
 * Contexto.Instance, so the same call can return different rows for different logged-in users.
 * Block-type and approval-situation texts come from static properties that read enum member names
 * and are spliced into several queries as literals. This keeps the pending list, the approval
 * order, the colour ranking and the analysis queries looking for the same stored texts. Saving
 * runs an existence check first, and only a new order draws an ID from the Controller and gets a
 * creation date before the base save.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using CRM.Entidades.enums;
using TipoBloqueioPedidoVenda = CRM.Entidades.enums.TipoBloqueioPedidoVenda;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// This is data access for PEDIDOVENDA. Every query runs on the TransactionDB given at
    /// construction. Most queries read the current user, filial or clock from Contexto.Instance, so
    /// their results depend on who is logged in.
    /// </summary>
    public class PedidoVendaDAO : AbstractDAO<PedidoVenda>
    {
        /// <summary>
        /// Both arguments go to AbstractDAO unchanged. The TransactionDB kept there is what every
        /// query below runs on. The Controller is the one Salvar and SalvarAsync ask for new order
        /// IDs, and they pass it that same TransactionDB.
        /// </summary>
        public PedidoVendaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Delegates to the base class's generic read by primary key. Mapping, and what comes back
        /// for an unknown ID, are decided there rather than by any SQL in this class.
        /// </summary>
        public PedidoVenda Get(long IDPedidoVenda)
        {
            return base.GetGeneric(IDPedidoVenda);
        }

        /// <summary>
        /// Runs the same key lookup as Get through the base's async read, and passes the awaited
        /// result on unchanged.
        /// </summary>
        public async Task<PedidoVenda> GetAsync(long IDPedidoVenda)
        {
            return await base.GetGenericAsync(IDPedidoVenda);
        }

        /// <summary>
        /// WHERE 1 = 1 lets optional filters be appended with AND. With no ID, every order is
        /// returned.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPedidoVenda = null)
        {

            // The column list comes from the entity's persistable attributes, so the SELECT stays
            // in step with what PedidoVenda persists. Open<PedidoVenda> can then fill those
            // properties from the row.
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                            FROM PEDIDOVENDA
                           WHERE 1 = 1 ";

            // A null ID leaves only the 1 = 1 condition. A value of 0 is not null, so it adds the
            // filter and matches only a row whose ID is 0.
            if (IDPedidoVenda != null)
            {
                oSQL.SQL += " AND IDPEDIDOVENDA = @IDPEDIDOVENDA ";
                // The parameter is bound only inside this branch, so when no ID is given the query
                // carries no IDPEDIDOVENDA parameter at all.
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
            }

        }

        /// <summary>
        /// This loads every order with no filter.
        /// </summary>
        public List<PedidoVenda> GetList()
        {
            // The query object is disposed when the using block ends. That happens after Open has
            // returned its list, so the caller gets the materialised rows.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL);
                // Every row of PEDIDOVENDA comes back in one list, with no paging and no ordering.
                return oSQL.Open<PedidoVenda>();
            }

        }

        public async Task<List<PedidoVenda>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL);
                // The await sits inside the using block, so the query object is disposed only
                // after OpenAsync completes. Returning the task without awaiting would dispose the
                // query while the read could still be running.
                return await oSQL.OpenAsync<PedidoVenda>();
            }

        }

        /// <summary>
        /// This reads a single DBID row. With several rows in DCDBID, which one comes back is not
        /// fixed, because there is no ORDER BY.
        /// </summary>
        public async Task<Int64> GetDBIDAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // LIMIT 1 caps the read at one row whatever DCDBID holds. The single value is then
                // read as an Int64.
                oSQL.SQL = @"SELECT DBID AS VALORINT FROM DCDBID LIMIT 1";

                // The method adds no check for an empty DCDBID, so the result is whatever
                // OpenFirstOrDefaultAsync gives when there is no row.
                return await oSQL.OpenFirstOrDefaultAsync<Int64>();
            }
        }

        /// <summary>
        /// This returns true when no order code starts with the given text. The match is by prefix,
        /// so 'PV10' is reported as taken when 'PV100' exists.
        /// </summary>
        public async Task<bool> VerificarCodigo(string codigo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT COUNT(IDPEDIDOVENDA)
                               FROM PEDIDOVENDA P
                               WHERE P.CODIGO LIKE @CODIGO";
                // The pattern is built in C#, so any % or _ already in codigo also acts as a
                // wildcard; for example, 'PV_1' matches 'PVX1'. A null codigo becomes just '%',
                // which matches every non-null code, so the method then returns true only when no
                // order has a code.
                oSQL.ParamByName["CODIGO"] = codigo + "%";
                var quantidade = await oSQL.OpenFirstOrDefaultAsync<int>();
                // Any count above zero gives false, so one match and many matches look the same to
                // the caller.
                return quantidade == 0 ? true : false;
            }
        }

        /// <summary>
        /// A new order gets the next ID from the sequence controller, keyed on table and column,
        /// and DataCadastro from the context clock, both before saving. An existing order keeps
        /// both values.
        /// </summary>
        public void Salvar(PedidoVenda PedidoVenda)
        {
            // An order whose ID the base check does not find counts as new. Any ID it arrived with
            // is then overwritten by the next sequence value before saving.
            if (!base.GetGenericExists(PedidoVenda))
            {
                // nameof gives 'PedidoVenda' and 'IDPedidoVenda', which are upper-cased to
                // 'PEDIDOVENDA' and 'IDPEDIDOVENDA', the table and key names used in this class's
                // SQL. Renaming the parameter or the property therefore changes the sequence key
                // asked for. The draw uses this DAO's TransactionDB.
                PedidoVenda.IDPedidoVenda = this.Controller.GetNextID(nameof(PedidoVenda).ToUpper(), nameof(PedidoVenda.IDPedidoVenda).ToUpper(), null, this.TransactionDB);
                // The creation date comes from the context clock rather than the database clock,
                // so it is whatever Contexto.Instance reports for the session.
                PedidoVenda.DataCadastro = Contexto.Instance.DataHoraAtual;
            }
            // The save runs after the ID is set, so a new row is written with the drawn key. The
            // caller's object also holds that key afterwards.
            base.SaveChanges(PedidoVenda);
        }

        /// <summary>
        /// A new order gets the next ID from the sequence controller, keyed on table and column,
        /// and DataCadastro from the context clock, as in the sync save.
        /// </summary>
        public async Task SalvarAsync(PedidoVenda PedidoVenda)
        {
            // The existence check is awaited, but the ID draw below is still a synchronous call on
            // the Controller inside this async path.
            if (!await base.GetGenericExistsAsync(PedidoVenda))
            {
                PedidoVenda.IDPedidoVenda = this.Controller.GetNextID(nameof(PedidoVenda).ToUpper(), nameof(PedidoVenda.IDPedidoVenda).ToUpper(), null, this.TransactionDB);
                PedidoVenda.DataCadastro = Contexto.Instance.DataHoraAtual;
            }
            // The save is awaited, so a failure in it surfaces to whoever awaits SalvarAsync.
            await base.SaveChangesAsync(PedidoVenda);
        }

        public void Remover(long IDPedidoVenda)
        {
            // This method issues no SQL of its own for items, due dates or blocks. Anything beyond
            // removing the order row is left to the base.
            base.Remove(IDPedidoVenda);
        }

        /// <summary>
        /// This marks the order cancelled and returns true only when exactly one row changed, so an
        /// unknown ID returns false. Other flags are untouched, and GetPedidosVenda still ranks
        /// quota states ahead of 'CANCELADO'.
        /// </summary>
        public Boolean CancelaPedido(long IDPedidoVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Only CANCELADO changes; FINALIZADO, APROVADO and BLOQUEADO keep their values.
                // GetPedidosVendaPendentesAprovacao has no CANCELADO test, so it can still list a
                // cancelled order that is blocked and finalized.
                oSQL.SQL = "UPDATE PEDIDOVENDA SET CANCELADO = 1 WHERE IDPEDIDOVENDA = @IDPEDIDOVENDA";
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                // ExecSQL returns the affected row count, and the WHERE names a single order ID.
                // An order that is already cancelled is matched again and also gives true.
                return (oSQL.ExecSQL() == 1);
            }
        }

        /// <summary>
        /// These return enum member names. Those names are the exact texts stored in SITUACAO and
        /// TIPOBLOQUEIO and pasted as literals into the SQL below. Renaming a member changes the
        /// text searched for and stops matching rows already stored. Comissao reads the
        /// ComissaoNegativa member. Some queries also hard-code 'Pendente' and 'Reprovado', which
        /// must stay equal to these texts.
        /// </summary>
        public static string Pendente { get { return Enum.GetName(typeof(PedidoVendaBloqueioAprovacaoSituacao), PedidoVendaBloqueioAprovacaoSituacao.Pendente); } }
        /// <summary>
        /// Reprovado marks a rank RED, and every higher rank of the same order TRANSPARENT, in the
        /// colour query. It ranks third when the pending list reduces situations.
        /// </summary>
        public static string Reprovado { get { return Enum.GetName(typeof(PedidoVendaBloqueioAprovacaoSituacao), PedidoVendaBloqueioAprovacaoSituacao.Reprovado); } }
        /// <summary>
        /// Aceito ranks second in the situation reduction. In the colour query it turns a rank
        /// GREEN only when no rejected row sits at that rank or a lower one.
        /// </summary>
        public static string Aceito { get { return Enum.GetName(typeof(PedidoVendaBloqueioAprovacaoSituacao), PedidoVendaBloqueioAprovacaoSituacao.Aceito); } }
        /// <summary>
        /// Aprovado ranks last, so an order-level situation reads Aprovado only when no counted row
        /// of that block type is Pendente, Aceito or Reprovado.
        /// </summary>
        public static string Aprovado { get { return Enum.GetName(typeof(PedidoVendaBloqueioAprovacaoSituacao), PedidoVendaBloqueioAprovacaoSituacao.Aprovado); } }

        /// <summary>
        /// Troca is matched in the barter situation block and in the pending barter role check of
        /// the approval list. AnaliseTrocaPendente uses the enum value itself, through
        /// string.Format.
        /// </summary>
        public static string Troca { get { return Enum.GetName(typeof(TipoBloqueioPedidoVenda), TipoBloqueioPedidoVenda.Troca); } }

        /// <summary>
        /// Desconto serves both item-level and order-level discount blocks. The queries tell these
        /// apart by whether IDITEMPEDIDOVENDA is null.
        /// </summary>
        public static string Desconto { get { return Enum.GetName(typeof(TipoBloqueioPedidoVenda), TipoBloqueioPedidoVenda.Desconto); } }
        /// <summary>
        /// Limite appears in the pending-limit flag of the approval list and in the limit flag of
        /// the approval-order query. No situation reduction is built for it.
        /// </summary>
        public static string Limite { get { return Enum.GetName(typeof(TipoBloqueioPedidoVenda), TipoBloqueioPedidoVenda.Limite); } }
        /// <summary>
        /// Only the approval-order flag and the latest commission approval time use this text. That
        /// time decides whether COMISSAODIASATRASO is filled.
        /// </summary>
        public static string Comissao { get { return Enum.GetName(typeof(TipoBloqueioPedidoVenda), TipoBloqueioPedidoVenda.ComissaoNegativa); } }
        /// <summary>
        /// In the colour query, margin subgroup rows must carry a class and no item. The pending
        /// list counts rows that lack either one.
        /// </summary>
        public static string MargemSubGrupo { get { return Enum.GetName(typeof(TipoBloqueioPedidoVenda), TipoBloqueioPedidoVenda.MargemSubGrupo); } }
        /// <summary>
        /// Together with Desconto, this is one of the two block types for which
        /// AnaliseAceiteOuAprovacaoPendente fills VALORFAIXA; here it uses the order's margin.
        /// </summary>
        public static string MargemTabelaDePreco { get { return Enum.GetName(typeof(TipoBloqueioPedidoVenda), TipoBloqueioPedidoVenda.MargemTabelaDePreco); } }
        /// <summary>
        /// Used in the pending list's negotiation-type block and pending-step join and in the
        /// approval-order flag. AnaliseTipoNegociacaoPendente uses the enum value directly.
        /// </summary>
        public static string TipoNegociacao { get { return Enum.GetName(typeof(TipoBloqueioPedidoVenda), TipoBloqueioPedidoVenda.TipoNegociacao); } }
        /// <summary>
        /// In the colour query, segmentation discount rows are ranked by the start of the band for
        /// the partner's annual billing potential.
        /// </summary>
        public static string DescontoSegmentacao { get { return Enum.GetName(typeof(TipoBloqueioPedidoVenda), TipoBloqueioPedidoVenda.DescontoSegmentacao); } }
        /// <summary>
        /// The chupisco CTE and the class match in AnaliseAceiteOuAprovacaoPendente compare with
        /// the literal 'DesSegClPd' rather than with this property.
        /// </summary>
        public static string DescontoSegmentacaoClasseProduto { get { return Enum.GetName(typeof(TipoBloqueioPedidoVenda), TipoBloqueioPedidoVenda.DescontoSegmentacaoClasseProduto); } }

        /// <summary>
        /// Builds the order list for the context filial. Each argument is optional, and a null one
        /// adds no filter. User and filial always come from the context, never from the arguments.
        /// </summary>
        public List<ContainerPedidoVenda> GetPedidosVenda(long? IDParceiro, long? IDCidade, DateTime? DataInicio)
        {
            // The DATACADASTRO column returned here is the service's DATAINICIO cut to a date, not
            // the order's own DataCadastro. Inner joins to ATENDIMENTO, PARCEIRO and TABELADEPRECO
            // drop any order missing one of them. Item and due-date totals are left joins, so a
            // normal order with no items shows a null VALORTOTAL. CARTEIRA_PARCEIROS also joins
            // LOCAL, so a portfolio partner with no location is reached only through the service's
            // own user.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // STATUS takes the first CASE that matches, so the order of the branches matters.
                // Quota states come before cancellation, so a cancelled order with VALIDARCOTA 2
                // still reads 'REABERTO POR FALTA DE COTA'. A null FINALIZADO counts as finalized
                // and never reads 'EM ABERTO'. VALORTOTAL sums the items for normal orders and the
                // due-date values for barter orders; any other TROCA value gives null. STATUSERP
                // comes from the order's block-type row with the highest ID, and is null when
                // there is none. Rows are limited to the context filial and to partners in the
                // user's portfolio or services opened by the user. When DataInicio is given,
                // services without a start date are still kept.
                oSQL.SQL = @"WITH CARTEIRA_PARCEIROS AS (
                                SELECT 			
                                    LOCAL.IDLOCAL,
                                    PU.IDPARCEIRO
                                FROM PARCEIRO P
                                    INNER JOIN SP_PARCEIROPORUSUARIO(@IDUSUARIO) PU ON PU.IDPARCEIRO = P.IDPARCEIRO
                                    INNER JOIN LOCAL ON PU.IDPARCEIRO = LOCAL.IDPARCEIRO                                                            
                              )
                              SELECT DISTINCT PEDIDOVENDA.IDPEDIDOVENDA, 
                                     PEDIDOVENDA.CODIGO, 
                                     CAST(ATENDIMENTO.DATAINICIO AS DATE) DATACADASTRO,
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

                                     CASE 
                                       WHEN COALESCE(PEDIDOVENDA.TROCA, 0) = 0 THEN IPV.VALORTOTAL
                                       WHEN COALESCE(PEDIDOVENDA.TROCA, 0) = 1 THEN PVV.VALORTOTAL
                                     END AS VALORTOTAL,
                                     PARCEIRO.IDPARCEIRO,
                                     PARCEIRO.NOME PARCEIRO,
                                     ATENDIMENTO.IDATENDIMENTO,
                                     COALESCE(PEDIDOVENDA.APROVADO, 0) AS APROVADO,
                                     COALESCE(PEDIDOVENDA.CANCELADO, 0) AS CANCELADO,
                                     COALESCE(PARCEIRO.BLOQUEADO, 0) AS PARCEIROBLOQUEADO,
                                     COALESCE(PEDIDOVENDA.FINALIZADO, 0) AS FINALIZADO,
                                     COALESCE(PARCEIRO.CHAVEERP, '') AS CHAVEERPPARCEIRO,
                                     COALESCE(PEDIDOVENDA.TROCA, 0) AS TROCA,
                                     COALESCE(PEDIDOVENDA.CAMPANHA, 0) AS CAMPANHA,
                                     COALESCE(TABELADEPRECO.DOLAR, 0) AS DOLAR,
                                     COALESCE(VALIDARCOTA, 0) AS VALIDARCOTA,
                                     TBPV.DESCRICAO AS STATUSERP
                                FROM PEDIDOVENDA
                                  INNER JOIN ATENDIMENTO ON (PEDIDOVENDA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO)
                                  INNER JOIN PARCEIRO ON (ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO)

                                   LEFT JOIN (SELECT IDPEDIDOVENDA,
                                                     SUM(ITEMPEDIDOVENDA.VALORTOTAL) AS VALORTOTAL
                                                FROM ITEMPEDIDOVENDA
                                               GROUP BY IDPEDIDOVENDA) AS IPV ON (PEDIDOVENDA.IDPEDIDOVENDA = IPV.IDPEDIDOVENDA)
                                   LEFT JOIN (SELECT IDPEDIDOVENDA,
                                                     SUM(PEDIDOVENDAVENCIMENTO.VALOR) AS VALORTOTAL
                                                FROM PEDIDOVENDAVENCIMENTO
                                              GROUP BY IDPEDIDOVENDA) AS PVV ON (PEDIDOVENDA.IDPEDIDOVENDA = PVV.IDPEDIDOVENDA)
                                  
                                  INNER JOIN TABELADEPRECO ON (TABELADEPRECO.IDTABELADEPRECO = PEDIDOVENDA.IDTABELADEPRECO)
                                   LEFT JOIN TIPOBLOQUEIOPEDIDOVENDA TBPV ON TBPV.IDPEDIDOVENDA = PEDIDOVENDA.IDPEDIDOVENDA 
                                                               AND TBPV.IDTIPOBLOQUEIOPEDIDOVENDA = (SELECT MAX(IDTIPOBLOQUEIOPEDIDOVENDA) 
                                                                                                    FROM TIPOBLOQUEIOPEDIDOVENDA 
                                                                                                    WHERE IDPEDIDOVENDA = TBPV.IDPEDIDOVENDA)
                             WHERE ATENDIMENTO.IDFILIAL = @IDFILIAL
			                    " + (DataInicio != null ? " AND (ATENDIMENTO.DATAINICIO >= @DATAINICIO OR ATENDIMENTO.DATAINICIO IS NULL)" : string.Empty) + @"
                                " + (IDParceiro != null ? " AND ATENDIMENTO.IDPARCEIRO = @IDPARCEIRO" : string.Empty) + @"
                            AND (PARCEIRO.IDPARCEIRO IN (SELECT IDPARCEIRO FROM CARTEIRA_PARCEIROS) OR  ATENDIMENTO.IDUSUARIO = @IDUSUARIO)";

                // This limits the list to services located in the given city.
                if (IDCidade != null)
                {
                    // The city ID is written into the text as digits rather than bound; for
                    // example, 42 gives 'IDCIDADE = 42'. It follows the portfolio condition, so it
                    // narrows the same AND chain.
                    oSQL.SQL += string.Format(" AND ATENDIMENTO.IDLOCAL IN (SELECT IDLOCAL FROM LOCAL WHERE IDCIDADE = {0}) ", IDCidade);
                }

                // DATAINICIO is bound in every case, but the SQL only uses it when DataInicio was
                // given.
                oSQL.ParamByName["DATAINICIO"] = DataInicio != null ? DataInicio : Contexto.Instance.DataHoraAtual;
                // The same user ID feeds the portfolio function and the alternative match on the
                // service's own user.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // Filial comes only from the context; no argument can list another filial.
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

                if (IDParceiro != null)
                {

                    // This is bound only when the matching AND was added, using the same null
                    // check as the SQL text above.
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro.Value;
                }

                // Rows map to ContainerPedidoVenda, and DISTINCT folds any exact repeats the joins
                // produce.
                return oSQL.Open<ContainerPedidoVenda>();
            }
        }

        /// <summary>
        /// Lists the blocked, finalized orders the current user can approve, with per-type block
        /// flags, margins, discounts and days waiting. The strings built below are CTE bodies and
        /// are valid only once joined in the fixed order further down. The order is joined to its
        /// service, filial, price table, payment condition, delivery location, partner, harvest and
        /// item totals, all as inner joins, so an order missing any of these never appears. Each
        /// optional argument adds no filter when null or empty.
        /// </summary>
        public List<ContainerPedidoVendaAprovacaoPendente> GetPedidosVendaPendentesAprovacao(long[] IDsProfissional = null, long[] IDsCondicaoDePagamento = null, DateTime? DataInicio = null, DateTime? DataFim = null, long? IDPedidoVenda = null)
        {
            // This has to stay first because it opens the WITH list. Whatever the variable is
            // called, it defines the chupisco CTE. chupisco lists the distinct segmentation class
            // bands valid today for product classes in 'DesSegClPd' blocks. Those blocks belong to
            // finalized, blocked, unapproved orders from services whose user is the current user.
            // The join to perfilusuariofilialweb only needs the filial to have some profile row.
            // It can repeat rows, which DISTINCT removes.
            var WITH_PVBA_REPROVADO = "WITH chupisco as (select distinct FAIXADESCONTOSEGMENTACAO.idetapaprocesso,\r\n" +
"                                  FAIXADESCONTOSEGMENTACAO.idclassedeproduto,\r\n" +
"                                  FAIXADESCONTOSEGMENTACAO.faixainicial,\r\n" +
"\t\t\t\t                  FAIXADESCONTOSEGMENTACAO.faixafinal\r\n"+
"                                  from FAIXADESCONTOSEGMENTACAO\r\n" +
"                                     inner join pedidovendabloqueio on (FAIXADESCONTOSEGMENTACAO.idclassedeproduto = pedidovendabloqueio.idclassedeproduto)\r\n" +
"                                     inner join pedidovenda on (pedidovendabloqueio.idpedidovenda = pedidovenda.idpedidovenda)\r\n"+
"                                    inner join atendimento a on pedidovenda.IDatendimento = a.IDatendimento\r\n"+
"                                    inner join perfilusuariofilialweb pufw on a.idfilial = pufw.idfilial AND a.idusuario = @IDUSUARIO \r\n"+
"                                  where pedidovenda.bloqueado = 1\r\n" +
"                                    and pedidovenda.aprovado = 0\r\n" +
"                                    and pedidovenda.finalizado = 1\r\n" +
"                                    and tipobloqueio = 'DesSegClPd'\r\n" +
"                                    AND CURRENT_DATE BETWEEN COALESCE(INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FIMVIGENCIA, CURRENT_DATE)\r\n" +
"                                    )";
            // This yields one row per active step of an active process of the kinds handled here,
            // with the band [INICIAL, FINAL] that applies to it. The CASE branches are tried in
            // order, so a process with several kind flags set gets the band of the first one
            // listed. Band tables join only while today lies in their validity window; a null
            // start or end counts as open. A product class is set only for subgroup discount and
            // class segmentation processes. FDS takes only segmentation bands without a class,
            // while class bands come from chupisco. A negotiation-type process matches no band
            // branch, so its INICIAL and FINAL are null and it carries IDTIPONEGOCIACAO instead.
            // The text ends in '),' because the next CTE is appended right after it with no
            // separator.
            var PROCESSO_ETAPA_FAIXA = @" PROCESSO_ETAPA_FAIXA AS (SELECT DISTINCT PRO.IDPROCESSO, 
                                                   EP.IDETAPAPROCESSO, 
                                                   CASE 
						                             WHEN PRO.PROCESSOFAIXADESCONTOSUBGRUPO = 1 THEN FD.IDCLASSEDEPRODUTO
						                             WHEN PRO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO = 1 THEN FDS2.IDCLASSEDEPRODUTO
						                           END AS IDCLASSEDEPRODUTO,
                                                   EP.IDTIPONEGOCIACAOAPROVACAODIRETA as IDTIPONEGOCIACAO,
                                                   CASE 
                                                     WHEN PRO.PROCESSOAPROVACAOFAIXACOMISSAO = 1 THEN EP.VALORINICIALPEDIDOFAIXACOMISSAO
                                                     WHEN PRO.PROCESSOFAIXALIMITE = 1 THEN EP.VALORINICIALLIMITECREDITOEXCEDIDO
                                                     WHEN PRO.PROCESSOFAIXADESCONTO = 1 THEN FD.FAIXAINICIAL
                                                     WHEN PRO.PROCESSOFAIXADESCONTOGERAL = 1 THEN EP.DESCONTOMINIMO
                                                     WHEN PRO.PROCESSOFAIXADESCONTOSUBGRUPO = 1 THEN FD.FAIXAINICIAL
                                                     WHEN PRO.PROCESSOFAIXAMARGEMSUBGRUPO = 1 THEN FMG.FAIXAINICIAL
                                                     WHEN PRO.PROCESSOFAIXAMARGEMTABELADEPRECO = 1 THEN FMT.FAIXAINICIAL
                                                     WHEN PRO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO = 1 THEN FDS.FAIXAINICIAL
                                                     WHEN PRO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO = 1 THEN FDS2.FAIXAINICIAL
                                                   END AS INICIAL, 
                                                   CASE 
                                                     WHEN PRO.PROCESSOAPROVACAOFAIXACOMISSAO = 1 THEN EP.VALORFINALPEDIDOFAIXACOMISSAO
                                                     WHEN PRO.PROCESSOFAIXALIMITE = 1 THEN EP.VALORFINALLIMITECREDITOEXCEDIDO
                                                     WHEN PRO.PROCESSOFAIXADESCONTO = 1 THEN FD.FAIXAFINAL
                                                     WHEN PRO.PROCESSOFAIXADESCONTOGERAL = 1 THEN EP.DESCONTOMAXIMO
                                                     WHEN PRO.PROCESSOFAIXADESCONTOSUBGRUPO = 1 THEN FD.FAIXAFINAL
                                                     WHEN PRO.PROCESSOFAIXAMARGEMSUBGRUPO = 1 THEN FMG.FAIXAFINAL
                                                     WHEN PRO.PROCESSOFAIXAMARGEMTABELADEPRECO = 1 THEN FMT.FAIXAFINAL
                                                     WHEN PRO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO = 1 THEN FDS.FAIXAFINAL
                                                     WHEN PRO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO = 1 THEN FDS2.FAIXAFINAL
                                                   END AS FINAL
                                              FROM PROCESSO PRO
                                             INNER JOIN ETAPAPROCESSO EP USING (IDPROCESSO)
                                              LEFT JOIN FAIXADESCONTOGRUPOPRODUTO FD ON FD.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                                    AND CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
                                              LEFT JOIN FAIXAMARGEMSUBGRUPOPRODUTO FMG ON FMG.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                                      AND CURRENT_DATE BETWEEN COALESCE(FMG.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FMG.DATAFIMVIGENCIA, CURRENT_DATE)
                                              LEFT JOIN FAIXAMARGEMTABELADEPRECO FMT ON FMT.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                                    AND CURRENT_DATE BETWEEN COALESCE(FMT.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FMT.DATAFIMVIGENCIA, CURRENT_DATE)
                                              LEFT JOIN FAIXADESCONTOSEGMENTACAO FDS ON FDS.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                                                    AND CURRENT_DATE BETWEEN COALESCE(FDS.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FDS.FIMVIGENCIA, CURRENT_DATE)
                                                                                    AND FDS.IDCLASSEDEPRODUTO is null
                                                                                    
                                              LEFT JOIN chupisco FDS2 ON FDS2.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
														
                                             WHERE PRO.ATIVO = 1
                                               AND EP.ATIVO = 1
                                               AND (PRO.PROCESSOAPROVACAOFAIXACOMISSAO = 1 
                                                 OR PRO.PROCESSOFAIXALIMITE = 1 
                                                 OR PRO.PROCESSOFAIXADESCONTO = 1 
                                                 OR PRO.PROCESSOFAIXADESCONTOGERAL = 1 
                                                 OR PRO.PROCESSOFAIXADESCONTOSUBGRUPO = 1 
                                                 OR PRO.PROCESSOFAIXAMARGEMSUBGRUPO = 1 
                                                 OR PRO.PROCESSOTIPONEGOCIACAO = 1
                                                 OR PRO.PROCESSOFAIXAMARGEMTABELADEPRECO = 1
                                                 OR PRO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO = 1
                                                 OR PRO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO = 1)),";

            // This builds the set of steps the approver can reach. The anchor takes every step on
            // which the current user holds an active role, with that role's filial. Each pass then
            // adds the other steps of the same process and product class whose band starts lower
            // than a step already reached, carrying the filial along. A null class counts as 0 on
            // both sides. Example: for steps banded 0–5, 5–10 and 10–20, a user only on 10–20 gets
            // all three, so a higher approver also sees orders waiting at lower steps. A user only
            // on 0–5 gets just that one. A step with a null INICIAL is never added, because the
            // comparison is unknown. UNION rather than UNION ALL drops rows already produced, and
            // together with the strictly lower start this ends the recursion.
            var USUARIOS_ETAPA_RECURSIVO = @"
                                   SELECT PEF.*,
                                          PPU.IDFILIAL
                                     FROM PROCESSO_ETAPA_FAIXA PEF
                                    INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                                    INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                    WHERE EPP.ATIVO = 1
                                      AND PPU.ATIVO = 1
                                      AND PPU.IDUSUARIO = @IDUSUARIO
                                   UNION 
                                   SELECT PEF.*,
                                          REC.IDFILIAL
                                     FROM PROCESSO_ETAPA_FAIXA PEF
                                    INNER JOIN RECURSIVO REC ON REC.IDPROCESSO = PEF.IDPROCESSO
                                                            AND REC.IDETAPAPROCESSO != PEF.IDETAPAPROCESSO
                                                            AND COALESCE(REC.IDCLASSEDEPRODUTO, 0) = COALESCE(PEF.IDCLASSEDEPRODUTO, 0)
                                                            AND REC.INICIAL > PEF.INICIAL";
            // This keeps orders that are finalized, not approved, and have an approval row at a
            // step the user reaches. A reached step with a null filial matches services of any
            // filial; otherwise the service must be in that filial.
            var USUARIOS_ETAPA = @"WITH RECURSIVE RECURSIVO AS (" + USUARIOS_ETAPA_RECURSIVO + @")
                                       SELECT DISTINCT PVB.IDPEDIDOVENDA
                                         FROM RECURSIVO REC
                                        INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA on (PVBA.IDETAPAPROCESSO = REC.IDETAPAPROCESSO)
                                        INNER JOIN PEDIDOVENDABLOQUEIO PVB ON (PVB.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO)
                                        INNER JOIN PEDIDOVENDA PV ON (PV.IDPEDIDOVENDA = PVB.IDPEDIDOVENDA AND PV.APROVADO = 0 AND PV.FINALIZADO = 1)
                                        INNER JOIN ATENDIMENTO AT ON (PV.IDATENDIMENTO = AT.IDATENDIMENTO
                                                                  AND (COALESCE(REC.IDFILIAL, -1) = -1 OR AT.IDFILIAL = REC.IDFILIAL)) ";

            // This reduces one block type per order to its least advanced situation. Each approval
            // row is ranked Pendente 1, Aceito 2, Reprovado 3, Aprovado 4; the lowest rank wins
            // and is turned back into its name. Example: one step Aprovado and another Pendente
            // give Pendente, and Aceito with Reprovado gives Aceito. A situation outside these
            // four ranks as null, and MIN ignores it. If every row is like that, SITUACAO is null
            // and the order counts as not blocked for this type. Only rows with no item or no
            // product class count here. The blocks below repeat this pattern, each with its own
            // row filter.
            var BLOQUEIO_DESCONTO = @"SELECT PVB.IDPEDIDOVENDA, 
                                                 CASE MIN(CASE PVBA.SITUACAO
                                                            WHEN '" + Pendente + @"' THEN 1
                                                            WHEN '" + Aceito + @"' THEN 2
                                                            WHEN '" + Reprovado + @"' THEN 3
                                                            WHEN '" + Aprovado + @"' THEN 4
                                                          END)
                                                   WHEN 1 THEN '" + Pendente + @"'
                                                   WHEN 2 THEN '" + Aceito + @"'
                                                   WHEN 3 THEN '" + Reprovado + @"'
                                                   WHEN 4 THEN '" + Aprovado + @"'
                                                 END AS SITUACAO
                                            FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                           INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO
                                           WHERE PVB.TIPOBLOQUEIO = '" + Desconto + @"'
                                             AND (PVB.IDITEMPEDIDOVENDA IS NULL OR PVB.IDCLASSEDEPRODUTO IS NULL) 
                                           GROUP BY PVB.IDPEDIDOVENDA";

            // This is the same reduction for subgroup margin blocks, with the discount block's
            // item-or-class filter. Its SITUACAO feeds BLOQUEOUMARGEMSUBGRUPO and the two pending
            // flags.
            var BLOQUEIO_MARGEMSUBGRUPO = @"SELECT PVB.IDPEDIDOVENDA, 
                                                       CASE MIN(CASE PVBA.SITUACAO
                                                                  WHEN '" + Pendente + @"' THEN 1
                                                                  WHEN '" + Aceito + @"' THEN 2
                                                                  WHEN '" + Reprovado + @"' THEN 3
                                                                  WHEN '" + Aprovado + @"' THEN 4
                                                                END)
                                                         WHEN 1 THEN '" + Pendente + @"'
                                                         WHEN 2 THEN '" + Aceito + @"'
                                                         WHEN 3 THEN '" + Reprovado + @"'
                                                         WHEN 4 THEN '" + Aprovado + @"'
                                                       END AS SITUACAO
                                                  FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                                 INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO
                                                 WHERE PVB.TIPOBLOQUEIO = '" + MargemSubGrupo + @"'
                                                   AND (PVB.IDITEMPEDIDOVENDA IS NULL OR PVB.IDCLASSEDEPRODUTO IS NULL) 
                                                 GROUP BY PVB.IDPEDIDOVENDA";

            // Segmentation blocks only need the item to be null, so a row carrying a product class
            // still counts.
            var BLOQUEIO_SEGMENTACAO = @"SELECT PVB.IDPEDIDOVENDA, 
                                                       CASE MIN(CASE PVBA.SITUACAO
                                                                  WHEN '" + Pendente + @"' THEN 1
                                                                  WHEN '" + Aceito + @"' THEN 2
                                                                  WHEN '" + Reprovado + @"' THEN 3
                                                                  WHEN '" + Aprovado + @"' THEN 4
                                                                END)
                                                         WHEN 1 THEN '" + Pendente + @"'
                                                         WHEN 2 THEN '" + Aceito + @"'
                                                         WHEN 3 THEN '" + Reprovado + @"'
                                                         WHEN 4 THEN '" + Aprovado + @"'
                                                       END AS SITUACAO
                                                  FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                                 INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO
                                                 WHERE PVB.TIPOBLOQUEIO = '" + DescontoSegmentacao + @"'
                                                   AND(PVB.IDITEMPEDIDOVENDA IS NULL)
                                                 GROUP BY PVB.IDPEDIDOVENDA";

            // Class segmentation blocks use the item-or-class filter. A row with no item counts
            // whatever its class, and a row with an item counts only when its class is null.
            var BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO = @"SELECT PVB.IDPEDIDOVENDA, 
                                                       CASE MIN(CASE PVBA.SITUACAO
                                                                  WHEN '" + Pendente + @"' THEN 1
                                                                  WHEN '" + Aceito + @"' THEN 2
                                                                  WHEN '" + Reprovado + @"' THEN 3
                                                                  WHEN '" + Aprovado + @"' THEN 4
                                                                END)
                                                         WHEN 1 THEN '" + Pendente + @"'
                                                         WHEN 2 THEN '" + Aceito + @"'
                                                         WHEN 3 THEN '" + Reprovado + @"'
                                                         WHEN 4 THEN '" + Aprovado + @"'
                                                       END AS SITUACAO
                                                  FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                                 INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO
                                                 WHERE PVB.TIPOBLOQUEIO = '" + DescontoSegmentacaoClasseProduto + @"'
                                                   AND(PVB.IDITEMPEDIDOVENDA IS NULL  OR PVB.IDCLASSEDEPRODUTO IS NULL)
                                                 GROUP BY PVB.IDPEDIDOVENDA";
            // Price-table margin blocks drive BLOQUEOUMARGEMTABELADEPRECO and its pending flags.
            // The days-waiting column reads the latest approval time of this block type
            // separately, with no item filter.
            var BLOQUEIO_MARGEMTABELADEPRECO = @"SELECT PVB.IDPEDIDOVENDA, 
                                                            CASE MIN(CASE PVBA.SITUACAO
                                                                       WHEN '" + Pendente + @"' THEN 1
                                                                       WHEN '" + Aceito + @"' THEN 2
                                                                       WHEN '" + Reprovado + @"' THEN 3
                                                                       WHEN '" + Aprovado + @"' THEN 4
                                                                     END)
                                                              WHEN 1 THEN '" + Pendente + @"'
                                                              WHEN 2 THEN '" + Aceito + @"'
                                                              WHEN 3 THEN '" + Reprovado + @"'
                                                              WHEN 4 THEN '" + Aprovado + @"'
                                                            END AS SITUACAO
                                                       FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                                      INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO
                                                      WHERE PVB.TIPOBLOQUEIO = '" + MargemTabelaDePreco + @"'
                                                        AND (PVB.IDITEMPEDIDOVENDA IS NULL OR PVB.IDCLASSEDEPRODUTO IS NULL) 
                                                      GROUP BY PVB.IDPEDIDOVENDA";

            // Negotiation-type blocks use the same item-or-class filter. Unlike the barter block
            // below, they leave out rows tied to both an item and a class.
            var BLOQUEIO_TIPONEGOCIACAO = @"SELECT PVB.IDPEDIDOVENDA, 
                                                            CASE MIN(CASE PVBA.SITUACAO
                                                                       WHEN '" + Pendente + @"' THEN 1
                                                                       WHEN '" + Aceito + @"' THEN 2
                                                                       WHEN '" + Reprovado + @"' THEN 3
                                                                       WHEN '" + Aprovado + @"' THEN 4
                                                                     END)
                                                              WHEN 1 THEN '" + Pendente + @"'
                                                              WHEN 2 THEN '" + Aceito + @"'
                                                              WHEN 3 THEN '" + Reprovado + @"'
                                                              WHEN 4 THEN '" + Aprovado + @"'
                                                            END AS SITUACAO
                                                       FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                                      INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO
                                                      WHERE PVB.TIPOBLOQUEIO = '" + TipoNegociacao + @"'
                                                        AND (PVB.IDITEMPEDIDOVENDA IS NULL OR PVB.IDCLASSEDEPRODUTO IS NULL) 
                                                      GROUP BY PVB.IDPEDIDOVENDA";

            // Barter blocks count whatever their item or class.
            var BLOQUEIO_TROCA = @"SELECT PVB.IDPEDIDOVENDA, 
                                              CASE MIN(CASE PVBA.SITUACAO
                                                         WHEN '" + Pendente + @"' THEN 1
                                                         WHEN '" + Aceito + @"' THEN 2
                                                         WHEN '" + Reprovado + @"' THEN 3
                                                         WHEN '" + Aprovado + @"' THEN 4
                                                       END)
                                                WHEN 1 THEN '" + Pendente + @"'
                                                WHEN 2 THEN '" + Aceito + @"'
                                                WHEN 3 THEN '" + Reprovado + @"'
                                                WHEN 4 THEN '" + Aprovado + @"'
                                              END AS SITUACAO
                                         FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                        INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO
                                        WHERE PVB.TIPOBLOQUEIO = '" + Troca + @"'
                                        GROUP BY PVB.IDPEDIDOVENDA";

            // Null or empty means no professional filter; otherwise only services of those users
            // are kept.
            var USUARIOS_ETAPA_FILTER = "";
            // Long IDs are joined as plain digits; for example, {3, 7} gives ' AND AT.IDUSUARIO IN
            // (3,7) '. AT is the service alias of the main SELECT, so this text only works once
            // appended there.
            if (IDsProfissional != null && IDsProfissional.Length > 0)
            {
                USUARIOS_ETAPA_FILTER = " AND AT.IDUSUARIO IN (" + string.Join(",", IDsProfissional) + ") ";
            }

            // Null or empty means no payment-condition filter.
            var CONDICOES_PAGAMENTO = "";
            if (IDsCondicaoDePagamento != null && IDsCondicaoDePagamento.Length > 0)
            {
                // As with professionals, {2, 5} gives ' AND PED.IDCONDICAODEPAGAMENTO IN (2,5) '.
                // PED must be the order alias of the main SELECT.
                CONDICOES_PAGAMENTO = " AND PED.IDCONDICAODEPAGAMENTO IN (" + string.Join(",", IDsCondicaoDePagamento) + ") ";
            }

            // This gives margin as a percentage of the due-date total: the items' total minus
            // their cost, over the sum of due-date values. Example: items of 1000 with cost 700
            // against due dates of 1200 give 25. A barter order is first divided by the negotiated
            // net value. Zero due dates, or a barter order without net value, give 0. Orders
            // missing items or due dates have no row here.
            var MARGEM_PEDIDOVENDA = @"SELECT PEDIDOVENDA.IDPEDIDOVENDA,
                                                 (CASE 
                                                   WHEN COALESCE(VENCIMENTOS.TOTALVENCIMENTO, 0) = 0 THEN 0
                                                   WHEN COALESCE(TROCA, 0) = 0 THEN ITENS.TOTALITEM / VENCIMENTOS.TOTALVENCIMENTO
                                                   WHEN COALESCE(TROCA, 0) = 1 AND COALESCE(PEDIDOVENDANEGOCIACAOTROCA.VALORLIQUIDO, 0) = 0 THEN 0
                                                   WHEN COALESCE(TROCA, 0) = 1 THEN (ITENS.TOTALITEM / PEDIDOVENDANEGOCIACAOTROCA.VALORLIQUIDO) / VENCIMENTOS.TOTALVENCIMENTO
                                                 END) * 100 AS PERCENTUAL
                                            FROM PEDIDOVENDA
                                           INNER JOIN (SELECT IDPEDIDOVENDA,
                                                              SUM(VALORTOTAL) - SUM(CUSTOUNITARIO * QUANTIDADE) AS TOTALITEM
                                                         FROM ITEMPEDIDOVENDA
                                                        GROUP BY IDPEDIDOVENDA) AS ITENS ON PEDIDOVENDA.IDPEDIDOVENDA = ITENS.IDPEDIDOVENDA
                                           INNER JOIN (SELECT IDPEDIDOVENDA,
                                                              SUM(VALORTOTAL) AS TOTALVENCIMENTO
                                                         FROM PEDIDOVENDAVENCIMENTO
                                                        GROUP BY IDPEDIDOVENDA) AS VENCIMENTOS ON PEDIDOVENDA.IDPEDIDOVENDA = VENCIMENTOS.IDPEDIDOVENDA
                                            LEFT JOIN PEDIDOVENDANEGOCIACAOTROCA ON PEDIDOVENDA.IDPEDIDOVENDA = PEDIDOVENDANEGOCIACAOTROCA.IDPEDIDOVENDA";

            // This gives the earliest due date per order; orders without due dates have no row.
            var VENCIMENTO_PEDIDOVENDA = @"SELECT IDPEDIDOVENDA,
                                                     MIN(DATA) AS PRIMEIROVENCIMENTO
                                                FROM PEDIDOVENDA
                                               INNER JOIN PEDIDOVENDAVENCIMENTO USING (IDPEDIDOVENDA)
                                               GROUP BY IDPEDIDOVENDA";



            // Overall discount is 100 minus total over list total; 900 against 1000 gives 10.
            // Items with TOTALSEMDESCONTO of zero or below are left out of both sums. An order
            // with no such items has no row, so its PERCENTUALDESCONTO is null.
            var DESCONTOGERAL_PEDIDO = @"SELECT IDPEDIDOVENDA, 
                                                   100 - ((SUM(VALORTOTAL) / SUM(TOTALSEMDESCONTO)) * 100) DESCONTOGERAL 
                                              FROM PEDIDOVENDA 
                                             INNER JOIN ITEMPEDIDOVENDA USING (IDPEDIDOVENDA) 
                                             WHERE TOTALSEMDESCONTO > 0 
                                             GROUP BY IDPEDIDOVENDA";

            // Days waiting are whole days from the latest approval time of that block type to
            // today, or from the finalization date when there is no such time. The count is epoch
            // seconds divided by 60*60*24, so an approval three days ago gives 3. Commission days
            // count from the latest commission history change, and appear only while no commission
            // approval exists. Each PENDENTE and PENDENTEACEITE pair uses the same test, so the
            // two values of a pair are always equal.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The CTEs must come in this order because each refers to an earlier one. The
                // chupisco piece opens with WITH, PROCESSO_ETAPA_FAIXA reads chupisco, and
                // ETAPAS_USUARIO holds its own WITH RECURSIVE over PROCESSO_ETAPA_FAIXA. The inner
                // join to ETAPAS_USUARIO limits rows to orders the user reaches. Every unexpired
                // credit-limit row of the partner joins, so two such rows give the order two rows
                // with different LIMITEDISPONIVEL values.
                oSQL.SQL = WITH_PVBA_REPROVADO + ", " + PROCESSO_ETAPA_FAIXA +
                                      @" ETAPAS_USUARIO AS (" + USUARIOS_ETAPA + @"),
                                   BLOQUEIO_DESCONTO AS (" + BLOQUEIO_DESCONTO + @"),
                                   BLOQUEIO_MARGEMSUBGRUPO AS (" + BLOQUEIO_MARGEMSUBGRUPO + @"),
                                   BLOQUEIO_MARGEMTABELADEPRECO AS (" + BLOQUEIO_MARGEMTABELADEPRECO + @"),
                                   DESCONTOGERAL_PEDIDO AS (" + DESCONTOGERAL_PEDIDO + @"),
                                   MARGEM_PEDIDOVENDA AS (" + MARGEM_PEDIDOVENDA + @"),                                   
                                   VENCIMENTO_PEDIDOVENDA AS (" + VENCIMENTO_PEDIDOVENDA + @"),
                                   BLOQUEIO_TROCA AS (" + BLOQUEIO_TROCA + @"),
                                   BLOQUEIO_TIPONEGOCIACAO AS (" + BLOQUEIO_TIPONEGOCIACAO + @"),
                                   BLOQUEIO_SEGMENTACAO AS (" + BLOQUEIO_SEGMENTACAO + @"),
                                   BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO AS (" + BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO + @")
                              SELECT DISTINCT FI.IDFILIAL,
                                              FILO.DESCRICAO AS FILIAL,
                                              PED.CODIGO AS CODIGOPEDIDO,
                                              PED.IDCONDICAODEPAGAMENTO,
                                              CP.DESCRICAO AS CONDICAODEPAGAMENTO,
                                              PED.IDPEDIDOVENDA,
                                              LOENT.CNPJ AS CPFCNPJ,
                                              PA.IDPARCEIRO,
                                              PA.NOME AS PARCEIRO,
                                              DATE(PED.DATACADASTRO) AS DATAPEDIDO,
                                              IT.VALORTOTALITEM AS VALORTOTALPEDIDO,
                                              IT.TOTALSEMDESCONTO AS TOTALSEMDESCONTO,
                                              COALESCE(LIM.VALORLIMITE, 0) - COALESCE(LIM.VALORUTILIZADO, 0) AS LIMITEDISPONIVEL,
                                              SAFRA.DESCRICAO AS SAFRA,
                                              CASE 
                                                WHEN COALESCE(PED.TROCA, 0) = 1 THEN (SELECT SUM(PV.VALOR) FROM PEDIDOVENDAVENCIMENTO PV WHERE PV.IDPEDIDOVENDA = PED.IDPEDIDOVENDA)
                                              END AS QTDETROCA,
                                              CASE 
                                                WHEN COALESCE(PED.TROCA, 0) = 1 THEN (SELECT MAX(CULT.DESCRICAO) FROM PEDIDOVENDANEGOCIACAOTROCA PVNT JOIN CULTURA CULT USING (IDCULTURA) WHERE PVNT.IDPEDIDOVENDA = PED.IDPEDIDOVENDA)
                                              END AS COMMODITIE,
                                              CASE 
                                                WHEN COALESCE(PED.TROCA, 0) = 1 THEN (SELECT DISTINCT PVNT.VALORLIQUIDO FROM PEDIDOVENDANEGOCIACAOTROCA PVNT JOIN CULTURA CULT USING (IDCULTURA) WHERE PVNT.IDPEDIDOVENDA = PED.IDPEDIDOVENDA)
                                              END AS VALORLIQUIDONEGOCIADO,
                                              CAST((EXTRACT(EPOCH FROM CURRENT_DATE) - EXTRACT(EPOCH FROM COALESCE(DATE(MAXDATADESCONTO.DATASTATUS), DATE(PED.DATAFINALIZACAO)))) / 60 / 60 / 24 AS INTEGER) AS DESCONTODIASATRASO,
                                              CAST((EXTRACT(EPOCH FROM CURRENT_DATE) - EXTRACT(EPOCH FROM COALESCE(DATE(MAXDATAMARGEMSUBGRUPO.DATASTATUS), DATE(PED.DATAFINALIZACAO)))) / 60 / 60 / 24 AS INTEGER) AS MARGEMSUBGRUPODIASATRASO,
                                              CAST((EXTRACT(EPOCH FROM CURRENT_DATE) - EXTRACT(EPOCH FROM COALESCE(DATE(MAXDATAMARGEMTABELADEPRECO.DATASTATUS), DATE(PED.DATAFINALIZACAO)))) / 60 / 60 / 24 AS INTEGER) AS MARGEMTABELADEPRECODIASATRASO,
                                              CASE 
                                                WHEN MAXDATAHORAALTERACAOCOMISSAO.MAXDATAHORAALTERACAOCOMISSAO IS NOT NULL AND MAXDATACOMISSAO.DATASTATUS IS NULL THEN CAST((EXTRACT(EPOCH FROM CURRENT_DATE) - EXTRACT(EPOCH FROM DATE(MAXDATAHORAALTERACAOCOMISSAO.MAXDATAHORAALTERACAOCOMISSAO))) / 60 / 60 / 24 AS INTEGER) 
                                                ELSE CAST(NULL AS INTEGER)
                                              END AS COMISSAODIASATRASO, 
                                              APROVACAOLIMITE.IDPEDIDOVENDA IS NOT NULL AS PENDENTEAPROVACAOLIMITE, 
                                              USUARIO.NOME || ' (' || USUARIO.LOGIN || ')' AS PROFISSIONAL,

                                              '' AS DESCONTOSTATUS,
                                              '' AS ACOESAPROVACAO,

                                              DESCONTOGERAL_PEDIDO.DESCONTOGERAL AS PERCENTUALDESCONTO,

                                              BLOQUEIO_DESCONTO.SITUACAO IS NOT NULL AS BLOQUEOUDESCONTO,
                                              BLOQUEIO_DESCONTO.SITUACAO IS NOT NULL AND BLOQUEIO_DESCONTO.SITUACAO = '" + Pendente + @"' AS PENDENTEDESCONTO,
                                              BLOQUEIO_DESCONTO.SITUACAO IS NOT NULL AND BLOQUEIO_DESCONTO.SITUACAO = '" + Pendente + @"' AS PENDENTEACEITEDESCONTO,

                                              BLOQUEIO_MARGEMSUBGRUPO.SITUACAO IS NOT NULL AS BLOQUEOUMARGEMSUBGRUPO,
                                              BLOQUEIO_MARGEMSUBGRUPO.SITUACAO IS NOT NULL AND BLOQUEIO_MARGEMSUBGRUPO.SITUACAO = '" + Pendente + @"' AS PENDENTEMARGEMSUBGRUPO,
                                              BLOQUEIO_MARGEMSUBGRUPO.SITUACAO IS NOT NULL AND BLOQUEIO_MARGEMSUBGRUPO.SITUACAO = '" + Pendente + @"' AS PENDENTEACEITEMARGEMSUBGRUPO,

                                              BLOQUEIO_SEGMENTACAO.SITUACAO IS NOT NULL AS BLOQUEOUSEGMENTACAO,
                                              BLOQUEIO_SEGMENTACAO.SITUACAO IS NOT NULL AND BLOQUEIO_SEGMENTACAO.SITUACAO = '" + Pendente + @"' AS PENDENTESEGMENTACAO,
                                              BLOQUEIO_SEGMENTACAO.SITUACAO IS NOT NULL AND BLOQUEIO_SEGMENTACAO.SITUACAO = '" + Pendente + @"' AS PENDENTEACEITESEGMENTACAO,

                                              BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO.SITUACAO IS NOT NULL AS BLOQUEOUSEGMENTACAOCLASSEPRODUTO,
                                              BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO.SITUACAO IS NOT NULL AND BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO.SITUACAO = '" + Pendente + @"' AS PENDENTESEGMENTACAOCLASSEPRODUTO,
                                              BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO.SITUACAO IS NOT NULL AND BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO.SITUACAO = '" + Pendente + @"' AS PENDENTEACEITESEGMENTACAOCLASSEPRODUTO,

                                              BLOQUEIO_MARGEMTABELADEPRECO.SITUACAO IS NOT NULL AS BLOQUEOUMARGEMTABELADEPRECO,
                                              BLOQUEIO_MARGEMTABELADEPRECO.SITUACAO IS NOT NULL AND BLOQUEIO_MARGEMTABELADEPRECO.SITUACAO = '" + Pendente + @"' AS PENDENTEMARGEMTABELADEPRECO,
                                              BLOQUEIO_MARGEMTABELADEPRECO.SITUACAO IS NOT NULL AND BLOQUEIO_MARGEMTABELADEPRECO.SITUACAO = '" + Pendente + @"' AS PENDENTEACEITEMARGEMTABELADEPRECO,

                                              BLOQUEIO_TROCA.SITUACAO IS NOT NULL AS BLOQUEIOTROCA,
                                              BLOQUEIO_TROCA.SITUACAO IS NOT NULL AND BLOQUEIO_TROCA.SITUACAO = '" + Pendente + @"' AS PENDENTETROCA,

                                              BLOQUEIO_TIPONEGOCIACAO.SITUACAO IS NOT NULL AS BLOQUEIOTIPONEGOCIACAO,
                                              BLOQUEIO_TIPONEGOCIACAO.SITUACAO IS NOT NULL AND BLOQUEIO_TIPONEGOCIACAO.SITUACAO = '" + Pendente + @"' AS PENDENTETIPONEGOCIACAO,

                                              CAST(COALESCE(MARGEM_PEDIDOVENDA.PERCENTUAL, 0) AS NUMERIC(15,2)) AS MARGEMGERAL,
                                              VENCIMENTO_PEDIDOVENDA.PRIMEIROVENCIMENTO,
                                              COALESCE(TABELADEPRECO.DOLAR, 0) AS DOLAR,
                                              COALESCE(PED.TROCA, 0) AS TROCA,
                                              PED.IDTIPONEGOCIACAO
                                FROM PEDIDOVENDA PED
                               INNER JOIN ATENDIMENTO AT USING (IDATENDIMENTO)
                               INNER JOIN FILIAL FI USING (IDFILIAL)
                               INNER JOIN LOCAL FILO ON FILO.IDLOCAL = FI.IDLOCAL
                               INNER JOIN TABELADEPRECO ON (TABELADEPRECO.IDTABELADEPRECO = PED.IDTABELADEPRECO)
                               INNER JOIN CONDICAODEPAGAMENTO CP ON PED.IDCONDICAODEPAGAMENTO = CP.IDCONDICAODEPAGAMENTO
                                LEFT JOIN USUARIO ON USUARIO.IDUSUARIO = AT.IDUSUARIO
                                LEFT JOIN MARGEM_PEDIDOVENDA ON (MARGEM_PEDIDOVENDA.IDPEDIDOVENDA = PED.IDPEDIDOVENDA)
                                LEFT JOIN VENCIMENTO_PEDIDOVENDA ON (VENCIMENTO_PEDIDOVENDA.IDPEDIDOVENDA = PED.IDPEDIDOVENDA)
                               INNER JOIN LOCAL LOENT ON LOENT.IDLOCAL = PED.IDLOCALENTREGA
                               INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = AT.IDPARCEIRO
                               INNER JOIN (SELECT A.IDPEDIDOVENDA, 
                                                  SUM(A.VALORTOTAL) AS VALORTOTALITEM,
                                                  SUM(A.TOTALSEMDESCONTO) AS TOTALSEMDESCONTO,
                                                  MAX(A.DATAHORAALTERACAOCOMISSAO) AS MAXDATAHORAALTERACAOCOMISSAO
                                             FROM ITEMPEDIDOVENDA A
                                            GROUP BY A.IDPEDIDOVENDA) IT ON IT.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                               INNER JOIN SAFRA USING(IDSAFRA)
                                LEFT JOIN (SELECT B.IDPEDIDOVENDA, 
                                                  MAX(A.DATAHORAALTERACAO) AS MAXDATAHORAALTERACAOCOMISSAO
                                             FROM ITEMPEDIDOVENDAHISTORICOCOMISSAO A
                                             JOIN ITEMPEDIDOVENDA B USING (IDITEMPEDIDOVENDA)
                                            GROUP BY B.IDPEDIDOVENDA) MAXDATAHORAALTERACAOCOMISSAO ON MAXDATAHORAALTERACAOCOMISSAO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                LEFT JOIN (SELECT LCP.IDPARCEIRO, 
                                                  LCP.VALORLIMITE, 
                                                  LCP.VALORUTILIZADO 
                                             FROM LIMITECREDITOPARCEIRO LCP 
                                            WHERE COALESCE(LCP.DATAVENCIMENTO, CURRENT_DATE) >= CURRENT_DATE
                                            ORDER BY LCP.DATACADASTRO DESC) LIM ON LIM.IDPARCEIRO = PA.IDPARCEIRO
                                LEFT JOIN (SELECT MAX(A.DATAHORA) AS DATASTATUS, 
                                                  B.IDPEDIDOVENDA
                                             FROM PEDIDOVENDABLOQUEIOAPROVACAO A
                                             JOIN PEDIDOVENDABLOQUEIO B USING (IDPEDIDOVENDABLOQUEIO)
                                            WHERE B.TIPOBLOQUEIO = '" + Desconto + @"'
                                            GROUP BY B.IDPEDIDOVENDA) AS MAXDATADESCONTO ON MAXDATADESCONTO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                LEFT JOIN (SELECT MAX(A.DATAHORA) AS DATASTATUS, 
                                                  B.IDPEDIDOVENDA
                                             FROM PEDIDOVENDABLOQUEIOAPROVACAO A
                                             JOIN PEDIDOVENDABLOQUEIO B USING (IDPEDIDOVENDABLOQUEIO)
                                            WHERE B.TIPOBLOQUEIO = '" + MargemSubGrupo + @"'
                                            GROUP BY B.IDPEDIDOVENDA) AS MAXDATAMARGEMSUBGRUPO ON MAXDATAMARGEMSUBGRUPO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                LEFT JOIN (SELECT MAX(A.DATAHORA) AS DATASTATUS, 
                                                  B.IDPEDIDOVENDA
                                             FROM PEDIDOVENDABLOQUEIOAPROVACAO A
                                             JOIN PEDIDOVENDABLOQUEIO B USING (IDPEDIDOVENDABLOQUEIO)
                                            WHERE B.TIPOBLOQUEIO = '" + MargemTabelaDePreco + @"'
                                            GROUP BY B.IDPEDIDOVENDA) AS MAXDATAMARGEMTABELADEPRECO ON MAXDATAMARGEMTABELADEPRECO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                LEFT JOIN (SELECT MAX(A.DATAHORA) AS DATASTATUS, 
                                                  B.IDPEDIDOVENDA
                                             FROM PEDIDOVENDABLOQUEIOAPROVACAO A
                                             JOIN PEDIDOVENDABLOQUEIO B USING (IDPEDIDOVENDABLOQUEIO)
                                            WHERE B.TIPOBLOQUEIO = '" + Comissao + @"'
                                            GROUP BY B.IDPEDIDOVENDA) AS MAXDATACOMISSAO ON MAXDATACOMISSAO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                LEFT JOIN (SELECT B.IDPEDIDOVENDA
                                             FROM PEDIDOVENDABLOQUEIOAPROVACAO A
                                             JOIN PEDIDOVENDABLOQUEIO B USING (IDPEDIDOVENDABLOQUEIO)
                                            WHERE B.TIPOBLOQUEIO = '" + Limite + @"'
                                              AND A.SITUACAO = '" + Pendente + @"'
                                            GROUP BY B.IDPEDIDOVENDA) AS APROVACAOLIMITE ON APROVACAOLIMITE.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                LEFT JOIN (SELECT B.IDPEDIDOVENDA, A.IDETAPAPROCESSO
                                             FROM PEDIDOVENDABLOQUEIOAPROVACAO A
                                             JOIN PEDIDOVENDABLOQUEIO B USING (IDPEDIDOVENDABLOQUEIO)
                                            WHERE B.TIPOBLOQUEIO = '" + Troca + @"'
                                              AND A.SITUACAO = '" + Pendente + @"'
                                            GROUP BY B.IDPEDIDOVENDA, A.IDETAPAPROCESSO) AS APROVACAOTROCA ON APROVACAOTROCA.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                LEFT JOIN (SELECT B.IDPEDIDOVENDA, A.IDETAPAPROCESSO
                                             FROM PEDIDOVENDABLOQUEIOAPROVACAO A
                                             JOIN PEDIDOVENDABLOQUEIO B USING (IDPEDIDOVENDABLOQUEIO)
                                            WHERE B.TIPOBLOQUEIO = '" + TipoNegociacao + @"'
                                              AND A.SITUACAO = '" + Pendente + @"'
                                            GROUP BY B.IDPEDIDOVENDA, A.IDETAPAPROCESSO) AS APROVACAOTIPONEGOCIACAO ON APROVACAOTIPONEGOCIACAO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                    LEFT JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = APROVACAOTROCA.IDETAPAPROCESSO
                                    LEFT JOIN PAPELPROCESSOUSUARIO PPU ON EPP.IDPAPELPROCESSO = PPU.IDPAPELPROCESSO AND PPU.IDUSUARIO = @IDUSUARIO
                                INNER JOIN ETAPAS_USUARIO EU ON EU.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                 LEFT JOIN DESCONTOGERAL_PEDIDO ON DESCONTOGERAL_PEDIDO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                 LEFT JOIN BLOQUEIO_DESCONTO ON BLOQUEIO_DESCONTO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                 LEFT JOIN BLOQUEIO_MARGEMSUBGRUPO ON BLOQUEIO_MARGEMSUBGRUPO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                 LEFT JOIN BLOQUEIO_SEGMENTACAO ON BLOQUEIO_SEGMENTACAO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                 LEFT JOIN BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO ON BLOQUEIO_SEGMENTACAO_CLASSEPRODUTO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                 LEFT JOIN BLOQUEIO_MARGEMTABELADEPRECO ON BLOQUEIO_MARGEMTABELADEPRECO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA
                                 LEFT JOIN BLOQUEIO_TROCA ON BLOQUEIO_TROCA.IDPEDIDOVENDA = PED.IDPEDIDOVENDA 
                                 LEFT JOIN BLOQUEIO_TIPONEGOCIACAO ON BLOQUEIO_TIPONEGOCIACAO.IDPEDIDOVENDA = PED.IDPEDIDOVENDA 
                                WHERE PED.BLOQUEADO = 1
                                  AND PED.FINALIZADO = 1 
                                  AND CASE WHEN APROVACAOTROCA.IDPEDIDOVENDA IS NULL THEN TRUE ELSE PPU.IDUSUARIO IS NOT NULL END";

                // The filter on a single order is added only when an ID is given; the parameter is
                // bound under the same condition below.
                if(IDPedidoVenda != null)
                {
                    // This AND follows the barter CASE. That CASE keeps an order with a pending
                    // barter step only when the user holds a role on that step; orders without
                    // such a step pass it.
                    oSQL.SQL += @" AND (@IDPEDIDOVENDA IS NULL OR PED.IDPEDIDOVENDA = @IDPEDIDOVENDA) ";
                }

                // Integrated orders are left out. Dates compare as days, so DataFim includes its
                // whole day. A null bound falls back to the order's own date and lets that side
                // pass.
                oSQL.SQL += @" AND COALESCE(PED.INTEGRADO, 0) = 0
                                  AND DATE(PED.DATACADASTRO) BETWEEN DATE(COALESCE(@DATAINICIO, PED.DATACADASTRO)) AND  DATE(COALESCE(@DATAFIM,PED.DATACADASTRO))
                                  " + USUARIOS_ETAPA_FILTER + @"
                                  " + CONDICOES_PAGAMENTO + @"";

                if (IDPedidoVenda != null)
                {
                    oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                }

                // Both dates are bound even when null, because the SQL always references them.
                oSQL.ParamByName["DATAINICIO"] = DataInicio;
                oSQL.ParamByName["DATAFIM"] = DataFim;
                // The current user drives chupisco, the recursive step reach and the barter role
                // check.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // Each row maps to ContainerPedidoVendaAprovacaoPendente. DESCONTOSTATUS and
                // ACOESAPROVACAO always come back as empty strings.
                return oSQL.Open<ContainerPedidoVendaAprovacaoPendente>();
            }
        }

        /// <summary>
        /// Gives the pending flags and process ordering of one order as seen by the current user.
        /// The ORDEM subqueries do not check whether the process is active or whether the
        /// payment-condition link is in force. AnaliseAceiteOuAprovacaoPendente does apply a
        /// validity window.
        /// </summary>
        public ContainerPedidoVendaOrdemAprovacao GetPedidoVendaComOrdemAprovacao(long IDPedidoVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // bloqueios lists each block of the order with its approval steps and, through the
                // role tables, the filial of the current user's role. Where the user has no role
                // on a step, that filial is null. The inner join then requires this filial to
                // equal the service's filial and the block to be unreleased. So blocks the user
                // cannot act on, and roles held with a null filial, drop out. Each PVB_ alias
                // matches the same block row again only when it is of its type and still
                // unreleased. MAX(...) IS NOT NULL turns "any such block" into a flag. Discount
                // blocks split on the item: with an item they set PENDENTEDESCONTO, without one
                // PENDENTEDESCONTOGERAL. Each ORDEM column is the highest ORDEM linking a process
                // of that kind to the order's payment condition, or 0 when there is none. One row
                // comes back when the order is finalized and the user can act on at least one
                // unreleased block; otherwise there is no row.
                oSQL.SQL = @"WITH bloqueios AS (
                                 SELECT DISTINCT TIPOBLOQUEIO,
                                     IDPEDIDOVENDA,
                                     PAPELPROCESSOUSUARIO.IDFILIAL,
                                     LIBERADO,
                                     IDITEMPEDIDOVENDA,
                                     PEDIDOVENDABLOQUEIO.idPEDIDOVENDABLOQUEIO,
                                     PAPELPROCESSOUSUARIO.IDUSUARIO    
                                FROM PEDIDOVENDABLOQUEIO
                                 INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO USING (IDPEDIDOVENDABLOQUEIO)
                                  LEFT JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                                  LEFT JOIN ETAPAPAPELPROCESSO ON (ETAPAPROCESSO.IDETAPAPROCESSO = ETAPAPAPELPROCESSO.IDETAPAPROCESSO)
                                  LEFT JOIN PAPELPROCESSOUSUARIO  ON (ETAPAPAPELPROCESSO.IDPAPELPROCESSO = PAPELPROCESSOUSUARIO.IDPAPELPROCESSO
                              			            AND PAPELPROCESSOUSUARIO.IDUSUARIO = @IDUSUARIO)
                                 WHERE PEDIDOVENDABLOQUEIO.IDPEDIDOVENDA = @IDPEDIDOVENDA
                              )
                              
                              SELECT PED.IDPEDIDOVENDA,
                                                                   MAX(PVB_LIMITE.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTELIMITE,
                                                                   MAX(PVB_DESCONTO.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTEDESCONTO,
                                                                   MAX(PVB_COMISSAO.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTECOMISSAO,
                                                                   MAX(PVB_DESCONTOGERAL.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTEDESCONTOGERAL,
                                                                   MAX(PVB_TROCA.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTETROCA,
                                                                   MAX(PVB_FAIXAMARGEMSUBGRUPO.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTEMARGEMSUBGRUPO,
                                                                   MAX(PVB_FAIXAMARGEMTABELADEPRECO.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTEMARGEMTABELADEPRECO,
                                                                   MAX(PVB_TIPONEGOCIACAO.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTETIPONEGOCIACAO,
                                                                   MAX(PVB_FAIXADESCONTOSEGMENTACAO.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTESEGMENTACAO,
                                                                   MAX(PVB_FAIXADESCONTOSEGMENTACAOCLASSEPRODUTO.IDPEDIDOVENDABLOQUEIO) IS NOT NULL AS PENDENTESEGMENTACAOCLASSEPRODUTO,
                                                                   COALESCE((SELECT MAX(CPP.ORDEM) 
                                                                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                                                                              INNER JOIN PROCESSO PRO USING(IDPROCESSO)
                                                                              WHERE CPP.IDCONDICAODEPAGAMENTO = PED.IDCONDICAODEPAGAMENTO
                                                                                AND PRO.PROCESSOFAIXALIMITE = 1), 0) AS ORDEMLIMITE,
                                                                   COALESCE((SELECT MAX(CPP.ORDEM) 
                                                                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                                                                              INNER JOIN PROCESSO PRO USING(IDPROCESSO)
                                                                              WHERE CPP.IDCONDICAODEPAGAMENTO = PED.IDCONDICAODEPAGAMENTO
                                                                                AND PRO.PROCESSOFAIXADESCONTO = 1), 0) AS ORDEMDESCONTO,
                                                                   COALESCE((SELECT MAX(CPP.ORDEM) 
                                                                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                                                                              INNER JOIN PROCESSO PRO USING(IDPROCESSO)
                                                                              WHERE CPP.IDCONDICAODEPAGAMENTO = PED.IDCONDICAODEPAGAMENTO
                                                                                AND PRO.PROCESSOAPROVACAOFAIXACOMISSAO = 1), 0) AS ORDEMCOMISSAO,
                                                                   COALESCE((SELECT MAX(CPP.ORDEM) 
                                                                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                                                                              INNER JOIN PROCESSO PRO USING(IDPROCESSO)
                                                                              WHERE CPP.IDCONDICAODEPAGAMENTO = PED.IDCONDICAODEPAGAMENTO
                                                                                AND PRO.PROCESSOFAIXADESCONTOGERAL = 1), 0) AS ORDEMDESCONTOGERAL,
                                                                   COALESCE((SELECT MAX(CPP.ORDEM) 
                                                                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                                                                              INNER JOIN PROCESSO PRO USING(IDPROCESSO)
                                                                              WHERE CPP.IDCONDICAODEPAGAMENTO = PED.IDCONDICAODEPAGAMENTO
                                                                                AND PRO.PROCESSOFAIXAMARGEMSUBGRUPO = 1), 0) AS ORDEMFAIXAMARGEMSUBGRUPO,
                                                                   COALESCE((SELECT MAX(CPP.ORDEM) 
                                                                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                                                                              INNER JOIN PROCESSO PRO USING(IDPROCESSO)
                                                                              WHERE CPP.IDCONDICAODEPAGAMENTO = PED.IDCONDICAODEPAGAMENTO
                                                                                AND PRO.PROCESSOFAIXAMARGEMTABELADEPRECO = 1), 0) AS ORDEMFAIXAMARGEMTABELADEPRECO,
                                                                  COALESCE((SELECT MAX(CPP.ORDEM) 
                                                                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                                                                              INNER JOIN PROCESSO PRO USING(IDPROCESSO)
                                                                              WHERE CPP.IDCONDICAODEPAGAMENTO = PED.IDCONDICAODEPAGAMENTO
                                                                                AND PRO.PROCESSOTIPONEGOCIACAO = 1), 0) AS ORDEMTIPONEGOCIACAO,
                                                                  COALESCE((SELECT MAX(CPP.ORDEM) 
                                                                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                                                                              INNER JOIN PROCESSO PRO USING(IDPROCESSO)
                                                                              WHERE CPP.IDCONDICAODEPAGAMENTO = PED.IDCONDICAODEPAGAMENTO
                                                                                AND PRO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO = 1), 0) AS ORDEMFAIXASEGMENTACAO,
                                                                  COALESCE((SELECT MAX(CPP.ORDEM) 
                                                                               FROM CONDICAODEPAGAMENTOPROCESSO CPP
                                                                              INNER JOIN PROCESSO PRO USING(IDPROCESSO)
                                                                              WHERE CPP.IDCONDICAODEPAGAMENTO = PED.IDCONDICAODEPAGAMENTO
                                                                                AND PRO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO = 1), 0) AS ORDEMFAIXASEGMENTACAOCLASSEPRODUTO
                                                              FROM PEDIDOVENDA PED
                                                                inner join atendimento on (ped.idatendimento = atendimento.idatendimento)
                                                                inner join bloqueios on (ped.idpedidovenda = bloqueios.idpedidovenda
                              			                               and atendimento.idfilial = bloqueios.idfilial
                              			                               and bloqueios.liberado = 0)
                              
                              
                              
                              
                                                              LEFT JOIN PEDIDOVENDABLOQUEIO PVB_LIMITE ON PVB_LIMITE.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                              				                        AND PVB_LIMITE.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                      AND PVB_LIMITE.TIPOBLOQUEIO = '" + Limite + @"'
                                                                                                      AND PVB_LIMITE.LIBERADO = 0
                                                                                                      
                                                              LEFT JOIN PEDIDOVENDABLOQUEIO PVB_DESCONTO ON PVB_DESCONTO.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                              					  AND PVB_DESCONTO.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                        AND PVB_DESCONTO.TIPOBLOQUEIO = '" + Desconto + @"'
                                                                                                        AND PVB_DESCONTO.LIBERADO = 0
                                                                                                        
                                                                                                        AND PVB_DESCONTO.IDITEMPEDIDOVENDA IS NOT NULL
                                                              LEFT JOIN PEDIDOVENDABLOQUEIO PVB_COMISSAO ON PVB_COMISSAO.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                              					  AND PVB_COMISSAO.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                        AND PVB_COMISSAO.TIPOBLOQUEIO = '" + Comissao + @"'
                                                                                                        AND PVB_COMISSAO.LIBERADO = 0
                                                                                                        
                                                              LEFT JOIN PEDIDOVENDABLOQUEIO PVB_DESCONTOGERAL ON PVB_DESCONTOGERAL.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                              					               AND PVB_DESCONTOGERAL.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                             AND PVB_DESCONTOGERAL.TIPOBLOQUEIO = '" + Desconto + @"'
                                                                                                             AND PVB_DESCONTOGERAL.LIBERADO = 0
                                                                                                             AND PVB_DESCONTOGERAL.IDITEMPEDIDOVENDA IS NULL
                                                                                                             
                                                              LEFT JOIN PEDIDOVENDABLOQUEIO PVB_TROCA ON PVB_TROCA.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                              				       AND PVB_TROCA.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                     AND PVB_TROCA.TIPOBLOQUEIO = '" + Troca + @"'
                                                                                                     AND PVB_TROCA.LIBERADO = 0
                                                                                                     AND PVB_TROCA.IDITEMPEDIDOVENDA IS NULL
                                                                                                     
                                                             LEFT JOIN PEDIDOVENDABLOQUEIO PVB_TIPONEGOCIACAO ON PVB_TIPONEGOCIACAO.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                                                                                                     AND PVB_TIPONEGOCIACAO.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                     AND PVB_TIPONEGOCIACAO.TIPOBLOQUEIO = '" + TipoNegociacao + @"'
                                                                                                     AND PVB_TIPONEGOCIACAO.LIBERADO = 0
                                                                                                     AND PVB_TIPONEGOCIACAO.IDITEMPEDIDOVENDA IS NULL
                                                                                                     
                                                              LEFT JOIN PEDIDOVENDABLOQUEIO PVB_FAIXAMARGEMSUBGRUPO ON PVB_FAIXAMARGEMSUBGRUPO.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                                                                                                                   AND PVB_FAIXAMARGEMSUBGRUPO.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                                   AND PVB_FAIXAMARGEMSUBGRUPO.TIPOBLOQUEIO = '" + MargemSubGrupo + @"'
                                                                                                                   AND PVB_FAIXAMARGEMSUBGRUPO.LIBERADO = 0
                                                                                                                   
                                                              LEFT JOIN PEDIDOVENDABLOQUEIO PVB_FAIXAMARGEMTABELADEPRECO ON PVB_FAIXAMARGEMTABELADEPRECO.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                                                                                                                        AND PVB_FAIXAMARGEMTABELADEPRECO.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                                        AND PVB_FAIXAMARGEMTABELADEPRECO.TIPOBLOQUEIO = '" + MargemTabelaDePreco + @"'
                                                                                                                        AND PVB_FAIXAMARGEMTABELADEPRECO.LIBERADO = 0
                                                                                                                        
                                                              LEFT JOIN PEDIDOVENDABLOQUEIO PVB_FAIXADESCONTOSEGMENTACAO ON PVB_FAIXADESCONTOSEGMENTACAO.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                                                                                                                        AND PVB_FAIXADESCONTOSEGMENTACAO.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                                        AND PVB_FAIXADESCONTOSEGMENTACAO.TIPOBLOQUEIO = '" + DescontoSegmentacao + @"'
                                                                                                                        AND PVB_FAIXADESCONTOSEGMENTACAO.LIBERADO = 0
                                                              LEFT JOIN PEDIDOVENDABLOQUEIO PVB_FAIXADESCONTOSEGMENTACAOCLASSEPRODUTO ON PVB_FAIXADESCONTOSEGMENTACAOCLASSEPRODUTO.IDPEDIDOVENDA = bloqueios.IDPEDIDOVENDA
                                                                                                                        AND PVB_FAIXADESCONTOSEGMENTACAOCLASSEPRODUTO.IDPEDIDOVENDABLOQUEIO = BLOQUEIOS.IDPEDIDOVENDABLOQUEIO
                                                                                                                        AND PVB_FAIXADESCONTOSEGMENTACAOCLASSEPRODUTO.TIPOBLOQUEIO = '" + DescontoSegmentacaoClasseProduto + @"'
                                                                                                                        AND PVB_FAIXADESCONTOSEGMENTACAOCLASSEPRODUTO.LIBERADO = 0
                                                             WHERE PED.FINALIZADO = 1
                                                               AND PED.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                                             GROUP BY PED.IDPEDIDOVENDA";

                // The same ID is used inside bloqueios and in the outer WHERE, so both parts look
                // at one order.
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                // The user narrows bloqueios to that user's roles, so another user can get a
                // different row, or none, for the same order.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // The GROUP BY leaves at most one row. When the filters leave none, the result is
                // whatever OpenFirstOrDefault gives for no row.
                return oSQL.OpenFirstOrDefault<ContainerPedidoVendaOrdemAprovacao>();
            }
        }

        /// <summary>
        /// This gives each blocked, finalized, non-integrated order of the chosen professionals its
        /// approval ranks, each with a display colour. IDsProfissional must not be null, because
        /// string.Join throws on a null array. An empty array switches to the professionals whose
        /// blocked orders fall in a filial where the current user holds a role; a role without a
        /// filial covers every filial. DataInicio and DataFim bound the order date, and each side
        /// is open when null.
        /// </summary>
        public List<PedidoVenda> GetPedidosVendaColorStatusAprovacao(long[] IDsProfissional, long[] IDsCondicaoDePagamento, DateTime? DataInicio = null, DateTime? DataFim = null, long? IDPotencialFaturamentoAnual = null)
        {
            // For each order and rank, the colour is RED when a row at that rank is Reprovado,
            // TRANSPARENT when a lower rank of the order is Reprovado, GREEN when a row at that
            // rank is Aceito, and YELLOW otherwise. The first match wins, so a rank with one
            // rejected and one accepted row is RED. For example, ranks 1, 2 and 3 with rank 2
            // rejected give RED at rank 2 and TRANSPARENT at rank 3. Ranks from all five sources
            // are compared by number alone.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // WITH_USUARIOS 
                string SQL_USUARIOS = "SELECT IDUSUARIO FROM USUARIO WHERE IDUSUARIO IN (" + string.Join(",", IDsProfissional) + ")";
                // string.Join of an empty array gives an empty string, so the IN () text built
                // above is replaced before use.
                if (string.IsNullOrEmpty(string.Join(",", IDsProfissional)))
                {
                    // Here the current user ID is written into the text as digits through
                    // string.Format rather than bound. The EXISTS is the same one
                    // GetUsuariosComPedidosPendentesByUsuarioContexto uses, without the name
                    // filter.
                    SQL_USUARIOS = string.Format(@"SELECT U.IDUSUARIO
                                           FROM USUARIO U
                                          WHERE EXISTS (SELECT NULL 
                                                          FROM PAPELPROCESSOUSUARIO PPU
                                                         INNER JOIN ATENDIMENTO AT ON (AT.IDFILIAL = PPU.IDFILIAL OR PPU.IDFILIAL IS NULL)
                                                         INNER JOIN PEDIDOVENDA PED USING(IDATENDIMENTO)
                                                         WHERE AT.IDUSUARIO = U.IDUSUARIO
                                                           AND PED.BLOQUEADO = 1
                                                           AND PPU.IDUSUARIO = {0})", Contexto.Instance.IDUsuario);
                }

                // These are item-level discount approvals. Rank 1 goes to the step whose class
                // band starts lowest for that item, and steps with equal starts share a rank. If
                // an item's product sits in several classes with bands on the step, it gives one
                // row per class.
                string SQL_USUARIOS_ETAPA_PEDIDO = "SELECT PVB.IDPEDIDOVENDA,"
                                                + "                 PVB.IDITEMPEDIDOVENDA,"
                                                + "                 PVB.IDCLASSEDEPRODUTO,"
                                                + "                 PVBA.IDETAPAPROCESSO,"
                                                + "                 RANK() OVER(PARTITION BY PVB.IDITEMPEDIDOVENDA ORDER BY FD.FAIXAINICIAL) AS SEQ_APROV,"
                                                + "                 PVBA.SITUACAO"
                                                + "            FROM PEDIDOVENDABLOQUEIO PVB"
                                                + "           INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA USING (IDPEDIDOVENDABLOQUEIO)"
                                                + "           INNER JOIN ITEMPEDIDOVENDA ITEM USING (IDITEMPEDIDOVENDA)"
                                                + "           INNER JOIN PRODUTOCLASSE PC USING (IDPRODUTO)"
                                                + "           INNER JOIN CLASSEDEPRODUTO CP ON PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO"
                                                + "           INNER JOIN FAIXADESCONTOGRUPOPRODUTO FD ON FD.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO"
                                                + "                                                  AND FD.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO"
                                                + "           INNER JOIN PEDIDOVENDA PED ON PED.IDPEDIDOVENDA = PVB.IDPEDIDOVENDA"
                                                + "           INNER JOIN ATENDIMENTO AT USING (IDATENDIMENTO)"
                                                + "           INNER JOIN USUARIOS_ETAPA ON (AT.IDUSUARIO = USUARIOS_ETAPA.IDUSUARIO)"
                                                + "            LEFT JOIN PVBA_REPROVADO ON PVBA_REPROVADO.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO"
                                                + "           WHERE PVB.TIPOBLOQUEIO = '" + Desconto + "'"
                                                + "             AND PED.BLOQUEADO = 1"
                                                + "             AND PED.FINALIZADO = 1"
                                                + "             AND COALESCE(PED.INTEGRADO, 0) = 0"
                                                + "             " + (IDsCondicaoDePagamento != null && IDsCondicaoDePagamento.Length > 0 ? string.Format(" AND PED.IDCONDICAODEPAGAMENTO IN ({0}) ", string.Join(",", IDsCondicaoDePagamento)) : "")
                                                + "             AND DATE(PED.DATACADASTRO) BETWEEN DATE(COALESCE(@DATAINICIO, PED.DATACADASTRO)) AND DATE(COALESCE(@DATAFIM, PED.DATACADASTRO))";

                // This drops approval rows older than the latest rejection of the same block, so a
                // block sent back for approval is judged only by what happened after it. A row is
                // kept when it has no time, when its block was never rejected, or when it is later
                // than that rejection. Example: a rejection at 10:00 keeps an 11:00 row and drops
                // a 09:00 one. The rejection row itself is not later than its own time, so it is
                // dropped too. The other four approval sources apply the same cut-off.
                SQL_USUARIOS_ETAPA_PEDIDO += "             AND (PVBA.DATAHORA IS NULL OR PVBA_REPROVADO.MAXDATAHORA IS NULL OR PVBA.DATAHORA > PVBA_REPROVADO.MAXDATAHORA)";

                // These are order-level discount approvals, with neither item nor class. The rank
                // restarts per order and follows the step's DESCONTOMINIMO, lowest first.
                string SQL_USUARIOS_ETAPA_PEDIDO_SEGMENTACAO_PEDIDO = " SELECT PVB.IDPEDIDOVENDA,"
                                                + "                  PVB.IDITEMPEDIDOVENDA,"
                                                + "                  PVB.IDCLASSEDEPRODUTO,"
                                                + "                  PVBA.IDETAPAPROCESSO,"
                                                + "                  RANK() OVER(PARTITION BY PVB.IDPEDIDOVENDA ORDER BY EP.DESCONTOMINIMO) AS SEQ_APROV,"
                                                + "                  PVBA.SITUACAO"
                                                + "             FROM PEDIDOVENDABLOQUEIO PVB"
                                                + "            INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA USING (IDPEDIDOVENDABLOQUEIO)"
                                                + "            INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO"
                                                + "            INNER JOIN PEDIDOVENDA PED ON PED.IDPEDIDOVENDA = PVB.IDPEDIDOVENDA"
                                                + "            INNER JOIN ATENDIMENTO AT USING (IDATENDIMENTO)"
                                                + "            INNER JOIN USUARIOS_ETAPA ON (AT.IDUSUARIO = USUARIOS_ETAPA.IDUSUARIO)"
                                                + "             LEFT JOIN PVBA_REPROVADO ON PVBA_REPROVADO.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO"
                                                + "            WHERE PVB.TIPOBLOQUEIO = '" + Desconto + "'"
                                                + "              AND PVB.IDITEMPEDIDOVENDA IS NULL AND PVB.IDCLASSEDEPRODUTO IS NULL"
                                                + "              AND PED.BLOQUEADO = 1"
                                                + "              AND PED.FINALIZADO = 1"
                                                + "              AND COALESCE(PED.INTEGRADO, 0) = 0"
                                                + "              " + (IDsCondicaoDePagamento != null && IDsCondicaoDePagamento.Length > 0 ? string.Format(" AND PED.IDCONDICAODEPAGAMENTO IN ({0}) ", string.Join(",", IDsCondicaoDePagamento)) : "")
                                                + "              AND DATE(PED.DATACADASTRO) BETWEEN DATE(COALESCE(@DATAINICIO, PED.DATACADASTRO)) AND DATE(COALESCE(@DATAFIM, PED.DATACADASTRO))";

                // Window functions run after WHERE, so the rejection cut-off also changes the
                // ranking. Order-level rows are ranked by DESCONTOMINIMO among the survivors only.
                SQL_USUARIOS_ETAPA_PEDIDO_SEGMENTACAO_PEDIDO += "              AND (PVBA.DATAHORA IS NULL OR PVBA_REPROVADO.MAXDATAHORA IS NULL OR PVBA.DATAHORA > PVBA_REPROVADO.MAXDATAHORA)";

                // These are segmentation discount approvals. The partner's SEGMENTACAO2 rows link
                // to bands of the same annual billing potential on the step, and the rank per
                // order follows that band's start. A partner with several SEGMENTACAO2 rows adds
                // one row per matching band.
                string SQL_USUARIOS_ETAPA_PEDIDO_SEGMENTACAO_CLASSEPRODUTO = "SELECT PVB.IDPEDIDOVENDA,"
                                                + "                 PVB.IDITEMPEDIDOVENDA,"
                                                + "                 PVB.IDCLASSEDEPRODUTO,"
                                                + "                 PVBA.IDETAPAPROCESSO,"
                                                + "                 RANK() OVER(PARTITION BY PVB.IDPEDIDOVENDA ORDER BY FD.FAIXAINICIAL) AS SEQ_APROV,"
                                                + "                 PVBA.SITUACAO"
                                                + "            FROM PEDIDOVENDABLOQUEIO PVB"
                                                + "               INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA USING (IDPEDIDOVENDABLOQUEIO)"
                                                + "               INNER JOIN PEDIDOVENDA PED ON PED.IDPEDIDOVENDA = PVB.IDPEDIDOVENDA"
                                                + "               INNER JOIN ATENDIMENTO AT USING (IDATENDIMENTO)"
                                                + "               INNER JOIN SEGMENTACAO2 SG ON (AT.IDPARCEIRO = SG.IDPARCEIRO)                                              "
                                                + "			      INNER JOIN FAIXADESCONTOSEGMENTACAO FD ON FD.IDPOTENCIALFATURAMENTOANUAL = SG.IDPOTENCIALFATURAMENTOANUAL"
                                                + "                                                     AND FD.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO"
                                                + "               INNER JOIN USUARIOS_ETAPA ON (AT.IDUSUARIO = USUARIOS_ETAPA.IDUSUARIO)"
                                                + "                LEFT JOIN PVBA_REPROVADO ON PVBA_REPROVADO.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO"
                                                + "           WHERE PVB.TIPOBLOQUEIO = '" + DescontoSegmentacao + "'"
                                                + "             AND PED.BLOQUEADO = 1"
                                                + "             AND PED.FINALIZADO = 1"
                                                + "             AND COALESCE(PED.INTEGRADO, 0) = 0"
                                                + "             " + (IDsCondicaoDePagamento != null && IDsCondicaoDePagamento.Length > 0 ? string.Format(" AND PED.IDCONDICAODEPAGAMENTO IN ({0}) ", string.Join(",", IDsCondicaoDePagamento)) : "")
                                                + "             AND DATE(PED.DATACADASTRO) BETWEEN DATE(COALESCE(@DATAINICIO, PED.DATACADASTRO)) AND DATE(COALESCE(@DATAFIM, PED.DATACADASTRO))";

                // Here too the rank is computed after the cut-off. A step whose rows were all
                // dropped gets no rank, and the remaining steps close the gap.
                SQL_USUARIOS_ETAPA_PEDIDO_SEGMENTACAO_CLASSEPRODUTO += "             AND (PVBA.DATAHORA IS NULL OR PVBA_REPROVADO.MAXDATAHORA IS NULL OR PVBA.DATAHORA > PVBA_REPROVADO.MAXDATAHORA)";

                // These are order-level blocks per product class. The rank restarts for each order
                // and class and follows the step ID, so the lower step ID is treated as the
                // earlier approval. SEGMENTACAO2 is matched on the harvest period written as start
                // year, '/', end year; years Y1 and Y2 give 'Y1/Y2'. A segmentation row whose
                // PERIODO is written any other way is not found. The piece starting with -- is an
                // SQL comment that ends only at the \r\n inside it. The other pieces have no line
                // breaks, so dropping that \r\n would comment out everything after it.
                string SQL_USUARIOS_ETAPA_PEDIDO_SEGMENTACAO_CLASSEPRODUTO_CLASSE = "SELECT PVB.IDPEDIDOVENDA,"
                                                                                  + "                                PVB.IDITEMPEDIDOVENDA,"
                                                                                  + "                                PVB.IDCLASSEDEPRODUTO,"
                                                                                  + "                                PVBA.IDETAPAPROCESSO,"
                                                                                  + "                                --RANK() OVER(PARTITION BY PVB.IDCLASSEDEPRODUTO ORDER BY PVBA.IDETAPAPROCESSO) AS SEQ_APROV,\r\n"
                                                                                  + "                                RANK() OVER(PARTITION BY PVB.IDPEDIDOVENDA, PVB.IDCLASSEDEPRODUTO ORDER BY PVBA.IDETAPAPROCESSO) AS SEQ_APROV,"
                                                                                  + "                                PVBA.SITUACAO"
                                                                                  + "           FROM PEDIDOVENDABLOQUEIO PVB"
                                                                                  + "              INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA USING (IDPEDIDOVENDABLOQUEIO)"
                                                                                  + "              INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO"
                                                                                  + "              INNER JOIN PEDIDOVENDA PED ON PED.IDPEDIDOVENDA = PVB.IDPEDIDOVENDA"
                                                                                  + "              INNER JOIN SAFRA S ON PED.IDSAFRA = S.IDSAFRA"
                                                                                  + "              INNER JOIN ATENDIMENTO AT USING (IDATENDIMENTO)"
                                                                                  + "              INNER JOIN USUARIOS_ETAPA ON (AT.IDUSUARIO = USUARIOS_ETAPA.IDUSUARIO)"
                                                                                  + "              INNER JOIN SEGMENTACAO2 SG ON AT.IDPARCEIRO = SG.IDPARCEIRO"
                                                                                  + "                                        AND SG.PERIODO = (EXTRACT(YEAR FROM  S.DATAINICIO)||'/'||EXTRACT(YEAR FROM  S.DATAFIM))"
                                                                                  + "			      INNER JOIN FAIXADESCONTOSEGMENTACAO FD ON FD.IDPOTENCIALFATURAMENTOANUAL = SG.IDPOTENCIALFATURAMENTOANUAL"
                                                                                  + "                                                    AND FD.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO"
                                                                                  + "                                                    AND FD.IDCLASSEDEPRODUTO = PVB.IDCLASSEDEPRODUTO"
                                                                                  + ""
                                                                                  + "               LEFT JOIN PVBA_REPROVADO ON PVBA_REPROVADO.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO"
                                                                                  + "          WHERE PVB.TIPOBLOQUEIO = '" + DescontoSegmentacaoClasseProduto + "'"
                                                                                  + "            AND PVB.IDITEMPEDIDOVENDA IS NULL AND PVB.IDCLASSEDEPRODUTO IS NOT NULL"
                                                                                  + "            AND PED.BLOQUEADO = 1"
                                                                                  + "            AND PED.FINALIZADO = 1"
                                                                                  + "            AND COALESCE(PED.INTEGRADO, 0) = 0"
                                                                                  + "            " + (IDsCondicaoDePagamento != null && IDsCondicaoDePagamento.Length > 0 ? string.Format(" AND PED.IDCONDICAODEPAGAMENTO IN ({0}) ", string.Join(",", IDsCondicaoDePagamento)) : "")
                                                                                  + "            AND DATE(PED.DATACADASTRO) BETWEEN DATE(COALESCE(@DATAINICIO, PED.DATACADASTRO)) AND DATE(COALESCE(@DATAFIM, PED.DATACADASTRO))";

                // Filtering happens before RANK, so dropped rows leave no gaps. For example, steps
                // 4 and 9 surviving for one order and class rank 1 and 2.
                SQL_USUARIOS_ETAPA_PEDIDO_SEGMENTACAO_CLASSEPRODUTO_CLASSE += "            AND (PVBA.DATAHORA IS NULL OR PVBA_REPROVADO.MAXDATAHORA IS NULL OR PVBA.DATAHORA > PVBA_REPROVADO.MAXDATAHORA)";

                // These are class-level subgroup margin approvals. Here the rank is partitioned by
                // product class only, not by order, and follows the step ID. Rows of different
                // orders with the same class are ranked together.
                string SQL_USUARIOS_ETAPA_PEDIDO_MARGEM = @"SELECT PVB.IDPEDIDOVENDA,
                                                 PVB.IDITEMPEDIDOVENDA,
                                                 PVB.IDCLASSEDEPRODUTO,
                                                 PVBA.IDETAPAPROCESSO,
                                                 RANK() OVER(PARTITION BY PVB.IDCLASSEDEPRODUTO ORDER BY PVBA.IDETAPAPROCESSO) AS SEQ_APROV,
                                                 PVBA.SITUACAO
                                            FROM PEDIDOVENDABLOQUEIO PVB
                                           INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA USING (IDPEDIDOVENDABLOQUEIO)
                                           INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                           INNER JOIN PEDIDOVENDA PED ON PED.IDPEDIDOVENDA = PVB.IDPEDIDOVENDA
                                           INNER JOIN ATENDIMENTO AT USING (IDATENDIMENTO)
                                           INNER JOIN USUARIOS_ETAPA ON (AT.IDUSUARIO = USUARIOS_ETAPA.IDUSUARIO)
                                            LEFT JOIN PVBA_REPROVADO ON PVBA_REPROVADO.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO
                                           WHERE PVB.TIPOBLOQUEIO = '" + MargemSubGrupo + @"'
                                             AND PVB.IDITEMPEDIDOVENDA IS NULL AND PVB.IDCLASSEDEPRODUTO IS NOT NULL
                                             AND PED.BLOQUEADO = 1
                                             AND PED.FINALIZADO = 1
                                             AND COALESCE(PED.INTEGRADO, 0) = 0
                                             " + (IDsCondicaoDePagamento != null && IDsCondicaoDePagamento.Length > 0 ? string.Format(" AND PED.IDCONDICAODEPAGAMENTO IN ({0}) ", string.Join(",", IDsCondicaoDePagamento)) : "")
                                              + @" AND DATE(PED.DATACADASTRO) BETWEEN DATE(COALESCE(@DATAINICIO, PED.DATACADASTRO)) AND DATE(COALESCE(@DATAFIM, PED.DATACADASTRO))";

                // This rank ignores the order, so rows dropped by the cut-off in one order change
                // the ranks that other orders with the same class receive.
                SQL_USUARIOS_ETAPA_PEDIDO_MARGEM += "             AND (PVBA.DATAHORA IS NULL OR PVBA_REPROVADO.MAXDATAHORA IS NULL OR PVBA.DATAHORA > PVBA_REPROVADO.MAXDATAHORA)";

                // BLOQUEIO_SITUACAO unions five SELECTs that must keep the same column order, and
                // UNION drops exact duplicate rows. The final WHERE keeps rows whose item equals
                // the item of the order's highest-ranked row. It also keeps every row of an order
                // that has some row without an item. An order with only item rows therefore keeps
                // one item's rows. With ties at the top rank, which item wins is not fixed,
                // because LIMIT 1 follows an ORDER BY that does not break them.
                oSQL.SQL = @"WITH PVBA_REPROVADO AS (SELECT A.IDPEDIDOVENDABLOQUEIO,
                                                             MAX(A.DATAHORA) MAXDATAHORA 
                                                          FROM PEDIDOVENDABLOQUEIOAPROVACAO A
                                                         WHERE A.SITUACAO = 'Reprovado'
                                                       GROUP BY A.IDPEDIDOVENDABLOQUEIO),
                                   USUARIOS_ETAPA AS (" + SQL_USUARIOS + @"),
                                   BLOQUEIO_SITUACAO AS (" + SQL_USUARIOS_ETAPA_PEDIDO + @"
                                                           UNION
                                                         " + SQL_USUARIOS_ETAPA_PEDIDO_SEGMENTACAO_PEDIDO + @"
                                                           UNION
                                                         " + SQL_USUARIOS_ETAPA_PEDIDO_MARGEM + @"
                                                           UNION
                                                         " + SQL_USUARIOS_ETAPA_PEDIDO_SEGMENTACAO_CLASSEPRODUTO + @"
                                                           UNION
                                                         " + SQL_USUARIOS_ETAPA_PEDIDO_SEGMENTACAO_CLASSEPRODUTO_CLASSE + @")
                              SELECT DISTINCT A.IDPEDIDOVENDA,
                                     A.SEQ_APROV AS SEQUENCIAAPROVACAO,
                                     CASE 
                                        WHEN EXISTS (SELECT NULL 
                                                       FROM BLOQUEIO_SITUACAO B
                                                      WHERE B.IDPEDIDOVENDA = A.IDPEDIDOVENDA
                                                        AND B.SEQ_APROV = A.SEQ_APROV
                                                        AND B.SITUACAO = '" + Reprovado + @"') THEN 'RED'
                                        WHEN EXISTS (SELECT NULL 
                                                       FROM BLOQUEIO_SITUACAO B
                                                      WHERE B.IDPEDIDOVENDA = A.IDPEDIDOVENDA
                                                        AND B.SEQ_APROV < A.SEQ_APROV
                                                        AND B.SITUACAO = '" + Reprovado + @"') THEN 'TRANSPARENT'
                                        WHEN EXISTS (SELECT 1
                                                       FROM BLOQUEIO_SITUACAO B
                                                      WHERE B.IDPEDIDOVENDA = A.IDPEDIDOVENDA
                                                        AND B.SEQ_APROV = A.SEQ_APROV
                                                        AND B.SITUACAO = '" + Aceito + @"') THEN 'GREEN'	
                                        ELSE 'YELLOW'
                                      END AS COLOR			
                                 FROM BLOQUEIO_SITUACAO A
                                WHERE 1 = 1 
                                  AND (A.IDITEMPEDIDOVENDA = (SELECT B.IDITEMPEDIDOVENDA 
                                                                FROM BLOQUEIO_SITUACAO B 
                                                               WHERE B.IDPEDIDOVENDA = A.IDPEDIDOVENDA
                                                               ORDER BY B.SEQ_APROV DESC
                                                               LIMIT 1)
                                    OR A.IDPEDIDOVENDA IN (SELECT B.IDPEDIDOVENDA 
                                                             FROM BLOQUEIO_SITUACAO B 
                                                            WHERE B.IDITEMPEDIDOVENDA IS NULL
                                                            ORDER BY B.SEQ_APROV DESC))";

                // Both bounds are bound even when null, and the SQL falls back to each order's own
                // date.
                oSQL.ParamByName["DATAINICIO"] = DataInicio;
                // Both sides compare as dates. A DataInicio with a null DataFim keeps orders from
                // that day onward, the day itself included.
                oSQL.ParamByName["DATAFIM"] = DataFim;

                // Only IDPEDIDOVENDA, SEQUENCIAAPROVACAO and COLOR are selected to fill each
                // PedidoVenda.
                return oSQL.Open<PedidoVenda>();
            }
        }

        /// <summary>
        ///     Verifica se o usuário pode editar as informações do parceiro para gerar pedidos de venda
        /// </summary>
        /// <param name="IDParceiro">ID do parceiro</param>
        public bool PodeEditar(long IDParceiro)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // SELECT * pulls every column the function returns, although only the row count is
                // used. The match is on the partner ID alone.
                SQL.SQL = @"SELECT * FROM SP_PARCEIROPORUSUARIO(@IDUSUARIO) SP
                                WHERE SP.IDPARCEIRO = @IDPARCEIRO";

                SQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // The user is always the context user, so the answer applies to whoever is logged
                // in.
                SQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // This is true when the partner is among those SP_PARCEIROPORUSUARIO returns for
                // the current user.
                return SQL.Open<Parceiro>().Count > 0;
            }
        }

        /// <summary>
        /// This returns users whose services have blocked orders in a filial where the current user
        /// holds a role; a role without a filial covers every filial. It filters by a
        /// case-insensitive contains match on name or login. The default empty Nome matches
        /// everyone, and a null Nome throws on ToUpper. NOME comes back as the name followed by the
        /// login in parentheses.
        /// </summary>
        public List<Usuario> GetUsuariosComPedidosPendentesByUsuarioContexto(string Nome = "")
        {
            // EXISTS needs only one blocked order in a reachable filial. Each user comes back once
            // because the outer query reads USUARIO rows, not the joins.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The filter tests the raw name and the raw login separately, so text that spans
                // the end of a name and the start of a login matches neither.
                SQL.SQL = @"SELECT U.IDUSUARIO,
                                     U.NOME || ' (' || U.LOGIN || ')' AS NOME
                                FROM USUARIO U
                               WHERE EXISTS (SELECT NULL FROM PAPELPROCESSOUSUARIO PPU
                                               JOIN ATENDIMENTO AT ON (AT.IDFILIAL = PPU.IDFILIAL OR PPU.IDFILIAL IS NULL)
                                               JOIN PEDIDOVENDA PED USING(IDATENDIMENTO)
                                              WHERE AT.IDUSUARIO = U.IDUSUARIO
                                                AND PED.BLOQUEADO = 1
                                                AND PPU.IDUSUARIO = @IDUSUARIOCONTEXTO)
                                AND (UPPER(U.NOME) LIKE '%' || @DESCRICAO || '%' OR UPPER(U.LOGIN) LIKE '%' || @DESCRICAO || '%')";

                // The context user's roles define the reachable filiais. The users returned are
                // the order owners, not this user.
                SQL.ParamByName["IDUSUARIOCONTEXTO"] = Contexto.Instance.IDUsuario;
                // Nome is upper-cased with the current culture in C# and compared against UPPER on
                // the database side. A % or _ in Nome also acts as a wildcard, because it goes
                // into the LIKE pattern.
                SQL.ParamByName["DESCRICAO"] = Nome.ToUpper();

                // Each Usuario row carries only the ID and the composed NOME text.
                return SQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// This gives the total planted area in the harvest's input plans over the partner's
        /// locations visible to the current user. A plan's location is its property link's location
        /// when it has one, otherwise its own. The result is 0 when nothing matches.
        /// </summary>
        public decimal GetAreaPlanoSafra(long IDSafra, long IDParceiro)
        {
            // A partner outside the user's visible locations leaves LOCAIS_USER empty, so the
            // result is 0 rather than an error.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // SP_LOCALPORUSUARIO gives the locations the user may see, and the joins to LOCAL
                // and PARCEIRO keep only those of the given partner.
                SQL.SQL = @"WITH LOCAIS_USER AS (
                                SELECT PARCEIRO.IDPARCEIRO,
                                       LOCAL.IDLOCAL
                                  FROM SP_LOCALPORUSUARIO(@IDUSUARIO) SP
                                     INNER JOIN LOCAL ON (SP.IDLOCAL = LOCAL.IDLOCAL)
                                     INNER JOIN PARCEIRO ON (LOCAL.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                WHERE PARCEIRO.IDPARCEIRO = @IDPARCEIRO
                             )
                             
                             SELECT COALESCE(SUM(PLANODEINSUMO.AREA), 0) AS AREA
                                 FROM PLANODEINSUMO
                                    LEFT JOIN VINCULOIMOBILIARIO ON (PLANODEINSUMO.IDVINCULOIMOBILIARIO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO)
                                   INNER JOIN LOCAIS_USER ON (COALESCE(VINCULOIMOBILIARIO.IDLOCAL, PLANODEINSUMO.IDLOCAL) = LOCAIS_USER.IDLOCAL)
                                    
                               WHERE PLANODEINSUMO.IDSAFRA = @IDSAFRA";

                SQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                SQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                SQL.ParamByName["IDSAFRA"] = IDSafra;

                // COALESCE already turns an empty sum into 0, and ?? 0 covers a null coming back
                // from the read itself.
                return SQL.OpenFirstOrDefault<decimal?>() ?? 0;
            }
        }

        /// <summary>
        /// This sets the quota state that GetPedidosVenda reads. A value of 1 reads as waiting for
        /// quota, or as waiting for quota approval once the order is finalized and approved. A
        /// value of 2 reads as reopened for lack of quota, and 0 or null as no quota state. An
        /// unknown ID updates nothing and raises no error.
        /// </summary>
        public void AtualizarSituacaoCota(long IDPedidoVenda, int ValidarCota)
        {
            // Only VALIDARCOTA is set, and the int is stored as given with no range check. A value
            // such as 3 matches none of GetPedidosVenda's quota branches, so the status then comes
            // from CANCELADO and the later flags.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                SQL.SQL = @"UPDATE PEDIDOVENDA SET VALIDARCOTA = @VALIDARCOTA WHERE IDPEDIDOVENDA = @IDPEDIDOVENDA";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                SQL.ParamByName["VALIDARCOTA"] = ValidarCota;

                SQL.ExecSQL();
            }
        }

        /// <summary>
        /// This moves the order back to editing by clearing finalization, approval and the
        /// finalization date. BLOQUEADO, CANCELADO and VALIDARCOTA are left as they are. The
        /// approval queries need FINALIZADO = 1, so the order drops out of them until it is
        /// finalized again. The row count is not checked, so an unknown ID does nothing.
        /// </summary>
        public void ReabrirPedido(long IDPedidoVenda)
        {
            // FINALIZADO = 0 reads as 'EM ABERTO' in GetPedidosVenda unless a quota state or
            // CANCELADO comes first in its CASE. For example, an order with VALIDARCOTA 1 reads
            // 'AGUARDANDO LIBERAÇÃO DE COTA' after reopening.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // DATAFINALIZACAO is cleared too. The days-waiting columns of the pending list
                // fall back to it, so they have nothing to use until a new finalization date is
                // written.
                SQL.SQL = @"UPDATE PEDIDOVENDA SET FINALIZADO = 0, APROVADO = 0, DATAFINALIZACAO = NULL WHERE IDPEDIDOVENDA = @IDPEDIDOVENDA";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                SQL.ExecSQL();
            }
        }

        /// <summary>
        /// This lists the users who still have to act on order-level blocks of one finalized,
        /// unapproved order. It gives every active user with an active role on such a step, sorted
        /// by process order then step order. For discount and price-table margin blocks, VALORFAIXA
        /// is the order's value and FAIXA says whether it lies inside the step's band.
        /// ACEITE_PENDENTE says whether the value is above the band top, and APROVACAO_PENDENTE
        /// whether it is at or below it. Other block types leave these null; the subgroup margin
        /// lines are SQL comments. Example: a discount of 12 against a 5–10 step gives FAIXA false
        /// and ACEITE_PENDENTE true. A step is listed when it has no approval row for the block yet
        /// or its row is 'Pendente'.
        /// </summary>
        public List<ContainerPedidoVendaAnalisePendente> AnaliseAceiteOuAprovacaoPendente(long IDPedidoVenda)
        {
            // PROCESSOPORPEDIDO picks each active process that has an active step with a Pendente
            // approval on an order-level block of this order. The process must also be linked to
            // the order's payment condition and in force today; the link needs a start date, and a
            // null end counts as open. DADOSDOPEDIDO gives the discount (100 minus total over list
            // total) and the margin (total minus cost, over total). For example, 800 against a
            // list of 1000 with cost 600 gives discount 20 and margin 25. An order with no items
            // gives no rows.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // ETAPASEFAIXASPORTIPOBLOQUEIO gives each step its band per block type, with no
                // validity dates checked. Discount steps need both limits set. Where a margin or
                // segmentation step has CONSIDERARMARGEMNEGATIVA 1, its start is dropped.
                // COALESCE(start, margin) then puts any price-table margin up to the top inside
                // the band, so a top of 15 with margin -5 gives FAIXA true. Class segmentation
                // bands are limited to this order's blocks and their annual billing potential.
                SQL.SQL = @"WITH PROCESSOPORPEDIDO AS (SELECT DISTINCT PV.IDPEDIDOVENDA,
P.IDPROCESSO,
CDPP.ORDEM
FROM PEDIDOVENDA PV
INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDA = PV.IDPEDIDOVENDA
AND PVB.IDITEMPEDIDOVENDA IS NULL
INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA ON PVBA.IDPEDIDOVENDABLOQUEIO = PVB.IDPEDIDOVENDABLOQUEIO
AND PVBA.SITUACAO = '" + PedidoVendaDAO.Pendente + @"'
INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
AND EP.ATIVO = 1
INNER JOIN PROCESSO P ON P.IDPROCESSO = EP.IDPROCESSO
AND P.ATIVO = 1
INNER JOIN CONDICAODEPAGAMENTOPROCESSO CDPP ON CDPP.IDPROCESSO = P.IDPROCESSO
AND CDPP.IDCONDICAODEPAGAMENTO = PV.IDCONDICAODEPAGAMENTO
AND CURRENT_DATE BETWEEN CDPP.DATAINICIOVIGENCIA AND COALESCE(CDPP.DATAFIMVIGENCIA, CURRENT_DATE)
WHERE PV.IDPEDIDOVENDA = @IDPEDIDOVENDA
),

DADOSDOPEDIDO AS (SELECT IDPEDIDOVENDA,
SUM(TOTALSEMDESCONTO),
CASE
WHEN SUM(TOTALSEMDESCONTO) = 0 THEN 0
ELSE 100 - ((SUM(VALORTOTAL) / SUM(TOTALSEMDESCONTO)) * 100)
END AS DESCONTO,
CASE
WHEN SUM(VALORTOTAL) = 0 OR SUM(COALESCE(CUSTOUNITARIO, 0)) = 0 THEN 0
ELSE (SUM(VALORTOTAL) - SUM(COALESCE(CUSTOUNITARIO, 0) * QUANTIDADE)) / SUM(VALORTOTAL) * 100
END AS MARGEM
FROM ITEMPEDIDOVENDA
WHERE IDPEDIDOVENDA = @IDPEDIDOVENDA
GROUP BY IDPEDIDOVENDA),

ETAPASEFAIXASPORTIPOBLOQUEIO AS (

SELECT DISTINCT IDPROCESSO,
IDETAPAPROCESSO,
NULL::NUMERIC AS IDCLASSEDEPRODUTO,
ORDEM,
DESCONTOMINIMO AS FAIXAINICIAL,
DESCONTOMAXIMO AS FAIXAFINAL,
'" + PedidoVendaDAO.Desconto + @"' AS TIPOBLOQUEIO
FROM PROCESSO
INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
WHERE PROCESSO.ATIVO = 1
AND ETAPAPROCESSO.ATIVO = 1
AND ETAPAPROCESSO.DESCONTOMINIMO IS NOT NULL
AND ETAPAPROCESSO.DESCONTOMAXIMO IS NOT NULL

UNION

SELECT DISTINCT IDPROCESSO,
IDETAPAPROCESSO,
FAIXAMARGEMSUBGRUPOPRODUTO.IDCLASSEDEPRODUTO,
ORDEM,
CASE ETAPAPROCESSO.CONSIDERARMARGEMNEGATIVA
WHEN 1 THEN NULL
ELSE FAIXAINICIAL
END AS FAIXAINICIAL,
FAIXAFINAL,
'" + PedidoVendaDAO.MargemSubGrupo + @"' AS TIPOBLOQUEIO
FROM PROCESSO
INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
INNER JOIN FAIXAMARGEMSUBGRUPOPRODUTO USING (IDETAPAPROCESSO)
WHERE PROCESSO.ATIVO = 1
AND ETAPAPROCESSO.ATIVO = 1

UNION

SELECT DISTINCT IDPROCESSO,
IDETAPAPROCESSO,
NULL::NUMERIC AS IDCLASSEDEPRODUTO,
ORDEM,
CASE ETAPAPROCESSO.CONSIDERARMARGEMNEGATIVA
WHEN 1 THEN NULL
ELSE FAIXAINICIAL
END AS FAIXAINICIAL,
FAIXAFINAL,
'" + PedidoVendaDAO.MargemTabelaDePreco + @"' AS TIPOBLOQUEIO
FROM PROCESSO
INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
INNER JOIN FAIXAMARGEMTABELADEPRECO USING (IDETAPAPROCESSO)
WHERE PROCESSO.ATIVO = 1
AND ETAPAPROCESSO.ATIVO = 1

UNION

SELECT DISTINCT IDPROCESSO,
IDETAPAPROCESSO,
NULL::NUMERIC AS IDCLASSEDEPRODUTO,
ORDEM,
CASE ETAPAPROCESSO.CONSIDERARMARGEMNEGATIVA
WHEN 1 THEN NULL
ELSE FAIXAINICIAL
END AS FAIXAINICIAL,
FAIXAFINAL,
'" + PedidoVendaDAO.DescontoSegmentacao + @"' AS TIPOBLOQUEIO
FROM PROCESSO
INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
INNER JOIN FAIXADESCONTOSEGMENTACAO USING (IDETAPAPROCESSO)
WHERE PROCESSO.ATIVO = 1
AND ETAPAPROCESSO.ATIVO = 1
AND PROCESSO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO = 1

UNION

SELECT DISTINCT P.IDPROCESSO,
ETP.IDETAPAPROCESSO,
FXD.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
ORDEM,
CASE ETP.CONSIDERARMARGEMNEGATIVA
WHEN 1 THEN NULL
ELSE FAIXAINICIAL
END AS FAIXAINICIAL,
FAIXAFINAL,
'" + PedidoVendaDAO.DescontoSegmentacaoClasseProduto + @"' AS TIPOBLOQUEIO
FROM PROCESSO P
INNER JOIN ETAPAPROCESSO ETP ON ETP.IDPROCESSO=P.IDPROCESSO
INNER JOIN FAIXADESCONTOSEGMENTACAO FXD ON FXD.IDETAPAPROCESSO=ETP.IDETAPAPROCESSO
INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA ON PVBA.IDETAPAPROCESSO = FXD.IDETAPAPROCESSO
INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDABLOQUEIO=PVBA.IDPEDIDOVENDABLOQUEIO
WHERE P.ATIVO = 1
AND ETP.ATIVO = 1
AND P.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO = 1
AND PVB.IDPEDIDOVENDA=@IDPEDIDOVENDA
AND FXD.IDPOTENCIALFATURAMENTOANUAL=PVB.IDPOTENCIALFATURAMENTOANUAL
)

SELECT DISTINCT PV.IDPEDIDOVENDA,
P.IDPROCESSO,
P.ORDEM AS ORDEMPROCESSO,
EP.IDETAPAPROCESSO,
EP.ORDEM AS ORDEMETAPA,
EP.FAIXAINICIAL,
EP.FAIXAFINAL,
PPU.IDUSUARIO,
EP.IDCLASSEDEPRODUTO,
PVB.TIPOBLOQUEIO,
CASE PVB.TIPOBLOQUEIO
WHEN '" + PedidoVendaDAO.Desconto + @"' THEN D.DESCONTO
--WHEN '" + PedidoVendaDAO.MargemSubGrupo + @"' THEN D.MARGEM
WHEN '" + PedidoVendaDAO.MargemTabelaDePreco + @"' THEN D.MARGEM
ELSE NULL
END AS VALORFAIXA,
CASE PVB.TIPOBLOQUEIO
WHEN '" + PedidoVendaDAO.Desconto + @"' THEN D.DESCONTO BETWEEN EP.FAIXAINICIAL AND EP.FAIXAFINAL
--WHEN '" + PedidoVendaDAO.MargemSubGrupo + @"' THEN D.MARGEM BETWEEN COALESCE(EP.FAIXAINICIAL, D.MARGEM) AND EP.FAIXAFINAL
WHEN '" + PedidoVendaDAO.MargemTabelaDePreco + @"' THEN D.MARGEM BETWEEN COALESCE(EP.FAIXAINICIAL, D.MARGEM) AND EP.FAIXAFINAL
ELSE NULL
END AS FAIXA,
CASE PVB.TIPOBLOQUEIO
WHEN '" + PedidoVendaDAO.Desconto + @"' THEN D.DESCONTO > EP.FAIXAFINAL
--WHEN '" + PedidoVendaDAO.MargemSubGrupo + @"' THEN D.MARGEM > EP.FAIXAFINAL
WHEN '" + PedidoVendaDAO.MargemTabelaDePreco + @"' THEN D.MARGEM > EP.FAIXAFINAL
ELSE NULL
END AS ACEITE_PENDENTE,
CASE PVB.TIPOBLOQUEIO
WHEN '" + PedidoVendaDAO.Desconto + @"' THEN D.DESCONTO <= EP.FAIXAFINAL
--WHEN '" + PedidoVendaDAO.MargemSubGrupo + @"' THEN D.MARGEM <= EP.FAIXAFINAL
WHEN '" + PedidoVendaDAO.MargemTabelaDePreco + @"' THEN D.MARGEM <= EP.FAIXAFINAL
ELSE NULL
END AS APROVACAO_PENDENTE
FROM PEDIDOVENDA PV
INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDA = PV.IDPEDIDOVENDA
AND PVB.IDITEMPEDIDOVENDA IS NULL
INNER JOIN PROCESSOPORPEDIDO P ON P.IDPEDIDOVENDA = PV.IDPEDIDOVENDA
INNER JOIN DADOSDOPEDIDO D ON D.IDPEDIDOVENDA = PV.IDPEDIDOVENDA
INNER JOIN ETAPASEFAIXASPORTIPOBLOQUEIO EP ON EP.IDPROCESSO = P.IDPROCESSO
AND EP.TIPOBLOQUEIO = PVB.TIPOBLOQUEIO
AND (CASE WHEN PVB.TIPOBLOQUEIO = 'DesSegClPd' THEN PVB.IDCLASSEDEPRODUTO = EP.IDCLASSEDEPRODUTO ELSE TRUE END)
INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
AND EPP.ATIVO = 1
INNER JOIN PAPELPROCESSO PP ON PP.IDPAPELPROCESSO = EPP.IDPAPELPROCESSO
AND PP.ATIVO = 1
INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
AND PPU.ATIVO = 1
LEFT JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA ON PVBA.IDPEDIDOVENDABLOQUEIO = PVB.IDPEDIDOVENDABLOQUEIO
AND PVBA.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
WHERE PV.FINALIZADO = 1
AND PV.IDPEDIDOVENDA = @IDPEDIDOVENDA
AND PV.APROVADO = 0
AND (PVBA.IDPEDIDOVENDABLOQUEIOAPROVACAO IS NULL OR PVBA.SITUACAO = 'Pendente')
ORDER BY PV.IDPEDIDOVENDA,P.ORDEM,EP.ORDEM";

                // The ID is bound once and used in PROCESSOPORPEDIDO, DADOSDOPEDIDO, the class
                // segmentation bands and the final WHERE, so every part looks at the same order.
                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                // Against a 5–10 discount step, a discount of 7 gives FAIXA true, ACEITE_PENDENTE
                // false and APROVACAO_PENDENTE true. A step appears once per user holding its
                // role, and rows are sorted by order, then process order, then step order.
                return SQL.Open<ContainerPedidoVendaAnalisePendente>();
            }
        }

        /// <summary>
        /// This returns active users with an active role on a step that has a pending barter
        /// approval for this order. Only barter orders (TROCA = 1) return rows. string.Format
        /// writes the enum values by name, the same text as the Troca and Pendente properties. The
        /// DISTINCT over PAPELPROCESSOUSUARIO collapses a role a user holds in several filiais into
        /// one row, so filial plays no part here.
        /// </summary>
        public List<ContainerPedidoVendaAnalisePendente> AnaliseTrocaPendente(long IDPedidoVenda)
        {
            // FINALIZADO and APROVADO are not checked, so a pending barter row is listed whatever
            // the order's other flags. The outer SELECT has no DISTINCT, so two barter blocks
            // pending at the same step give repeated rows.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The PPU subquery keeps ATIVO in its DISTINCT. A user whose role is active in one
                // filial and inactive in another still passes the ATIVO = 1 test.
                SQL.SQL = string.Format(@"SELECT PV.IDPEDIDOVENDA, 
                                     P.IDPROCESSO, 
                                     EP.IDETAPAPROCESSO, 
                                     EPP.IDPAPELPROCESSO, 
                                     PPU.IDUSUARIO
	                            FROM PEDIDOVENDA PV
	                           INNER JOIN PEDIDOVENDABLOQUEIO PVB USING(IDPEDIDOVENDA)
	                           INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA USING(IDPEDIDOVENDABLOQUEIO)
	                           INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
	                           INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
	                           INNER JOIN PAPELPROCESSO PP USING (IDPAPELPROCESSO)
	                           INNER JOIN PROCESSO P USING (IDPROCESSO)
	                           INNER JOIN (SELECT DISTINCT IDUSUARIO, 
                                                           IDPAPELPROCESSO, 
                                                           ATIVO 
                                             FROM PAPELPROCESSOUSUARIO) PPU ON PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
                                                                           AND PPU.ATIVO = 1 
	                           WHERE PV.IDPEDIDOVENDA = @IDPEDIDOVENDA
		                         AND PVB.TIPOBLOQUEIO = '{0}'
		                         AND PVBA.SITUACAO = '{1}'
		                         AND EP.ATIVO = 1
		                         AND EPP.ATIVO = 1
		                         AND PP.ATIVO = 1
                                 AND PV.TROCA = 1", TipoBloqueioPedidoVenda.Troca, PedidoVendaBloqueioAprovacaoSituacao.Pendente);

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                // Rows map to the analysis container with only the order, process, step, role and
                // user filled.
                return SQL.Open<ContainerPedidoVendaAnalisePendente>();
            }
        }

        /// <summary>
        /// This works like the barter query, for pending negotiation-type approvals. It requires
        /// the process to be a negotiation-type one rather than the order to be a barter order.
        /// </summary>
        public List<ContainerPedidoVendaAnalisePendente> AnaliseTipoNegociacaoPendente(long IDPedidoVenda)
        {
            // As in the barter query, FINALIZADO and APROVADO are not checked, and repeated
            // pending rows on one step repeat in the output.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // string.Format writes the TipoNegociacao enum value by its member name, which is
                // the same text the TipoNegociacao property reads through Enum.GetName.
                SQL.SQL = string.Format(@"SELECT PV.IDPEDIDOVENDA, 
                                     P.IDPROCESSO, 
                                     EP.IDETAPAPROCESSO, 
                                     EPP.IDPAPELPROCESSO, 
                                     PPU.IDUSUARIO
	                            FROM PEDIDOVENDA PV
	                           INNER JOIN PEDIDOVENDABLOQUEIO PVB USING(IDPEDIDOVENDA)
	                           INNER JOIN PEDIDOVENDABLOQUEIOAPROVACAO PVBA USING(IDPEDIDOVENDABLOQUEIO)
	                           INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
	                           INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
	                           INNER JOIN PAPELPROCESSO PP USING (IDPAPELPROCESSO)
	                           INNER JOIN PROCESSO P USING (IDPROCESSO)
	                           INNER JOIN (SELECT DISTINCT IDUSUARIO, 
                                                           IDPAPELPROCESSO, 
                                                           ATIVO 
                                             FROM PAPELPROCESSOUSUARIO) PPU ON PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
                                                                           AND PPU.ATIVO = 1 
	                           WHERE PV.IDPEDIDOVENDA = @IDPEDIDOVENDA
		                         AND PVB.TIPOBLOQUEIO = '{0}'
		                         AND PVBA.SITUACAO = '{1}'
		                         AND EP.ATIVO = 1
		                         AND EPP.ATIVO = 1
		                         AND PP.ATIVO = 1
                                AND P.PROCESSOTIPONEGOCIACAO = 1", TipoBloqueioPedidoVenda.TipoNegociacao, PedidoVendaBloqueioAprovacaoSituacao.Pendente);

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                return SQL.Open<ContainerPedidoVendaAnalisePendente>();
            }
        }

        /// <summary>
        /// This returns one row per order and price table with total, cost and margin percentage;
        /// total 1000 with cost 750 gives 25. The margin is 0 when the total is 0 or no item has a
        /// unit cost, and a null cost counts as 0. An unknown order ID gives an empty list.
        /// </summary>
        public List<ContainerPedidoVendaAprovacaoTabelaDePreco> GetTabelaDePrecoAprovacaoPedido(long IDPedidoVenda)
        {
            // Items are an inner join, so an order with no items gives an empty list, just like an
            // unknown ID.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The zero test uses the plain sum of unit costs, not cost times quantity. Items
                // totalling 1000 whose unit costs are all 0 or null give margin 0 rather than 100.
                SQL.SQL = @"SELECT PEDIDOVENDA.IDPEDIDOVENDA,
                                    PEDIDOVENDA.IDCONDICAODEPAGAMENTO,
                                    TABELADEPRECO.IDTABELADEPRECO,
                                    TABELADEPRECO.DESCRICAO AS TABELADEPRECO,
                                    SUM(ITEMPEDIDOVENDA.VALORTOTAL) AS VALORTOTAL,
                                    SUM(COALESCE(ITEMPEDIDOVENDA.CUSTOUNITARIO, 0) * ITEMPEDIDOVENDA.QUANTIDADE) AS CUSTOTOTAL,
                                    CASE 
                                      WHEN SUM(ITEMPEDIDOVENDA.VALORTOTAL) = 0 OR SUM(COALESCE(ITEMPEDIDOVENDA.CUSTOUNITARIO,0)) = 0 THEN 0 
                                      ELSE (SUM(ITEMPEDIDOVENDA.VALORTOTAL) - SUM(COALESCE(ITEMPEDIDOVENDA.CUSTOUNITARIO,0) * ITEMPEDIDOVENDA.QUANTIDADE)) / SUM(ITEMPEDIDOVENDA.VALORTOTAL) * 100 
                                    END AS MARGEM
                               FROM PEDIDOVENDA
                              INNER JOIN TABELADEPRECO USING (IDTABELADEPRECO)
                              INNER JOIN ITEMPEDIDOVENDA USING (IDPEDIDOVENDA)
                              WHERE IDPEDIDOVENDA = @IDPEDIDOVENDA
                              GROUP BY PEDIDOVENDA.IDPEDIDOVENDA, 
                                       TABELADEPRECO.IDTABELADEPRECO";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                return SQL.Open<ContainerPedidoVendaAprovacaoTabelaDePreco>();
            }
        }

        /// <summary>
        /// This returns (margin %, margin value) for the order. The margin is taken over gross
        /// value, unit price times quantity, not over VALORTOTAL. Gross 1000 with cost 800 gives
        /// 20, and a total of 950 then gives a value of 190. If any item has reprocessed rows, the
        /// latest reprocessing of each such item replaces the live items for the whole order. Items
        /// never reprocessed then add nothing to that sum. Items with a null cost add nothing to
        /// the cost. The result is (0, 0) when no row comes back.
        /// </summary>
        public Tuple<decimal, decimal> GetMargemTotalDoPedidoVenda(long IDPedidoVenda)
        {
            // ITENS and REPROCESSADOS apply the same formula to different tables, and COALESCE
            // picks the reprocessed values when the order has them. The margin is cast to
            // NUMERIC(18,6) before it multiplies the total, so VALORMARGEM carries that rounding.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // An item reprocessed more than once counts only at its latest
                // DATAHORAREPROCESSAMENTO. The correlated MAX runs per order and item, so items of
                // one order can come from different reprocessing times.
                oSQL.SQL = @"WITH ITENS AS (SELECT IDPEDIDOVENDA, 
                                                   SUM(VALORTOTAL) AS VALORTOTAL,
                                                   (CASE SUM(VALORUNITARIO * QUANTIDADE)
                                                      WHEN 0 THEN 0
                                                      ELSE (SUM(VALORUNITARIO * QUANTIDADE) - SUM(CUSTOUNITARIO * QUANTIDADE)) / SUM(VALORUNITARIO * QUANTIDADE) * 100
                                                    END)::NUMERIC(18,6) AS MARGEM
                                              FROM ITEMPEDIDOVENDA
                                             GROUP BY IDPEDIDOVENDA),
                                  REPROCESSADOS AS (SELECT IDPEDIDOVENDA, 
                                                           SUM(VALORTOTAL) AS VALORTOTAL,
                                                           (CASE SUM(VALORUNITARIO * QUANTIDADE)
                                                              WHEN 0 THEN 0
                                                              ELSE (SUM(VALORUNITARIO * QUANTIDADE) - SUM(CUSTOUNITARIO * QUANTIDADE)) / SUM(VALORUNITARIO * QUANTIDADE) * 100
                                                            END)::NUMERIC(18,6) AS MARGEM
                                                      FROM ITEMPEDIDOVENDAREPROCESSADO 
                                                     WHERE DATAHORAREPROCESSAMENTO = (SELECT MAX(DATAHORAREPROCESSAMENTO) AS DATAHORAREPROCESSAMENTO 
                                                                                        FROM ITEMPEDIDOVENDAREPROCESSADO R
                                                                                       WHERE R.IDPEDIDOVENDA = ITEMPEDIDOVENDAREPROCESSADO.IDPEDIDOVENDA
                                                                                         AND R.IDITEMPEDIDOVENDA = ITEMPEDIDOVENDAREPROCESSADO.IDITEMPEDIDOVENDA)
                                                     GROUP BY IDPEDIDOVENDA)
                             SELECT PEDIDOVENDA.IDPEDIDOVENDA, 
                                    COALESCE(REPROCESSADOS.MARGEM, ITENS.MARGEM) AS PERCENTUALMARGEM,
                                    COALESCE(REPROCESSADOS.VALORTOTAL, ITENS.VALORTOTAL) * COALESCE(REPROCESSADOS.MARGEM, ITENS.MARGEM) / 100 VALORMARGEM
                               FROM PEDIDOVENDA
                              INNER JOIN ITENS USING (IDPEDIDOVENDA)
                               LEFT JOIN REPROCESSADOS USING (IDPEDIDOVENDA)
                              WHERE PEDIDOVENDA.IDPEDIDOVENDA = @IDPEDIDOVENDA";

                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                // Only IDPEDIDOVENDA, PERCENTUALMARGEM and VALORMARGEM are selected, so the
                // returned PedidoVenda carries just these values.
                var pedidoVenda = oSQL.OpenFirstOrDefault<PedidoVenda>();

                // The ?. and ?? 0m turn a missing row into (0, 0), which looks the same as a zero
                // margin. A caller cannot tell an order without items from one with no margin.
                return new Tuple<decimal, decimal>(pedidoVenda?.PercentualMargem ?? 0m, pedidoVenda?.ValorMargem ?? 0m);
            }
        }

        /// <summary>
        /// This returns every order from the partner's services with only the code and status flags
        /// filled. No state filter is applied, so callers read the flags themselves.
        /// </summary>
        public async Task<List<PedidoVenda>> GetPedidosValidosAsync(long idParceiro)
        {
            // Orders are found through their service's partner, so an order whose service has no
            // partner is never listed.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The flags come back as stored, so a null stays null rather than being turned
                // into 0 as GetPedidosVenda does with COALESCE.
                oSQL.SQL = @"SELECT DISTINCT PEDIDOVENDA.IDPEDIDOVENDA, 
                                     PEDIDOVENDA.CODIGO, 
                                     PEDIDOVENDA.CANCELADO,
                                     PEDIDOVENDA.APROVADO,
                                     PEDIDOVENDA.VALIDARCOTA,
                                     PEDIDOVENDA.FINALIZADO,
                                     PEDIDOVENDA.BLOQUEADO                        
                                FROM PEDIDOVENDA
                                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PEDIDOVENDA.IDATENDIMENTO
                                WHERE A.IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;

                // The await sits inside the using block, so the query is disposed only after the
                // read completes.
                return await oSQL.OpenAsync<PedidoVenda>();
            }
        }
    }
}
