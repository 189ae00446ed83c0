/*
 * Lists and saves CompetenciaComissao records. Each list query has a sync and an async form that
 * share one SQL builder and map the rows to entities. One builder filters by the current context's
 * branch and business group, and the other by presentation date window and active flag. Salvar
 * fills the key, code, group and branch only for records that do not exist yet, then saves.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class CompetenciaComissaoDAO : AbstractDAO<CompetenciaComissao>
	{
		public CompetenciaComissaoDAO(ITransactionDB TransactionDB = null,
									 DralaTraController Controller = null,
									 int LimitResultados = 0)
			: base(TransactionDB, Controller)
		{
		}

		public List<CompetenciaComissao> GetListCompetenciaComissaoByFilialEGrupoEmpresarial()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSqlGetListCompetenciaComissao(oSQL);

				return oSQL.Open<CompetenciaComissao>();
			}
		}

		public async Task<List<CompetenciaComissao>> GetListCompetenciaComissaoByFilialEGrupoEmpresarialAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSqlGetListCompetenciaComissao(oSQL);

				return await oSQL.OpenAsync<CompetenciaComissao>(false);
			}
		}

		private void PreparaSqlGetListCompetenciaComissao(ISQLQuery oSQL)
		{
			// Appends with += rather than assigning, so any SQL already on the query stays in
			// front. Both parameters are read from Contexto.Instance when the query is built.
			oSQL.SQL += $@" SELECT 
									{GetStringPersistableAttributes("CC")}
								FROM 
									COMPETENCIACOMISSAO CC
								WHERE 
									CC.IDFILIAL = @IDFILIAL 
								AND
									CC.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
			oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
			oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
		}

		public void Salvar(CompetenciaComissao CompetenciaComissao)
		{
			// Only a record that GetGenericExists does not find gets a new ID, the next CODIGO and
			// the context's group and branch. Existing records keep their values, and SaveChanges
			// runs in both cases.
			if (!GetGenericExists(CompetenciaComissao))
			{
				CompetenciaComissao.IDCompetenciaComissao = Controller.GetNextID(CompetenciaComissao.__TableName);
				CompetenciaComissao.Codigo = (decimal)Controller.GetProxCodigo(CompetenciaComissao.__TableName, "CODIGO");
				CompetenciaComissao.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
				CompetenciaComissao.IDFilial = Contexto.Instance.IDFilial;
			}

			SaveChanges(CompetenciaComissao);
		}

		public List<CompetenciaComissao> GetListAtivasELiberadasApresentacao()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSqlGetListCompetenciaComissaoAtivasELiberadas(oSQL);
				return oSQL.Open<CompetenciaComissao>();
			}
		}

		public async Task<List<CompetenciaComissao>> GetListAtivasELiberadasApresentacaoAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				PreparaSqlGetListCompetenciaComissaoAtivasELiberadas(oSQL);
				return await oSQL.OpenAsync<CompetenciaComissao>(false);
			}
		}

		private void PreparaSqlGetListCompetenciaComissaoAtivasELiberadas(ISQLQuery oSQL)
		{
			// Assigns with =, replacing earlier text. A null DATAFIMAPRESENTACAO becomes today, so
			// an open-ended window with a start in the past still matches. A start after today
			// excludes the record.
			oSQL.SQL = $@"SELECT
							{GetStringPersistableAttributes("CC")}
						FROM 
							COMPETENCIACOMISSAO CC
						WHERE
							DATETIME(CURRENT_DATE) BETWEEN DATETIME(CC.DATAINICIOAPRESENTACAO) AND COALESCE(DATETIME(CC.DATAFIMAPRESENTACAO), DATETIME(CURRENT_DATE))
						AND
							CC.ATIVO = 1
			";
		}
	}
}
