/*
 * Stores the links between an opportunity motive and business areas in
 * OPORTUNIDADEMOTIVOAREADENEGOCIO. Get, save and delete go through AbstractDAO's generic members,
 * in both sync and async forms. The one custom query lists every link of a given motive.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using CRM.DAO.contexto;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
	public class OportunidadeMotivoAreaDeNegocioDAO : AbstractDAO<OportunidadeMotivoAreaDeNegocio>
	{
		public OportunidadeMotivoAreaDeNegocioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
		{
		}

		public OportunidadeMotivoAreaDeNegocio Get(long IDOportunidadeMotivoAreaDeNegocio)
		{
			return GetGeneric(IDOportunidadeMotivoAreaDeNegocio);
		}
		public async Task<OportunidadeMotivoAreaDeNegocio> GetAsync(long IDOportunidadeMotivoAreaDeNegocio)
		{
			return await GetGenericAsync(IDOportunidadeMotivoAreaDeNegocio);
		}

		public async Task<List<OportunidadeMotivoAreaDeNegocio>> GetListByIDOportunidadeMotivoAsync(long IDOportunidadeMotivo)
		{
			using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
			{
				// The column list comes from GetStringPersistableAttributes, so the select follows
				// the entity's persistable members rather than a fixed list.
				oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM OPORTUNIDADEMOTIVOAREADENEGOCIO 
                            WHERE IDOPORTUNIDADEMOTIVO = @IDOPORTUNIDADEMOTIVO";

				oSQL.ParamByName["IDOPORTUNIDADEMOTIVO"] = IDOportunidadeMotivo;

				return await oSQL.OpenAsync<OportunidadeMotivoAreaDeNegocio>(false);
			}
		}

		public void Salvar(OportunidadeMotivoAreaDeNegocio OportunidadeMotivoAreaDeNegocio)
		{
			SaveChanges(OportunidadeMotivoAreaDeNegocio);
		}

		public async Task SalvarAsync(OportunidadeMotivoAreaDeNegocio OportunidadeMotivoAreaDeNegocio)
		{
			await SaveChangesAsync(OportunidadeMotivoAreaDeNegocio);
		}

		/// <summary>
		/// Deletes by the link's own primary key, not by motive.
		/// </summary>
		public void Excluir(long IDOportunidadeMotivoAreaDeNegocio)
		{
			Remove(IDOportunidadeMotivoAreaDeNegocio);
		}

	}
}
