/*
 * Reads partner credit limits and their usage history for sales orders. General limits come from
 * LIMITECREDITOPARCEIRO and per-season limits from LIMITECREDITOSAFRA. The season queries alias
 * their key to IDLIMITECREDITO, so both fill the same container types. The IDLIMITECREDITO a Get
 * method returns is the value the matching history method takes. Every method opens its own query
 * object over the DAO's TransactionDB and disposes it before returning.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
	public class ContainerPVPedidoLimiteDeCreditoDAO : AbstractDAO<ContainerPVPedidoLimiteDeCredito>
	{
		public ContainerPVPedidoLimiteDeCreditoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
					: base(TransactionDB, Controller)
		{
		}

		/// <summary>
		/// Selects every persistable column under alias LC. The WHERE 1 = 1 stub lets each optional
		/// filter be appended as AND without tracking which one comes first. With both IDs null no
		/// filter is added, and every row of LIMITECREDITOPARCEIRO matches.
		/// </summary>
		public void PreparaSQLGet(CRM.DAO.interfaces.ISQLQuery oSQL, long? IDParceiro = null, long? IDAreaDeNegocio = null)
		{
			oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("LC") + @"
                            FROM LIMITECREDITOPARCEIRO LC
                           WHERE 1 = 1 ";
			if (IDParceiro.HasValue)
			{
				oSQL.SQL += @" AND IDPARCEIRO = @IDPARCEIRO ";
				oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
			}
			if (IDAreaDeNegocio.HasValue)
			{
				oSQL.SQL += @" AND IDAREADENEGOCIO = @IDAREADENEGOCIO ";
				oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
			}
		}
		/// <summary>
		/// Takes the first row of PreparaSQLGet's query. No ORDER BY is added, so when several
		/// limits match, which one is returned is left to the database.
		/// </summary>
		public ContainerPVPedidoLimiteDeCredito GetContainerPVPedidoLimiteDeCreditoParceiro(long? IDParceiro, long? IDAreaDeNegocio = null)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGet(oSQL, IDParceiro, IDAreaDeNegocio);
				return oSQL.OpenFirstOrDefault<ContainerPVPedidoLimiteDeCredito>();
			}
		}


		public async Task<ContainerPVPedidoLimiteDeCredito> GetContainerPVPedidoLimiteDeCreditoParceiroAsync(long? IDParceiro, long? IDAreaDeNegocio = null)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Builds its own column list instead of calling PreparaSQLGet, so nulls become 0
				// and the available balance is derived in SQL. Example: VALORLIMITE 1000 with
				// VALORUTILIZADO null gives total 1000, used 0 and available 1000. A used value of
				// 1200 gives available -200, since nothing clamps it.
				oSQL.SQL = @"SELECT IDPARCEIRO,
                                     IDLIMITECREDITO,
                                     COALESCE(VALORLIMITE,0) AS VALORLIMITEDECREDITOTOTAL,
                                     COALESCE(VALORUTILIZADO,0) AS VALORLIMITEDECREDITOSALDOUTILIZADO,
                                     COALESCE(VALORLIMITE,0) - COALESCE(VALORUTILIZADO,0) AS VALORLIMITEDECREDITOSALDODISPONIVEL,
                                     COALESCE(VALORUTILIZADOCARTEIRA,0) AS VALORUTILIZADOCARTEIRA,
                                     DATAVENCIMENTO
                                FROM LIMITECREDITOPARCEIRO LC
                                WHERE 1 = 1 ";
				if (IDParceiro.HasValue)
				{
					oSQL.SQL += @" AND IDPARCEIRO = @IDPARCEIRO ";
					oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
				}
				if (IDAreaDeNegocio.HasValue)
				{
					oSQL.SQL += @" AND IDAREADENEGOCIO = @IDAREADENEGOCIO ";
					oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
				}
				// Descending DATACADASTRO comes first, so the newest registered limit is returned.
				// Rows with the same date fall back to the highest IDLIMITECREDITO.
				oSQL.SQL += @" ORDER BY DATACADASTRO DESC,IDLIMITECREDITO DESC ";
				return await oSQL.OpenFirstOrDefaultAsync<ContainerPVPedidoLimiteDeCredito>(false);
			}
		}

		public async Task<ContainerPVPedidoLimiteDeCredito> GetContainerPVPedidoLimiteDeCreditoSafraAsync(long? IDParceiro, long IDSafra, long IDFilial)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// IDFILIAL IS NULL makes a limit with no branch apply to any branch, alongside
				// limits tied to IDFilial. Both kinds can match, and only DATACADASTRO decides
				// which comes first, with no tie-breaker.
				oSQL.SQL = @"SELECT IDPARCEIRO,
                                     IDLIMITECREDITOSAFRA AS IDLIMITECREDITO,
                                     COALESCE(VALORLIMITE,0) AS VALORLIMITEDECREDITOTOTAL,
                                     COALESCE(VALORUTILIZADO,0) AS VALORLIMITEDECREDITOSALDOUTILIZADO,
                                     COALESCE(VALORLIMITE,0) - COALESCE(VALORUTILIZADO,0) AS VALORLIMITEDECREDITOSALDODISPONIVEL,
                                     COALESCE(VALORUTILIZADOCARTEIRA,0) AS VALORUTILIZADOCARTEIRA,
                                     DATAVENCIMENTO, IDFILIAL
                                FROM LIMITECREDITOSAFRA LC
                                WHERE IDSAFRA = @IDSAFRA AND (IDFILIAL = @IDFILIAL OR IDFILIAL IS NULL)";
				// Season and branch are always bound, and only the partner filter is optional. A
				// null IDParceiro therefore returns the newest limit of any partner in that season
				// and branch.
				oSQL.ParamByName["IDSAFRA"] = IDSafra;
				oSQL.ParamByName["IDFILIAL"] = IDFilial;
				if (IDParceiro.HasValue)
				{
					oSQL.SQL += @" AND IDPARCEIRO = @IDPARCEIRO ";
					oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
				}
				oSQL.SQL += @" ORDER BY DATACADASTRO DESC ";
				return await oSQL.OpenFirstOrDefaultAsync<ContainerPVPedidoLimiteDeCredito>(false);
			}
		}

		public async Task<List<ContainerPVPedidoLimiteDeCreditoHistorico>> GetPVPedidoLimiteCreditoHistoricoAsync(long? IDLimiteCredito)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// The inner joins keep only limits with at least one CONTROLELIMITECREDITO row
				// tied to an existing PVPEDIDO, so a limit never used yields an empty list. Each
				// row is one usage, dated by the order's registration time.
				oSQL.SQL = @"SELECT LC.IDLIMITECREDITO,
                                     CLC.IDPEDIDO,
                                     PV.CODIGO,
                                     PV.IDPVPEDIDO,
                                     PV.DATAHORACADASTRO AS DATAUTILIZACAO,
                                     CLC.VALORUTILIZADO 
                                FROM LIMITECREDITOPARCEIRO LC
                                INNER JOIN CONTROLELIMITECREDITO CLC ON CLC.IDLIMITECREDITO = LC.IDLIMITECREDITO
                                INNER JOIN PVPEDIDO PV ON PV.IDPVPEDIDO = CLC.IDPVPEDIDO
                                WHERE LC.IDLIMITECREDITO = @IDLIMITECREDITO";
				oSQL.ParamByName["IDLIMITECREDITO"] = IDLimiteCredito;
				return await oSQL.OpenAsync<ContainerPVPedidoLimiteDeCreditoHistorico>(false);
			}
		}

		public async Task<List<ContainerPVPedidoLimiteDeCreditoHistorico>> GetPVPedidoLimiteCreditoSafraHistoricoAsync(long? IDLimiteCreditoSafra)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Same shape as the general history, but control rows are linked through
				// IDLIMITECREDITOSAFRA. The key is aliased to IDLIMITECREDITO so the results fit
				// ContainerPVPedidoLimiteDeCreditoHistorico.
				oSQL.SQL = @"SELECT LC.IDLIMITECREDITOSAFRA AS IDLIMITECREDITO,
                                     CLC.IDPEDIDO,
                                     PV.CODIGO,
                                     PV.IDPVPEDIDO,
                                     PV.DATAHORACADASTRO AS DATAUTILIZACAO,
                                     CLC.VALORUTILIZADO 
                                FROM LIMITECREDITOSAFRA LC
                                INNER JOIN CONTROLELIMITECREDITO CLC ON CLC.IDLIMITECREDITOSAFRA = LC.IDLIMITECREDITOSAFRA
                                INNER JOIN PVPEDIDO PV ON PV.IDPVPEDIDO = CLC.IDPVPEDIDO
                                WHERE LC.IDLIMITECREDITOSAFRA = @IDLIMITECREDITOSAFRA";
				oSQL.ParamByName["IDLIMITECREDITOSAFRA"] = IDLimiteCreditoSafra;
				return await oSQL.OpenAsync<ContainerPVPedidoLimiteDeCreditoHistorico>(false);
			}
		}

	}
}
