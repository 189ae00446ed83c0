/*
 * Reads and writes sales orders kept in the PVPEDIDO table, on top of AbstractDAO<PVPedido>.
 * Lookups by primary key, existence checks, saving, updating and removal go through helpers
 * reached on this. The other reads are hand-written SQL filtered by customer, status, season,
 * price table, campaign, code, chassis or service call. Those query methods open an ISQLQuery from
 * Contexto.Util on the DAO's TransactionDB inside a using block, set the SQL text and named
 * parameters, and map the rows to PVPedido or another result type. Some sync and async pairs fill
 * one query through a shared private method, while others repeat the SQL text. Saving stamps user
 * and time audit fields from Contexto.Instance before the entity is handed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Status filters are written as raw numbers in some queries and as PVPedidoSituacao casts in
    /// others. A change to the enum values therefore reaches only the cast kind, and the literal
    /// numbers must be checked by hand.
    /// </summary>
    public class PVPedidoDAO : AbstractDAO<PVPedido>
    {

        /// <summary>
        /// Both arguments are optional and go unchanged to the base constructor. TransactionDB is
        /// the value the query methods below later pass to SQLQueryNewInstance.
        /// </summary>
        public PVPedidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

            // Queries in this class run inside the current transaction, so they see rows saved but
            // not yet committed by it.
            this.UsarTransacaoEmQueries = true;

        }

        /// <summary>
        /// Loads one order by ID, together with the navigation properties listed below, through the
        /// generic base lookup.
        /// </summary>
        public async Task<PVPedido> GetNewAsync(long IDPVPedido)
        {


            // These are the related entities loaded with the order. The culture entity is listed
            // twice.
            var camposConsulta = GetCamposConsulta(
                PVPedido => PVPedido,
                                PVPedido => PVPedido.AtendimentoEntidade,
                                PVPedido => PVPedido.AtendimentoEntidade.TipoDeAtendimentoEntidade,
                                PVPedido => PVPedido.FilialEntidade,
                                PVPedido => PVPedido.FilialEntidade.LocalEntidade,
                                PVPedido => PVPedido.FilialFaturamentoEntidade,
                                PVPedido => PVPedido.FilialFaturamentoEntidade.LocalEntidade,
                                PVPedido => PVPedido.FilialEntregaEntidade,
                                PVPedido => PVPedido.FilialEntregaEntidade.LocalEntidade,
                                PVPedido => PVPedido.ParceiroEntidade,
                                PVPedido => PVPedido.LocalFaturamentoEntidade,
                                PVPedido => PVPedido.LocalEntregaEntidade,
                                PVPedido => PVPedido.PVTipoDeNegociacaoEntidade,
                                PVPedido => PVPedido.PVMoedaEntidade,
                                PVPedido => PVPedido.PVCampanhaTrocaEntidade,
                                PVPedido => PVPedido.CulturaEntidade,
                                PVPedido => PVPedido.PVCondicaoPagamentoEntidade,
                                PVPedido => PVPedido.PVConfiguradorTipoNegociacaoEntidade,
                                PVPedido => PVPedido.SafraEntidade,
                                PVPedido => PVPedido.AreadenegocioEntidade,
                                PVPedido => PVPedido.LocalCobrancaEntidade,
                                PVPedido => PVPedido.PVTipoDocumentoCobrancaEntidade,
                                PVPedido => PVPedido.CulturaEntidade,
                                PVPedido => PVPedido.PVCampanhaTrocaProdutoAgricolaValorEntidade,
                                PVPedido => PVPedido.ProdutoAgricolaTrocaEntidade,
                                PVPedido => PVPedido.PVCampanhaOfertaEntidade,
                                PVPedido => PVPedido.TipoVeiculoEntidade,
                                PVPedido => PVPedido.GrupoDeCompraEntidade,
                                PVPedido => PVPedido.ValorBaseTonelada,
                                PVPedido => PVPedido.ValorTotalComFrete
                                );

            // The first selector, PVPedido => PVPedido, names the order itself. The rest name
            // related entities and two value properties, and the whole list is forwarded to the
            // generic lookup in the order written.
            return await this.GetGenericAsync(IDPVPedido, camposConsulta);
        }

        /// <summary>
        /// The callers choose which related entities are loaded. With none given, only what the
        /// base lookup loads by default is returned.
        /// </summary>
        public async Task<PVPedido> GetNewAsync(long IDPVPedido,params Expression<Func<PVPedido, object>>[] camposConsulta)
        {

            // A call such as GetNewAsync(10, p => p.FilialEntidade) asks for order 10 with its
            // branch. The array reaches the generic lookup unchanged.
            return await this.GetGenericAsync(IDPVPedido, camposConsulta);

        }

        public async Task<PVPedido> Get(long IDPVPedido)
        { 
            
            // No selector list is passed here, unlike the two GetNewAsync overloads above.
            return await this.GetGenericAsync(IDPVPedido);

        }
        public PVPedido GetPedido(long IDPVPedido)
        {
            // Synchronous counterpart of Get. It uses the blocking generic lookup instead of the
            // awaited one.
            return GetGeneric(IDPVPedido);
        }

        public async Task<bool> GetExists(long IDPVPedido)
        {
            // The exists helper takes an entity, so a new PVPedido carrying only the ID is built
            // for it, and its other properties stay at their defaults. Salvar passes a full order
            // to the same helper.
            return await GetGenericExistsAsync(new PVPedido() { IDPVPedido = IDPVPedido });
        }

        /// <summary>
        /// Returns the whole table with no filter. GetStringPersistableAttributes supplies the
        /// column list the rows are read with.
        /// </summary>
        public List<PVPedido> GetPVPedidos()
        {

            // The query object is disposed when the using block ends, which is after Open has
            // produced the list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM PVPEDIDO";


                return oSQL.Open<PVPedido>();

            }
        }

        /// <summary>
        /// Status value 4 only, read synchronously.
        /// </summary>
        public List<PVPedido> GetPVPedidosEmCorrecao()
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM PVPEDIDO WHERE SITUACAO IN (4)";


                return oSQL.Open<PVPedido>();

            }
        }

        /// <summary>
        /// Same query as GetPVPedidosEmCorrecao, but status 7 is also accepted and the read is
        /// asynchronous.
        /// </summary>
        public async Task<List<PVPedido>> GetPVPedidosEmCorrecaoAprovadoReprovadoAsync()
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM PVPEDIDO WHERE SITUACAO IN (4,7)";


                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Orders of one customer that have no ERP key and no credit-proposal link. The left join
        /// followed by PROPOSTACREDITOVINCULO.IDPVPEDIDO IS NULL keeps only orders with no link
        /// row. An order that has a link gets a non-null joined ID and drops out.
        /// </summary>
        public List<PVPedido> GetPVPedidosPorParceiro(long IDParceiro, bool FiltrarPorSituacao = true)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // When the status filter is off, any status is returned, but orders already sent
                // to the ERP and orders tied to a credit proposal are still excluded.
                string filtroSituacao = FiltrarPorSituacao ? " AND (SITUACAO = 8 OR SITUACAO = 3) " : " ";
                // The status text is spliced between the ERP test and the link test. With the
                // filter off it adds a single space, so the clauses on either side still join up.
                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM 
                                PVPEDIDO 
                            LEFT JOIN PROPOSTACREDITOVINCULO ON PROPOSTACREDITOVINCULO.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
                            WHERE 
                                IDPARCEIRO = @IDPARCEIRO AND
                                CHAVEERP IS NULL 
                            " + filtroSituacao + @"
                            AND PROPOSTACREDITOVINCULO.IDPVPEDIDO IS NULL";

                // The customer is bound by name as @IDPARCEIRO rather than written into the text.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<PVPedido>();

            }
        }

        /// <summary>
        /// Async copy of GetPVPedidosPorParceiro with the status filter fixed on (8 or 3). The SQL
        /// is written out again here, so a change to either query has to be mirrored in the other.
        /// </summary>
        public async Task<List<PVPedido>> GetPVPedidosPorParceiroAsync(long IDParceiro)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM 
                                PVPEDIDO 
                            LEFT JOIN PROPOSTACREDITOVINCULO ON PROPOSTACREDITOVINCULO.IDPVPEDIDO = PVPEDIDO.IDPVPEDIDO
                            WHERE 
                                IDPARCEIRO = @IDPARCEIRO AND
                                CHAVEERP IS NULL 
                            AND (SITUACAO = 8 OR SITUACAO = 3)
                            AND PROPOSTACREDITOVINCULO.IDPVPEDIDO IS NULL";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Returns a light list of a customer's orders whose status is 1, 2, 4 or 6.
        /// </summary>
        public async Task<List<PVPedido>> GetPVPedidosSituacoesPendentesPorParceiroAsync(long IDParceiro)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Only the ID and status columns are read, so other properties of the returned
                // orders stay at their defaults.
                oSQL.SQL = @"SELECT 
	                            IDPVPEDIDO,
                                SITUACAO
                            FROM 
                                PVPEDIDO 
                            WHERE IDPARCEIRO = @IDPARCEIRO
                            AND SITUACAO IN (1, 2, 4, 6);";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Método para obter os pedidos em aprovação referente ao parceiro e/ou area de negócio.
        /// Situação aguardando aprovação, em aprovação e em correção.
        /// </summary>
        public async Task<List<PVPedido>> GetPVPedidoPorParceirosLimiteDeCreditoAsync(long IDParceiro, long? IDPVPedido = null, long? IDAreaDeNegocio = null)
        {

            // Returns a customer's orders with status 1 or 4. One order can be excluded, and the
            // list can be limited to one business area. For IDPVPedido = 42 the text gains "AND
            // IDPVPEDIDO <> 42", which keeps that order out of the list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                var pedidoDesconsiderado = string.Empty;

                if (IDPVPedido != null)
                {

                    // The excluded order ID is formatted into the text as a number, not passed as
                    // a parameter. When it is null, no exclusion clause is added and every
                    // matching order is returned.
                    pedidoDesconsiderado = string.Format("AND IDPVPEDIDO <> {0}", IDPVPedido);

                }

                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM 
                                PVPEDIDO 
                            WHERE 
                                 IDPARCEIRO = @IDPARCEIRO
                            AND (SITUACAO = 1 OR SITUACAO = 4)
                            " + pedidoDesconsiderado;

                // The area test is appended, and its parameter bound, only when a value is given.
                // With IDAreaDeNegocio null, orders of every area are returned.
                if (IDAreaDeNegocio.HasValue)
                {
                    oSQL.SQL += " AND IDAREADENEGOCIO = @IDAREADENEGOCIO ";
                    oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
                }

                // The customer parameter is bound whichever branch above ran.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Método para obter os pedidos em aprovação referente ao parceiro e/ou area de negócio.
        /// Situação aguardando aprovação, em aprovação e em correção.
        /// </summary>
        public async Task<List<PVPedido>> GetPVPedidoPorListaParceirosLimiteDeCreditoAsync(Int64[] IDsParceiro, long? IDPVPedido = null, long? IDAreaDeNegocio = null)
        {

            // Same filters as GetPVPedidoPorParceirosLimiteDeCreditoAsync, but over several
            // customers at once.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                var pedidoDesconsiderado = string.Empty;

                if (IDPVPedido != null)
                {

                    // When the excluded order ID is null, no exclusion clause is added. The
                    // customer ID list below is joined into the text as "1,2,3". An empty array
                    // gives "IN ()", which the database rejects.
                    pedidoDesconsiderado = string.Format("AND IDPVPEDIDO <> {0}", IDPVPedido);

                }

                // For IDsParceiro {5, 9} the clause reads "IDPARCEIRO IN (5,9)". When the
                // excluded-order clause is set, it follows the status test.
                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM 
                                PVPEDIDO 
                            WHERE 
                                 IDPARCEIRO IN (" + string.Join(",", IDsParceiro) + $@")
                                 AND (SITUACAO = 1 OR SITUACAO = 4)
                                {pedidoDesconsiderado}";

                // Optional business-area filter, appended and bound only when a value is given.
                if (IDAreaDeNegocio.HasValue)
                {
                    oSQL.SQL += " AND IDAREADENEGOCIO = @IDAREADENEGOCIO ";
                    oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
                }

                // This query has no @IDPARCEIRO parameter, because the customer IDs are already in
                // the text.
                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Retorna os pedidos que estão em aprovação por parceiro e safra.
        /// </summary>
        /// <param name="IDFilial">Opcional</param>
        public async Task<List<PVPedido>> GetPVPedidoPorParceirosESafraLimiteDeCreditoAsync(long IDParceiro, long IDSafra, long? IDFilial)
        {

            // Returns the orders of one customer in one season with status 1 or 4. They can be
            // narrowed to one branch.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM 
                                PVPEDIDO 
                            WHERE 
                                 IDPARCEIRO = @IDPARCEIRO
                            AND
                                 IDSAFRA = @IDSAFRA
                            AND (SITUACAO = 1 OR SITUACAO = 4) ";


                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                // With IDFilial null no branch test is added, so orders of every branch for that
                // customer and season are returned.
                if (IDFilial != null)
                {
                    oSQL.SQL += " AND IDFILIAL = @IDFILIAL ";
                    oSQL.ParamByName["IDFILIAL"] = IDFilial;
                }

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Retorna os pedidos que estão em aprovação por parceiro e safra.
        /// </summary>
        /// <param name="IDFilial">Opcional</param>
        public async Task<List<PVPedido>> GetPVPedidoPorListaParceirosESafraLimiteDeCreditoAsync(Int64[] IDsParceiro, long IDSafra, long? IDFilial)
        {

            // List form of GetPVPedidoPorParceirosESafraLimiteDeCreditoAsync. The customers go
            // into the IN list as text, while season and branch stay bound parameters.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM 
                                PVPEDIDO 
                            WHERE 
                                 IDPARCEIRO IN (" + string.Join(",", IDsParceiro) + $@")
                            AND
                                 IDSAFRA = @IDSAFRA
                            AND (SITUACAO = 1 OR SITUACAO = 4) ";


                // Only the season is bound here. The optional branch below is bound only when it
                // is given.
                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                if (IDFilial != null)
                {
                    oSQL.SQL += " AND IDFILIAL = @IDFILIAL ";
                    oSQL.ParamByName["IDFILIAL"] = IDFilial;
                }

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Finds an order that has an item on the given price table. The query comes from the
        /// shared builder below, so the sync and async forms run the same SQL.
        /// </summary>
        public PVPedido GetPVPedidoByIDTabelaPreco(long IDPVTabelaPreco)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                this.SQLGetPVPedidoByIDTabelaPreco(IDPVTabelaPreco, oSQL);

                return oSQL.OpenFirstOrDefault<PVPedido>();

            }
        }

        /// <summary>
        /// Async form of GetPVPedidoByIDTabelaPreco over the same shared query.
        /// </summary>
        public async Task<PVPedido> GetPVPedidoByIDTabelaPrecoAsync(long IDPVTabelaPreco)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                this.SQLGetPVPedidoByIDTabelaPreco(IDPVTabelaPreco, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<PVPedido>();

            }
        }

        /// <summary>
        /// The caller creates the query object and passes it in, and the caller's using block
        /// disposes it after the read.
        /// </summary>
        private void SQLGetPVPedidoByIDTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL)
        {
            // An order with several items on the same price table appears once per item. The
            // newest registration comes first, so the first-or-default callers get the latest
            // order.
            oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes("PP") + @"
                            FROM PVPEDIDO PP
                            JOIN PVPEDIDOITEM PPI ON PPI.IDPVPEDIDO = PP.IDPVPEDIDO
                            WHERE PPI.IDPVTABELAPRECO = @IDPVTABELAPRECO
                            ORDER BY PP.DATAHORACADASTRO DESC";

            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
        }

        /// <summary>
        /// Returns all orders of an opportunity, with the newest registration first, read
        /// asynchronously as a list.
        /// </summary>
        public async Task<List<PVPedido>> GetListPVPedidoByIDOportunidade(long IDOportunidade)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes("PP") + @"
                            FROM PVPEDIDO PP
                            WHERE PP.IDOPORTUNIDADE = @IDOPORTUNIDADE
                            ORDER BY PP.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Finds an order that has an item on the given price table item, and returns null when
        /// none does.
        /// </summary>
        public PVPedido GetPVPedidoByIDTabelaPrecoItem(long IDPVTabelaPrecoItem)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // This query has no ordering, so when several orders share the price table item,
                // which one comes first is not fixed.
                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes("PP") + @"
                            FROM PVPEDIDO PP
                            JOIN PVPEDIDOITEM PPI ON PPI.IDPVPEDIDO = PP.IDPVPEDIDO
                            WHERE PPI.IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM";

                oSQL.ParamByName["IDPVTABELAPRECOITEM"] = IDPVTabelaPrecoItem;

                return oSQL.OpenFirstOrDefault<PVPedido>();

            }

        }


        /// <summary>
        /// Returns the orders linked to a given credit proposal for a given customer that have no
        /// ERP key. The inner join keeps linked orders only, the reverse of
        /// GetPVPedidosPorParceiro. An order linked to the proposal but belonging to another
        /// customer is left out.
        /// </summary>
        public List<PVPedido> GetPVPedidosPorPropostaCredito(long IDPropostaCredito, long IDParceiro)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes("P") + @"
                            FROM 
                                PVPEDIDO P INNER JOIN PROPOSTACREDITOVINCULO PC ON PC.IDPVPEDIDO = P.IDPVPEDIDO
                            WHERE 
                                P.IDPARCEIRO = @IDPARCEIRO AND
                                P.CHAVEERP IS NULL AND
                                PC.IDPROPOSTACREDITO = @IDPROPOSTACREDITO ";

                oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<PVPedido>();

            }
        }


        /// <summary>
        /// Async copy of GetPVPedidosPorPropostaCredito, with the same SQL written out again.
        /// </summary>
        public async Task<List<PVPedido>> GetPVPedidosPorPropostaCreditoAsync(long IDPropostaCredito, long IDParceiro)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes("P") + @"
                            FROM 
                                PVPEDIDO P INNER JOIN PROPOSTACREDITOVINCULO PC ON PC.IDPVPEDIDO = P.IDPVPEDIDO
                            WHERE 
                                P.IDPARCEIRO = @IDPARCEIRO AND
                                P.CHAVEERP IS NULL AND
                                PC.IDPROPOSTACREDITO = @IDPROPOSTACREDITO ";

                oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Reads one order for an opportunity. GetListPVPedidoByIDOportunidade returns all of them,
        /// newest first.
        /// </summary>
        public async Task<PVPedido> GetPVPedidoByIDOportunidade(long IDOportunidade)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM 
                                PVPEDIDO 
                            WHERE 
                                IDOPORTUNIDADE = @IDOPORTUNIDADE";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;

                // When several orders share the opportunity, the row returned is not fixed,
                // because the query has no ordering.
                return await oSQL.OpenFirstOrDefaultAsync<PVPedido>();

            }
        }

        /// <summary>
        /// The existence test is given the incoming order itself, through the same helper GetExists
        /// calls with only the ID filled. The answer decides which set of audit stamps is applied.
        /// </summary>
        public async Task Salvar(PVPedido PVPedido)
        {

            // When the row exists, only the last-change user and time are refreshed. On insert,
            // the business group, creator and registration time are also stamped, and the
            // last-change fields start equal to the registration ones.
            if (await this.GetGenericExistsAsync(PVPedido))
            {

                PVPedido.IDUsuarioUltimaAlteracao = Contexto.Instance.IDUsuario;
                PVPedido.DataHoraUltimaAlteracao = Contexto.Instance.DataHoraAtual;

            }
            else
            {
                PVPedido.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                PVPedido.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                PVPedido.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVPedido.IDUsuarioUltimaAlteracao = Contexto.Instance.IDUsuario;
                PVPedido.DataHoraUltimaAlteracao = Contexto.Instance.DataHoraAtual;
            }

            // The stamped order is handed to the base save after either branch.
            await this.SaveChangesAsync(PVPedido);
        }


        public async Task AtualizarAsync(PVPedido PVPedido)
        {

            // The current user and time come from Contexto.Instance, the same source Salvar uses.
            PVPedido.IDUsuarioUltimaAlteracao = Contexto.Instance.IDUsuario;
            PVPedido.DataHoraUltimaAlteracao = Contexto.Instance.DataHoraAtual;

            // The stored row is loaded first, so that Update can compare it with the incoming
            // order and write only what changed. The audit fields are stamped beforehand so that
            // they always count as changed.
            var changedProperties = await this.GetGenericAsync(PVPedido.IDPVPedido);

            // Update gets the incoming order and the stored copy that was just read. The local
            // named changedProperties holds that stored order.
            this.Update(PVPedido, changedProperties);

        }

        public async Task<Boolean> VerificarCodigo(String codigo)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                // COUNT yields one row even when nothing matches, so the read below gets 0 rather
                // than no row.
                oSQL.SQL = @"SELECT COUNT(IDPVPEDIDO)
                               FROM PVPEDIDO P
                               WHERE P.CODIGO LIKE @CODIGO";

                // A null codigo concatenates to "%" alone. That matches every non-null code, so
                // the method then returns false whenever the table holds any coded order.
                oSQL.ParamByName["CODIGO"] = codigo + "%";

                // True means the code is free. The LIKE pattern is the given code plus "%", so
                // "PV10" is reported as taken when any order code starts with "PV10", such as
                // "PV100". A plain equality test would answer a different question.
                return (await oSQL.OpenFirstOrDefaultAsync<int>() == 0);

            }
        }

        public async Task<Int64> GetDBIDAsync()
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                // This reads the first row of DCDBID. It returns 0 when the table is empty.
                oSQL.SQL = "SELECT DBID AS VALORINT FROM DCDBID LIMIT 1";


                // The column is aliased VALORINT, and the scalar read maps it straight to Int64.
                return await oSQL.OpenFirstOrDefaultAsync<Int64>();

            }
        }


        /// <summary>
        /// Tells whether any order that is neither cancelled nor rejected points at the exchange
        /// campaign.
        /// </summary>
        public Boolean GetNaoCanceladosNaoReprovadosExistsByIDPVCampanhaTroca(Int64 IDPVCampanhaTroca)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                // Existence check only. Any order of the campaign counts unless it is cancelled or
                // rejected.
                oSQL.SQL = @"SELECT COUNT(IDPVPEDIDO)
                               FROM PVPEDIDO P
                               WHERE P.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                                 AND P.SITUACAO NOT IN (@SITUACAOCANCELADO, @SITUACAOREPROVADO)";

                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;

                // The two excluded statuses are bound as parameters from PVPedidoSituacao casts,
                // so the query follows the enum values rather than literals.
                oSQL.ParamByName["SITUACAOCANCELADO"] = (int)PVPedidoSituacao.Cancelado;
                oSQL.ParamByName["SITUACAOREPROVADO"] = (int)PVPedidoSituacao.Reprovado;

                return (oSQL.OpenFirstOrDefault<int>() > 0);

            }

        }



        /// <summary>
        /// Same filter as the exists check above, but the order itself is returned.
        /// </summary>
        public PVPedido GetNaoCanceladosNaoReprovadosByIDPVCampanhaTroca(Int64 IDPVCampanhaTroca)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                // Several live orders may share the campaign. Only the most recently registered
                // one is returned.
                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDO P
                               WHERE P.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                                 AND P.SITUACAO NOT IN (@SITUACAOCANCELADO, @SITUACAOREPROVADO)
                            ORDER BY P.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;

                oSQL.ParamByName["SITUACAOCANCELADO"] = (int)PVPedidoSituacao.Cancelado;
                oSQL.ParamByName["SITUACAOREPROVADO"] = (int)PVPedidoSituacao.Reprovado;

                return oSQL.OpenFirstOrDefault<PVPedido>();

            }

        }




        /// <summary>
        /// Unlike the exchange campaign, the offer campaign is matched on the order items, which is
        /// why PVPEDIDOITEM is joined.
        /// </summary>
        public Boolean GetNaoCanceladosNaoReprovadosExistsByIDPVCampanhaOferta(Int64 IDPVCampanhaOferta)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                // This counts item rows, so one order with several items of the campaign counts
                // more than once. Only the comparison with zero is used.
                oSQL.SQL = @"SELECT COUNT(ITEM.IDPVPEDIDO)
                               FROM PVPEDIDO P
                               INNER JOIN PVPEDIDOITEM ITEM ON P.IDPVPEDIDO = ITEM.IDPVPEDIDO
                               WHERE ITEM.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                               AND P.SITUACAO NOT IN (@SITUACAOCANCELADO, @SITUACAOREPROVADO)";

                oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;

                oSQL.ParamByName["SITUACAOCANCELADO"] = (int)PVPedidoSituacao.Cancelado;
                oSQL.ParamByName["SITUACAOREPROVADO"] = (int)PVPedidoSituacao.Reprovado;

                return (oSQL.OpenFirstOrDefault<int>() > 0);

            }

        }


        /// <summary>
        /// Returns the order behind the count in
        /// GetNaoCanceladosNaoReprovadosExistsByIDPVCampanhaOferta.
        /// </summary>
        public PVPedido GetNaoCanceladosNaoReprovadosByIDPVCampanhaOferta(Int64 IDPVCampanhaOferta)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                // An order with several items of the campaign repeats in the result, but only the
                // newest row is returned.
                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDO P
                               INNER JOIN PVPEDIDOITEM ITEM ON P.IDPVPEDIDO = ITEM.IDPVPEDIDO
                               WHERE ITEM.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                               AND P.SITUACAO NOT IN (@SITUACAOCANCELADO, @SITUACAOREPROVADO)               
                               ORDER BY P.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;

                oSQL.ParamByName["SITUACAOCANCELADO"] = (int)PVPedidoSituacao.Cancelado;
                oSQL.ParamByName["SITUACAOREPROVADO"] = (int)PVPedidoSituacao.Reprovado;

                return oSQL.OpenFirstOrDefault<PVPedido>();

            }

        }

        

        public void Excluir(long IDPVPedido)
        {
            // Removal is delegated to the base class with only the order ID.
            this.Remove(IDPVPedido);
        }


        public Int32 GetQuantidadePvPedidoByCodigo(String codigo)
        {

            // This counts replacements whose origin order has the given code. It returns 0 when
            // the query yields no row.
            String sql = $@"SELECT CAST(COUNT(1) AS INT) AS CHAVEINT FROM PVPEDIDOSUBSTITUICAO AS PVPS
                                 INNER JOIN PVPEDIDO PVP ON (PVP.IDPVPEDIDO = PVPS.IDPVPEDIDOORIGEM)
                                  WHERE PVP.CODIGO  = @CODIGO";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {


                oSQL.SQL = sql;
                oSQL.ParamByName["CODIGO"] = codigo;

                // The CHAVEINT alias maps the count onto EntidadeGenerica.ChaveInt. COUNT without
                // GROUP BY yields one row, so the ?. and ?? 0 guards matter only if the mapping
                // returns an empty list.
                return oSQL.Open<EntidadeGenerica>().FirstOrDefault()?.ChaveInt ?? 0;

            }
        }

        /// <summary>
        /// Returns orders in approval or in correction, read synchronously. The async form below
        /// shares the same builder.
        /// </summary>
        public List<PVPedido> GetPVPedidosEmAberto()
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                this.PrepareSQLGetPVPedidosEmAberto(oSQL);


                return oSQL.Open<PVPedido>();

            }
        }

        public async Task<List<PVPedido>> GetPVPedidosEmAbertoAsync()
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                this.PrepareSQLGetPVPedidosEmAberto(oSQL);

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        /// <summary>
        /// The casts turn the enum members into their numbers inside the interpolated text. Without
        /// them the interpolation would write the member names, which SITUACAO could not be
        /// compared against.
        /// </summary>
        private void PrepareSQLGetPVPedidosEmAberto(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                           FROM PVPEDIDO 
                           WHERE SITUACAO IN ({(int)PVPedidoSituacao.EmAprovacao}, {(int)PVPedidoSituacao.EmCorrecao})";
        }

        /// <summary>
        /// True when any order, whatever its status, uses the payment condition. COUNT gives 0 when
        /// none does.
        /// </summary>
        public Boolean GetExistsByIDPVCondicaoPagamento(Int64 IDPVCondicaoPagamento)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                oSQL.SQL = "SELECT COUNT(IDPVPEDIDO) FROM PVPEDIDO WHERE IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";

                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;

                return (oSQL.OpenFirstOrDefault<int>() > 0);

            }

        }

        /// <summary>
        /// Fetches the last approved or status-8 order line of a customer for a product as a
        /// ContainerPedidoAnteriorDoPainel. It holds the order's branch, places, negotiation and
        /// freight type, payment condition, billing document, price table and quantity. Lines from
        /// different branches or billing places form separate groups, and with no ORDER BY the
        /// first group returned is not fixed.
        /// </summary>
        public ContainerPedidoAnteriorDoPainel GetPedidoAnteriorDoPainel(Int64 IDParceiro, Int64 IDProduto)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                // Both correlated subqueries take their maximum over orders of any status. So when
                // the newest order for a branch, customer, billing place and product is neither
                // approved nor status 8, that group returns no row, even if an older approved
                // order exists. Example: orders 10 and 12 are both approved for product P, with
                // the same branch, customer, billing place, registration time and movement date.
                // Both pass the time test, and the ID test keeps only 12.
                oSQL.SQL = $@"SELECT PEDIDO.IDFILIAL, 
	                                 PEDIDO.IDPARCEIRO, 
	                                 PEDIDO.IDLOCALFATURAMENTO, 
	                                 PEDIDO.IDLOCALENTREGA,
	                                 PEDIDO.IDPVTIPODENEGOCIACAO,
	                                 PEDIDO.PVFRETETIPO,
	                                 PEDIDO.IDPVCONDICAOPAGAMENTO,
	                                 ITEM.IDPRODUTO, 
	                                 ITEM.IDPVTABELAPRECO,
	                                 PEDIDO.IDPVTIPODOCUMENTOCOBRANCA, 
	                                 PEDIDO.IDLOCALCOBRANCA, 
                                     ITEM.QUANTIDADE,
	                                 PEDIDO.IDPVPEDIDO 
                                 FROM PVPEDIDO PEDIDO 
                                  INNER JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = PEDIDO.IDPVPEDIDO
                                WHERE PEDIDO.SITUACAO IN ({(int)PVPedidoSituacao.Aprovado}, 8)
                                    AND PEDIDO.DATAHORACADASTRO = (SELECT MAX(PVPEDIDO.DATAHORACADASTRO) 
							                            FROM PVPEDIDO 
								                                    INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
								                                    WHERE IDFILIAL = PEDIDO.IDFILIAL 
							                            AND IDPARCEIRO = PEDIDO.IDPARCEIRO
							                            AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
							                            AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO)                                         
                                    AND PEDIDO.IDPVPEDIDO = (SELECT MAX(PVPEDIDO.IDPVPEDIDO) 
						                            FROM PVPEDIDO 
						                            INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
						                            WHERE IDFILIAL = PEDIDO.IDFILIAL 
							                                AND IDPARCEIRO = PEDIDO.IDPARCEIRO
							                                AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
							                                AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO
							                                AND PVPEDIDO.DATAMOVIMENTO = PEDIDO.DATAMOVIMENTO)
                                    AND PEDIDO.IDPARCEIRO = {IDParceiro} 
                                    AND ITEM.IDPRODUTO = {IDProduto}";

                // Returns the approved or status-8 order line for this customer and product whose
                // registration time is the latest for the same branch, customer, billing place and
                // product. Ties on that time go to the highest order ID with the same movement
                // date, so at most one order is picked even when two share a timestamp. The
                // customer and product IDs are formatted straight into the text as numbers, and
                // null comes back when the customer has never bought the product.
                return oSQL.OpenFirstOrDefault<ContainerPedidoAnteriorDoPainel>();
            }
        }

        /// <summary>
        /// Light read of one order's code and status.
        /// </summary>
        public async Task<PVPedido> GetPVPedidoSituacao(long IDPVPedido)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Only the code and status are filled on the returned order. Null comes back when
                // the ID is unknown.
                oSQL.SQL = oSQL.SQL = @"SELECT 
	                           CODIGO, SITUACAO
                            FROM 
                                PVPEDIDO 
                            WHERE 
                                IDPVPEDIDO = @IDPVPEDIDO";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenFirstOrDefaultAsync<PVPedido>();

            }
        }

        public async Task<Boolean> GetUltimoPVPedidoNaoECanceladoByIDServicoAtendimento(long IDServicoAtendimento)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The inner query keeps just the newest order for the service call, and the outer
                // WHERE then drops that row when it is cancelled. An older order that is not
                // cancelled does not make the result true.
                oSQL.SQL = oSQL.SQL = @"SELECT 
	                           1
                            FROM 
                                (SELECT SITUACAO
                                   FROM PVPEDIDO 
                                  WHERE IDSERVICOATENDIMENTO = @IDSERVICOATENDIMENTO
                                  ORDER BY DATAHORACADASTRO DESC
                                  LIMIT 1) ULTIMO
                            WHERE 
                                ULTIMO.SITUACAO <> @SITAUACAO";

                oSQL.ParamByName["IDSERVICOATENDIMENTO"] = IDServicoAtendimento;
                // The parameter name SITAUACAO matches the spelling in the SQL text above.
                // Renaming one without the other leaves the placeholder unbound.
                oSQL.ParamByName["SITAUACAO"] = (int)PVPedidoSituacao.Cancelado;
                // The query returns 1 or no row, read as a nullable int. This is true only when
                // the most recently registered order for the service call exists and is not
                // cancelled. With no order at all, the result is null and the method returns
                // false.
                return (await oSQL.OpenFirstOrDefaultAsync<int?>() == 1);

            }
        }

        /// <summary>
        /// Approved orders only, through the private builder below.
        /// </summary>
        public async Task<List<PVPedido>> GetPVPedidosAprovadosAsync()
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                this.PrepareSQLGetPVPedidosAprovados(oSQL);

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        private void PrepareSQLGetPVPedidosAprovados(ISQLQuery oSQL)
        {
            // Same pattern as PrepareSQLGetPVPedidosEmAberto, with the single status written in as
            // an integer.
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                            FROM PVPEDIDO 
                           WHERE SITUACAO = {(int)PVPedidoSituacao.Aprovado}";
        }

        /// <summary>
        /// Orders in approval, in correction or blocked, through the private builder below.
        /// </summary>
        public async Task<List<PVPedido>> GetPVPedidosEmAbertoEmCorrecaoBloqueadoAsync()
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                this.PrepareSQLGetPVPedidosEmAbertoEmCorrecaoBloqueado(oSQL);

                return await oSQL.OpenAsync<PVPedido>();

            }
        }

        private void PrepareSQLGetPVPedidosEmAbertoEmCorrecaoBloqueado(ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                            FROM PVPEDIDO 
                           WHERE SITUACAO IN ({(int)PVPedidoSituacao.EmAprovacao}, {(int)PVPedidoSituacao.EmCorrecao}, {(int)PVPedidoSituacao.Bloqueado})";
        }

        /// <summary>
        /// Finds the order that owns a given item. The async form below shares the builder.
        /// </summary>
        public PVPedido GetPVPedidoPorITem(long IDPVPedidoItem)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                this.PrepareSQLGetPVPedidoPorITem(oSQL, IDPVPedidoItem);

                return oSQL.OpenFirstOrDefault<PVPedido>();

            }
        }
        public async Task<PVPedido> GetPVPedidoPorITemAsync(long IDPVPedidoItem)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {

                this.PrepareSQLGetPVPedidoPorITem(oSQL, IDPVPedidoItem);

                return await oSQL.OpenFirstOrDefaultAsync<PVPedido>();

            }
        }

        private void PrepareSQLGetPVPedidoPorITem(ISQLQuery oSQL, long IDPVPedidoItem)
        {
            // The item ID is formatted into the text. The WHERE on the item column turns the left
            // join into a match on that item only, and null is returned when the item does not
            // exist.
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("PEDIDO")}
                                FROM PVPEDIDO PEDIDO
                           LEFT JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = PEDIDO.IDPVPEDIDO
                                WHERE ITEM.IDPVPEDIDOITEM = {IDPVPedidoItem}";
        }

        public PVPedido GetPedidoSeletorOrdemCarregamento(long iDPVPedido)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                // Only the fields the loading-order selector reads are filled. All other
                // properties stay at their defaults.
                oSQL.SQL = $@"sELECT PEDIDO.IDPVPEDIDO, 
		                                PEDIDO.CODIGO,
		                                PEDIDO.DATAVENCIMENTO, 
		                                PEDIDO.PVFRETETIPO,
		                                PEDIDO.PVFRETEMODALIDADE,
		                                PEDIDO.DATABASECONDICAO
		                                FROM PVPEDIDO PEDIDO
                                WHERE PEDIDO.IDPVPEDIDO = {iDPVPedido}";

                // Null comes back when no order has the ID, which is formatted into the text
                // above.
                return oSQL.OpenFirstOrDefault<PVPedido>();

            }
        }

        public async Task<PVPedido> GetPorCodigoAsync(string Codigo)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Codes are matched exactly here, unlike the prefix test in VerificarCodigo.
                oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes() + @"
		                        FROM PVPEDIDO
                               WHERE CODIGO = @CODIGO";

                
                oSQL.ParamByName["CODIGO"] = Codigo;

                return await oSQL.OpenFirstOrDefaultAsync<PVPedido>();

            }
        }

        /// <summary>
        /// Synchronous copy of GetPorCodigoAsync with the same exact-match SQL. If two orders share
        /// a code, the row returned is not fixed, because the query has no ordering.
        /// </summary>
        public PVPedido Get_PVPedido_By_Codigo(string Codigo)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT " + this.GetStringPersistableAttributes() + @"
		                        FROM PVPEDIDO
                               WHERE CODIGO = @CODIGO";

                oSQL.ParamByName["CODIGO"] = Codigo;

                return oSQL.OpenFirstOrDefault<PVPedido>();

            }
        }


        /// <summary>
        /// Synchronous check for another live order on a chassis. Both forms fill the query through
        /// PrepareSQLGetCodigoByIDProdutoChassi.
        /// </summary>
        public PVPedido GetCodigoByIDProdutoChassi(long IDPVPedido, long IDProdutoChassi)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PrepareSQLGetCodigoByIDProdutoChassi(oSQL, IDPVPedido, IDProdutoChassi);

                return oSQL.OpenFirstOrDefault<PVPedido>();

            }
        }

        public async Task<PVPedido> GetCodigoByIDProdutoChassiAsync(long IDPVPedido, long IDProdutoChassi)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PrepareSQLGetCodigoByIDProdutoChassi(oSQL, IDPVPedido, IDProdutoChassi);

                return await oSQL.OpenFirstOrDefaultAsync<PVPedido>();

            }
        }

        /// <summary>
        /// This finds another live order for the same chassis, skipping the given order itself and
        /// the statuses cancelled, rejected, 8 and 10. It returns null when the chassis is free.
        /// </summary>
        private void PrepareSQLGetCodigoByIDProdutoChassi(ISQLQuery oSQL, long IDPVPedido, long IDProdutoChassi)
        {
            // Example: when order 7 is checked for chassis 55, an order 9 holding chassis 55 on an
            // item, with a status outside the four excluded ones, is returned. An order with the
            // chassis on two items appears twice, and with no ordering the first row is not fixed.
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("PEDIDO")}
                                FROM PVPEDIDO PEDIDO
                           INNER JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = PEDIDO.IDPVPEDIDO
                                WHERE PEDIDO.IDPVPEDIDO <> @IDPVPEDIDO
                                AND ITEM.IDPRODUTOCHASSI = @IDPRODUTOCHASSI
                                AND PEDIDO.SITUACAO NOT IN ({(int)PVPedidoSituacao.Cancelado}, {(int)PVPedidoSituacao.Reprovado}, 8, 10)";

            // Excluding the given ID lets a saved order be checked without matching its own items.
            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
            oSQL.ParamByName["IDPRODUTOCHASSI"] = IDProdutoChassi;
        }

        /// <summary>
        /// Returns the orders of several service calls, with the IDs joined into the IN list as
        /// text. An empty array leaves the parentheses empty, as in the customer-list queries.
        /// </summary>
        public async Task<List<PVPedido>> GetListByListIDServicoAtendimento(long[] IDsServicoAtendimento)
        {

            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                SQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM 
                                PVPEDIDO 
                            WHERE 
                                 IDSERVICOATENDIMENTO IN (" + string.Join(",", IDsServicoAtendimento) + $@")";


                return await SQL.OpenAsync<PVPedido>();
            }

        }

        /// <summary>
        /// The sales orders made in a visit (PVPEDIDO.IDATENDIMENTO), newest first.
        /// </summary>
        public List<PVPedido> GetListPorAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Newest here means highest IDPVPEDIDO, not latest DATAHORACADASTRO as in
                // GetListPVPedidoByIDOportunidade.
                oSQL.SQL = @"SELECT 
	                            " + this.GetStringPersistableAttributes() + @"
                            FROM 
                                PVPEDIDO 
                            WHERE 
                                IDATENDIMENTO = @IDATENDIMENTO
                            ORDER BY IDPVPEDIDO DESC";
                oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
                return oSQL.Open<PVPedido>();
            }
        }
    }
}
