/*
 * Reads and writes loading-control items: it fetches single items by id, lists the items of
 * loadings with status 2 for an order item, and builds rows that join order items with their
 * order, partner, product, city and delivery location. Those rows are filtered by the current
 * company group and by optional delivery dates. Each query method opens its own SQL query object
 * bound to the inherited TransactionDB and disposes it before returning. Saving gives a record a
 * new id and timestamp only when it does not exist yet, then hands persistence to the base class.
 */
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ControleCarregamentoItemDAO : AbstractDAO<ControleCarregamentoItem>
    {
        /// <summary>
        /// Set once in the constructor and read-only afterwards; it is 0 when the caller passes
        /// nothing.
        /// </summary>
        public int LimitResultados { get; }

        /// <summary>
        /// Every argument is optional; the transaction and controller go to the base class, which
        /// the query and save methods then use.
        /// </summary>
        public ControleCarregamentoItemDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }        

        /// <summary>
        /// Gets its result through OpenFirstOrDefault, so an id with no matching row, including the
        /// default -1, yields the default value rather than a list.
        /// </summary>
        public ControleCarregamentoItem GetPorID(long IDControleCarregamentoItem = -1)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from the entity's persistable attributes prefixed with the
                // alias CCI, so the selected columns line up with the properties Open maps into.
                SQL.SQL = @"SELECT " + GetStringPersistableAttributes("CCI") + @"
                                FROM CONTROLECARREGAMENTOITEM CCI 
                               WHERE CCI.IDCONTROLECARREGAMENTOITEM = @IDCONTROLECARREGAMENTOITEM";
                SQL.ParamByName["IDCONTROLECARREGAMENTOITEM"] = IDControleCarregamentoItem;
                return SQL.OpenFirstOrDefault<ControleCarregamentoItem>();
            }
        }

        /// <summary>
        /// One order item can appear in several loadings, so this can return several rows; passing
        /// nothing uses -1.
        /// </summary>
        public List<ControleCarregamentoItem> GetListFinalizadosPorIDItem(long IDPVPedidoItem = -1)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner join with the STATUS = 2 condition keeps only items whose parent
                // loading has that status; items in loadings with any other status are dropped.
                SQL.SQL = @"SELECT " + GetStringPersistableAttributes("CCI") + @"
                                FROM CONTROLECARREGAMENTOITEM CCI INNER JOIN CONTROLECARREGAMENTO CC ON CC.IDCONTROLECARREGAMENTO = CCI.IDCONTROLECARREGAMENTO AND CC.STATUS = 2
                               WHERE CCI.IDPVPEDIDOITEM = @IDPVPEDIDOITEM ";
                SQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;
                return SQL.Open<ControleCarregamentoItem>();
            }
        }

        public List<ControleCarregamentoItem> GetListPorDataEId(DateTime? DataInicial, DateTime? DataFinal, long? IDControleCarregamentoItem)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The date conditions are built as text and appended to the WHERE clause. Each one
                // appears only when its value is given, and the matching parameter is bound under
                // the same test further down, so the SQL and its parameters stay in step.
                var filtroData = "";

                if (DataInicial.HasValue)
                {
                    filtroData = " AND PVPEDIDO.DATAINICIOENTREGA >= @DATAINICIAL";
                }

                if (DataFinal.HasValue)
                {
                    // The start bound is checked against DATAINICIOENTREGA and the end bound
                    // against DATAFIMENTREGA, so an order's whole delivery window must fall inside
                    // the range. With only DataFinal set, the text is just " AND
                    // PVPEDIDO.DATAFIMENTREGA <= @DATAFINAL".
                    filtroData += " AND PVPEDIDO.DATAFIMENTREGA <= @DATAFINAL";
                }

                // QUANTIDADECARREGADA adds QUANTIDADEACARREGAR over every loading item of the same
                // order item whose loading has status 2, and gives 0 when there are none. CIDADE
                // joins the city name and state code, for example "X - SP". The situation values
                // are written into the text as integers, not bound as parameters.
                SQL.SQL = $@"SELECT   
                                COALESCE(CCI.IDCONTROLECARREGAMENTOITEM, -1) AS IDCONTROLECARREGAMENTOITEM,
                                CC.IDCONTROLECARREGAMENTO,
                                PVI.IDPVPEDIDOITEM AS IDPVPEDIDOITEM, 
                                CCI.IDLOCALENTREGA AS IDLOCALENTREGA, 
                                CCI.DESCRICAOLOCALENTREGA AS DESCRICAOLOCALENTREGA, 
                                CCI.DATAHORACADASTRO AS DATAHORACADASTRO, 
                                CCI.QUANTIDADEACARREGAR AS QUANTIDADEACARREGAR,
	                            PVPEDIDO.IDPVPEDIDO, 
	                            PVPEDIDO.CODIGO AS CODIGOPEDIDO,
	                            PVPEDIDO.DATAINICIOENTREGA as DATAENTREGA, 
	                            PVPEDIDO.DATAFIMENTREGA, PRODUTO.IDPRODUTO,
                                PVPEDIDO.IDPARCEIRO,
	                            PARCEIRO.DESCRICAO AS DESCRICAOPARCEIRO,	                           
	                            PRODUTO.DESCRICAO AS DESCRICAOITEM,
	                            C.DESCRICAO || ' - ' || UF.SIGLA AS CIDADE,	
	                            PVI.QUANTIDADE,
                                COALESCE((SELECT SUM(SCCI.QUANTIDADEACARREGAR) FROM CONTROLECARREGAMENTOITEM SCCI INNER JOIN CONTROLECARREGAMENTO CCT ON CCT.IDCONTROLECARREGAMENTO = SCCI.IDCONTROLECARREGAMENTO WHERE SCCI.IDPVPEDIDOITEM = PVI.IDPVPEDIDOITEM AND CCT.STATUS = 2), 0) AS QUANTIDADECARREGADA,
                                (SELECT LL.DESCRICAO FROM LOCAL LL WHERE LL.IDLOCAL = CCI.IDLOCALENTREGA) AS LOCALDESCRICAO
                            FROM 
	                            PVPEDIDOITEM PVI 
	                            INNER JOIN PVPEDIDO ON PVPEDIDO.IDPVPEDIDO = PVI.IDPVPEDIDO
	                            INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = PVPEDIDO.IDPARCEIRO
	                            INNER JOIN PRODUTO ON PRODUTO.IDPRODUTO = PVI.IDPRODUTO
	                            LEFT JOIN LOCAL ON LOCAL.IDLOCAL = PVPEDIDO.IDLOCALENTREGA
	                           LEFT JOIN CIDADE C ON C.IDCIDADE = LOCAL.IDCIDADE
	                            LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
	                            LEFT JOIN CONTROLECARREGAMENTOITEM CCI ON CCI.IDPVPEDIDOITEM = PVI.IDPVPEDIDOITEM
	                            LEFT JOIN CONTROLECARREGAMENTO CC ON CC.IDCONTROLECARREGAMENTO = CCI.IDCONTROLECARREGAMENTO
                            WHERE
	                           ( PVPEDIDO.SITUACAO = {(int)Entidades.Enumeradores.PVPedido.Situacao.APROVADO} OR  PVPEDIDO.SITUACAO = {(int)Entidades.Enumeradores.PVPedido.Situacao.PARCIALMENTE_ATENDIDO}) AND 
	                            PVPEDIDO.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                AND CC.IDCONTROLECARREGAMENTO = @IDCONTROLECARREGAMENTO 
                               {filtroData}
                            ORDER BY PVPEDIDO.DATAINICIOENTREGA";
                // The company group comes from the shared context instance, not from the caller.
                SQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                SQL.ParamByName["IDCONTROLECARREGAMENTO"] = IDControleCarregamentoItem;
                if (DataInicial.HasValue)
                {
                    // The full DateTime, time included, is bound here, unlike GetListPorData,
                    // which keeps only the date part.
                    SQL.ParamByName["DATAINICIAL"] = DataInicial;
                }
                if (DataFinal.HasValue)
                {
                    SQL.ParamByName["DATAFINAL"] = DataFinal;
                }
                return SQL.Open<ControleCarregamentoItem>();
            }
        }

        /// <summary>
        /// Returns every item of approved or partially served orders in the company group, with no
        /// join to loading items. IDCONTROLECARREGAMENTOITEM is always -1 and QUANTIDADEACARREGAR
        /// is null, so each row stands for an item that has no loading record yet.
        /// QUANTIDADECARREGADA still reports what loadings with status 2 have already taken.
        /// </summary>
        public List<ControleCarregamentoItem> GetListPorData(DateTime? DataInicial, DateTime? DataFinal)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var filtroData = "";

                if (DataInicial.HasValue)
                {
                    filtroData = " AND PVP.DATAINICIOENTREGA >= @DATAINICIAL";
                }

                if (DataFinal.HasValue)
                {
                    filtroData += " AND PVP.DATAFIMENTREGA <= @DATAFINAL";
                }

                // The PEDIDO_FILTRO CTE applies the situation and date conditions to orders before
                // they are joined with items, partners and products.
                SQL.SQL = $@"
                             WITH PEDIDO_FILTRO AS (
                                        SELECT *
                                        FROM PVPEDIDO PVP
                                        WHERE
                                        (PVP.SITUACAO = {(int)Entidades.Enumeradores.PVPedido.Situacao.APROVADO} OR PVP.SITUACAO = {(int)Entidades.Enumeradores.PVPedido.Situacao.PARCIALMENTE_ATENDIDO})
		                                {filtroData}
                                     )
                            SELECT   
                               -1 IDCONTROLECARREGAMENTOITEM,
                                null as IDCONTROLECARREGAMENTO,
                                PVI.IDPVPEDIDOITEM AS IDPVPEDIDOITEM, 
                                PEDIDO_FILTRO.IDPARCEIRO,
                                null AS QUANTIDADEACARREGAR,
	                            PEDIDO_FILTRO.IDPVPEDIDO, 
	                            PEDIDO_FILTRO.CODIGO AS CODIGOPEDIDO,
	                            PEDIDO_FILTRO.DATAINICIOENTREGA as DATAENTREGA, 
	                            PEDIDO_FILTRO.DATAFIMENTREGA,
	                            PARCEIRO.DESCRICAO AS DESCRICAOPARCEIRO,	                           
	                            PRODUTO.DESCRICAO AS DESCRICAOITEM,
                                PRODUTO.IDPRODUTO,
	                            C.DESCRICAO || ' - ' || UF.SIGLA AS CIDADE,	
	                            PVI.QUANTIDADE,
                                LOCAL.DESCRICAO AS LOCALDESCRICAO,
                                LOCAL.IDLOCAL AS LOCALIDLOCAL,
                                COALESCE((SELECT SUM(SCCI.QUANTIDADEACARREGAR) FROM CONTROLECARREGAMENTOITEM SCCI INNER JOIN CONTROLECARREGAMENTO CCT ON CCT.IDCONTROLECARREGAMENTO = SCCI.IDCONTROLECARREGAMENTO WHERE SCCI.IDPVPEDIDOITEM = PVI.IDPVPEDIDOITEM AND CCT.STATUS = 2), 0) AS QUANTIDADECARREGADA
                            FROM 
	                            PVPEDIDOITEM PVI 
	                            INNER JOIN PEDIDO_FILTRO ON PEDIDO_FILTRO.IDPVPEDIDO = PVI.IDPVPEDIDO 
	                            INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = PEDIDO_FILTRO.IDPARCEIRO
	                            INNER JOIN PRODUTO ON PRODUTO.IDPRODUTO = PVI.IDPRODUTO
	                            LEFT JOIN LOCAL ON LOCAL.IDLOCAL = PEDIDO_FILTRO.IDLOCALENTREGA
	                           LEFT JOIN CIDADE C ON C.IDCIDADE = LOCAL.IDCIDADE
	                            LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                            WHERE
	                            
	                            PEDIDO_FILTRO.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                             
                            ";
                SQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                if (DataInicial.HasValue)
                {
                    // .Date removes the time. A final date given as 15:00 becomes midnight of that
                    // day, so if the column stores times, orders ending later that same day fail
                    // the <= test.
                    SQL.ParamByName["DATAINICIAL"] = DataInicial.Value.Date;
                }
                if (DataFinal.HasValue)
                {
                    SQL.ParamByName["DATAFINAL"] = DataFinal.Value.Date;
                }

                return SQL.Open<ControleCarregamentoItem>();
            }
        }


        /// <summary>
        /// Hands the lookup to the base class's generic read by key.
        /// </summary>
        public ControleCarregamentoItem Get(long IDControleCarregamentoItem)
        {
            return GetGeneric(IDControleCarregamentoItem);
        }

        /// <summary>
        /// Awaits the base class's asynchronous generic read by key.
        /// </summary>
        public async Task<ControleCarregamentoItem> GetAsync(long IDControleCarregamentoItem)
        {
            return await GetGenericAsync(IDControleCarregamentoItem);
        }

        /// <summary>
        /// A record that does not exist yet gets an id and a registration timestamp before it is
        /// saved. A record that already exists keeps its stored id and timestamp, because only the
        /// base SaveChanges runs for it.
        /// </summary>
        public void Salvar(ControleCarregamentoItem ControleCarregamentoItem)
        {
            if (!GetGenericExists(ControleCarregamentoItem))
            {
                // The id must be set before SaveChanges so the new row has its key. It is taken
                // from the controller's sequence for the CONTROLECARREGAMENTOITEM table, and the
                // timestamp comes from the context's current date and time.
                ControleCarregamentoItem.IDControleCarregamentoItem = Controller.GetNextID("CONTROLECARREGAMENTOITEM", "");
                ControleCarregamentoItem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(ControleCarregamentoItem);
        }

        public void Remover(long ID)
        {
            // Deletes by key through the base class's Remove.
            Remove(ID);
        }
    }
}
