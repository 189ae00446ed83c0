/*
 * Builds an order report in two steps. GetListParaRelatorio starts from a base query over PVPEDIDO
 * and its joined tables, appends one AND clause per filled filter, and returns one row per order,
 * newest first. GetListItensParaRelatorio loads the item rows for a list of order IDs; the caller
 * supplies those IDs, for example the IDPVPEDIDO values from the first result. Each method opens
 * its own query object from Contexto.Util, bound to this DAO's TransactionDB, and disposes it once
 * Open has mapped the aliased columns onto the container type.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerRelatorioPedidosDAO: AbstractDAO<CRM.Entidades.container.ContainerRelatorioPedidos>
	{
		/// <summary>
		/// Both arguments are optional and go straight to the base class; the TransactionDB is
		/// later handed to every query instance this DAO opens.
		/// </summary>
		public ContainerRelatorioPedidosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
		{}

        /// <summary>
        /// The joins to PVPEDIDOITEM and PRODUTOCLASSE yield one row per item and class, so an
        /// order with three items would appear three times without DISTINCT. These joins stay so
        /// that the PC filter can be appended. WHERE 1 = 1 lets every appended filter start with
        /// AND. VALORFRETE takes the negotiated freight when it is not null, otherwise the
        /// calculated one.
        /// </summary>
        private const string ListPedidos = @"
                                            SELECT DISTINCT
	                                            PVP.IDPVPEDIDO,
	                                            L.DESCRICAO AS FILIAL,
	                                            PVP.DATAHORACADASTRO AS DATA,
	                                            PVP.SITUACAO AS STATUS,
	                                            PVP.CODIGO AS NPEDIDO,
	                                            PVP.DATAVALIDADE AS VALIDADEPEDIDO,
	                                            PVP.VALORTOTALLIQUIDO AS VALORTOTALPEDIDO,
	                                            COALESCE(PVP.FRETEVALORNEGOCIADO, PVP.FRETEVALORCALCULADO) AS VALORFRETE,
	                                            U.NOME AS PROFISSIONAL,
	                                            P.NOME AS PARCEIRO,
	                                            PVP.COMISSAOPERCENTUAL AS COMISSAOGERAL,
	                                            PVP.DESCONTOPERCENTUAL AS FATOR,
	                                            PVP.MARGEMPERCENTUAL AS MARGEMGERAL,
                                                S.DESCRICAO AS SAFRA,
                                                M.DESCRICAO AS MOEDA
                                            FROM PVPEDIDO PVP
                                            INNER JOIN PVPEDIDOITEM PVI ON PVP.IDPVPEDIDO = PVI.IDPVPEDIDO
					                        INNER JOIN PRODUTO PR ON PR.IDPRODUTO = PVI.IDPRODUTO
					                        LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO =  PVI.IDPRODUTO
                                            INNER JOIN FILIAL F ON F.IDFILIAL = PVP.IDFILIAL
                                            INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                            INNER JOIN USUARIO U ON U.IDUSUARIO = PVP.IDUSUARIOCADASTRO
                                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PVP.IDPARCEIRO
                                            LEFT JOIN SAFRA S ON S.IDSAFRA = PVP.IDSAFRA
                                            LEFT JOIN PVMOEDA M ON M.IDPVMOEDA = PVP.IDPVMOEDA
                                            WHERE 1 = 1 
                                            ";

		/// <summary>
		/// ContainerBuscaIDs supplies ID arrays that are written into IN lists, while
		/// ContainerBusca supplies the optional single-value filters bound as parameters. The
		/// arrays and Produtos are read through Length and Count with no null check.
		/// </summary>
		public List<CRM.Entidades.container.ContainerRelatorioPedidos> GetListParaRelatorio(CRM.Entidades.container.ContainerBuscaRelatorioPedidos ContainerBusca, CRM.Entidades.container.ContainerBuscaRelatorioPedidos ContainerBuscaIDs)
        {

            using (var SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                SQL.SQL = ListPedidos;

                // An empty array adds no restriction, so with no filiais listed, orders from every
                // filial are returned.
                if (ContainerBuscaIDs.IDsFiliaisUsuario.Length > 0)
                {
                    SQL.SQL += " AND PVP.IDFILIAL IN (" + string.Join(",", ContainerBuscaIDs.IDsFiliaisUsuario) + ") ";
                }
                if (ContainerBuscaIDs.IDsProfissionais.Length > 0)
                {
                    SQL.SQL += " AND PVP.IDUSUARIOCADASTRO IN (" + string.Join(",", ContainerBuscaIDs.IDsProfissionais) + ")";
                }

                if (ContainerBusca.DataInicio.HasValue == true)
                {
                    // Both sides are cast to DATE, so the time of day is ignored and the range is
                    // inclusive. A start and end on the same day match every order registered that
                    // day at any hour. The value is sent as yyyy-MM-dd text formatted
                    // independently of the current culture.
                    SQL.SQL += " AND PVP.DATAHORACADASTRO::DATE >= @DATAINICIO::DATE ";
                    SQL.ParamByName["DATAINICIO"] = ContainerBusca.DataInicio.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                if (ContainerBusca.DataFim.HasValue == true)
                {
                    SQL.SQL += " AND PVP.DATAHORACADASTRO::DATE <= @DATAFIM::DATE ";
                    SQL.ParamByName["DATAFIM"] = ContainerBusca.DataFim.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                if (ContainerBusca.IDFilial.HasValue == true)
                {
                    SQL.SQL += " AND PVP.IDFILIAL = @IDFILIAL ";
                    SQL.ParamByName["IDFILIAL"] = ContainerBusca.IDFilial.Value;
                }
                if (ContainerBusca.IDParceiro.HasValue == true)
                {
                    SQL.SQL += " AND PVP.IDPARCEIRO = @IDPARCEIRO ";
                    SQL.ParamByName["IDPARCEIRO"] = ContainerBusca.IDParceiro.Value;
                }
                if (ContainerBusca.IDProfissional.HasValue == true)
                {
                    SQL.SQL += " AND PVP.IDUSUARIOCADASTRO = @IDPROFISSIONAL ";
                    SQL.ParamByName["IDPROFISSIONAL"] = ContainerBusca.IDProfissional.Value;
                }
                if (ContainerBusca.IDPVPedido.HasValue == true)
                {
                    SQL.SQL += " AND PVP.IDPVPEDIDO = @IDPVPEDIDO ";
                    SQL.ParamByName["IDPVPEDIDO"] = ContainerBusca.IDPVPedido.Value;
                }
                // A Chave of -1 means any status, just like a null StatusPedido.
                if(ContainerBusca.StatusPedido != null && ContainerBusca.StatusPedido.Chave != -1)
                {
                    SQL.SQL += " AND PVP.SITUACAO = @SITUACAO ";
                    SQL.ParamByName["SITUACAO"] = ContainerBusca.StatusPedido.Chave;
                }
                if(ContainerBusca.IDClasseDeProduto.HasValue == true)
                {
                    // PC comes from a LEFT JOIN, so this condition drops orders with no matching
                    // class row. An order stays if at least one item has the class, and its row
                    // still shows the whole order's totals.
                    SQL.SQL += " AND PC.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO ";
                    SQL.ParamByName["IDCLASSEDEPRODUTO"] = ContainerBusca.IDClasseDeProduto.Value;
                }
                if (ContainerBusca.Produtos.Count > 0) 
                {
                    // EXISTS keeps an order when any one of its items matches any listed product,
                    // without adding rows per product.
                    SQL.SQL += " AND EXISTS (SELECT 1 FROM PVPEDIDOITEM PVPI WHERE PVP.IDPVPEDIDO = PVPI.IDPVPEDIDO AND PVPI.IDPRODUTO IN (" + string.Join(",", ContainerBusca.Produtos.Select(x => x.IDProduto)) + "))";
                }

                // This is appended after every WHERE condition so that it ends the statement.
                SQL.SQL += " ORDER BY PVP.DATAHORACADASTRO DESC";

                return SQL.Open<ContainerRelatorioPedidos>();
            }
        }

        /// <summary>
        /// FATOR is the total discount as a percentage of VALORUNITARIOSEMTABELA; for example, 50
        /// over 1000 gives 5. NULLIF turns a zero base into NULL, so FATOR is NULL instead of a
        /// division error. CHASSI prefers the item's own value, otherwise it uses PRODUTOCHASSI
        /// matched on both the product and the chassis ID.
        /// </summary>
        private const string ListItens = @"
                                        SELECT
	                                        PVI.IDPVPEDIDOITEM,
	                                        PVI.IDPVPEDIDO,
	                                        P.DESCRICAO AS PRODUTO,
	                                        PVI.QUANTIDADE,
                                            PVI.VALORUNITARIOLIQUIDO AS VALORUNITARIOITEM,
	                                        PVI.MARGEMPERCENTUAL AS MARGEMITEM,
	                                        PVI.DESCONTOTOTAL /NULLIF(PVI.VALORUNITARIOSEMTABELA,0)*100 AS FATOR,
	                                        PVI.COMISSAOPERCENTUAL AS COMISSAO, 
                                            CASE
                                                WHEN PVI.CHASSI IS NOT NULL THEN PVI.CHASSI
                                                ELSE PC.CHASSI
                                            END AS CHASSI

                                        FROM PVPEDIDOITEM PVI
                                        INNER JOIN PRODUTO P ON P.IDPRODUTO = PVI.IDPRODUTO
                                        LEFT JOIN PRODUTOCHASSI PC ON PC.IDPRODUTO = PVI.IDPRODUTO 
                                            AND PC.IDPRODUTOCHASSI = PVI.IDPRODUTOCHASSI
                                        WHERE 1 = 1 
";
        public List<ContainerRelatorioPedidos_Item> GetListItensParaRelatorio(List<long> ListaIdPvPedido)
        {
            // An empty list returns an empty result without touching the database, since IN ()
            // would not be valid SQL.
            if (ListaIdPvPedido.Count == 0)
            {
                return new List<ContainerRelatorioPedidos_Item>();
            }
            using (var SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                SQL.SQL = ListItens;
                // The long IDs are joined into a comma-separated IN list. There is no ORDER BY, so
                // the row order is left to the database.
                SQL.SQL += " AND PVI.IDPVPEDIDO IN (" + string.Join(",", ListaIdPvPedido) + ") ";
                return SQL.Open<ContainerRelatorioPedidos_Item>();
            }
        }
    }
}
