/*
 * Reads and writes sales order items in ITEMPEDIDOVENDA and runs the SQL behind item and class
 * approval, commission lookup, the product picker, quota use and class potential. Each method
 * opens its own ISQLQuery on the DAO's TransactionDB inside a using block, sets the SQL text and
 * named parameters, and maps the rows onto an entity or container type. The sync and async pairs
 * build the same SQL and bind the same values. Key-based reads, existence checks, saves and
 * removal go through the generic helpers of AbstractDAO. Salvar and SalvarAsync ask the Controller
 * for a new key only when the record does not exist yet. The two approval queries share one
 * layered design: recursive user band hierarchies, the lowest status of each block, and the
 * pending blocks the given user can act on.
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
    /// Item DAO bound to ItemPedidoVenda; beyond key-based access it builds raw SQL in place,
    /// splicing constants into the text with string.Format and binding per-call values through
    /// ParamByName.
    /// </summary>
    public class ItemPedidoVendaDAO : AbstractDAO<ItemPedidoVenda>
    {
        #region Construtor
        /// <summary>
        /// Construtor da classe ItemPedidoVendaDAO
        /// </summary>
        /// <param name="TransactionDB">Recebe por parametro uma instância que implemente um transactiondb, encapsulando uma conexão com o banco de dados.
        /// </param>
        /// <param name="Controller">Recebe como paremetro o DralaTraController, que é utilizado para controlar a geração da PK.</param>
        public ItemPedidoVendaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }
        #endregion

        #region Metodos GET

        /// <summary>
        /// Método que retorna instancia de ItemPedidoVenda
        /// </summary>
        /// <param name="IDItemPedidoVenda">Parametro que determina a Chave com que ira retornar o registro </param>
        public ItemPedidoVenda Get(Int64 IDItemPedidoVenda)
        {
            // The key lookup is left entirely to the base GetGeneric; no SQL is built here, unlike
            // the list methods, which go through PreparaSQLGet.
            return this.GetGeneric(IDItemPedidoVenda);
        }

        /// <summary>
        /// Método que retorna instancia de ItemPedidoVenda
        /// </summary>
        /// <param name="IDItemPedidoVenda">Parametro que determina a Chave com que ira retornar o registro </param>
        public async Task<ItemPedidoVenda> GetAsync(Int64 IDItemPedidoVenda)
        {
            // Awaiting twin of Get: the same base lookup by item key, run through GetGenericAsync.
            return await this.GetGenericAsync(IDItemPedidoVenda);
        }


        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IDItemPedidoVenda = null, Int64? IDPedidoVenda = null)
        {

            //Define o SQL
            oSQL.SQL = string.Format(@"SELECT {0}
                            FROM ITEMPEDIDOVENDA
                           WHERE 1 = 1 ", GetStringPersistableAttributes());

            // The WHERE 1 = 1 seed lets each filter start with AND, whichever filters are present
            // and in whatever order they are added.
            if (IDItemPedidoVenda != null)
            {
                // The fragment starts with a space, so it does not run into the text before it.
                oSQL.SQL += string.Format(" AND IDITEMPEDIDOVENDA = @IDITEMPEDIDOVENDA ");
                // The value is bound as a parameter rather than written into the text; the key is
                // the placeholder name without the @.
                oSQL.ParamByName["IDITEMPEDIDOVENDA"] = IDItemPedidoVenda;
            }
            // Checked independently of the item filter, so passing both keys narrows the query to
            // an item that also belongs to that order.
            if (IDPedidoVenda != null)
            {
                oSQL.SQL += string.Format(" AND IDPEDIDOVENDA = @IDPEDIDOVENDA ");
                // Bound under the same name as the @IDPEDIDOVENDA placeholder appended just above.
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
            }
        }

        /// <summary>
        /// Método que retorna lista de ItemPedidoVenda
        /// </summary>
        public List<ItemPedidoVenda> GetList()
        {
            // Each call creates and disposes its own query object on the DAO's transaction, so no
            // SQL text or parameter carries over between calls.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {

                //Define o SQL e carrega os parâmetros
                this.PreparaSQLGet(oSQL);

                // No ORDER BY is added, so the order of the returned items is whatever the
                // database produces.
                return oSQL.Open<ItemPedidoVenda>();
            }
        }

        /// <summary>
        /// Método que retorna lista de ItemPedidoVenda
        /// </summary>
        public async Task<List<ItemPedidoVenda>> GetListAsync()
        {
            // Same query as GetList, opened asynchronously; the using block disposes the query
            // only after the awaited read has finished.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                //Define o SQL e carrega os parâmetros
                this.PreparaSQLGet(oSQL);

                // Awaiting inside the using block matters: returning the task without awaiting
                // would dispose the query before the rows are read.
                return await oSQL.OpenAsync<ItemPedidoVenda>();
            }
        }

        /// <summary>
        /// Método que retorna lista de ItemPedidoVenda
        /// </summary>
        public List<ItemPedidoVenda> GetListPorPedidoVenda(Int64 IDPedidoVenda)
        {
            // Items of one order: the item-key argument is passed as null, so only the
            // IDPEDIDOVENDA condition is appended.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                //Define o SQL e carrega os parâmetros
                this.PreparaSQLGet(oSQL, null, IDPedidoVenda: IDPedidoVenda);

                // An order with no items gives an empty result rather than an error, since the
                // query simply matches no rows.
                return oSQL.Open<ItemPedidoVenda>();
            }
        }

        /// <summary>
        /// Método que retorna lista de ItemPedidoVenda
        /// </summary>
        public async Task<List<ItemPedidoVenda>> GetListPorPedidoVendaAsync(Int64 IDPedidoVenda)
        {
            // Async variant of GetListPorPedidoVenda with the identical filter.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                //Define o SQL e carrega os parâmetros
                this.PreparaSQLGet(oSQL, null, IDPedidoVenda: IDPedidoVenda);

                // Awaited before the using block ends, for the same reason as in GetListAsync.
                return await oSQL.OpenAsync<ItemPedidoVenda>();
            }
        }

        #endregion

        #region Métodos Save/SaveAsync

        /// <summary>
        /// Método que realiza UPDATE ou INSERT no registro
        /// </summary>
        public void Salvar(ItemPedidoVenda ItemPedidoVenda)
        {
            // Existence is checked on the entity's key through the base helper; a record that is
            // not found is treated as an insert.
            if (GetGenericExists(ItemPedidoVenda) == false)
            {
                // The new key is drawn from the controller for the ITEMPEDIDOVENDA table inside
                // the same transaction, before SaveChanges runs, so the insert carries it. The key
                // is written onto the passed entity, so the caller sees the assigned ID after the
                // call. An existing record keeps its key and is saved as an update.
                ItemPedidoVenda.IDItemPedidoVenda = this.Controller.GetNextID("ITEMPEDIDOVENDA", "", TransactionDB: base.TransactionDB);
            }
            // Runs after any key assignment; swapping the two steps would save a new record
            // without the key drawn from the controller.
            this.SaveChanges(ItemPedidoVenda);
        }

        /// <summary>
        /// Sums how much of one product was sold on orders that are finalized and not cancelled and
        /// whose finalization date lies in the given window, with both ends inclusive. Example: two
        /// such orders with item quantities 10 and 5 for the product give QUANTIDADEUTILIZADA 15.
        /// When no order matches, the grouped query yields no row and the method returns null.
        /// </summary>
        public async Task<ContainerPedidoVendaCotaConsulta> CalcularQuantidadeUtilizadaCotasAsync(Int64 IDProduto, DateTime DataInicioVigencia, DateTime DataFimVigencia)
        {
            // The query lives only for this call and runs on the DAO's transaction, so it sees
            // uncommitted changes made through the same TransactionDB.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // The text comes from SQLCalcularQuantidadeUtilizadaCotas, so the sync and async
                // versions share one SQL definition.
                oSQL.SQL = SQLCalcularQuantidadeUtilizadaCotas();

                // The three names must match the placeholders in
                // SQLCalcularQuantidadeUtilizadaCotas exactly; that method binds nothing itself.
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                // Both bounds pass through DATE() in the SQL, so their time parts are dropped; an
                // order finalized late on the end day still counts.
                oSQL.ParamByName["DATAINICIO"] = DataInicioVigencia;
                oSQL.ParamByName["DATAFIM"] = DataFimVigencia;

                // The container receives IDPRODUTO and QUANTIDADEUTILIZADA, the two columns the
                // grouped query selects.
                var oLista = await oSQL.OpenAsync<ContainerPedidoVendaCotaConsulta>();
                // The query groups on the single filtered product, so at most one row comes back;
                // the null-conditional also covers a null list from OpenAsync.
                return oLista?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Blocking twin of CalcularQuantidadeUtilizadaCotasAsync: same SQL, same parameters, and
        /// the same null result when nothing matches.
        /// </summary>
        public ContainerPedidoVendaCotaConsulta CalcularQuantidadeUtilizadaCotas(Int64 IDProduto, DateTime DataInicioVigencia, DateTime DataFimVigencia)
        {
            // A separate query object per call, disposed when the using block ends.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // Shares its SQL text with the async version.
                oSQL.SQL = SQLCalcularQuantidadeUtilizadaCotas();

                // Bound under the same three names as in the async version.
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["DATAINICIO"] = DataInicioVigencia;
                oSQL.ParamByName["DATAFIM"] = DataFimVigencia;

                // Runs synchronously on the calling thread.
                var oLista = oSQL.Open<ContainerPedidoVendaCotaConsulta>();
                // Zero rows, because no finalized order in the window sold the product, gives null
                // here as well.
                return oLista?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Public, and it binds nothing: string.Format writes the literals 1 and 0 into the
        /// FINALIZADO and CANCELADO tests, while the caller must bind IDPRODUTO, DATAINICIO and
        /// DATAFIM on the query it runs this text with.
        /// </summary>
        public string SQLCalcularQuantidadeUtilizadaCotas()
        {
            // The INNER JOIN leaves out items whose order row is absent; DATE() on both sides
            // compares whole days, so DATAFINALIZACAO at any hour of DATAFIM is inside the range.
            return string.Format(@"SELECT I.IDPRODUTO,SUM(I.QUANTIDADE) AS QUANTIDADEUTILIZADA
	                            FROM PEDIDOVENDA P
	                                INNER JOIN ITEMPEDIDOVENDA I ON P.IDPEDIDOVENDA = I.IDPEDIDOVENDA
	                            WHERE I.IDPRODUTO = @IDPRODUTO
	                                AND P.FINALIZADO = {0}
	                                AND P.CANCELADO = {1}
	                                AND DATE(P.DATAFINALIZACAO) BETWEEN DATE(@DATAINICIO) AND DATE(@DATAFIM)
	                            GROUP BY I.IDPRODUTO", "1", "0");
        }

        /// <summary>
        /// Método que realiza UPDATE ou INSERT no registro
        /// </summary>
        public async Task SalvarAsync(ItemPedidoVenda ItemPedidoVenda)
        {
            // Async existence check on the entity's key; a record that is not found becomes an
            // insert.
            if (await GetGenericExistsAsync(ItemPedidoVenda) == false)
            {
                // The key comes from the controller through a synchronous call even in this async
                // path, and it is written onto the entity before the save.
                ItemPedidoVenda.IDItemPedidoVenda = this.Controller.GetNextID("ITEMPEDIDOVENDA", "", TransactionDB: base.TransactionDB);
            }
            // Awaited so the caller's task completes only after the row is written.
            await this.SaveChangesAsync(ItemPedidoVenda);
        }
        #endregion

        #region Métodos Remove/RemoveAsync
        /// <summary>
        /// Método que remove caso exista  registro
        /// </summary>
        public void Remover(Int64 IDItemPedidoVenda)
        {
            // Removal by key is delegated to the base Remove; this method adds nothing to it.
            this.Remove(IDItemPedidoVenda);
        }
        #endregion

        #region Métodos Custom
        /// <summary>
        /// Lists the items of an order, or a single item when IDItemPedidoVenda is non-zero, with
        /// the approval state of their discount, margin and commission blocks as seen by IDUsuario.
        /// The SQL is assembled from text pieces: recursive band hierarchies for discount, margin
        /// and segmented discount; the lowest status per item and block type; and the pending
        /// blocks carrying the user's band limit. The final select joins these per item and turns
        /// them into flags that tell whether the user's band reaches the item's value or the block
        /// only waits on someone else.
        /// </summary>
        public List<ContainerItemPedidoVendaAprovacaoPendente> GetItensPedidoDeVendaAprovacaoPedido(long IDPedidoVenda, long IDUsuario, long IDItemPedidoVenda = 0)
        {
            // Discount bands with the users entitled to them, used as the body of a recursive CTE.
            // The first branch pairs each current band with the active users of the active roles
            // of its own stage. The recursive branch pairs a band FD with every earlier row of the
            // same class whose FAIXAINICIAL_AUX is below FD.FAIXAINICIAL, and emits that row's
            // stage and limits for the users of FD's stage. Example: bands starting at 0 for stage
            // A and at 5 for stage B give B's users a row with A's limits. FAIXAINICIAL_AUX rises
            // on every step, so the recursion ends.
            string SqlFaixas = string.Format(@"SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FD.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FD.FAIXAINICIAL,
                                                                         FD.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXADESCONTOGRUPOPRODUTO FD
                                                          INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1
                                                         UNION ALL
                                                         SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FAIXADESCONTO_USUARIO_HIERARQUIA.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FAIXADESCONTO_USUARIO_HIERARQUIA.FAIXAINICIAL,
                                                                         FAIXADESCONTO_USUARIO_HIERARQUIA.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXADESCONTOGRUPOPRODUTO FD
                                                          INNER JOIN FAIXADESCONTO_USUARIO_HIERARQUIA ON FAIXADESCONTO_USUARIO_HIERARQUIA.IDCLASSEDEPRODUTO = FD.IDCLASSEDEPRODUTO
                                                                                                     AND FAIXADESCONTO_USUARIO_HIERARQUIA.FAIXAINICIAL_AUX < FD.FAIXAINICIAL
                                                          INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = FAIXADESCONTO_USUARIO_HIERARQUIA.IDETAPAPROCESSO
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = FD.IDETAPAPROCESSO
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1");
            // Same hierarchy for the margin bands of FAIXAMARGEMSUBGRUPOPRODUTO, whose validity
            // columns are DATAINICIOVIGENCIA and DATAFIMVIGENCIA. As in the discount version, a
            // null start or end date is replaced by CURRENT_DATE, so an open bound never excludes
            // a band.
            string SqlFaixasMargem = string.Format(@"SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FD.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FD.FAIXAINICIAL,
                                                                         FD.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXAMARGEMSUBGRUPOPRODUTO FD
                                                          INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.DATAFIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1
                                                         UNION ALL
                                                         SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FAIXAMARGEM_USUARIO_HIERARQUIA.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FAIXAMARGEM_USUARIO_HIERARQUIA.FAIXAINICIAL,
                                                                         FAIXAMARGEM_USUARIO_HIERARQUIA.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXAMARGEMSUBGRUPOPRODUTO FD
                                                          INNER JOIN FAIXAMARGEM_USUARIO_HIERARQUIA ON FAIXAMARGEM_USUARIO_HIERARQUIA.IDCLASSEDEPRODUTO = FD.IDCLASSEDEPRODUTO
                                                                                                   AND FAIXAMARGEM_USUARIO_HIERARQUIA.FAIXAINICIAL_AUX < FD.FAIXAINICIAL
                                                          INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = FAIXAMARGEM_USUARIO_HIERARQUIA.IDETAPAPROCESSO
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = FD.IDETAPAPROCESSO
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.DATAFIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1");
            // Segmented discount bands carry IDPOTENCIALFATURAMENTOANUAL as well: a recursive step
            // links only rows of the same class and the same IDPOTENCIALFATURAMENTOANUAL, so users
            // of one segment never inherit the limits of another segment's bands.
            string sqlFaixasSegmentacao = string.Format(@"SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FD.IDPOTENCIALFATURAMENTOANUAL,
                                                                         FD.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FD.FAIXAINICIAL,
                                                                         FD.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXADESCONTOSEGMENTACAO FD
                                                          INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1
                                                         UNION ALL
                                                         SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FD.IDPOTENCIALFATURAMENTOANUAL,
                                                                         FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA.FAIXAINICIAL,
                                                                         FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXADESCONTOSEGMENTACAO FD
                                                          INNER JOIN FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA ON FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA.IDCLASSEDEPRODUTO = FD.IDCLASSEDEPRODUTO
AND FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA.IDPOTENCIALFATURAMENTOANUAL = FD.IDPOTENCIALFATURAMENTOANUAL 
                                                                                                     AND FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA.FAIXAINICIAL_AUX < FD.FAIXAINICIAL
                                                          INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA.IDETAPAPROCESSO
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = FD.IDETAPAPROCESSO
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1");
            // Wraps the band query in a WITH RECURSIVE whose name is the one its recursive branch
            // joins back to; renaming either the CTE or the reference inside SqlFaixas breaks the
            // recursion.
            string sqlFaixasHierarquicas = string.Format(@"WITH RECURSIVE FAIXADESCONTO_USUARIO_HIERARQUIA AS ({0})
                                                         SELECT * FROM FAIXADESCONTO_USUARIO_HIERARQUIA", SqlFaixas);
            // The CTE name must stay FAIXAMARGEM_USUARIO_HIERARQUIA, the name the recursive branch
            // of SqlFaixasMargem refers to.
            string sqlFaixasHierarquicasMargem = string.Format(@"WITH RECURSIVE FAIXAMARGEM_USUARIO_HIERARQUIA AS ({0})
                                                       SELECT * FROM FAIXAMARGEM_USUARIO_HIERARQUIA", SqlFaixasMargem);
            // The name must match the table joined inside sqlFaixasSegmentacao; this text becomes
            // placeholder 4 of the main query.
            string sqlFaixasHierarquicasSegmentacao = string.Format(@"WITH RECURSIVE FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA AS ({0})
                                                         SELECT * FROM FAIXA_DESCONTO_USUARIOSEGMENTACAO_HIERARQUIA", sqlFaixasSegmentacao);
            // Reduces all approvals of each item and block type in the order to the least advanced
            // status: Pendente ranks 1, Aceito 2, Reprovado 3 and Aprovado 4, MIN takes the lowest
            // rank, and the outer CASE maps it back to its word. Example: one Aprovado and one
            // Pendente approval for Desconto give Pendente. A situation outside the four words
            // ranks NULL and MIN ignores it; if every row has such a situation, SITUACAO is NULL,
            // which the main select reads as no block.
            string sqlBloqueiosMenorStatus = string.Format(@"SELECT PVB.IDITEMPEDIDOVENDA,
                                                    PVB.TIPOBLOQUEIO,
                                                    CASE MIN(CASE PVBA.SITUACAO
                                                               WHEN '{0}' THEN 1
                                                               WHEN '{1}' THEN 2
                                                               WHEN '{2}' THEN 3
                                                               WHEN '{3}' THEN 4
                                                             END)
                                                      WHEN 1 THEN '{0}'
                                                      WHEN 2 THEN '{1}'
                                                      WHEN 3 THEN '{2}'
                                                      WHEN 4 THEN '{3}'
                                                    END AS SITUACAO
                                               FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                              INNER JOIN PEDIDOVENDABLOQUEIO PVB USING (IDPEDIDOVENDABLOQUEIO)
                                              WHERE PVB.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                              GROUP BY PVB.IDITEMPEDIDOVENDA, 
                                                       PVB.TIPOBLOQUEIO", "Pendente", "Aceito", "Reprovado", "Aprovado");
            // Only approvals still Pendente count here, one row per item and block type. IDUSUARIO
            // is the given user when that user has a band in the pending stage for the item's
            // class (Desconto, MargemSubG, DesSegClPd) or, for any other type, an active role in
            // that stage; otherwise it is NULL, and the main select drops the row. FAIXAFINAL is
            // the user's highest band end for the band types and the stage's ceiling for Comissao
            // and Limite. Block rows without an item still appear, because the item and class
            // joins are LEFT JOINs.
            string sqlBloqueios = string.Format(@"SELECT PVB.IDITEMPEDIDOVENDA,
                                         PVB.TIPOBLOQUEIO,
                                         CASE PVB.TIPOBLOQUEIO
                                           WHEN 'Desconto' THEN MAX(UFPD.IDUSUARIO)
                                           WHEN 'MargemSubG' THEN MAX(UFPM.IDUSUARIO)
                                           WHEN 'DesSegClPd' THEN MAX(USFPD.IDUSUARIO)
                                           ELSE MAX(PPU.IDUSUARIO) 
                                         END AS IDUSUARIO, 
                                         CASE PVB.TIPOBLOQUEIO
                                           WHEN 'Desconto' THEN MAX(UFPD.FAIXAFINAL)
                                           WHEN 'MargemSubG' THEN MAX(UFPM.FAIXAFINAL)
                                           WHEN 'Comissao' THEN MAX(EP.VALORFINALPEDIDOFAIXACOMISSAO)
                                           WHEN 'Limite' THEN MAX(EP.VALORFINALLIMITECREDITOEXCEDIDO)
WHEN 'DesSegClPd' THEN MAX(USFPD.FAIXAFINAL)
                                         END AS FAIXAFINAL
                                    FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                   INNER JOIN PEDIDOVENDABLOQUEIO PVB USING (IDPEDIDOVENDABLOQUEIO)
                                    LEFT JOIN ITEMPEDIDOVENDA IPV USING (IDITEMPEDIDOVENDA)
                                    LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = IPV.IDPRODUTO
                                    LEFT JOIN USUARIOS_FAIXAS_PROCESSODESCONTO UFPD ON UFPD.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                                                                   AND UFPD.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                                   AND UFPD.IDUSUARIO = @IDUSUARIO
                                    LEFT JOIN USUARIOS_FAIXAS_PROCESSOMARGEM UFPM ON UFPM.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                                                                 AND UFPM.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                                 AND UFPM.IDUSUARIO = @IDUSUARIO
 LEFT JOIN view_faixas USFPD ON USFPD.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                                                                   AND USFPD.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                                   AND USFPD.IDUSUARIO = @IDUSUARIO
                                    LEFT JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                    LEFT JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                                                    AND EPP.ATIVO = 1
                                    LEFT JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = EPP.IDPAPELPROCESSO
                                                                      AND PPU.ATIVO = 1
                                                                      AND PPU.IDUSUARIO = @IDUSUARIO
                                   WHERE PVB.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                     AND PVBA.SITUACAO = 'Pendente'
                                   GROUP BY PVB.IDITEMPEDIDOVENDA, 
                                            PVB.TIPOBLOQUEIO");
            // Assembles the final query. Placeholders 0 to 4 receive the CTE texts and 5 to 10
            // receive the five number words and the configuration key, all as text, so only
            // @IDPEDIDOVENDA, @IDITEMPEDIDOVENDA and @IDUSUARIO remain parameters. Items join
            // their product, product class and three units by INNER JOIN, so an item lacking any
            // of them is left out, and a product in two classes yields two rows. Desconto and
            // DesSegClPd blocks feed the same discount columns. Rows come back ordered by product
            // description.
            string sqlMain = string.Format(@"WITH USUARIOS_FAIXAS_PROCESSODESCONTO AS ({0}),
USUARIOSSEGMENTACAO_FAIXAS_PROCESSODESCONTO AS ({4}),
                                   USUARIOS_FAIXAS_PROCESSOMARGEM AS ({1}),
                                   BLOQUEIO_MENORSTATUS AS ({2}),
                                   BLOQUEIOS AS ({3})
                              SELECT I.IDITEMPEDIDOVENDA,
                                     I.IDPEDIDOVENDA,
                                     I.IDPRODUTO,
                                     P.DESCRICAO AS PRODUTO,
                                     P.CODIGO AS CODIGOPRODUTO,
                                     PC.IDCLASSEDEPRODUTO,
                                     CP.DESCRICAO AS CLASSEDEPRODUTO,
                                     I.CUSTOUNITARIO,
                                     I.VALORUNITARIO,
                                     I.QUANTIDADE,
                                     ROUND((CASE PED.VALOR_PEDIDO WHEN 0 THEN I.VALORTOTAL ELSE I.VALORTOTAL / PED.VALOR_PEDIDO END) * PED.QTDE_TROCA, CONFIGPEDIDO.QTDE_CASAS_DECIMAIS) AS QUANTIDADETROCA,
                                     I.TOTALSEMDESCONTO,
                                     I.VALORDESCONTO,
                                     I.PERCENTUALDESCONTO,
                                     0 AS VALORPRATICADO,
                                     I.VALORTOTAL,
                                     I.MARGEM,
                                     COALESCE(I.VALORTOTAL * (I.MARGEM / 100.0),0)::DECIMAL(18,5) AS MARGEMVALOR,
                                     I.COMISSAO,
                                     (CASE I.VALORTOTAL 
                                        WHEN 0 THEN I.COMISSAO ELSE I.COMISSAO / I.VALORTOTAL 
                                      END) * 100 AS COMISSAOPERCENTUAL,
                                     I.DATAHORAALTERACAOCOMISSAO,
                                     I.IDUSUARIOALTERACAOCOMISSAO,

                                     '' AS DESCONTO_FAIXAINICIAL,
                                     DESCONTOUSUARIO.FAIXAFINAL as DESCONTO_FAIXAFINAL,
                                     DESCONTOMENORSTATUS.SITUACAO AS DESCONTO_SITUACAO,
                                     DESCONTOMENORSTATUS.SITUACAO IS NOT NULL AS BLOQUEOUDESCONTO,
                                     DESCONTOUSUARIO.IDITEMPEDIDOVENDA IS NOT NULL AND DESCONTOUSUARIO.FAIXAFINAL >= I.PERCENTUALDESCONTO AS PENDENTEDESCONTO,
                                     DESCONTOUSUARIO.IDITEMPEDIDOVENDA IS NOT NULL AND DESCONTOUSUARIO.FAIXAFINAL <  I.PERCENTUALDESCONTO AND DESCONTOMENORSTATUS.SITUACAO IS NOT NULL AND DESCONTOMENORSTATUS.SITUACAO = 'Pendente' AS PENDENTEACEITEDESCONTO,

                                     '' AS MARGEM_FAIXAINICIAL,
                                     MARGEMUSUARIO.FAIXAFINAL as MARGEM_FAIXAFINAL,
                                     MARGEMMENORSTATUS.SITUACAO AS MARGEM_SITUACAO,
                                     MARGEMMENORSTATUS.SITUACAO IS NOT NULL AS BLOQUEOUMARGEM,
                                     MARGEMUSUARIO.IDITEMPEDIDOVENDA IS NOT NULL AND MARGEMUSUARIO.FAIXAFINAL >= I.MARGEM AS PENDENTEMARGEM,
                                     MARGEMUSUARIO.IDITEMPEDIDOVENDA IS NOT NULL AND MARGEMUSUARIO.FAIXAFINAL <  I.MARGEM AND MARGEMMENORSTATUS.SITUACAO IS NOT NULL AND MARGEMMENORSTATUS.SITUACAO = 'Pendente' AS PENDENTEACEITEMARGEM,

                                     COMISSAOMENORSTATUS.SITUACAO IS NOT NULL AS BLOQUEOUCOMISSAO,
                                     COMISSAOUSUARIO.IDITEMPEDIDOVENDA IS NOT NULL AS PENDENTECOMISSAO,

                                     '' AS ACOESAPROVACAO,
                                     'False' AS APROVACAOPORVALOR 
                                FROM ITEMPEDIDOVENDA I
                               INNER JOIN UNIDADEDEMEDIDA UMV ON (I.IDUNIDADEMEDIDAVENDA = UMV.IDUNIDADEDEMEDIDA)
                               INNER JOIN UNIDADEDEMEDIDA UMA ON (I.IDUNIDADEMEDIDAAREA = UMA.IDUNIDADEDEMEDIDA)
                               INNER JOIN UNIDADEDEMEDIDA UM ON (I.IDUNIDADEMEDIDA = UM.IDUNIDADEDEMEDIDA)
                               INNER JOIN PRODUTO P ON (I.IDPRODUTO = P.IDPRODUTO)
                               INNER JOIN PRODUTOCLASSE PC ON (P.IDPRODUTO = PC.IDPRODUTO)
                               INNER JOIN CLASSEDEPRODUTO CP ON (PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)
                                LEFT JOIN (SELECT * FROM BLOQUEIO_MENORSTATUS A WHERE A.TIPOBLOQUEIO = 'MargemSubG') AS MARGEMMENORSTATUS ON MARGEMMENORSTATUS.IDITEMPEDIDOVENDA = I.IDITEMPEDIDOVENDA
                                LEFT JOIN (SELECT * FROM BLOQUEIO_MENORSTATUS A WHERE A.TIPOBLOQUEIO = 'Desconto' OR A.TIPOBLOQUEIO = 'DesSegClPd') AS DESCONTOMENORSTATUS ON DESCONTOMENORSTATUS.IDITEMPEDIDOVENDA = I.IDITEMPEDIDOVENDA
                                LEFT JOIN (SELECT * FROM BLOQUEIO_MENORSTATUS A WHERE A.TIPOBLOQUEIO = 'Comissao') AS COMISSAOMENORSTATUS ON COMISSAOMENORSTATUS.IDITEMPEDIDOVENDA = I.IDITEMPEDIDOVENDA
                                LEFT JOIN (SELECT * FROM BLOQUEIOS A WHERE A.TIPOBLOQUEIO = 'MargemSubG' AND A.IDUSUARIO IS NOT NULL) AS MARGEMUSUARIO ON MARGEMUSUARIO.IDITEMPEDIDOVENDA = I.IDITEMPEDIDOVENDA
                                LEFT JOIN (SELECT * FROM BLOQUEIOS A WHERE (A.TIPOBLOQUEIO = 'Desconto' OR A.TIPOBLOQUEIO = 'DesSegClPd') AND A.IDUSUARIO IS NOT NULL) AS DESCONTOUSUARIO ON DESCONTOUSUARIO.IDITEMPEDIDOVENDA = I.IDITEMPEDIDOVENDA
                                LEFT JOIN (SELECT * FROM BLOQUEIOS A WHERE A.TIPOBLOQUEIO = 'Comissao' AND A.IDUSUARIO IS NOT NULL) AS COMISSAOUSUARIO ON COMISSAOUSUARIO.IDITEMPEDIDOVENDA = I.IDITEMPEDIDOVENDA
                               INNER JOIN (SELECT P.IDPEDIDOVENDA, 
                                                  CASE 
                                                    WHEN COALESCE(P.TROCA, 1) = 1 THEN (SELECT SUM(PV.VALOR) FROM PEDIDOVENDAVENCIMENTO PV WHERE PV.IDPEDIDOVENDA = P.IDPEDIDOVENDA) 
                                                    ELSE NULL 
                                                  END AS QTDE_TROCA, 
                                                  (SELECT SUM(ITEMAUX.VALORTOTAL)
                                                     FROM ITEMPEDIDOVENDA ITEMAUX
                                                    WHERE ITEMAUX.IDPEDIDOVENDA = P.IDPEDIDOVENDA) AS VALOR_PEDIDO
                                             FROM PEDIDOVENDA P) PED ON PED.IDPEDIDOVENDA = I.IDPEDIDOVENDA
                               CROSS JOIN (SELECT CASE VALOR 
                                                    WHEN '{5}' THEN 1 
                                                    WHEN '{6}' THEN 2 
                                                    WHEN '{7}' THEN 3 
                                                    WHEN '{8}' THEN 4 
                                                    WHEN '{9}' THEN 5 
                                                  END AS QTDE_CASAS_DECIMAIS
                                             FROM CONFIGURACOES 
                                            WHERE CHAVE = '{10}' 
                                              AND IDUSUARIO IS NULL) AS CONFIGPEDIDO
                               WHERE I.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                 AND (@IDITEMPEDIDOVENDA = 0 OR I.IDITEMPEDIDOVENDA = @IDITEMPEDIDOVENDA)
                               ORDER BY P.DESCRICAO", 
                                                    sqlFaixasHierarquicas, 
                                                    sqlFaixasHierarquicasMargem, 
                                                    sqlBloqueiosMenorStatus, 
                                                    sqlBloqueios, 
                                                    sqlFaixasHierarquicasSegmentacao,
                                                    "UM", "DOIS", "TRES", "QUATRO", "CINCO", 
                                                    "CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO");
            // The CONFIGPEDIDO cross join needs exactly one row. If no CONFIGURACOES row has the
            // key with a null IDUSUARIO, the query returns no items at all; two such rows repeat
            // every item. A stored value other than UM to CINCO leaves the decimal count NULL, and
            // ROUND then makes QUANTIDADETROCA NULL.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // Derived per item: QUANTIDADETROCA is the item's share of the order value times
                // QTDE_TROCA, rounded, so an item of 300 in an order of 1000 with 50 gives 15. It
                // is null when the order's TROCA holds anything but 1 (a null TROCA counts as 1)
                // or the order has no PEDIDOVENDAVENCIMENTO rows. MARGEMVALOR is total times
                // margin over 100, so 1000 at 20 gives 200, or 0 when null. COMISSAOPERCENTUAL is
                // commission over total times 100, so 30 on 1000 gives 3; with a zero total the
                // raw commission is multiplied by 100.
                oSQL.SQL = sqlMain;
                // The order key feeds the main WHERE and both blocking CTEs, so statuses and
                // pending blocks are read for the same order as the items.
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                // Zero, the default, turns the item filter off through @IDITEMPEDIDOVENDA = 0; any
                // other value keeps only that item, and an item of another order gives an empty
                // list.
                oSQL.ParamByName["IDITEMPEDIDOVENDA"] = IDItemPedidoVenda;
                // The user matters only inside BLOQUEIOS. With the user's band end B and the
                // item's discount D, PENDENTEDESCONTO is true when B >= D, and
                // PENDENTEACEITEDESCONTO when B < D while the lowest status is Pendente. Example:
                // B 10 and D 12 give false for the first flag and, while pending, true for the
                // second. The margin flags compare against I.MARGEM the same way. PENDENTECOMISSAO
                // needs only a pending commission block with the user set, and each BLOQUEOU flag
                // is true whenever any status exists for that type.
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                // Several columns are constants: DESCONTO_FAIXAINICIAL, MARGEM_FAIXAINICIAL and
                // ACOESAPROVACAO are empty strings, VALORPRATICADO is 0, and APROVACAOPORVALOR is
                // the text False.
                return oSQL.Open<ContainerItemPedidoVendaAprovacaoPendente>();
            }
        }

        /// <summary>
        /// Same approval view as GetItensPedidoDeVendaAprovacaoPedido, but one row per product
        /// class of the order. Blocks are matched on PEDIDOVENDABLOQUEIO.IDCLASSEDEPRODUTO instead
        /// of the item, and quantities, values and percentages come from the per-class TOTAIS CTE.
        /// A non-zero IDClasseDeProduto keeps only that class in the output. Only the discount and
        /// margin band hierarchies are built for this query.
        /// </summary>
        public List<ContainerItemPedidoVendaAprovacaoClasseDeProduto> GetClasseDeProdutoAprovacaoPedido(long IDPedidoVenda, long IDUsuario, long IDClasseDeProduto = 0)
        {
            // Discount band hierarchy, with the same text as in the item query: each current band,
            // plus, by recursion, the lower-starting bands of the same class handed to the users
            // of the higher band's stage.
            string SqlFaixas = string.Format(@"SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FD.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FD.FAIXAINICIAL,
                                                                         FD.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXADESCONTOGRUPOPRODUTO FD
                                                          INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1
                                                         UNION ALL
                                                         SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FAIXADESCONTO_USUARIO_HIERARQUIA.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FAIXADESCONTO_USUARIO_HIERARQUIA.FAIXAINICIAL,
                                                                         FAIXADESCONTO_USUARIO_HIERARQUIA.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXADESCONTOGRUPOPRODUTO FD
                                                          INNER JOIN FAIXADESCONTO_USUARIO_HIERARQUIA ON FAIXADESCONTO_USUARIO_HIERARQUIA.IDCLASSEDEPRODUTO = FD.IDCLASSEDEPRODUTO
                                                                                                     AND FAIXADESCONTO_USUARIO_HIERARQUIA.FAIXAINICIAL_AUX < FD.FAIXAINICIAL
                                                          INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = FAIXADESCONTO_USUARIO_HIERARQUIA.IDETAPAPROCESSO
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = FD.IDETAPAPROCESSO
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1");
            // Margin band hierarchy, identical to the item query's version, using
            // DATAINICIOVIGENCIA and DATAFIMVIGENCIA as its validity columns.
            string SqlFaixasMargem = string.Format(@"SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FD.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FD.FAIXAINICIAL,
                                                                         FD.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXAMARGEMSUBGRUPOPRODUTO FD
                                                          INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP USING (IDETAPAPROCESSO)
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.DATAFIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1
                                                         UNION ALL
                                                         SELECT DISTINCT FD.IDCLASSEDEPRODUTO,
                                                                         FAIXAMARGEM_USUARIO_HIERARQUIA.IDETAPAPROCESSO,
                                                                         EP.DESCRICAO AS ETAPAPROCESSO,
                                                                         FD.FAIXAINICIAL AS FAIXAINICIAL_AUX,
                                                                         FAIXAMARGEM_USUARIO_HIERARQUIA.FAIXAINICIAL,
                                                                         FAIXAMARGEM_USUARIO_HIERARQUIA.FAIXAFINAL,
                                                                         PPU.IDUSUARIO
                                                           FROM FAIXAMARGEMSUBGRUPOPRODUTO FD
                                                          INNER JOIN FAIXAMARGEM_USUARIO_HIERARQUIA ON FAIXAMARGEM_USUARIO_HIERARQUIA.IDCLASSEDEPRODUTO = FD.IDCLASSEDEPRODUTO
                                                                                                   AND FAIXAMARGEM_USUARIO_HIERARQUIA.FAIXAINICIAL_AUX < FD.FAIXAINICIAL
                                                          INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = FAIXAMARGEM_USUARIO_HIERARQUIA.IDETAPAPROCESSO
                                                          INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = FD.IDETAPAPROCESSO
                                                          INNER JOIN PAPELPROCESSOUSUARIO PPU USING (IDPAPELPROCESSO)
                                                          WHERE CURRENT_DATE BETWEEN COALESCE(FD.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.DATAFIMVIGENCIA, CURRENT_DATE)
                                                            AND PPU.ATIVO = 1
                                                            AND EPP.ATIVO = 1");
            // The recursive CTE name must match the table that SqlFaixas joins back to.
            string sqlFaixasHierarquicas = string.Format(@"WITH RECURSIVE FAIXADESCONTO_USUARIO_HIERARQUIA AS ({0})
                                                         SELECT * FROM FAIXADESCONTO_USUARIO_HIERARQUIA", SqlFaixas);
            // Becomes USUARIOS_FAIXAS_PROCESSOMARGEM in the main query, which the class-level
            // BLOQUEIOS joins by stage, class and user.
            string sqlFaixasHierarquicasMargem = string.Format(@"WITH RECURSIVE FAIXAMARGEM_USUARIO_HIERARQUIA AS ({0})
                                                       SELECT * FROM FAIXAMARGEM_USUARIO_HIERARQUIA", SqlFaixasMargem);
            // Lowest status as in the item query, using the same ranking, but grouped by class and
            // block type. Block rows with a null class form their own NULL group, which no class
            // join can match.
            string sqlBloqueiosMenorStatus = string.Format(@"SELECT PVB.IDCLASSEDEPRODUTO,
                                                   PVB.TIPOBLOQUEIO,
                                                   CASE MIN(CASE PVBA.SITUACAO
                                                              WHEN '{0}' THEN 1
                                                              WHEN '{1}' THEN 2
                                                              WHEN '{2}' THEN 3
                                                              WHEN '{3}' THEN 4
                                                            END)
                                                     WHEN 1 THEN '{0}'
                                                     WHEN 2 THEN '{1}'
                                                     WHEN 3 THEN '{2}'
                                                     WHEN 4 THEN '{3}'
                                                   END AS SITUACAO
                                              FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                             INNER JOIN PEDIDOVENDABLOQUEIO PVB USING (IDPEDIDOVENDABLOQUEIO)
                                             WHERE PVB.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                             GROUP BY PVB.IDCLASSEDEPRODUTO, 
                                                      PVB.TIPOBLOQUEIO", "Pendente", "Aceito", "Reprovado", "Aprovado");
            // Pending blocks per class for the given user, matched to the band CTEs through the
            // class stored on the block, not through an item's product. IDUSUARIO is NULL when the
            // user has no band or role in the pending stage, and the main select then drops the
            // row. FAIXAFINAL is the highest band end, or the stage ceiling for Comissao and
            // Limite.
            string sqlBloqueios = string.Format(@"SELECT PVB.IDCLASSEDEPRODUTO, 
                                        PVB.TIPOBLOQUEIO,
                                        CASE PVB.TIPOBLOQUEIO
                                          WHEN 'Desconto' THEN MAX(UFPD.IDUSUARIO)
                                          WHEN 'MargemSubG' THEN MAX(UFPM.IDUSUARIO)
WHEN 'DesSegClPd' THEN MAX(UFPM.IDUSUARIO)
                                          ELSE MAX(PPU.IDUSUARIO) 
                                        END AS IDUSUARIO, 
                                        CASE PVB.TIPOBLOQUEIO
                                          WHEN 'Desconto' THEN MAX(UFPD.FAIXAFINAL)
                                          WHEN 'MargemSubG' THEN MAX(UFPM.FAIXAFINAL)
                                          WHEN 'Comissao' THEN MAX(EP.VALORFINALPEDIDOFAIXACOMISSAO)
                                          WHEN 'Limite' THEN MAX(EP.VALORFINALLIMITECREDITOEXCEDIDO)
WHEN 'DesSegClPd' THEN MAX(UFPM.FAIXAFINAL)
                                        END AS FAIXAFINAL
                                   FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                                  INNER JOIN PEDIDOVENDABLOQUEIO PVB USING (IDPEDIDOVENDABLOQUEIO)
                                   LEFT JOIN USUARIOS_FAIXAS_PROCESSODESCONTO UFPD ON UFPD.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                                                                  AND UFPD.IDCLASSEDEPRODUTO = PVB.IDCLASSEDEPRODUTO
                                                                                  AND UFPD.IDUSUARIO = @IDUSUARIO
                                   LEFT JOIN USUARIOS_FAIXAS_PROCESSOMARGEM UFPM ON UFPM.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                                                                AND UFPM.IDCLASSEDEPRODUTO = PVB.IDCLASSEDEPRODUTO
                                                                                AND UFPM.IDUSUARIO = @IDUSUARIO


                                   LEFT JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                   LEFT JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                                                                   AND EPP.ATIVO = 1
                                   LEFT JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = EPP.IDPAPELPROCESSO
                                                                     AND PPU.ATIVO = 1
                                                                     AND PPU.IDUSUARIO = @IDUSUARIO
                                  WHERE PVB.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                    AND PVBA.SITUACAO = 'Pendente'
                                  GROUP BY PVB.IDCLASSEDEPRODUTO,
                                           PVB.TIPOBLOQUEIO");
            // Per-class totals. MARGEM is taken from cost: (Σ total − Σ cost × quantity) / Σ total
            // × 100, so 1000 sold at a cost of 800 gives 20. PERCENTUALDESCONTO is Σ discount ×
            // 100 / Σ undiscounted total, so 50 off 1000 gives 5. When a class's divisor sum is
            // zero, the value is null. MARGEMVALOR sums each item's total times its own margin.
            // QUANTIDADETROCA sums the per-item rounded shares, which can differ from
            // rounding the class sum once. CONFIGPEDIDO has the same single-row rule as in the
            // item query.
            string sqlTotais = string.Format(@"SELECT CP.IDCLASSEDEPRODUTO,
							         SUM(I.QUANTIDADE) AS QUANTIDADE,
							         SUM(I.VALORTOTAL) AS VALORTOTAL,				
							         SUM(ROUND((CASE PED.VALOR_PEDIDO WHEN 0 THEN I.VALORTOTAL ELSE I.VALORTOTAL / PED.VALOR_PEDIDO END) * PED.QTDE_TROCA, CONFIGPEDIDO.QTDE_CASAS_DECIMAIS)) AS QUANTIDADETROCA,
							         SUM(I.TOTALSEMDESCONTO) AS TOTALSEMDESCONTO,
							         SUM(I.VALORDESCONTO) AS VALORDESCONTO,
							         ((SUM(I.VALORTOTAL) - SUM(CUSTOUNITARIO * QUANTIDADE)) / NULLIF(SUM(I.VALORTOTAL), 0)) * 100 AS MARGEM, --SUM(I.MARGEM) AS MARGEM,
							         (SUM(I.VALORDESCONTO) * 100) / NULLIF(SUM(I.TOTALSEMDESCONTO), 0) AS PERCENTUALDESCONTO,
							         SUM(I.VALORTOTAL * (I.MARGEM / 100.0)) AS MARGEMVALOR,
                                     SUM(I.COMISSAO) AS COMISSAO,
							         (CASE SUM(I.VALORTOTAL) 
								        WHEN 0 THEN SUM(I.COMISSAO) 
                                        ELSE SUM(I.COMISSAO) / SUM(I.VALORTOTAL) 
							         END) * 100 AS COMISSAOPERCENTUAL
						        FROM ITEMPEDIDOVENDA I
							   INNER JOIN PRODUTO P ON (I.IDPRODUTO = P.IDPRODUTO)
						       INNER JOIN PRODUTOCLASSE PC ON (P.IDPRODUTO = PC.IDPRODUTO)
						       INNER JOIN CLASSEDEPRODUTO CP ON (PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)
						       INNER JOIN (SELECT P.IDPEDIDOVENDA, 
							                      CASE 
								                    WHEN COALESCE(P.TROCA, 1) = 1 THEN (SELECT SUM(PV.VALOR) FROM PEDIDOVENDAVENCIMENTO PV WHERE PV.IDPEDIDOVENDA = P.IDPEDIDOVENDA) 
								                    ELSE NULL 
								                  END AS QTDE_TROCA, 
						                          (SELECT SUM(ITEMAUX.VALORTOTAL)
								                 FROM ITEMPEDIDOVENDA ITEMAUX
								                WHERE ITEMAUX.IDPEDIDOVENDA = P.IDPEDIDOVENDA) AS VALOR_PEDIDO
								             FROM PEDIDOVENDA P) PED ON PED.IDPEDIDOVENDA = I.IDPEDIDOVENDA
							   CROSS JOIN (SELECT CASE VALOR 
									                WHEN '{0}' THEN 1 
									                WHEN '{1}' THEN 2 
									                WHEN '{2}' THEN 3 
									                WHEN '{3}' THEN 4 
									                WHEN '{4}' THEN 5 
								                  END AS QTDE_CASAS_DECIMAIS
								             FROM CONFIGURACOES 
								            WHERE CHAVE = '{5}' 
									          AND IDUSUARIO IS NULL) AS CONFIGPEDIDO                                             
						       WHERE I.IDPEDIDOVENDA = @IDPEDIDOVENDA
						       GROUP BY CP.IDCLASSEDEPRODUTO", "UM", "DOIS", "TRES", "QUATRO", "CINCO", "CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO");
            // Final per-class select. Each item row joins TOTAIS for its class and the block CTEs
            // by class, and SELECT DISTINCT folds the items of one class into one row, since every
            // selected column depends only on the class and the order. The flags follow the item
            // rules but compare band ends with the class totals: a band end of 10 against a class
            // discount of 12 sets PENDENTEACEITEDESCONTO while the status is Pendente.
            // DATAHORAALTERACAOCOMISSAO is the latest change across all items of the order, not
            // only those of the class.
            string sqlMain = string.Format(@"WITH USUARIOS_FAIXAS_PROCESSODESCONTO AS ({0}),

                                   USUARIOS_FAIXAS_PROCESSOMARGEM AS ({1}),
                                   BLOQUEIO_MENORSTATUS AS ({2}),
                                   BLOQUEIOS AS ({3}),
                                   TOTAIS AS ({4})
                              SELECT DISTINCT PC.IDCLASSEDEPRODUTO,
                                              PV.IDPEDIDOVENDA,
                                              CP.DESCRICAO AS CLASSEDEPRODUTO,
                                              TOTAIS.QUANTIDADE,
                                              COALESCE(TOTAIS.QUANTIDADETROCA, 0) AS QUANTIDADETROCA,
                                              TOTAIS.TOTALSEMDESCONTO,
                                              TOTAIS.VALORDESCONTO,
                                              CAST(TOTAIS.PERCENTUALDESCONTO AS NUMERIC(9,6)) AS PERCENTUALDESCONTO,
                                              TOTAIS.VALORTOTAL,
                                              CAST(TOTAIS.MARGEM AS NUMERIC(7,4)) AS MARGEM,
                                              CAST(TOTAIS.MARGEMVALOR AS NUMERIC(18,5)) AS MARGEMVALOR,
                                              TOTAIS.COMISSAO, 
                                              CAST(TOTAIS.COMISSAOPERCENTUAL AS NUMERIC(7,4)) AS COMISSAOPERCENTUAL,

                                              DESCONTOMENORSTATUS.SITUACAO IS NOT NULL AS BLOQUEOUDESCONTO,
                                              DESCONTOUSUARIO.IDCLASSEDEPRODUTO IS NOT NULL AND DESCONTOUSUARIO.FAIXAFINAL >= TOTAIS.PERCENTUALDESCONTO  AS PENDENTEDESCONTO,
                                              DESCONTOUSUARIO.IDCLASSEDEPRODUTO IS NOT NULL AND DESCONTOUSUARIO.FAIXAFINAL <  TOTAIS.PERCENTUALDESCONTO AND DESCONTOMENORSTATUS.SITUACAO IS NOT NULL AND DESCONTOMENORSTATUS.SITUACAO = 'Pendente' AS PENDENTEACEITEDESCONTO,

                                              MARGEMMENORSTATUS.SITUACAO IS NOT NULL AS BLOQUEOUMARGEM,
                                              MARGEMUSUARIO.IDCLASSEDEPRODUTO IS NOT NULL AND MARGEMUSUARIO.FAIXAFINAL >= TOTAIS.MARGEM  AS PENDENTEMARGEM,
                                              MARGEMUSUARIO.IDCLASSEDEPRODUTO IS NOT NULL AND MARGEMUSUARIO.FAIXAFINAL <  TOTAIS.MARGEM AND MARGEMMENORSTATUS.SITUACAO IS NOT NULL AND MARGEMMENORSTATUS.SITUACAO = 'Pendente' AS PENDENTEACEITEMARGEM,

                                              COMISSAOMENORSTATUS.SITUACAO IS NOT NULL AS BLOQUEOUCOMISSAO,
                                              COMISSAOUSUARIO.IDCLASSEDEPRODUTO IS NOT NULL AS PENDENTECOMISSAO,                                    

                                              '' AS ACOESAPROVACAO,
                                              PV.IDCONDICAODEPAGAMENTO,
                                              (SELECT MAX(DATAHORAALTERACAOCOMISSAO) 
                                                 FROM ITEMPEDIDOVENDA 
                                                WHERE IDPEDIDOVENDA = @IDPEDIDOVENDA 
                                                  AND DATAHORAALTERACAOCOMISSAO IS NOT NULL) AS DATAHORAALTERACAOCOMISSAO,
                                              'False' AS APROVACAOPORVALOR 
                                FROM ITEMPEDIDOVENDA I
                               INNER JOIN PEDIDOVENDA PV ON I.IDPEDIDOVENDA = PV.IDPEDIDOVENDA
                               INNER JOIN UNIDADEDEMEDIDA UMV ON (I.IDUNIDADEMEDIDAVENDA = UMV.IDUNIDADEDEMEDIDA)
                               INNER JOIN UNIDADEDEMEDIDA UMA ON (I.IDUNIDADEMEDIDAAREA = UMA.IDUNIDADEDEMEDIDA)
                               INNER JOIN UNIDADEDEMEDIDA UM ON (I.IDUNIDADEMEDIDA = UM.IDUNIDADEDEMEDIDA)
                               INNER JOIN PRODUTO P ON (I.IDPRODUTO = P.IDPRODUTO)
                               INNER JOIN PRODUTOCLASSE PC ON (P.IDPRODUTO = PC.IDPRODUTO)
                               INNER JOIN CLASSEDEPRODUTO CP ON (PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)
                               INNER JOIN TOTAIS ON TOTAIS.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                LEFT JOIN (SELECT * FROM BLOQUEIO_MENORSTATUS A WHERE A.TIPOBLOQUEIO = 'Desconto' OR A.TIPOBLOQUEIO = 'DesSegClPd') AS DESCONTOMENORSTATUS ON DESCONTOMENORSTATUS.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                                LEFT JOIN (SELECT * FROM BLOQUEIOS A WHERE (A.TIPOBLOQUEIO = 'Desconto' OR A.TIPOBLOQUEIO = 'DesSegClPd') AND A.IDUSUARIO IS NOT NULL) AS DESCONTOUSUARIO ON DESCONTOUSUARIO.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                                LEFT JOIN (SELECT * FROM BLOQUEIO_MENORSTATUS A WHERE A.TIPOBLOQUEIO = 'MargemSubG') AS MARGEMMENORSTATUS ON MARGEMMENORSTATUS.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                                LEFT JOIN (SELECT * FROM BLOQUEIOS A WHERE A.TIPOBLOQUEIO = 'MargemSubG' AND A.IDUSUARIO IS NOT NULL) AS MARGEMUSUARIO ON MARGEMUSUARIO.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                                LEFT JOIN (SELECT * FROM BLOQUEIO_MENORSTATUS A WHERE A.TIPOBLOQUEIO = 'Comissao') AS COMISSAOMENORSTATUS ON COMISSAOMENORSTATUS.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                                LEFT JOIN (SELECT * FROM BLOQUEIOS A WHERE A.TIPOBLOQUEIO = 'Comissao' AND A.IDUSUARIO IS NOT NULL) AS COMISSAOUSUARIO ON COMISSAOUSUARIO.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO                           
                               WHERE I.IDPEDIDOVENDA = @IDPEDIDOVENDA 
                                 AND (@IDCLASSEDEPRODUTO = 0 OR PC.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO)
                               ORDER BY CP.DESCRICAO;",
                                                    sqlFaixasHierarquicas,
                                                    sqlFaixasHierarquicasMargem,
                                                    sqlBloqueiosMenorStatus,
                                                    sqlBloqueios,
                                                    sqlTotais);
            // The casts in the select set the ranges: NUMERIC(7,4) holds MARGEM and
            // COMISSAOPERCENTUAL below 1000 in magnitude, and NUMERIC(9,6) holds
            // PERCENTUALDESCONTO below 1000. Larger values make the database reject the cast. When
            // a class total is null and a band row exists, the comparisons in the matching flags
            // yield null rather than false.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // Only three parameters are bound below; the number words and the configuration
                // key inside TOTAIS are already part of the text.
                oSQL.SQL = sqlMain;
                // The order key is read by the main WHERE, by TOTAIS, by both blocking CTEs and by
                // the commission-date subquery.
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                // Used only inside BLOQUEIOS, to keep band and role rows that belong to this user.
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                // Zero turns the class filter off. The filter acts only on the output rows; TOTAIS
                // is still computed for every class in the order.
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                // ACOESAPROVACAO comes back as an empty string and APROVACAOPORVALOR as the text
                // False.
                return oSQL.Open<ContainerItemPedidoVendaAprovacaoClasseDeProduto>();
            }
        }

        /// <summary>
        /// Active product classes that the session user may sell and that have at least one product
        /// in the given price table, filtered by any part of the description without regard to case
        /// and sorted by description. A class counts as available when the user is linked to the
        /// class itself or to one of its products through a USUARIOPRODUTO row valid today.
        /// </summary>
        public List<ClasseDeProduto> GetClassesDeProdutoPorTabelaDePreco(Int64 IDTabelaDePreco, string Descricao)
        {
            // A fresh query on the DAO's transaction, disposed when the block ends.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // DATAINICIOVIGENCIA is not wrapped in COALESCE, so a link with a null start date
                // fails BETWEEN and is not counted, while a null end date counts as open. The
                // product branch of the UNION does not test ATIVO, but the outer WHERE removes
                // inactive classes anyway. DISTINCT folds the one-row-per-product join back to one
                // row per class.
                oSQL.SQL = string.Format(@"WITH CLASSESDISPONIVEIS AS (
                                 SELECT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                        USUARIOPRODUTO.IDUSUARIO
                                   FROM CLASSEDEPRODUTO
                                  INNER JOIN USUARIOPRODUTO ON (CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = USUARIOPRODUTO.IDCLASSEDEPRODUTO)
                                  WHERE USUARIOPRODUTO.IDUSUARIO = @IDUSUARIO
                                    AND CURRENT_DATE BETWEEN USUARIOPRODUTO.DATAINICIOVIGENCIA AND COALESCE(USUARIOPRODUTO.DATAFIMVIGENCIA, CURRENT_DATE)
                                    AND COALESCE(CLASSEDEPRODUTO.ATIVO, 0) = 1
                                 UNION
                                 SELECT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                        USUARIOPRODUTO.IDUSUARIO
                                   FROM CLASSEDEPRODUTO
                                  INNER JOIN PRODUTOCLASSE ON (CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO)
                                  INNER JOIN USUARIOPRODUTO ON (PRODUTOCLASSE.IDPRODUTO = USUARIOPRODUTO.IDPRODUTO)
                                  WHERE USUARIOPRODUTO.IDUSUARIO = @IDUSUARIO
                                    AND CURRENT_DATE BETWEEN USUARIOPRODUTO.DATAINICIOVIGENCIA AND COALESCE(USUARIOPRODUTO.DATAFIMVIGENCIA, CURRENT_DATE)
                              )
                              SELECT DISTINCT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                              CLASSEDEPRODUTO.DESCRICAO
                                FROM CLASSESDISPONIVEIS
                               INNER JOIN PRODUTOCLASSE ON CLASSESDISPONIVEIS.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
                               INNER JOIN CLASSEDEPRODUTO ON PRODUTOCLASSE.IDCLASSEDEPRODUTO = CLASSEDEPRODUTO.IDCLASSEDEPRODUTO
                               INNER JOIN ITEMTABELADEPRECO ON PRODUTOCLASSE.IDPRODUTO = ITEMTABELADEPRECO.IDPRODUTO
                               WHERE ITEMTABELADEPRECO.IDTABELADEPRECO = @IDTABELADEPRECO
                                 AND CLASSEDEPRODUTO.DESCRICAO ILIKE '%' || @DESCRICAO || '%'
                                 AND COALESCE(CLASSEDEPRODUTO.ATIVO, 0) = 1
                               ORDER BY CLASSEDEPRODUTO.DESCRICAO");

                // The user comes from the session context rather than from an argument, so the
                // list reflects the logged-in user.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // Matched against ITEMTABELADEPRECO only; the price item's own validity dates are
                // not part of this filter.
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                // A null description becomes empty, which turns the ILIKE pattern into '%%' and
                // matches every non-null description.
                oSQL.ParamByName["DESCRICAO"] = Descricao ?? string.Empty;

                // Each row fills only IDCLASSEDEPRODUTO and DESCRICAO of the returned
                // ClasseDeProduto objects.
                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Commission for a markup percentage. It looks for a band of the class, not of TIPO 0,
        /// whose inclusive range VALORINICIAL to VALORFINAL contains PercentualAcrescimo, in a
        /// commission table valid today. That table must be linked to a condition of the given
        /// price table and payment condition that is valid today and has COMISSAO set to 1.
        /// Example: a markup of 3 with bands 0–2 and 2.01–5 picks the second band's commission.
        /// Returns 0 when nothing matches.
        /// </summary>
        public decimal GetComissaoPorAcrescimo(Int64 IDTabelaDePreco, Int64 IDCondicaoDePagamento, Int64 IDClasseDeProduto, decimal PercentualAcrescimo)
        {
            // One query object per call, on the DAO's transaction.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // Without ORDER BY, when several bands or conditions match, the commission taken
                // is the first row the database returns.
                oSQL.SQL = string.Format(@"SELECT COMISSAOPEDIDODEVENDAFAIXA.COMISSAO
                               FROM COMISSAOPEDIDODEVENDA 
                               INNER JOIN COMISSAOPEDIDODEVENDAFAIXA USING (IDCOMISSAOPEDIDODEVENDA)
                               INNER JOIN CONDICAOTABELAPRECOCOMISSAOPEDIDODEVENDA USING (IDCOMISSAOPEDIDODEVENDA)
                               INNER JOIN CONDICAOTABELAPRECO ON (CONDICAOTABELAPRECO.IDCONDICAOTABELAPRECO = CONDICAOTABELAPRECOCOMISSAOPEDIDODEVENDA.IDCONDICAOTABELAPRECO)
                               WHERE CURRENT_DATE BETWEEN COMISSAOPEDIDODEVENDA.DATAINICIOVIGENCIA AND COALESCE(COMISSAOPEDIDODEVENDA.DATAFIMVIGENCIA, CURRENT_DATE)
                                 AND @PERCENTUALACRESCIMO BETWEEN COMISSAOPEDIDODEVENDAFAIXA.VALORINICIAL AND COMISSAOPEDIDODEVENDAFAIXA.VALORFINAL
                                 AND COMISSAOPEDIDODEVENDAFAIXA.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                 AND COMISSAOPEDIDODEVENDAFAIXA.TIPO <> 0
                                 AND CONDICAOTABELAPRECO.IDTABELADEPRECO = @IDTABELADEPRECO
                                 AND CONDICAOTABELAPRECO.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                 AND CURRENT_DATE BETWEEN CONDICAOTABELAPRECO.DATAINICIOVIGENCIA AND COALESCE(CONDICAOTABELAPRECO.DATAFIMVIGENCIA, CURRENT_DATE)
                                 AND COALESCE(CONDICAOTABELAPRECO.COMISSAO, 0) = 1");

                // BETWEEN makes both band bounds inclusive, so a value equal to one band's
                // VALORFINAL and the next band's VALORINICIAL falls in both.
                oSQL.ParamByName["PERCENTUALACRESCIMO"] = PercentualAcrescimo;
                // Bands are filtered by the class stored on COMISSAOPEDIDODEVENDAFAIXA, not by any
                // product.
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                // Both the price table and the payment condition must match the same
                // CONDICAOTABELAPRECO row.
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                // Reads the first column of the first row; an empty result and a NULL commission
                // both become 0 on the next line.
                var Comissao = oSQL.OpenFirstOrDefault<decimal?>();
                return Comissao ?? 0;
            }
        }

        /// <summary>
        /// Commission for a discount percentage, the counterpart of GetComissaoPorAcrescimo. It
        /// uses the same joins, validity and COMISSAO flag rules, but excludes bands of TIPO 1
        /// instead of TIPO 0. Returns 0 when nothing matches.
        /// </summary>
        public decimal GetComissao(Int64 IDTabelaDePreco, Int64 IDCondicaoDePagamento, Int64 IDClasseDeProduto, decimal PercentualDesconto)
        {
            // A separate query per call, disposed when the block ends.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // The closing CASE, filled with 0, 1 and 0, drops bands of TIPO 0 or 1 whose
                // VALORFINAL is 0 or below. Together with TIPO <> 1 this removes TIPO 0 bands
                // ending at or below 0: a TIPO 0 band from -5 to 0 is skipped, while one from 0 to
                // 5 is kept.
                oSQL.SQL = string.Format(@"SELECT COMISSAOPEDIDODEVENDAFAIXA.COMISSAO
                               FROM COMISSAOPEDIDODEVENDA 
                               INNER JOIN COMISSAOPEDIDODEVENDAFAIXA USING (IDCOMISSAOPEDIDODEVENDA)
                               INNER JOIN CONDICAOTABELAPRECOCOMISSAOPEDIDODEVENDA USING (IDCOMISSAOPEDIDODEVENDA)
                               INNER JOIN CONDICAOTABELAPRECO ON (CONDICAOTABELAPRECO.IDCONDICAOTABELAPRECO = CONDICAOTABELAPRECOCOMISSAOPEDIDODEVENDA.IDCONDICAOTABELAPRECO)
                             WHERE CURRENT_DATE BETWEEN COMISSAOPEDIDODEVENDA.DATAINICIOVIGENCIA AND COALESCE(COMISSAOPEDIDODEVENDA.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND @PERCENTUALDESCONTO BETWEEN COMISSAOPEDIDODEVENDAFAIXA.VALORINICIAL AND COMISSAOPEDIDODEVENDAFAIXA.VALORFINAL
                               AND COMISSAOPEDIDODEVENDAFAIXA.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                               AND COMISSAOPEDIDODEVENDAFAIXA.TIPO <> 1
                               AND CONDICAOTABELAPRECO.IDTABELADEPRECO = @IDTABELADEPRECO
                               AND CONDICAOTABELAPRECO.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                               AND CURRENT_DATE BETWEEN CONDICAOTABELAPRECO.DATAINICIOVIGENCIA AND COALESCE(CONDICAOTABELAPRECO.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND COALESCE(CONDICAOTABELAPRECO.COMISSAO, 0) = 1
                               AND (CASE WHEN (COMISSAOPEDIDODEVENDAFAIXA.TIPO = {0} OR COMISSAOPEDIDODEVENDAFAIXA.TIPO = {1}) AND COMISSAOPEDIDODEVENDAFAIXA.VALORFINAL <= {2} THEN
                                    0 ELSE 1 END) = 1", "0", "1", "0");

                // Compared with BETWEEN on the band bounds, so both ends are inclusive, as in the
                // markup version.
                oSQL.ParamByName["PERCENTUALDESCONTO"] = PercentualDesconto;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                // As in GetComissaoPorAcrescimo, no row or a null commission becomes 0, and with
                // several matches the first returned row wins.
                var Comissao = oSQL.OpenFirstOrDefault<decimal?>();
                return Comissao ?? 0;
            }
        }

        /// <summary>
        /// Product picker for a price table. It lists active products of active classes that have a
        /// price item valid today in the table, are linked to the session user through the product
        /// or its class, and whose code or description contains DescricaoOuCodigo, ignoring case. A
        /// given IDProduto narrows the list to that product. Otherwise a given class narrows it to
        /// that class, and with neither, classes are limited to those available to the user that
        /// have products in the price table. Rows are sorted by description only in the last two
        /// cases.
        /// </summary>
        public List<ContainerItemPedidoVendaSeletorProduto> GetProdutos_Seletor(Int64 IDTabelaDePreco, Int64? IDClasseDeProduto, string DescricaoOuCodigo, Int64? IDProduto)
        {
            // IDTabelaDePreco, an Int64, is formatted into the text at {0}, while the user and the
            // search text are bound as parameters. The USUARIOPRODUTO join accepts a link on
            // either the product or its class, and DISTINCT removes the duplicate when both match.
            // VALORUNITARIO becomes 0 for a null price and QUANTIDADEFRACAO 1 for a null fraction.
            string str = string.Format(@"SELECT DISTINCT PRODUTO.IDPRODUTO,
                                            PRODUTO.IDPRODUTOSUPERIOR,
                                            PRODUTO.CODIGO,
                                            PRODUTO.DESCRICAO,
                                            COALESCE(PRODUTO.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO,
                                            
                                            CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                            CLASSEDEPRODUTO.DESCRICAO AS CLASSEDEPRODUTO,
                                            
                                            UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA,
                                            UNIDADEDEMEDIDA.SIGLA AS UNIDADEMEDIDA,
                                            
                                            UMVENDA.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAVENDA,
                                            UMVENDA.SIGLA AS UNIDADEMEDIDAVENDA,
                                            COALESCE(ITEMTABELADEPRECO.PRECO, 0) AS VALORUNITARIO,
                                            ITEMTABELADEPRECO.IDITEMTABELADEPRECO,
                                            ITEMTABELADEPRECO.CUSTOUNITARIO
                              FROM PRODUTO
                             INNER JOIN ITEMTABELADEPRECO ON PRODUTO.IDPRODUTO = ITEMTABELADEPRECO.IDPRODUTO
                                                         AND CURRENT_DATE BETWEEN ITEMTABELADEPRECO.DATAINICIOVIGENCIA AND COALESCE(ITEMTABELADEPRECO.DATAFIMVIGENCIA, CURRENT_DATE)
                                                         AND ITEMTABELADEPRECO.IDTABELADEPRECO = {0}
                             INNER JOIN PRODUTOCLASSE ON PRODUTO.IDPRODUTO = PRODUTOCLASSE.IDPRODUTO
                             INNER JOIN USUARIOPRODUTO ON USUARIOPRODUTO.IDPRODUTO = PRODUTOCLASSE.IDPRODUTO 
                                                       OR USUARIOPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
                             INNER JOIN CLASSEDEPRODUTO ON PRODUTOCLASSE.IDCLASSEDEPRODUTO = CLASSEDEPRODUTO.IDCLASSEDEPRODUTO
                             INNER JOIN UNIDADEDEMEDIDA ON PRODUTO.IDUNIDADEDEMEDIDA = UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA
                             INNER JOIN UNIDADEDEMEDIDA UMVENDA ON PRODUTO.IDUNIDADEDEMEDIDAVENDA = UMVENDA.IDUNIDADEDEMEDIDA
                             WHERE USUARIOPRODUTO.IDUSUARIO = @IDUSUARIO
                               AND COALESCE(PRODUTO.ATIVO, 0) = 1
                               AND COALESCE(CLASSEDEPRODUTO.ATIVO, 0) = 1
                               AND (UPPER(PRODUTO.CODIGO) LIKE UPPER('%' || @DESCRICAOOUCODIGO || '%') OR UPPER(PRODUTO.DESCRICAO) LIKE UPPER('%' || @DESCRICAOOUCODIGO || '%'))", IDTabelaDePreco);
            // The product key takes precedence: when it is present the class argument is ignored
            // and no ORDER BY is appended.
            if (IDProduto.HasValue)
            {
                // The nullable is formatted with its value; the leading space keeps the clause
                // apart from the LIKE condition before it.
                str += string.Format(" AND PRODUTO.IDPRODUTO = {0} ", IDProduto);
            }
            else
            {
                // Reached only without a product key; a given class is used as a direct equality
                // filter.
                if (IDClasseDeProduto.HasValue)
                {
                    // Only products of that class remain, still subject to the user, price table,
                    // active and search filters above.
                    str += string.Format(" AND CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = {0} ", IDClasseDeProduto);
                }
                else
                {
                    // With no class given, the class must belong to the same available set that
                    // GetClassesDeProdutoPorTabelaDePreco builds, here without its ATIVO tests and
                    // description filter, embedded as a WITH subquery inside IN. The price table
                    // id is formatted into this text too.
                    str += string.Format(@" AND CLASSEDEPRODUTO.IDCLASSEDEPRODUTO IN (WITH CLASSESDISPONIVEIS AS (SELECT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                                                                                        USUARIOPRODUTO.IDUSUARIO
                                                                                                   FROM CLASSEDEPRODUTO
                                                                                                  INNER JOIN USUARIOPRODUTO ON (CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = USUARIOPRODUTO.IDCLASSEDEPRODUTO)
                                                                                                  WHERE USUARIOPRODUTO.IDUSUARIO = @IDUSUARIO
                                                                                                    AND CURRENT_DATE BETWEEN USUARIOPRODUTO.DATAINICIOVIGENCIA AND COALESCE(USUARIOPRODUTO.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                                 UNION
                                                                                                 SELECT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO,
                                                                                                        USUARIOPRODUTO.IDUSUARIO
                                                                                                   FROM CLASSEDEPRODUTO
                                                                                                  INNER JOIN PRODUTOCLASSE ON (CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO)
                                                                                                  INNER JOIN USUARIOPRODUTO ON (PRODUTOCLASSE.IDPRODUTO = USUARIOPRODUTO.IDPRODUTO)
                                                                                                  WHERE USUARIOPRODUTO.IDUSUARIO = @IDUSUARIO
                                                                                                    AND CURRENT_DATE BETWEEN USUARIOPRODUTO.DATAINICIOVIGENCIA AND COALESCE(USUARIOPRODUTO.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                     SELECT DISTINCT CLASSEDEPRODUTO.IDCLASSEDEPRODUTO
                                                                       FROM CLASSESDISPONIVEIS
                                                                      INNER JOIN PRODUTOCLASSE ON CLASSESDISPONIVEIS.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
                                                                      INNER JOIN CLASSEDEPRODUTO ON PRODUTOCLASSE.IDCLASSEDEPRODUTO = CLASSEDEPRODUTO.IDCLASSEDEPRODUTO
                                                                      INNER JOIN ITEMTABELADEPRECO ON PRODUTOCLASSE.IDPRODUTO = ITEMTABELADEPRECO.IDPRODUTO
                                                                      WHERE ITEMTABELADEPRECO.IDTABELADEPRECO = {0})", IDTabelaDePreco);
                }
                // Appended right after the class filter; the text before it ends in a space or a
                // closing parenthesis, so the clause stays separate.
                str += "ORDER BY PRODUTO.DESCRICAO";
            }
            // The same SQL text serves every branch; only the appended filters differ.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // The assembled text contains @IDUSUARIO and @DESCRICAOOUCODIGO in every branch,
                // so both parameters are always bound below.
                oSQL.SQL = str;
                // Bound in every case, because the main WHERE and, when present, the IN subquery
                // both use @IDUSUARIO.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // A null search text becomes empty, so both LIKE patterns become '%%' and only the
                // other filters apply.
                oSQL.ParamByName["DESCRICAOOUCODIGO"] = DescricaoOuCodigo ?? string.Empty;

                // A product linked to the user through more than one USUARIOPRODUTO row still
                // appears once, thanks to DISTINCT.
                return oSQL.Open<ContainerItemPedidoVendaSeletorProduto>();
            }
        }


        /// <summary>
        /// Loads only the unit and quantity fields of a product by key. The LEFT JOINs keep the
        /// product when a unit is absent, leaving those unit columns null. OpenFirstOrDefault gives
        /// the default when the key does not exist.
        /// </summary>
        public Produto GetProduto(Int64 IDProduto)
        {
            // A fresh query on the DAO's transaction.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // The sale unit is aliased as IDUNIDADEMEDIDAVENDA and UNIDADEMEDIDAVENDA, and the
                // base unit as IDUNIDADEDEMEDIDA and UNIDADEDEMEDIDA; the two joins use separate
                // aliases because both read UNIDADEDEMEDIDA.
                oSQL.SQL = string.Format(@"SELECT DISTINCT PRODUTO.IDPRODUTO,
                                             PRODUTO.IDPRODUTOSUPERIOR,  
                                             PRODUTO.QUANTIDADEAPRESENTACAO,
                                             PRODUTO.QUANTIDADEFRACAO,
                                             
                                             UMV.IDUNIDADEDEMEDIDA AS IDUNIDADEMEDIDAVENDA,
                                             UMV.SIGLA AS UNIDADEMEDIDAVENDA,
                                    
                                             UM.IDUNIDADEDEMEDIDA,
                                             UM.SIGLA AS UNIDADEDEMEDIDA
                               FROM PRODUTO
                               LEFT JOIN UNIDADEDEMEDIDA UMV ON PRODUTO.IDUNIDADEDEMEDIDAVENDA = UMV.IDUNIDADEDEMEDIDA
                               LEFT JOIN UNIDADEDEMEDIDA UM ON PRODUTO.IDUNIDADEDEMEDIDA = UM.IDUNIDADEDEMEDIDA
                              WHERE PRODUTO.IDPRODUTO = @IDPRODUTO");

                // The key is the only filter, so at most one product row matches.
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                // Takes the first row; DISTINCT keeps the single product from repeating.
                return oSQL.OpenFirstOrDefault<Produto>();
            }
        }

        /// <summary>
        /// Total potential of a product class for one IDSafra: it sums the class's VALOR over every
        /// POTENCIALNIVELTECNOLOGICO row of that IDSafra, counting a null VALOR as 0 through the
        /// literal spliced in by string.Format. Example: values 100, null and 50 sum to 150. With
        /// no matching rows the grouped query returns none, and the result is the default.
        /// </summary>
        public ContainerPedidoVendaPotencialCusto GetPotencial(Int64 IDSafra, Int64 IDClasseDeProduto)
        {
            // One query per call, disposed after the single read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // Both filters are fixed values grouped on, so the grouped query yields one row or
                // none.
                oSQL.SQL = string.Format(@"SELECT PNT.IDSAFRA,
                                    CPPNT.IDCLASSEDEPRODUTO,
                                    SUM(COALESCE(CPPNT.VALOR, {0})) AS VALOR
                               FROM POTENCIALNIVELTECNOLOGICO PNT
                                 INNER JOIN CLASSEDEPRODUTOPOTENCIALNIVELTECNOLOGICO CPPNT ON (PNT.IDPOTENCIALNIVELTECNOLOGICO = CPPNT.IDPOTENCIALNIVELTECNOLOGICO)
                             WHERE PNT.IDSAFRA = @IDSAFRA
                               AND CPPNT.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                               GROUP BY PNT.IDSAFRA, CPPNT.IDCLASSEDEPRODUTO", "0");
                // Matched against POTENCIALNIVELTECNOLOGICO.IDSAFRA.
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                // Matched against the class on CLASSEDEPRODUTOPOTENCIALNIVELTECNOLOGICO, not on
                // any product.
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                // The container receives IDSAFRA, IDCLASSEDEPRODUTO and the summed VALOR.
                return oSQL.OpenFirstOrDefault<ContainerPedidoVendaPotencialCusto>();
            }
        }
        #endregion
    }
}
