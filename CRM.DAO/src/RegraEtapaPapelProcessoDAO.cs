/*
 * Reads and writes REGRAETAPAPAPELPROCESSO rows, each linking a rule step (IDREGRAETAPA) to a
 * process role (IDPAPELPROCESSO), on top of the generic AbstractDAO. Single-row load, save and
 * delete are handed to base-class helpers. The list queries build SQL whose column list comes from
 * GetStringPersistableAttributes with the table alias, then map the rows onto the entity through
 * ISQLQuery. Each query opens its own ISQLQuery from Contexto.Util with the TransactionDB given to
 * the constructor, so it runs inside that transaction when one is supplied. The query object is
 * disposed once its result has been read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class RegraEtapaPapelProcessoDAO : AbstractDAO<RegraEtapaPapelProcesso>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to AbstractDAO; the query methods later
        /// read the transaction back as TransactionDB.
        /// </summary>
        public RegraEtapaPapelProcessoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
				: base(TransactionDB, Controller)
        {
		}

		/// <summary>
		/// Loads one row by its primary key through the base-class GetGeneric.
		/// </summary>
		public RegraEtapaPapelProcesso Get(long IDRegraEtapaPapelProcesso)
		{
			return this.GetGeneric(IDRegraEtapaPapelProcesso);
		}

		public void Salvar(RegraEtapaPapelProcesso RegraEtapaPapelProcesso)
		{
			this.SaveChanges(RegraEtapaPapelProcesso);
		}

		public void Excluir(long IDRegraEtapaPapelProcesso)
		{
			this.Remove(IDRegraEtapaPapelProcesso);
		}
		
        /// <summary>
        /// Async twin of GetListRegraEtapaPapelProcesso with the same SQL and parameter. Because
        /// the await sits inside the using block, the query is disposed only after OpenAsync has
        /// finished reading the rows.
        /// </summary>
        public async Task<List<RegraEtapaPapelProcesso>> GetListRegraEtapaPapelProcessoAsync(long IDRegraEtapa)
        {
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// GetStringPersistableAttributes("PP") yields the entity's columns prefixed with
				// PP, so the alias must match the one declared in the FROM clause.
				oSQL.SQL = "SELECT " + GetStringPersistableAttributes("PP") + @"
                               FROM REGRAETAPAPAPELPROCESSO PP
                               WHERE PP.IDREGRAETAPA = @IDREGRAETAPA";
				oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

				return await oSQL.OpenAsync<RegraEtapaPapelProcesso>();
			}
		}

        public List<RegraEtapaPapelProcesso> GetListRegraEtapaPapelProcesso(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("PP") + @"
                               FROM REGRAETAPAPAPELPROCESSO PP
                               WHERE PP.IDREGRAETAPA = @IDREGRAETAPA";
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

                return oSQL.Open<RegraEtapaPapelProcesso>();
            }
        }

        /// <summary>
        /// Returns the step-role rows for any of the given steps whose role is active and where the
        /// user holds an active membership in that role. EXISTS keeps each REPP row once even when
        /// the user has several matching memberships.
        /// </summary>
        public List<RegraEtapaPapelProcesso> GetListUsuarioAtivoPapelByRegraEtapaUsuarioPapel(long[] IDsRegraEtapa, long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"  SELECT 
	                                " + GetStringPersistableAttributes("REPP") + @"
                                FROM
	                                REGRAETAPAPAPELPROCESSO REPP
                                WHERE
	                                REPP.IDREGRAETAPA IN ("+ string.Join(", ", IDsRegraEtapa) + @")
	                                AND EXISTS (SELECT 1
		                                FROM PAPELPROCESSO PP
		                                JOIN PAPELPROCESSOUSUARIO PPU
			                                ON PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
			                                AND PPU.ATIVO = 1
			                                AND PPU.IDUSUARIO = @IDUSUARIO
		                                WHERE PP.ATIVO = 1 
		                                AND PP.IDPAPELPROCESSO = REPP.IDPAPELPROCESSO)";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<RegraEtapaPapelProcesso>();
            }
        }

        /// <summary>
        /// Overload that also filters by branch: a membership counts only when its IDFILIAL is in
        /// IDsFilialPedido, e.g. {10, 12} adds AND PPU.IDFILIAL IN (10, 12).
        /// </summary>
        public List<RegraEtapaPapelProcesso> GetListUsuarioAtivoPapelByRegraEtapaUsuarioPapel(long[] IDsRegraEtapa, long IDUsuario, long[] IDsFilialPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"  SELECT 
	                                " + GetStringPersistableAttributes("REPP") + @"
                                FROM
	                                REGRAETAPAPAPELPROCESSO REPP
                                WHERE
	                                REPP.IDREGRAETAPA IN (" + string.Join(", ", IDsRegraEtapa) + @")
	                                AND EXISTS (SELECT 1
		                                FROM PAPELPROCESSO PP
		                                JOIN PAPELPROCESSOUSUARIO PPU
			                                ON PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
			                                AND PPU.ATIVO = 1
			                                AND PPU.IDUSUARIO = @IDUSUARIO
                                                    AND PPU.IDFILIAL IN (" + string.Join(", ", IDsFilialPedido) + @")
		                                WHERE PP.ATIVO = 1 
		                                AND PP.IDPAPELPROCESSO = REPP.IDPAPELPROCESSO)";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<RegraEtapaPapelProcesso>();
            }
        }

        /// <summary>
        /// Same step and active-role filter as above, but the membership is matched against the
        /// users in idsUsuariosPedidos rather than against one user bound as a parameter.
        /// </summary>
        public List<RegraEtapaPapelProcesso> GetListUsuarioAtivoPapelByRegraEtapaUsuarioPapelParaNotificacao(long[] IDsRegraEtapa, long IDUsuario, List<long> idsUsuariosPedidos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"  SELECT 
	                                " + GetStringPersistableAttributes("REPP") + @"
                                FROM
	                                REGRAETAPAPAPELPROCESSO REPP
                                WHERE
	                                REPP.IDREGRAETAPA IN (" + string.Join(", ", IDsRegraEtapa) + @")
	                                AND EXISTS (SELECT 1
		                                FROM PAPELPROCESSO PP
		                                JOIN PAPELPROCESSOUSUARIO PPU
			                                ON PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
			                                AND PPU.ATIVO = 1
			                                " + (idsUsuariosPedidos.Count > 0 ? string.Format("AND PPU.IDUSUARIO IN ({0})", string.Join(", ", idsUsuariosPedidos)) : "") + @"
		                                WHERE PP.ATIVO = 1 
		                                AND PP.IDPAPELPROCESSO = REPP.IDPAPELPROCESSO)";

                return oSQL.Open<RegraEtapaPapelProcesso>();
            }
        }

        /// <summary>
        /// Joins step-role rows through the role memberships and the rule step to the order's
        /// blocking-step records with SITUACAO = 4. Rows are sorted by the blocking record's
        /// DATAHORA, newest first, and only the first is returned, or the default when nothing
        /// matches.
        /// </summary>
        public async Task<RegraEtapaPapelProcesso> GetByIDPVPedidoEmCorrecao(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    " + GetStringPersistableAttributes("REP") + @"
                               FROM
                                    REGRAETAPAPAPELPROCESSO REP
                                INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = REP.IDPAPELPROCESSO 
                                INNER JOIN REGRAETAPA RE ON RE.IDREGRAETAPA = REP.IDREGRAETAPA
                                INNER JOIN PVPEDIDOBLOQUEIOETAPA PVB ON PVB.IDREGRAETAPA = RE.IDREGRAETAPA
                                WHERE PVB.SITUACAO = 4 AND PVB.IDPVPEDIDO = @IDPVPEDIDO
                                GROUP BY REP.IDREGRAETAPAPAPELPROCESSO, PVB.DATAHORA ORDER BY PVB.DATAHORA DESC ";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenFirstOrDefaultAsync<RegraEtapaPapelProcesso>();
            }
        }
	}
}
