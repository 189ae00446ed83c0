/*
 * Reads and writes negotiation types in table PVTIPODENEGOCIACAO, building on AbstractDAO for the
 * generic get, the existence check and the save. Each query method opens its own ISQLQuery on the
 * DAO's TransactionDB inside a using block, so no query object is kept between calls. Where a
 * query has both a sync and an async form, both call the same private Prepara method, which sets
 * the SQL text and its parameters, so the two forms run the same statement. Several queries take
 * the business group from Contexto.Instance rather than from an argument, so their results depend
 * on the current context. The active flag is tested three ways: COALESCE(ATIVO, 0) = 1 counts a
 * null as inactive, COALESCE(ATIVO, 1) = 1 counts it as active, and a plain ATIVO = 1 leaves it
 * out.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao {
    public class PVTipoDeNegociacaoDAO : AbstractDAO<PVTipoDeNegociacao> {
        public PVTipoDeNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) {}

        /// <summary>
        /// When GetGenericExists finds no stored row, the current user and time from Contexto
        /// become the creation stamp. For a row that already exists, the object's own stamp values
        /// are saved unchanged. This method assigns no ID, so IDPVTipoDeNegociacao goes to
        /// SaveChanges exactly as the caller set it.
        /// </summary>
        public void Salvar(PVTipoDeNegociacao PVTipoDeNegociacao) {
            if (!GetGenericExists(PVTipoDeNegociacao)) {
                PVTipoDeNegociacao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                PVTipoDeNegociacao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            this.SaveChanges(PVTipoDeNegociacao);
        }

        /// <summary>
        /// Follows the same stamping rule as Salvar. The existence check still runs synchronously,
        /// and only the save itself is awaited.
        /// </summary>
        public async Task SalvarAsync(PVTipoDeNegociacao PVTipoDeNegociacao) {
            if (!GetGenericExists(PVTipoDeNegociacao)) {
                PVTipoDeNegociacao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                PVTipoDeNegociacao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            await SaveChangesAsync(PVTipoDeNegociacao);
        }

        /// <summary>
        /// Returns true when no row has this ID, meaning a save would insert. It costs a full fetch
        /// of the row through Get.
        /// </summary>
        public bool isOperacaoInserir(PVTipoDeNegociacao PVTipoDeNegociacao) {
            return Get(PVTipoDeNegociacao.IDPVTipoDeNegociacao) == null;
        }

        public PVTipoDeNegociacao Get(long IDPVTipoDeNegociacao) {
            return GetGeneric(IDPVTipoDeNegociacao);
        }

        /// <summary>
        /// CamposConsulta, null included, is handed to GetGenericAsync unchanged.
        /// </summary>
        public async Task<PVTipoDeNegociacao> GetAsync(long IDPVTipoDeNegociacao, System.Linq.Expressions.Expression<Func<PVTipoDeNegociacao, object>>[] CamposConsulta = null) {
            return await GetGenericAsync(IDPVTipoDeNegociacao, CamposConsulta);
        }

        /// <summary>
        /// Both code and description must match exactly. If several rows match, only the first one
        /// returned is used, and the query sets no order, so which row that is is not fixed.
        /// </summary>
        public PVTipoDeNegociacao GetByCodigoDescricao(int Codigo, string Descricao) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL =
                          @"SELECT
	                            " + GetStringPersistableAttributes() + @"
                            FROM
	                            PVTIPODENEGOCIACAO
                            WHERE PVTIPODENEGOCIACAO.CODIGO = @CODIGO
                              AND PVTIPODENEGOCIACAO.DESCRICAO = @DESCRICAO";

                oSQL.ParamByName["CODIGO"] = Codigo;
                oSQL.ParamByName["DESCRICAO"] = Descricao;

                return oSQL.OpenFirstOrDefault<PVTipoDeNegociacao>();
            }
        }

        /// <summary>
        /// Lists every type of the context's business group, active or not, with no ordering.
        /// </summary>
        public List<PVTipoDeNegociacao> GetTiposDeNegociacaoComGrupoEmpresarialDoContexto() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL =
                              @"SELECT
	                                " + this.GetStringPersistableAttributes("PTDN") + @"
                                FROM
	                                PVTIPODENEGOCIACAO PTDN
                                LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDN.IDUSUARIOCADASTRO
                                WHERE PTDN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<PVTipoDeNegociacao>();
            }
        }

        /// <summary>
        /// Returns active types from every business group, ordered by description. Unlike the
        /// PorGrupoEmpresarial variant, it applies no group filter.
        /// </summary>
        public List<PVTipoDeNegociacao> SeletorTiposDeNegociacao() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                this.PreparaSQLSeletorTiposDeNegociacao(oSQL);

                return oSQL.Open<PVTipoDeNegociacao>();
            }
        }

        public async Task<List<PVTipoDeNegociacao>> SeletorTiposDeNegociacaoPorGrupoEmpresarialAsync() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                this.PreparaSQLSeletorTiposDeNegociacaoPorGrupoEmpresarial(oSQL);

                return await oSQL.OpenAsync<PVTipoDeNegociacao>();
            }
        }

        public async Task<List<PVTipoDeNegociacao>> SeletorTiposDeNegociacaoAsync() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                this.PreparaSQLSeletorTiposDeNegociacao(oSQL);
                return await oSQL.OpenAsync<PVTipoDeNegociacao>();
            }
        }

        /// <summary>
        /// The USUARIO join adds no columns to the result, because only PTDN attributes are
        /// selected.
        /// </summary>
        private void PreparaSQLSeletorTiposDeNegociacao(ISQLQuery oSQL) {
            oSQL.SQL =
                          @"SELECT " + this.GetStringPersistableAttributes("PTDN") + @"
                            FROM PVTIPODENEGOCIACAO PTDN
                            LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDN.IDUSUARIOCADASTRO
                           WHERE COALESCE(PTDN.ATIVO, 0) = 1 
                           ORDER BY PTDN.DESCRICAO";
        }

        private void PreparaSQLSeletorTiposDeNegociacaoPorGrupoEmpresarial(ISQLQuery oSQL) {
            oSQL.SQL =
                          @"SELECT " + this.GetStringPersistableAttributes("PTDN") + @"
                           FROM PVTIPODENEGOCIACAO PTDN
                           LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDN.IDUSUARIOCADASTRO
                           WHERE COALESCE(PTDN.ATIVO, 0) = 1 
                           AND PTDN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
            ORDER BY PTDN.DESCRICAO";

            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        /// <summary>
        /// Returns the active types linked to the given business area through a type configurator,
        /// each type once, ordered by description.
        /// </summary>
        public List<PVTipoDeNegociacao> SeletorTiposDeNegociacaoPorAreaNegocio(long IDAreaNegocio) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                this.PreparaSQLSeletorTiposDeNegociacaoPorAreaNegocio(oSQL, IDAreaNegocio);

                return oSQL.Open<PVTipoDeNegociacao>();
            }
        }

        public async Task<List<PVTipoDeNegociacao>> SeletorTiposDeNegociacaoPorAreaNegocioAsync(long IDAreaNegocio) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                this.PreparaSQLSeletorTiposDeNegociacaoPorAreaNegocio(oSQL, IDAreaNegocio);

                return await oSQL.OpenAsync<PVTipoDeNegociacao>();
            }
        }

        /// <summary>
        /// DISTINCT is needed because a type can reach the same area through more than one
        /// configurator row. For example, a type in two configurators that are both tied to area 5
        /// would come back twice without it.
        /// </summary>
        private void PreparaSQLSeletorTiposDeNegociacaoPorAreaNegocio(ISQLQuery oSQL, long IDAreaNegocio) {
            oSQL.SQL =
                          @"SELECT DISTINCT " + this.GetStringPersistableAttributes("PTDN") + @"
                            FROM PVTIPODENEGOCIACAO PTDN
				                INNER JOIN PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO CT on CT.IDPVTIPODENEGOCIACAO = PTDN.IDPVTIPODENEGOCIACAO
				                INNER JOIN AREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO CTA ON CT.IDPVCONFIGURADORTIPONEGOCIACAO = CTA.IDPVCONFIGURADORTIPONEGOCIACAO
                                LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDN.IDUSUARIOCADASTRO
                           WHERE COALESCE(PTDN.ATIVO, 0) = 1  AND CTA.IDAREADENEGOCIO = @IDAREANEGOCIO
                           ORDER BY PTDN.DESCRICAO";

            oSQL.ParamByName["IDAREANEGOCIO"] = IDAreaNegocio;
        }

        /// <summary>
        /// Returns the TROCA column of the single row with this ID.
        /// </summary>
        public bool GetEhTroca(long IDPVTipoDeNegociacao) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                PreparaSQLGetEhTroca(IDPVTipoDeNegociacao, oSQL);

                return oSQL.OpenFirstOrDefault<bool>();
            }
        }


        public async Task<bool> GetEhTrocaAsync(long IDPVTipoDeNegociacao) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                PreparaSQLGetEhTroca(IDPVTipoDeNegociacao, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<bool>();
            }
        }

        private void PreparaSQLGetEhTroca(long IDPVTipoDeNegociacao, ISQLQuery oSQL) {
            oSQL.SQL =
                      @"  SELECT
	                                TROCA
                                FROM
	                                PVTIPODENEGOCIACAO PTDN
                                WHERE 
                                    IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO";

            oSQL.ParamByName["IDPVTIPODENEGOCIACAO"] = IDPVTipoDeNegociacao;
        }

        /// <summary>
        /// With an area, returns the types linked to it plus the group's unlinked types. With null,
        /// returns every active type of the group. The exact set is built by the private method
        /// below.
        /// </summary>
        public List<PVTipoDeNegociacao> GetListAtivosComGrupoEmpresarialDoContexto(long? IDAreaDeNegociacao = null) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                this.PreparaSQLGetListAtivosComGrupoEmpresarialDoContexto(IDAreaDeNegociacao, oSQL);

                return oSQL.Open<PVTipoDeNegociacao>();
            }
        }

        public async Task<List<PVTipoDeNegociacao>> GetListAtivosComGrupoEmpresarialDoContextoAsync(long? IDAreaDeNegocio = null) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                this.PreparaSQLGetListAtivosComGrupoEmpresarialDoContexto(IDAreaDeNegocio,oSQL);

                return await oSQL.OpenAsync<PVTipoDeNegociacao>();
            }
        }

        public List<PVTipoDeNegociacao> GetListAtivosComGrupoEmpresarialDoContextoSemVinculoArea() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                this.PreparaSQLGetListAtivosComGrupoEmpresarialDoContextoSemVinculoArea(oSQL);

                return oSQL.Open<PVTipoDeNegociacao>();
            }
        }

        /// <summary>
        /// With an area, returns the active group types linked to that area plus, via UNION ALL,
        /// every active group type that is not linked to any area. Without an area, returns all
        /// active types of the group.
        /// </summary>
        private void PreparaSQLGetListAtivosComGrupoEmpresarialDoContexto(long? IDAreaDeNegociacao, ISQLQuery oSQL) {
            // Both fragments stay empty when no area is given, so the final SQL is just the base
            // query over the group's active types.
            string tabelasPorArea = String.Empty;
            string uniaoTabelaSemVinculoArea = String.Empty;

            if (IDAreaDeNegociacao.HasValue) {
                // The area condition sits in the ON clause of the second join, so only
                // configurator links to the requested area keep a type in the first branch.
                tabelasPorArea = @"INNER JOIN PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO PVCTNV ON PTDN.IDPVTIPODENEGOCIACAO = PVCTNV.IDPVTIPODENEGOCIACAO
                                     INNER JOIN AREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO ANCTN ON ANCTN.IDPVCONFIGURADORTIPONEGOCIACAO = PVCTNV.IDPVCONFIGURADORTIPONEGOCIACAO AND ANCTN.IDAREADENEGOCIO = @IDAREADENEGOCIO";

                // This parameter is bound only in this branch, because only the joined fragment
                // refers to @IDAREADENEGOCIO.
                oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegociacao;

                // The second branch takes the same columns as the first, so the UNION lines up, and
                // keeps to the group's active types as the first does.
                uniaoTabelaSemVinculoArea = @"UNION ALL
                                SELECT " + this.GetStringPersistableAttributes("PTDN") + @"
                                FROM PVTIPODENEGOCIACAO PTDN
                                WHERE COALESCE(PTDN.ATIVO, 0) = 1
                                  AND PTDN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                  AND PTDN.IDPVTIPODENEGOCIACAO NOT IN
                                    (SELECT DISTINCT PTDN.IDPVTIPODENEGOCIACAO
                                     FROM PVTIPODENEGOCIACAO PTDN
                                     LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDN.IDUSUARIOCADASTRO
                                     INNER JOIN PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO PVCTNV ON PTDN.IDPVTIPODENEGOCIACAO = PVCTNV.IDPVTIPODENEGOCIACAO
                                     INNER JOIN AREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO ANCTN ON ANCTN.IDPVCONFIGURADORTIPONEGOCIACAO = PVCTNV.IDPVCONFIGURADORTIPONEGOCIACAO
                                     WHERE COALESCE(PTDN.ATIVO, 0) = 1
                                       AND PTDN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL)";
                               
            }

            // The area joins are spliced in after the USUARIO join and before WHERE, and the UNION
            // ALL part is appended after the WHERE. Example: area 7 with active types A (linked to
            // 7), B (linked only to area 9) and C (linked to no area). The first branch returns A.
            // The second branch returns C, while B is dropped because the NOT IN list holds every
            // type linked to any area.
            oSQL.SQL =
                        @"SELECT
	                                    " + this.GetStringPersistableAttributes("PTDN") + @"
                                FROM
	                                PVTIPODENEGOCIACAO PTDN
                                LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDN.IDUSUARIOCADASTRO
                                " + tabelasPorArea + @"
                                WHERE COALESCE(PTDN.ATIVO, 0) = 1
                                    AND PTDN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                " + uniaoTabelaSemVinculoArea;

            // A single binding serves every use of @IDGRUPOEMPRESARIAL: the base query, the union
            // branch and its subquery.
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        /// <summary>
        /// Returns every active type of the context's business group. This is the same set as
        /// GetListAtivosComGrupoEmpresarialDoContexto called with a null area.
        /// </summary>
        private void PreparaSQLGetListAtivosComGrupoEmpresarialDoContextoSemVinculoArea(ISQLQuery oSQL) {
            oSQL.SQL =
                        @"SELECT
	                                    " + this.GetStringPersistableAttributes("PTDN") + @"
                                FROM
	                                PVTIPODENEGOCIACAO PTDN
                                LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDN.IDUSUARIOCADASTRO
                                WHERE COALESCE(PTDN.ATIVO, 0) = 1
                                    AND PTDN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }



        /// <summary>
        /// Deletes by ID without first checking that the row exists. An ID with no row affects no
        /// rows.
        /// </summary>
        public void Excluir(long IDPVTipoDeNegociacao) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = @"DELETE FROM PVTIPODENEGOCIACAO WHERE IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO";

                oSQL.ParamByName["IDPVTIPODENEGOCIACAO"] = IDPVTipoDeNegociacao;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Returns active types across all groups, ordered by ID, optionally filtered by a
        /// substring of the description and capped in count. A null ATIVO is excluded, because the
        /// test is a plain ATIVO = 1.
        /// </summary>
        public List<PVTipoDeNegociacao> GetListAtivas(string IlikeNomeTipoDeNegociacao = null, int? Limit = null) {
            string strLimit = "";
            string filtroDescricao = null;
            // Null and the empty string both skip the description filter.
            if (IlikeNomeTipoDeNegociacao != null && IlikeNomeTipoDeNegociacao != "") {
                if (Contexto.Instance.ContextoWeb()) {
                    filtroDescricao = "%" + IlikeNomeTipoDeNegociacao + "%";
                    // The parameter variable is reused to hold the SQL fragment, while the search
                    // text moves to filtroDescricao. In a web context, "abc" becomes "%abc%" with
                    // ILIKE. Elsewhere it becomes "%ABC%" with LIKE UPPER(@DESCRICAO).
                    IlikeNomeTipoDeNegociacao = " AND T.DESCRICAO ILIKE @DESCRICAO";
                }
                else {
                    filtroDescricao = "%" + IlikeNomeTipoDeNegociacao.ToUpper() + "%";
                    IlikeNomeTipoDeNegociacao = " AND T.DESCRICAO LIKE UPPER(@DESCRICAO)";
                }
            }

            // Null and 0 both mean no cap. A Limit of 20 appends " LIMIT 20".
            if (Limit != null && Limit != 0) {
                strLimit = " LIMIT " + Limit.ToString();
            }


            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL =
                         @"SELECT " + this.GetStringPersistableAttributes("T") + @"
                               FROM PVTIPODENEGOCIACAO T
                                WHERE T.ATIVO = 1
                                      " + IlikeNomeTipoDeNegociacao + @"
                              ORDER BY T.IDPVTIPODENEGOCIACAO";

                // The limit is appended after ORDER BY so that LIMIT is the last clause.
                oSQL.SQL = oSQL.SQL + strLimit;

                // @DESCRICAO is bound only when the filter fragment was added to the SQL.
                if (filtroDescricao != null) {
                    oSQL.ParamByName["DESCRICAO"] = filtroDescricao;
                }

                return oSQL.Open<PVTipoDeNegociacao>();
            }
        }

        /// <summary>
        /// Only these five columns are read back into the entity. A null ATIVO counts as active
        /// here, so only an explicitly inactive or missing row gives no result.
        /// </summary>
        public PVTipoDeNegociacao GetPorID(long ID) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL =
                            @"SELECT 
                                DISTINCT IDPVTIPODENEGOCIACAO,
                                DESCRICAO,
                                CODIGO,
                                IDGRUPOEMPRESARIAL,
                                ATIVO                                                   
                             FROM 
                                PVTIPODENEGOCIACAO
                             WHERE 
                                IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO AND 
                                COALESCE(ATIVO, 1) = 1 ";

                oSQL.ParamByName["IDPVTIPODENEGOCIACAO"] = ID;

                return oSQL.OpenFirstOrDefault<PVTipoDeNegociacao>();
            }
        }

        /// <summary>
        /// Lists the context group's types, treating a null ATIVO as active. Only the six listed
        /// columns are selected, and DISTINCT removes identical rows.
        /// </summary>
        public List<PVTipoDeNegociacao> findTipoNegociacao() {
            bool vWebOrApp = false;
            string parte = (vWebOrApp) ? " (COALESCE(TIPONEGOCIACAO.CFOP, '') <> '') AND " : "";

            string strSql = string.Format(@"SELECT 
                                                     DISTINCT IDPVTIPODENEGOCIACAO,
                                                      DESCRICAO,
                                                      CODIGO,
                                                      DATAHORACADASTRO,
                                                      CATEGORIA, IDUSUARIOCADASTRO
                                                      FROM PVTIPODENEGOCIACAO
                                                WHERE {0} IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                                AND COALESCE(ATIVO, 1) = 1", parte);

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL =
                          strSql;

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<PVTipoDeNegociacao>();
            }
        }

    }
}
