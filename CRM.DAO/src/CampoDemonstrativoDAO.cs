/*
 * Loads, saves and removes CAMPODEMONSTRATIVO records, and looks up the regions the current user
 * may pick for a partner. The plain reads share PreparaSQLGet, which builds the base SELECT and
 * can narrow it by ID. The PEDIDO, partner and region lookups write their own SQL. Saves choose
 * insert or update through the generic existence check. A new record gets a fresh ID and code from
 * the Controller plus branch, user and creation time from Contexto.Instance, while an existing one
 * only gets an alteration time. Each ISQLQuery is created on the constructor's TransactionDB and
 * disposed when its method returns.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class CampoDemonstrativoDAO : AbstractDAO<CampoDemonstrativo>
	{
		public CampoDemonstrativoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

		/// <summary>
		/// Fills oSQL with a SELECT of all persistable columns. WHERE 1 = 1 lets the ID filter be
		/// appended with a plain AND, and with no ID the query covers the whole table.
		/// </summary>
		private void PreparaSQLGet(ISQLQuery oSQL, long? IDCampoDemonstrativo = null)
		{
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CAMPODEMONSTRATIVO
                           WHERE 1 = 1 ";

			if (IDCampoDemonstrativo.HasValue)
			{
				oSQL.SQL += " AND IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO ";
				oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;
			}
		}

		/// <summary>
		/// Given an ID, returns that record or null. Given none, it returns whichever row the
		/// database yields first.
		/// </summary>
		public CampoDemonstrativo Get(long? IDCampoDemonstrativo = null)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGet(oSQL, IDCampoDemonstrativo);

				return oSQL.OpenFirstOrDefault<CampoDemonstrativo>();
			}
		}

		/// <summary>
		/// Finds the record linked to a PEDIDO row and takes the first one if several share it.
		/// </summary>
		public async Task<CampoDemonstrativo> GetByPedidoAsync(long IDPedido)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CAMPODEMONSTRATIVO
                           WHERE IDPEDIDO = @IDPEDIDO";

				oSQL.ParamByName["IDPEDIDO"] = IDPedido;

				return await oSQL.OpenFirstOrDefaultAsync<CampoDemonstrativo>();
			}
		}

		/// <summary>
		/// Checks the PEDIDO table itself, not CAMPODEMONSTRATIVO. Only IDPEDIDO is selected and
		/// mapped into a Pedido, and any returned row means true.
		/// </summary>
		public bool VerificaPedidoExiste(long? IDPedido)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				oSQL.SQL = $@"SELECT IDPEDIDO
                            FROM PEDIDO
                           WHERE IDPEDIDO = @IDPEDIDO";

				oSQL.ParamByName["IDPEDIDO"] = IDPedido;

				var vRetorno = oSQL.OpenFirstOrDefault<Pedido>();

				return vRetorno != null ? true : false;
			}
		}

		/// <summary>
		/// Same check as VerificaPedidoExiste, with the query awaited.
		/// </summary>
		public async Task<bool> VerificaPedidoExisteAsync(long? IDPedido)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				oSQL.SQL = $@"SELECT IDPEDIDO
                            FROM PEDIDO
                           WHERE IDPEDIDO = @IDPEDIDO";

				oSQL.ParamByName["IDPEDIDO"] = IDPedido;

				var vRetorno = await oSQL.OpenFirstOrDefaultAsync<Pedido>();

				return vRetorno != null ? true : false;
			}
		}

		public async Task<CampoDemonstrativo> GetAsync(long IDCampoDemonstrativo)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGet(oSQL, IDCampoDemonstrativo);

				return await oSQL.OpenFirstOrDefaultAsync<CampoDemonstrativo>();
			}
		}

		/// <summary>
		/// Unlike GetAsync, this goes through the generic loader with a field list. The list asks
		/// for the record itself (x =&gt; x) plus each listed Entidade navigation property.
		/// </summary>
		public async Task<CampoDemonstrativo> GetNewAsync(long IDCampoDemonstrativo)
		{
			var vCampos = GetCamposConsulta(new Expression<Func<CampoDemonstrativo, object>>[] { x => x, x => x.CidadeEntidade, x => x.ContatoEntidade, x => x.FilialEntidade, x => x.ParceiroCanalEntidade, x => x.ParceiroEntidade,
			x => x.PotencialNivelTecnologicoEntidade, x => x.PropriedadeEntidade, x => x.RegiaoEntidade, x => x.SafraEntidade, x => x.TipoDePlantioEntidade, x => x.UnidadeDeMedidaEspacamentoEntidade,
			x => x.UnidadeMedidaEntidade, x => x.UsuarioCadastroEntidade, x => x.UsuarioCancelamentoEntidade, x => x.UsuarioResponsavelEntidade, x => x.VariedadeEntidade });
			return await GetGenericAsync(IDCampoDemonstrativo, vCampos);
		}

		/// <summary>
		/// Uses PreparaSQLGet without an ID, so every row in the table is returned.
		/// </summary>
		public List<CampoDemonstrativo> GetList()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGet(oSQL);

				return oSQL.Open<CampoDemonstrativo>();
			}
		}

		public async Task<List<CampoDemonstrativo>> GetListAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGet(oSQL);

				return await oSQL.OpenAsync<CampoDemonstrativo>();
			}
		}
		/// <summary>
		/// Selects only IDCAMPODEMONSTRATIVO and SITUACAO, so every other property of the returned
		/// objects stays at its default. Records whose SITUACAO is 6 or outside 1 to 9 are left
		/// out.
		/// </summary>
		public async Task<List<CampoDemonstrativo>> GetListEmAndamentoPorIdParceiroAsync(long idParceiro)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				oSQL.SQL = $@"SELECT IDCAMPODEMONSTRATIVO,
                                    SITUACAO
                            FROM CAMPODEMONSTRATIVO
                           WHERE IDPARCEIRO = @IDPARCEIRO
                           AND SITUACAO IN (1, 2, 3, 4, 5, 7, 8, 9)";

				oSQL.ParamByName["IDPARCEIRO"] = idParceiro;

				return await oSQL.OpenAsync<CampoDemonstrativo>();
			}
		}

		/// <summary>
		/// On insert, the ID comes from Controller.GetNextID before SaveChanges, so the new row is
		/// written with it. Branch, creating user and creation time come from the current
		/// Contexto.Instance. On update only DataHoraAlteracao is refreshed, and the creation
		/// fields stay as loaded.
		/// </summary>
		public void Salvar(CampoDemonstrativo CampoDemonstrativo)
		{
			if (!GetGenericExists(CampoDemonstrativo))
			{
				CampoDemonstrativo.IDCampoDemonstrativo = Controller.GetNextID("CAMPODEMONSTRATIVO", "", null, TransactionDB);
				// In the web context the code is always regenerated. Otherwise a code supplied by
				// the caller is kept, and one is generated only when it is null or empty.
				if (Contexto.Instance.Tipo == DAO.contexto.TipoContexto.Web || string.IsNullOrEmpty(CampoDemonstrativo.Codigo))
				{
					CampoDemonstrativo.Codigo = Controller.GetProxCodigoS("CAMPODEMONSTRATIVO", "CODIGO");
				}
				CampoDemonstrativo.IDFilial = Contexto.Instance.IDFilial;
				CampoDemonstrativo.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
				CampoDemonstrativo.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
			}
			else
				CampoDemonstrativo.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
			SaveChanges(CampoDemonstrativo);
		}

		/// <summary>
		/// Same insert and update rules as Salvar, with the existence check and the save awaited;
		/// ID and code generation stay synchronous.
		/// </summary>
		public async Task SalvarAsync(CampoDemonstrativo CampoDemonstrativo)
		{
			if (!await GetGenericExistsAsync(CampoDemonstrativo))
			{
				CampoDemonstrativo.IDCampoDemonstrativo = Controller.GetNextID("CAMPODEMONSTRATIVO", "", null, TransactionDB);
				if (Contexto.Instance.Tipo == DAO.contexto.TipoContexto.Web || string.IsNullOrEmpty(CampoDemonstrativo.Codigo))
				{
					CampoDemonstrativo.Codigo = Controller.GetProxCodigoS("CAMPODEMONSTRATIVO", "CODIGO");
				}
				CampoDemonstrativo.IDFilial = Contexto.Instance.IDFilial;
				CampoDemonstrativo.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
				CampoDemonstrativo.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
			}
			else
				CampoDemonstrativo.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
			await SaveChangesAsync(CampoDemonstrativo);
		}

		/// <summary>
		/// Deletes by ID through the generic Remove.
		/// </summary>
		public void Remover(long IDCampoDemonstrativo) => Remove(IDCampoDemonstrativo);

        /// <summary>
        /// Reloads the record, sets its IDPedido (a null IDPedido clears the link) and saves the
        /// whole entity. A record with IDCampoDemonstrativo has to exist, because Get's result is
        /// used without a null check.
        /// </summary>
        public void GravarIDPedido(long? IDPedido, long IDCampoDemonstrativo)
        {
            var vCampoDemonstrativo = Get(IDCampoDemonstrativo);

            vCampoDemonstrativo.IDPedido = IDPedido;

            SaveChanges(vCampoDemonstrativo);
        }

        /// <summary>
        /// Lists the distinct regions of a partner that the current user can reach. The user must
        /// see the LOCAL through VIEW_LOCALUSUARIO, and that LOCAL must belong to the partner. The
        /// local-region link, the region and the user-region assignment must each be in force
        /// today, where a null end date counts as open-ended.
        /// </summary>
        public List<Regiao> GetRegiaoWeb(long idParceiro, string q = "")
        { 
            // A null search term is treated as empty. An empty term adds no name filter, because
            // the null pesquisaRegiao concatenates into the SQL as nothing.
            q = q == null ? "" : q;
            var pesquisaRegiao = q == "" ? null : " AND R.NOME ILIKE @NOME";
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@" SELECT DISTINCT R.IDREGIAO,R.NOME FROM VIEW_LOCALUSUARIO VL
                               INNER JOIN LOCAL L ON L.IDLOCAL = VL.IDLOCAL
                               INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL AND(CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                               INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO AND(CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE))
                               INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = VL.IDUSUARIO AND UR.IDREGIAO = R.IDREGIAO AND(CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                               WHERE VL.IDUSUARIO = @IDUSUARIO AND L.IDPARCEIRO = @IDPARCEIRO " + pesquisaRegiao + @"
                    ";

                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // PostgreSQL ILIKE makes the match case-insensitive and the % wildcards make it a
                // substring match: q = sul binds %sul% and matches any NOME containing SUL.
                if (pesquisaRegiao != null)
                    oSQL.ParamByName["NOME"] = "%" + q + "%";

                return oSQL.Open<Regiao>();
            }
        }

        /// <summary>
        /// Async twin of GetRegiaoWeb, with the same joins, date rules and optional name filter.
        /// </summary>
        public async Task<List<Regiao>> GetRegiaoWebAsync(long idParceiro, string q = "")
        {
            q = q == null ? "" : q;
            var pesquisaRegiao = q == "" ? null : " AND R.NOME ILIKE @NOME";
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@" SELECT DISTINCT R.IDREGIAO,R.NOME FROM VIEW_LOCALUSUARIO VL
                               INNER JOIN LOCAL L ON L.IDLOCAL = VL.IDLOCAL
                               INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL AND(CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                               INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO AND(CURRENT_DATE BETWEEN R.DATAINICIOVIGENCIA AND COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE))
                               INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = VL.IDUSUARIO AND UR.IDREGIAO = R.IDREGIAO AND(CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                               WHERE VL.IDUSUARIO = @IDUSUARIO AND L.IDPARCEIRO = @IDPARCEIRO " + pesquisaRegiao + @"
                    ";

                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                if (pesquisaRegiao != null)
                    oSQL.ParamByName["NOME"] = "%" + q + "%";

                return await oSQL.OpenAsync<Regiao>(false);
            }
        }

        /// <summary>
        /// Starts from the partner instead of VIEW_LOCALUSUARIO. Only the partner's active locals
        /// (ativo = 1) count, and the region must be assigned to the current user. Vigency is
        /// compared on DATE() values, so a start or end on today counts whatever its time of day.
        /// </summary>
        public async Task<List<Regiao>> GetRegiaoSmartAsync(long idParceiro, string q = "")
        {
            q = q == null ? "" : q;
            var pesquisaRegiao = q == "" ? null : " AND R.NOME ILIKE @NOME";
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT R.IDREGIAO,R.NOME FROM PARCEIRO P
                                INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO and L.ativo = 1
                                INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL AND (DATE(CURRENT_DATE) BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)))
                                INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO and (DATE(CURRENT_DATE) BETWEEN DATE(R.DATAINICIOVIGENCIA) AND DATE(COALESCE(R.DATAFIMVIGENCIA, CURRENT_DATE)))	 
                                inner join usuarioregiao UR on UR.idregiao = R.idregiao and UR.idusuario = @IDUSUARIO and (DATE(CURRENT_DATE) BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)))	
                                WHERE P.IDPARCEIRO = @IDPARCEIRO  " + pesquisaRegiao + @"
                    ";

                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // Same optional substring filter as GetRegiaoWeb, e.g. q = sul binds %sul%.
                if (pesquisaRegiao != null)
                    oSQL.ParamByName["NOME"] = "%" + q + "%";

                return await oSQL.OpenAsync<Regiao>(false);
            }
        }
    }
}
