/*
 * Reads and writes price projections of price-table items on top of AbstractDAO. Lookups by ID go
 * to GetGeneric or GetGenericAsync. The list queries build SQL by hand on a query object that is
 * created for the DAO's TransactionDB and disposed when the method returns. Sync and async
 * variants share private Prepara helpers, so both run the same SQL and parameters. Several queries
 * keep only projections in force now, where a null start or end counts as open.
 * GetHistoricoPVTabelaPreco builds a history report from optional filters, and Salvar stamps
 * creation data only on insert before SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class PVTabelaPrecoItemProjecaoDAO : AbstractDAO<PVTabelaPrecoItemProjecao>
	{

		/// <summary>
		/// Both optional arguments are passed unchanged to AbstractDAO, which holds the
		/// TransactionDB used by every query below.
		/// </summary>
		public PVTabelaPrecoItemProjecaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : 
			base(TransactionDB, Controller)
		{ 
		}

        /// <summary>
        /// Returns one projection of the given price-table item, or whatever OpenFirstOrDefault
        /// yields when no row matches. The join only requires that the item row exists. There is no
        /// ORDER BY and no validity filter, so when an item has several projections, any one of
        /// them may be returned.
        /// </summary>
        public PVTabelaPrecoItemProjecao GetByTabelaPrecoItemProjecao(long IDPVTabelaPrecoItem)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				oSQL.SQL = @"SELECT PTPIP.IDPVTABELAPRECOITEMPROJECAO,	                                
                                    PTPIP.IDPVTABELAPRECOITEM,
                                    PTPIP.VENCIMENTODATABASE,
                                    PTPIP.VENCIMENTODATALIMITE,
                                    PTPIP.PRECO,
                                    PTPIP.DESCONTOPADRAO,
                                    PTPIP.IDUSUARIOCADASTRO,
                                    PTPIP.DATAHORACADASTRO
                                FROM
                                    PVTABELAPRECOITEMPROJECAO PTPIP
                                INNER JOIN PVTABELAPRECOITEM PTPI ON
                                    PTPI.IDPVTABELAPRECOITEM = PTPIP.IDPVTABELAPRECOITEM
                                WHERE
                                    PTPI.IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM";
                // The ID is bound as a named parameter, unlike the IN lists further down, which
                // are concatenated into the SQL.
                oSQL.ParamByName["IDPVTABELAPRECOITEM"] = IDPVTabelaPrecoItem;

				return oSQL.OpenFirstOrDefault<PVTabelaPrecoItemProjecao>();
			}
        }

		/// <summary>
		/// Primary-key lookup delegated to the generic base implementation.
		/// </summary>
		public PVTabelaPrecoItemProjecao Get(long ID)
		{
			return GetGeneric(ID);
		}

		/// <summary>
		/// Busca de forma asynvrona uma PVTabelaPrecoItemProjecao.
		/// </summary>
		/// <param name="IDPVTabelaPrecoItemProjecao">Identificador do PVTabelaPrecoItemProjecao que será buscado. </param>
		/// <returns></returns>
		public async Task<PVTabelaPrecoItemProjecao> GetAsync(long IDPVTabelaPrecoItemProjecao)
		{
			// Asynchronous counterpart of Get, also delegated to the base class.
			return await GetGenericAsync(IDPVTabelaPrecoItemProjecao);
		}

		/// <summary>
		/// Returns every projection, with no validity filter, ordered by its own ID. The column
		/// list comes from GetStringPersistableAttributes for alias P.
		/// </summary>
		public List<PVTabelaPrecoItemProjecao> GetPVTabelaPrecoItemProjecoes()
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOITEMPROJECAO P 
                              ORDER BY P.IDPVTABELAPRECOITEMPROJECAO";

				return oSQL.Open<PVTabelaPrecoItemProjecao>();
			}
        }

		/// <summary>
		/// Returns only the item's projections that are valid today, using the date-granular filter
		/// in PreparaSQLGetListByPVTabelaPrecoItem.
		/// </summary>
		public List<PVTabelaPrecoItemProjecao> GetListByPVTabelaPrecoItem(long IDPVTabelaPrecoItem)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				PreparaSQLGetListByPVTabelaPrecoItem(IDPVTabelaPrecoItem, oSQL);

				return oSQL.Open<PVTabelaPrecoItemProjecao>();
			}
		}

		/// <summary>
		/// The await sits inside the using block, so the query object stays undisposed until
		/// OpenAsync has finished reading the rows.
		/// </summary>
		public async Task<List<PVTabelaPrecoItemProjecao>> GetListByPVTabelaPrecoItemAsync(long IDPVTabelaPrecoItem)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
				PreparaSQLGetListByPVTabelaPrecoItem(IDPVTabelaPrecoItem, oSQL);

				return await oSQL.OpenAsync<PVTabelaPrecoItemProjecao>();
			}
		}

		/// <summary>
		/// Metodo que retorna os PVTabelaPrecoItemProjecao por PVTabelaPrecoItem.
		/// </summary>
		/// <param name="IDPVTabelaPrecoItem">ID do PVTabelaPrecoItem que sera usado como filtro.</param>
		/// <returns>List<PVTabelaPrecoItemProjecao></returns>
		public List<PVTabelaPrecoItemProjecao> GetListByListIDPVTabelaPrecoItem(long[] IDPVTabelaPrecoItem)
		{
			// A null or empty array is replaced by a one-element array holding 0. The IN clause
			// then reads "IN (0)" instead of "IN ()", which would not be valid SQL, and the result
			// is whatever rows have item ID 0.
			if (IDPVTabelaPrecoItem == null || IDPVTabelaPrecoItem.Length == 0)
			{
				IDPVTabelaPrecoItem = new long[1];
			}

			using (var o = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				// The synchronous overload always applies the validity filter; only the async
				// overload lets the caller turn it off.
				PreparaSQLGetListByListIDPVTabelaPrecoItem(IDPVTabelaPrecoItem, o, true);

				return o.Open<PVTabelaPrecoItemProjecao>();
			}
		}

		/// <summary>
		/// Metodo que retorna de forma asynvrona os PVTabelaPrecoItemProjecao por PVTabelaPrecoItem.
		/// </summary>
		/// <param name="IDPVTabelaPrecoItem">ID do PVTabelaPrecoItem que sera usado como filtro.</param>
		/// <param name="ValidarVigencia">Se vai validar ou não o vencimento na query.</param>
		/// <returns>List<PVTabelaPrecoItemProjecao></returns>
		public async Task<List<PVTabelaPrecoItemProjecao>> GetListByListIDPVTabelaPrecoItemAsync(long[] IDPVTabelaPrecoItem, bool ValidarVigencia = true)
		{
			// Same guard as the synchronous overload, so an empty input becomes "IN (0)".
			if (IDPVTabelaPrecoItem == null || IDPVTabelaPrecoItem.Length == 0)
			{
				IDPVTabelaPrecoItem = new long[1];
			}

			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				// With ValidarVigencia false, every projection of the listed items comes back,
				// whatever its start and end.
				PreparaSQLGetListByListIDPVTabelaPrecoItem(IDPVTabelaPrecoItem, oSQL, ValidarVigencia);

				return await oSQL.OpenAsync<PVTabelaPrecoItemProjecao>();
			}
		}

		/// <summary>
		/// Builds the history of projections across price tables. Each filter is an SQL fragment
		/// that stays empty unless its input is given, and the fragments are spliced into one
		/// query. Only projections whose start is not in the future are included.
		/// </summary>
		public List<ContainerBuscaHistoricoPVTabelaPreco> GetHistoricoPVTabelaPreco(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaMetasPorIndicadoresParam)
		{
			string FiltroTabelaPreco = string.Empty;
			string FiltroUsuario = string.Empty;
			string FiltroProduto = string.Empty;
			string FiltroClasseProduto = string.Empty;
			string FiltroOutros = string.Empty;

			using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				// A null or -1 table ID means "no filter". The parameter is still bound later, but
				// the SQL does not reference it.
				if(ContainerBuscaMetasPorIndicadoresParam.IDPVTabelaPreco != null && ContainerBuscaMetasPorIndicadoresParam.IDPVTabelaPreco != -1)
				{
					FiltroTabelaPreco = " AND TABELA.IDPVTABELAPRECO = @IDTABELAPRECO";
				}

				if (ContainerBuscaMetasPorIndicadoresParam.IDUsuario != null && ContainerBuscaMetasPorIndicadoresParam.IDUsuario != -1)
				{
					// The COALESCE is needed because USUARIO is left-joined. A projection with no
					// matching user gives 0, so an IDUsuario of 0 selects projections without a
					// registered user.
					FiltroUsuario = " AND (COALESCE(U.IDUSUARIO, 0) = @IDUSUARIO)";
				}

				if (ContainerBuscaMetasPorIndicadoresParam.IDProduto != null && ContainerBuscaMetasPorIndicadoresParam.IDProduto != -1)
				{
					FiltroProduto = " AND (COALESCE(P.IDPRODUTO, 0) = @IDPRODUTO)";
				}

				// EXISTS keeps each product row once, even when it belongs to several of the
				// listed classes. The class IDs are joined with commas straight into the SQL.
				if (ContainerBuscaMetasPorIndicadoresParam.IDsClasseDeProduto.IsNotEmpty())
				{
					FiltroClasseProduto = @" AND EXISTS(SELECT 1 FROM PRODUTOCLASSE PCLASSE
                                                        WHERE PCLASSE.IDPRODUTO = P.IDPRODUTO
                                             AND PCLASSE.IDCLASSEDEPRODUTO IN(" + string.Join(",", ContainerBuscaMetasPorIndicadoresParam.IDsClasseDeProduto) + ")) ";
				}

				// FiltroOutros grows with +=, so every non-empty list adds its own AND condition
				// and all of them must hold. For example, conditions {3,5} plus branches {2} keep
				// only tables linked to condition 3 or 5 and to branch 2.
				if (ContainerBuscaMetasPorIndicadoresParam.IDsCondicaoDePagamento.IsNotEmpty())
				{
					FiltroOutros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOCONDICAO TPC
                                                        WHERE TPC.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPC.IDPVCONDICAOPAGAMENTO IN(" + string.Join(",", ContainerBuscaMetasPorIndicadoresParam.IDsCondicaoDePagamento) + ")) ";
				}

				if (ContainerBuscaMetasPorIndicadoresParam.IDsTabelaPrecoFrete.IsNotEmpty())
				{
					FiltroOutros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOTABELAFRETE TPTF
                                                        WHERE TPTF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPTF.IDTABELAPRECOFRETE IN(" + string.Join(",", ContainerBuscaMetasPorIndicadoresParam.IDsTabelaPrecoFrete) + ")) ";
				}

				if (ContainerBuscaMetasPorIndicadoresParam.IDsVendedor.IsNotEmpty())
				{
					FiltroOutros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOUSUARIO TPU
                                                        WHERE TPU.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPU.IDUSUARIO IN(" + string.Join(",", ContainerBuscaMetasPorIndicadoresParam.IDsVendedor) + ")) ";
				}

				if (ContainerBuscaMetasPorIndicadoresParam.IDsFilial.IsNotEmpty())
				{
					FiltroOutros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOFILIAL TPF
                                                        WHERE TPF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPF.IDFILIAL IN(" + string.Join(",", ContainerBuscaMetasPorIndicadoresParam.IDsFilial) + ")) ";
				}

				if (ContainerBuscaMetasPorIndicadoresParam.IDsUF.IsNotEmpty())
				{
					FiltroOutros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOUFDESTINO TPUF
                                                        WHERE TPUF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPUF.IDUNIDADEFEDERATIVA IN(" + string.Join(",", ContainerBuscaMetasPorIndicadoresParam.IDsUF) + ")) ";
				}

				if (ContainerBuscaMetasPorIndicadoresParam.IDsLocalFaturamento.IsNotEmpty())
				{
					FiltroOutros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO TPLFAT
                                                        WHERE TPLFAT.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPLFAT.IDLOCAL IN(" + string.Join(",", ContainerBuscaMetasPorIndicadoresParam.IDsLocalFaturamento) + ")) ";
				}

				if (ContainerBuscaMetasPorIndicadoresParam.IDsSafra.IsNotEmpty())
				{
					FiltroOutros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOSAFRA TPS
                                                        WHERE TPS.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPS.IDSAFRA IN(" + string.Join(",", ContainerBuscaMetasPorIndicadoresParam.IDsSafra) + ")) ";
				}

				if (ContainerBuscaMetasPorIndicadoresParam.IDsTabelaPreco.IsNotEmpty())
				{
					// Unlike the other lists, price-table IDs filter TABELA directly, without a
					// subquery.
					FiltroOutros += " AND TABELA.IDPVTABELAPRECO IN(" + string.Join(",", ContainerBuscaMetasPorIndicadoresParam.IDsTabelaPreco) + ") ";
				}

				string FiltroDatasVigencia = string.Empty;
				// The date filter applies only when both dates are present; a start without an
				// end, or the reverse, disables it entirely.
				bool FiltrarDatasVigencia = ContainerBuscaMetasPorIndicadoresParam.DataInicioVigencia.HasValue && ContainerBuscaMetasPorIndicadoresParam.DataFimVigencia.HasValue;
				if (FiltrarDatasVigencia)
				{
					// The range is tested against PROJ.DATAHORACADASTRO, the registration
					// timestamp, not against the projection's start or end columns.
					FiltroDatasVigencia = " AND PROJ.DATAHORACADASTRO BETWEEN @DATAINICIOVIGENCIA AND @DATAFIMVIGENCIA ";
				}

				// WHERE 1 = 1 lets every fragment start with AND. The inner join to PVMOEDA drops
				// tables without a matching currency row. INTEGRADO is 1 exactly when CHAVEERP is
				// set, and DATAHORACADASTRO is returned a second time as DATAALTERACAO. Rows come
				// newest start first.
				oSQL.SQL = @"SELECT 
                            TABELA.IDPVTABELAPRECO, TABELA.DESCRICAO AS PVTABELAPRECO_DESCRICAO, PROJ.IDPVTABELAPRECOITEM, P.DESCRICAO AS DESCRICAOPRODUTO, PROJ.PRECO AS PRECO, PROJ.DATAHORAINICIOVIGENCIA AS DATAINICIOVIGENCIA, PROJ.DATAHORAFIMVIGENCIA AS DATAFIMVIGENCIA, PROJ.DATAHORACADASTRO,
                            PROJ.DATAHORACADASTRO AS DATAALTERACAO, U.NOME AS USUARIOALTERACAO, CASE WHEN PROJ.CHAVEERP IS NULL THEN 0 ELSE 1 END AS INTEGRADO, MOEDA.SIMBOLO
                            FROM PVTABELAPRECO TABELA
                            INNER JOIN PVTABELAPRECOITEM ITEM ON ITEM.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = ITEM.IDPRODUTO
                            INNER JOIN PVTABELAPRECOITEMPROJECAO PROJ ON PROJ.IDPVTABELAPRECOITEM = ITEM.IDPVTABELAPRECOITEM
                            LEFT JOIN USUARIO U ON PROJ.IDUSUARIOCADASTRO = U.IDUSUARIO
                            INNER JOIN PVMOEDA MOEDA ON MOEDA.IDPVMOEDA = TABELA.IDPVMOEDA
                            WHERE 1 = 1
                            " + FiltroTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + FiltroProduto + " " + FiltroUsuario + " " + FiltroClasseProduto + " " + FiltroOutros + @"
                            " + FiltroDatasVigencia + @"
                            ORDER BY PROJ.DATAHORAINICIOVIGENCIA DESC";

				// All three parameters are bound unconditionally, even when they are null or -1
				// and their fragment was left out.
				oSQL.ParamByName["IDTABELAPRECO"] = ContainerBuscaMetasPorIndicadoresParam.IDPVTabelaPreco;
				oSQL.ParamByName["IDPRODUTO"] = ContainerBuscaMetasPorIndicadoresParam.IDProduto;
				oSQL.ParamByName["IDUSUARIO"] = ContainerBuscaMetasPorIndicadoresParam.IDUsuario;

				if (FiltrarDatasVigencia)
				{
					// The start date is truncated to midnight, so any time of day on the first day
					// is included.
					oSQL.ParamByName["DATAINICIOVIGENCIA"] = ContainerBuscaMetasPorIndicadoresParam.DataInicioVigencia.Value.Date;
					// The end date becomes the last second of its day. An end of day D at 14:30
					// turns into D at 23:59:59, so BETWEEN covers the whole final day.
					oSQL.ParamByName["DATAFIMVIGENCIA"] = ContainerBuscaMetasPorIndicadoresParam.DataFimVigencia.Value.Date.AddDays(1).AddSeconds(-1);
				}

				return oSQL.Open<ContainerBuscaHistoricoPVTabelaPreco>();
			}
		}

		#region Métodos Auxiliares

		// Metodo que prepara a query 
		private void PreparaSQLGetListByListIDPVTabelaPrecoItem(long[] IDPVTabelaPrecoItem, ISQLQuery oSQL, bool ValidarVigencia = true)
		{
			// A null start or end falls back to CURRENT_TIMESTAMP, so a missing bound never
			// excludes a row. A start in the past with a null end passes; an end earlier today
			// fails once that moment has gone.
			var sqlVigencia = " AND CURRENT_TIMESTAMP BETWEEN COALESCE(DATETIME(P.DATAHORAINICIOVIGENCIA), CURRENT_TIMESTAMP) AND COALESCE(DATETIME(P.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP) ";

			// The IDs are inlined because the array cannot be bound as a single parameter. The
			// filter is optional, and rows are ordered by most recent start.
			oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOITEMPROJECAO P 
                               WHERE P.IDPVTABELAPRECOITEM IN (" + string.Join(", ", IDPVTabelaPrecoItem) + @")
                               " + (ValidarVigencia ? sqlVigencia : "") + @"
                              ORDER BY P.DATAHORAINICIOVIGENCIA DESC";
		}

		// Metodo que prepara a query 
		private void PreparaSQLGetListByPVTabelaPrecoItem(long IDPVTabelaPrecoItem, ISQLQuery oSQL)
		{
			// The comparison is by date, not by timestamp. A projection ending today at 08:00
			// still counts here for the whole day, while the timestamp filter in
			// PreparaSQLGetListByListIDPVTabelaPrecoItem drops it after 08:00.
			oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOITEMPROJECAO P 
                               WHERE P.IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM
                               AND CURRENT_DATE BETWEEN COALESCE(DATE(P.DATAHORAINICIOVIGENCIA), CURRENT_DATE) AND COALESCE(DATE(P.DATAHORAFIMVIGENCIA), CURRENT_DATE)
                              ORDER BY P.IDPVTABELAPRECOITEMPROJECAO";

			oSQL.ParamByName["IDPVTABELAPRECOITEM"] = IDPVTabelaPrecoItem;
		}

		#endregion

		public void Salvar(PVTabelaPrecoItemProjecao PVTabelaPrecoItemProjecao)
		{
			// Creation timestamp and user are set only when the entity does not exist yet. On
			// update they keep whatever values the object already carries.
			if (!this.GetGenericExists(PVTabelaPrecoItemProjecao))
			{
				PVTabelaPrecoItemProjecao.Datahoracadastro = Contexto.Instance.DataHoraAtual;
				PVTabelaPrecoItemProjecao.idusuariocadastro = Contexto.Instance.IDUsuario;
			}

			// SaveChanges decides between insert and update; this method only prepares the audit
			// fields.
			SaveChanges(PVTabelaPrecoItemProjecao);
		}

		/// <summary>
		/// Função para realizar a exclusão de projeções de preço de produtos.
		/// </summary>
		/// <param name="ID">ID da "PVTabelaPrecoItemProjecao" que sera deletado</param>
		public void Excluir(long ID)
		{
			// Deletes by primary key through the base Remove.
			Remove(ID);
		}

		/// <summary>
		/// Returns the projections of all items of one price table that at least one order item
		/// references. EXISTS keeps a projection used by many order items to a single row.
		/// </summary>
		public List<PVTabelaPrecoItemProjecao> GetListJaUtilizadaEmPedidoDeVendaByTabelaPreco(long iDPVTabelaPreco)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
				oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("I") + @"
                                FROM PVTABELAPRECOITEMPROJECAO I 
                                JOIN PVTABELAPRECOITEM IT ON IT.IDPVTABELAPRECOITEM = I.IDPVTABELAPRECOITEM
                                WHERE IT.IDPVTABELAPRECO = @IDPVTABELAPRECO
                                AND EXISTS (SELECT NULL FROM PVPEDIDOITEM PI WHERE PI.IDPVTABELAPRECOITEMPROJECAO = I.IDPVTABELAPRECOITEMPROJECAO)";
				oSQL.ParamByName["IDPVTABELAPRECO"] = iDPVTabelaPreco;

				return oSQL.Open<PVTabelaPrecoItemProjecao>();
			}
		}
	}
}
