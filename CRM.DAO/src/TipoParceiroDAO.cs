/*
 * Reads partner types (TIPOPARCEIRO rows) from the database in two ways: by key through the
 * generic base-class lookups, or through hand-written SQL run on an ISQLQuery that Contexto.Util
 * creates for the current TransactionDB. Most queries are limited to the company group held in
 * Contexto.Instance, or to one partner's links in PARCEIROTIPOPARCEIRO filtered by active flag and
 * validity dates. Each query object lives only inside its using block: the SQL text is built up
 * first, parameters are bound, and then Open, OpenAsync or OpenFirstOrDefault maps the rows onto
 * Tipoparceiro or ContainerRelatorioTipoDeParceiro. The report query also narrows partners to
 * those the current user may see, unless the user is root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using Microsoft.EntityFrameworkCore;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for Tipoparceiro, reusing the generic key lookups and the persistable column
    /// list from AbstractDAO.
    /// </summary>
    public class TipoParceiroDAO : AbstractDAO<Tipoparceiro>
    {
        /// <summary>
        /// Both arguments are optional and passed unchanged to the base; the TransactionDB given
        /// here is what every query below hands to SQLQueryNewInstance.
        /// </summary>
        public TipoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// The argument goes straight to the generic key lookup, so despite its name it is treated
        /// as the partner type key.
        /// </summary>
        public async Task<Tipoparceiro> GetAsync(long IDFilial)
        {
            return await base.GetGenericAsync(IDFilial);
        }

        /// <summary>
        /// Synchronous twin of GetAsync with the same key lookup.
        /// </summary>
        public Tipoparceiro Get(long IDFilial)
        {
            return base.GetGeneric(IDFilial);
        }

        /// <summary>
        /// Returns the active types of the current company group whose description contains q,
        /// case-insensitively because both sides are upper-cased, sorted by description.
        /// </summary>
        public List<Tipoparceiro> GetTipoParceiroAtivos(string q = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDTIPOPARCEIRO, 
                                    CODIGO, 
                                    DESCRICAO,
                                    COR,
                                    ATIVO,
                                    USINA
                             FROM TIPOPARCEIRO
                             WHERE ATIVO = 1
                             AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                             AND UPPER(DESCRICAO) LIKE @DESCRICAO
                             ORDER BY DESCRICAO";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                // q must not be null. The default empty string gives "%%", which matches every
                // non-null description; q "sol" gives "%SOL%".
                oSQL.ParamByName["DESCRICAO"] = "%" + q.ToUpper() + "%";

                return oSQL.Open<Tipoparceiro>();
            }
        }

        /// <summary>
        /// Busca o tipo de parceiro ativo com base no IDPARCEIRO.                
        /// </summary>     
        /// <returns>Retorna o tipo de parceiro.</returns>
        /// <param name="IDParceiro">Identificador do Parceiro.</param>
        public async Task<Tipoparceiro> GetTipoParceiroAtivosPorIDParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Because of the LEFT JOINs, any active partner returns a row (null ATIVO counts
                // as active) even when it has no current link or its type is inactive;
                // IDTIPOPARCEIRO is then null. A link is current when today lies between its start
                // and end, with an open end treated as today. Only IDTIPOPARCEIRO is selected, and
                // if several links are current the first row comes back with no ordering. A
                // missing or inactive partner gives the default result.
                oSQL.SQL = @"SELECT TP.IDTIPOPARCEIRO
                             FROM PARCEIRO P
                             LEFT JOIN PARCEIROTIPOPARCEIRO PTP ON P.IDPARCEIRO = PTP.IDPARCEIRO 
                                                                 AND CURRENT_DATE BETWEEN PTP.DATAINICIOVIGENCIA AND COALESCE(PTP.DATAFIMVIGENCIA, CURRENT_DATE)
                             LEFT JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PTP.IDTIPOPARCEIRO 
                                                        AND COALESCE(TP.ATIVO, 1) = 1 
                             WHERE COALESCE(P.ATIVO, 1) = 1
                             AND P.IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return await oSQL.OpenFirstOrDefaultAsync<Tipoparceiro>();
            }
        }

        /// <summary>
        /// Returns the active or null-ATIVO types of the company group, leaving out ids already
        /// chosen, optionally filtered by description and capped in count.
        /// </summary>
        public List<Tipoparceiro> GetTipoParceiroByGrupoEmpresarialContextoAtivoNotInListaJaInseridos(long[] listaJaInseridos = null, string IlikeDescricao = null, int? Limit = null)
        {
            // NOT IN needs at least one value, so a null or empty list becomes {0}, and only key 0
            // is then excluded.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
                listaJaInseridos = new long[] { 0 };
            string strLimit = "";
            string descricaoParam = null;
            // From here on the parameter holds the SQL fragment rather than the search text, and
            // descricaoParam holds the pattern.
            if (IlikeDescricao != null && IlikeDescricao != "")
            {
                // In web context ILIKE matches case-insensitively; otherwise the pattern is
                // upper-cased in C# and again by UPPER in the SQL.
                if (Contexto.Instance.ContextoWeb())
                {
                    descricaoParam = "%" + IlikeDescricao + "%";
                    IlikeDescricao = " AND DESCRICAO ILIKE @DESCRICAO";
                }
                else
                {
                    descricaoParam = "%" + IlikeDescricao.ToUpper() + "%";
                    IlikeDescricao = " AND DESCRICAO LIKE UPPER(@DESCRICAO)";
                }
            }
            // Null and 0 both mean no limit; Limit 20 appends " LIMIT 20" after the ORDER BY.
            if (Limit != null && Limit != 0)
                strLimit = " LIMIT " + Limit;

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are joined into the text itself, so {3, 7} gives NOT IN(3, 7).
                oSQL.SQL = @"SELECT IDTIPOPARCEIRO, 
                                    CODIGO, 
                                    DESCRICAO,
                                    COR,
                                    ATIVO,
                                    USINA
                             FROM TIPOPARCEIRO
                             WHERE IDTIPOPARCEIRO NOT IN(" + string.Join(", ", listaJaInseridos) + @")
                             AND (ATIVO = 1 OR ATIVO IS NULL)
                             AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";
                // A null or empty IlikeDescricao appends nothing, and the clauses stay in the
                // order WHERE, ORDER BY, LIMIT, which the SQL requires.
                oSQL.SQL += IlikeDescricao;

                oSQL.SQL += @" ORDER BY DESCRICAO";

                oSQL.SQL += strLimit;

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                // DESCRICAO is bound only when the fragment that references it was appended.
                if (descricaoParam != null)
                    oSQL.ParamByName["DESCRICAO"] = descricaoParam;

                return oSQL.Open<Tipoparceiro>();
            }
        }

        /// <summary>
        /// All active types linked to the partner whose link has not ended before today. The start
        /// date is not checked, so links starting later are included.
        /// </summary>
        public async Task<List<Tipoparceiro>> GetListByIDParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list for alias TP comes from the base class. The CASE maps "end date
                // before today" to 0 and anything else, including a null end date, to 1. An end
                // yesterday gives TRUE, then 0, and the row is excluded; an end today or null
                // gives 1 and the row is kept.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("TP") + @"
                               FROM TIPOPARCEIRO TP
                               INNER JOIN PARCEIROTIPOPARCEIRO PTP ON PTP.IDTIPOPARCEIRO = TP.IDTIPOPARCEIRO
                               WHERE PTP.IDPARCEIRO = @IDPARCEIRO
                               AND TP.ATIVO = 1
                               AND CASE COALESCE(PTP.DATAFIMVIGENCIA < CURRENT_DATE,FALSE)
							   WHEN FALSE THEN 1
							   WHEN TRUE THEN 0
							   END = 1";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<Tipoparceiro>();
            }
        }

        /// <summary>
        /// Retorna o tipo de Parceiro que se enquadra como um tipo para agendamento de eventos.
        /// </summary>
        /// <param name="IDParceiro">ID do Parceiro que terá o tipo de parceiro retornado.</param>
        public Tipoparceiro GetTipoParceiroEvento(long IDParceiro)
        {
            // Same link filter as GetListByIDParceiroAsync, but only the link with the highest
            // IDPARCEIROTIPOPARCEIRO is kept; null when the partner has no such link.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("TP") + @"
                               FROM TIPOPARCEIRO TP
                               INNER JOIN PARCEIROTIPOPARCEIRO PTP ON PTP.IDTIPOPARCEIRO = TP.IDTIPOPARCEIRO
                               WHERE PTP.IDPARCEIRO = @IDPARCEIRO
                               AND TP.ATIVO = 1
                               AND CASE COALESCE(PTP.DATAFIMVIGENCIA < CURRENT_DATE,FALSE)
							   WHEN FALSE THEN 1
							   WHEN TRUE THEN 0
							   END = 1
                               ORDER BY IDPARCEIROTIPOPARCEIRO DESC LIMIT 1";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.OpenFirstOrDefault<Tipoparceiro>();
            }
        }


        /// <summary>
        /// Retorna o tipo de Parceiro que se enquadra como um tipo para agendamento de eventos.
        /// </summary>
        /// <param name="IDParceiro">ID do Parceiro que terá o tipo de parceiro retornado.</param>
        public async Task<Tipoparceiro> GetTipoParceiroEventoAsync(long IDParceiro)
        {
            // Async twin of GetTipoParceiroEvento; the two SQL texts must be kept identical.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("TP") + @"
                               FROM TIPOPARCEIRO TP
                               INNER JOIN PARCEIROTIPOPARCEIRO PTP ON PTP.IDTIPOPARCEIRO = TP.IDTIPOPARCEIRO
                               WHERE PTP.IDPARCEIRO = @IDPARCEIRO
                               AND TP.ATIVO = 1
                               AND CASE COALESCE(PTP.DATAFIMVIGENCIA < CURRENT_DATE,FALSE)
							   WHEN FALSE THEN 1
							   WHEN TRUE THEN 0
							   END = 1
                               ORDER BY IDPARCEIROTIPOPARCEIRO DESC LIMIT 1";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenFirstOrDefaultAsync<Tipoparceiro>();
            }
        }

        /// <summary>
        /// Obtém os tipos de parceiro do Parceiro identificado por IDPARCEIRO, e em um período de vigência válida.
        /// </summary>
        /// <param name="IDParceiro">Chave primária do parceiro.</param>
        /// <returns>A lista de tipos de parceiro do parceiro informado.</returns>
        public async Task<List<Tipoparceiro>> GetList_InformacoesParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike GetListByIDParceiroAsync, both bounds are cast to date and a null on
                // either side counts as today. A link starting tomorrow is excluded, while one
                // ending today still counts.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("TP") + @"
                               FROM TIPOPARCEIRO TP
                               INNER JOIN PARCEIROTIPOPARCEIRO PTP ON PTP.IDTIPOPARCEIRO = TP.IDTIPOPARCEIRO
                               WHERE PTP.IDPARCEIRO = @IDPARCEIRO AND TP.ATIVO = 1
                               AND CURRENT_DATE BETWEEN COALESCE(DATE(PTP.DATAINICIOVIGENCIA), CURRENT_DATE) AND COALESCE(DATE(PTP.DATAFIMVIGENCIA), CURRENT_DATE)";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<Tipoparceiro>();
            }
        }

        /// <summary>
        /// Builds the report rows (partner, partner group, type, validity) for links of the company
        /// group's non-eliminated partners, optionally filtered by type ids and dates. For non-root
        /// users EXIBIR_CLIENTES_DE_USUARIOS_INFERIORES must not be null, because its Value is
        /// read.
        /// </summary>
        public List<ContainerRelatorioTipoDeParceiro> GetDadosRelatorio(long[] ListIDTipoParceiro = null, DateTime? DataInicio = null, DateTime? DataFim = null, bool? EXIBIR_CLIENTES_DE_USUARIOS_INFERIORES = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // For root users both strings stay empty, so the WITH list starts directly at
                // PARCEIROS and no visibility join is added.
                string SQLCTE01 = "";
                string SQLCTE01_JOIN = "";
                // verifica se é root
                if (Contexto.Instance.Usuario.Root != 1)
                {
                    // True takes the partners from SP_PARCEIROPORUSUARIOHIERARQUIA for the user;
                    // false takes only the rows of VIEW_PARCEIROUSUARIO for that user.
                    SQLCTE01 = @"SELECT DISTINCT IDPARCEIRO 
                                          FROM " + (EXIBIR_CLIENTES_DE_USUARIOS_INFERIORES.Value ? "SP_PARCEIROPORUSUARIOHIERARQUIA(@IDUSUARIO, 0, P_EXIBIR_RESTRITO := 1)" : "VIEW_PARCEIROUSUARIO WHERE IDUSUARIO IN (@IDUSUARIO)");
                    // The trailing comma lets the PARCEIROS CTE follow in the same WITH list.
                    SQLCTE01 = "PARCEIROPORUSUARIO AS (" + SQLCTE01 + "),";
                    SQLCTE01_JOIN = "INNER JOIN PARCEIROPORUSUARIO PARC ON PARC.IDPARCEIRO = P.IDPARCEIRO";
                }
                // For non-root users, the join added into this CTE keeps only partners that appear
                // in PARCEIROPORUSUARIO.
                string SQLCTE02 = @"SELECT DISTINCT P.IDPARCEIRO,
                                                  P.CODIGO,
                                                  P.NUMEROMATRICULA,
                                                  P.NOME,
                                                  P.DESCRICAO,
                                                  P.DATAULTIMAATUALIZACAO,
                                                  P.TIPOPESSOA,
                                                  P.OBSERVACAO,
                                                  P.DATACADASTRO, 
                                                  P.EMAIL,
                                                  P.HOMEPAGE,
                                                  P.IDUSUARIOCRIACAO,
                                                  P.IDUSUARIOALTERACAO,
                                                  P.DATAVENCIMENTO,
                                                  P.UTILIZASERVICOMAQUINATERCEIRO,
                                                  P.PRESTASERVICOMAQUINATERCEIRO,
                                                  COALESCE(P.ATIVO, 1) AS ATIVO,
                                                  P.BLOQUEADO, 
                                                  CASE WHEN P.CHAVEERP IS NULL THEN 0 ELSE 1 END AS ISCHAVEERP,
                                                  P.CHAVEERP AS CHAVEERP,
                                                  P.IDLOCALPADRAO,
                                                  P.IDGRUPOEMPRESARIAL,
                                                  P.IDPARCEIROSUPERIOR,
                                                  P.IDUSUARIOULTIMAALTERACAOGERENTE,
                                                  P.IDUSUARIOULTIMAALTERACAOCONSULTOR,
                                                  P.PARECERGERENTE,
                                                  P.PARECERCONSULTOR,
                                                  P.IMAGEM
                                    FROM PARCEIRO P
                                         " + SQLCTE01_JOIN + @"
                                   WHERE P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                     AND P.ELIMINADO = 0";

                // "1 = 1" lets every optional filter below begin with AND.
                oSQL.SQL = @"
                            WITH 
                                 " + SQLCTE01 + @"
                                 PARCEIROS AS (" + SQLCTE02 + @")
                            SELECT
                               DISTINCT P.IDPARCEIRO,
	                            P.NOME AS PARCEIRO,
	                            GP.DESCRICAO AS GRUPODEPARCEIRO,
	                            TP.DESCRICAO AS TIPODEPARCEIRO,
	                            PTP.DATAINICIOVIGENCIA as INICIOVIGENCIA,
	                            PTP.DATAFIMVIGENCIA as FIMVIGENCIA
                            FROM
	                            PARCEIROTIPOPARCEIRO PTP
	                            INNER JOIN PARCEIROS P ON P.IDPARCEIRO = PTP.IDPARCEIRO
	                            INNER JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PTP.IDTIPOPARCEIRO
	                            LEFT JOIN GRUPOPARCEIRO GP ON GP.IDGRUPOPARCEIRO = PTP.IDGRUPOPARCEIRO
                            WHERE	
                              1 = 1    ";

                // Null skips the type filter; otherwise the ids are joined into the text, so {2,
                // 5} gives IN (2, 5).
                if (ListIDTipoParceiro != null)
                    oSQL.SQL += " AND PTP.IDTIPOPARCEIRO IN (" + string.Join(", ", ListIDTipoParceiro) + ") ";

                // With both dates, the link must start inside the range and either be open or end
                // no later than DataFim. DataInicio is cut to its date, while DataFim keeps its
                // time. For a January-to-March range, a link starting mid-February with no end is
                // kept; one starting the previous December is dropped.
                if (DataFim != null && DataInicio != null)
                {
                    oSQL.SQL += @" AND(PTP.DATAINICIOVIGENCIA BETWEEN @DATAINICIO AND @DATAFIM ) AND (PTP.DATAFIMVIGENCIA IS NULL OR PTP.DATAFIMVIGENCIA <= @DATAFIM) ";
                    oSQL.ParamByName["DATAINICIO"] = DataInicio.Value.Date;
                    oSQL.ParamByName["DATAFIM"] = DataFim.Value;
                }
                else
                {
                    // With only a start date, links starting on or after that day are kept.
                    if (DataInicio != null)
                    {
                        oSQL.SQL += @" AND(PTP.DATAINICIOVIGENCIA >= @DATAINICIO ) ";
                        oSQL.ParamByName["DATAINICIO"] = DataInicio.Value.Date;
                    }
                    // With only an end date, a link is kept when DataFim ≤ today ≤ its end, an
                    // open end counting as today. A DataFim ten days ago keeps links still running
                    // today, while a DataFim in the future drops every row.
                    if (DataFim != null)
                    {
                        oSQL.SQL += " AND  (CURRENT_DATE BETWEEN @DATAFIM AND COALESCE(PTP.DATAFIMVIGENCIA, CURRENT_DATE)) ";
                        oSQL.ParamByName["DATAFIM"] = DataFim.Value;
                    }
                }

                // IDUSUARIO is bound for root users too, even though their SQL has no reference to
                // it.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                // Appended last so that it follows every optional WHERE filter.
                oSQL.SQL += " ORDER BY P.NOME";


                // Rows map by column alias onto ContainerRelatorioTipoDeParceiro, and the DISTINCT
                // applies to all six selected columns.
                return oSQL.Open<ContainerRelatorioTipoDeParceiro>();
            }
        }
    }
}
