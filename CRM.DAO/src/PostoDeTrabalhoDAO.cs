/*
 * Reads and writes POSTODETRABALHO rows on top of the generic persistence inherited from
 * AbstractDAO. Each query method opens its own SQL query object from Contexto.Util on
 * TransactionDB inside a using block, fills in the SQL text and named parameters, and maps the
 * rows onto PostoDeTrabalho. Several listings are limited to the branch, and usually also the
 * business group, held in Contexto.Instance, so that context must be filled before they run.
 * Single-record reads, GetByListAsync, GetListByIDsUsuario and ExisteUsuarioVinculado apply no
 * such scope.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PostoDeTrabalhoDAO : AbstractDAO<PostoDeTrabalho>
    {
        public PostoDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Builds the shared single-row query used by Get(long?) and GetAsync. The ID filter is
        /// appended only when an ID is given.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPostoDeTrabalho = null)
        {
            // WHERE 1 = 1 lets each optional condition be appended as a plain AND clause, with no
            // check for whether it is the first one.
            oSQL.SQL = $@"SELECT " + GetStringPersistableAttributes() + @"
                            FROM  POSTODETRABALHO
                           WHERE 1 = 1 ";

            // With no ID the query stays unfiltered, and the caller gets whatever row the database
            // returns first.
            if (IDPostoDeTrabalho.HasValue)
            {
                oSQL.SQL += $@" AND  IDPOSTODETRABALHO = @IDPOSTODETRABALHO";
                oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalho;
            }
        }

        /// <summary>
        /// Matches IDPOSTODETRABALHO despite the parameter's name. A call with a long argument
        /// binds to Get(long) below, because an exact match beats the nullable conversion. A call
        /// with no argument or with null lands here and returns an arbitrary first row.
        /// </summary>
        public PostoDeTrabalho Get(long? IDJornadadetrabalho = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDJornadadetrabalho);
                return oSQL.OpenFirstOrDefault<PostoDeTrabalho>();
            }
        }
        /// <summary>
        /// Uses the base class's generic lookup by key instead of PreparaSQLGet.
        /// </summary>
        public PostoDeTrabalho Get(long IDPostoDeTrabalho)
        {
            return this.GetGeneric(IDPostoDeTrabalho); ;
        }
        /// <summary>
        /// Async form of the single-row read. The long is lifted to long? when passed to
        /// PreparaSQLGet, so the ID filter is always applied.
        /// </summary>
        public async Task<PostoDeTrabalho> GetAsync(long IDPostoDeTrabalho)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDPostoDeTrabalho);
                return await oSQL.OpenFirstOrDefaultAsync<PostoDeTrabalho>(false);
            }
        }
        public async Task Salvar(PostoDeTrabalho PostoDeTrabalho)
        {
            await this.SaveChangesAsync(PostoDeTrabalho);
        }

        public void Remover(long IDPostoDeTrabalho)
        {
            this.Remove(IDPostoDeTrabalho);
        }
        /// <summary>
        /// Finds active rows of the current branch whose description or abbreviation contains q,
        /// using case-insensitive ILIKE. The column list is written out by hand instead of taken
        /// from GetStringPersistableAttributes, so it must be kept in step with the entity.
        /// </summary>
        public List<PostoDeTrabalho> GetPostosDeTrabalhoPorDescricaoOuSigla(string q)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"
                                SELECT 
                                    IDPOSTODETRABALHO,
                                    IDUSUARIOCADASTRO,
                                    IDFILIAL,
                                    IDGRUPOEMPRESARIAL,
                                    CODIGO,
                                    DESCRICAO,
                                    SIGLA,
                                    DATAHORACADASTRO,
                                    ATIVIDADEFORAJORNADA,
                                    TERCEIRO,
                                    VALORHORASTECNICO,
                                    NIVELTECNICO,
                                    ATIVO,
                                    CHAVEERP
                                FROM POSTODETRABALHO
                                    WHERE (DESCRICAO ILIKE @Q OR SIGLA ILIKE @Q)
                                    AND ATIVO = 1
                                    AND IDFILIAL = {Contexto.Instance.IDFilial}";
                // Wraps q in wildcards for a substring match. For example, "SOL" becomes "%SOL%".
                // A null q concatenates as empty, so "%%" matches every non-null description or
                // abbreviation.
                oSQL.ParamByName["Q"] = "%" + q + "%";
                return oSQL.Open<PostoDeTrabalho>();
            }
        }

        /// <summary>
        /// Returns every row of the current branch and business group, active or not. The inner
        /// joins drop any row whose branch or group has no matching FILIAL or GRUPOEMPRESARIAL
        /// record.
        /// </summary>
        public List<PostoDeTrabalho> GetListFeriadoAtivo()
        {
            using (var Query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                Query.SQL = $@"SELECT PT.*
                              FROM POSTODETRABALHO PT
                                JOIN FILIAL F ON  PT.IDFILIAL = F.IDFILIAL
                                JOIN GRUPOEMPRESARIAL GE ON  PT.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
                            WHERE  PT.IDFILIAL = {Contexto.Instance.IDFilial}
                                AND PT.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}";


                return Query.Open<PostoDeTrabalho>();
            }
        }
        /// <summary>
        /// Returns active rows of the current branch and group whose DESCRICAO contains ilike,
        /// compared case-insensitively. The default "" becomes "%%", which matches every non-null
        /// description.
        /// </summary>
        public List<PostoDeTrabalho> GetAtivos(string ilike = "")
        {
            using (var Query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                Query.SQL = $@"SELECT {GetStringPersistableAttributes("PT")}
                              FROM POSTODETRABALHO PT
                            WHERE  PT.IDFILIAL = {Contexto.Instance.IDFilial}
                                AND PT.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                                AND ATIVO = 1 AND PT.DESCRICAO ILIKE @ILIKE";
                Query.ParamByName["ILIKE"] = "%" + ilike + "%";

                return Query.Open<PostoDeTrabalho>();
            }
        }


        /// <summary>
        /// Like GetAtivos, but compares uppercased text with LIKE and can also filter on
        /// NIVELTECNICO. ilike must not be null, because ToUpper is called on it.
        /// </summary>
        public List<PostoDeTrabalho> GetAtivosNivelTecnico(string ilike = "", int   nivel_Tecnico = -1)
        {
            using (var Query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

               String verificaNivel = "";

                // -1 is the sentinel for any level. For example, nivel_Tecnico = 2 appends " AND
                // PT.NIVELTECNICO = 2", while -1 leaves the level unfiltered.
                if (nivel_Tecnico != -1) {
                    verificaNivel += $@" AND PT.NIVELTECNICO = {nivel_Tecnico}";
                }
                Query.SQL = $@"SELECT {GetStringPersistableAttributes("PT")}
                              FROM POSTODETRABALHO PT
                            WHERE  PT.IDFILIAL = {Contexto.Instance.IDFilial}
                                AND PT.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                                AND ATIVO = 1 AND UPPER(PT.DESCRICAO) LIKE @ILIKE {verificaNivel}";
                // Uppercasing both the column and the pattern gives a case-insensitive match. For
                // example, "mec" becomes "%MEC%".
                Query.ParamByName["ILIKE"] = "%" + ilike.ToUpper() + "%";


                return Query.Open<PostoDeTrabalho>();
            }
        }

        /// <summary>
        /// Loads the rows whose IDs are in the array, with no branch or group scope. The array must
        /// not be null, because string.Join throws on null.
        /// </summary>
        public async Task<List<PostoDeTrabalho>> GetByListAsync(long[] IDsPostoDeTrabalho)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The IDs are joined into a literal IN list. For example, {3, 7} gives IN (3,7).
                // An empty array leaves the list empty.
                oSQL.SQL = $@"SELECT " + GetStringPersistableAttributes() + @"
                            FROM  POSTODETRABALHO
                           WHERE IDPOSTODETRABALHO IN (" + string.Join(",", IDsPostoDeTrabalho) + ") ";
                return await oSQL.OpenAsync<PostoDeTrabalho>(false);
            }
        }

        /// <summary>
        /// Returns active rows of the given branch that have at least one linked USUARIO. The inner
        /// join yields one result per linked user, so a row linked to two users comes back twice.
        /// </summary>
        public List<PostoDeTrabalho> GetListAtivosByIDFilial(long IDFilial, string ilike)
        {
            string where = string.Empty;
            // The description clause and its parameter are added together and only when ilike has
            // text. A null or empty ilike therefore skips the description filter.
            if (!string.IsNullOrEmpty(ilike))
            {
                where = " AND UPPER(PT.DESCRICAO) LIKE @DESCRICAO";
            }

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Unlike most listings here, the branch comes from the IDFilial argument rather
                // than from Contexto.Instance.
                oSQL.SQL = $@"SELECT " + GetStringPersistableAttributes("PT") + @"
                            FROM POSTODETRABALHO PT
                            INNER JOIN USUARIO U ON U.IDPOSTODETRABALHO = PT.IDPOSTODETRABALHO
                           WHERE PT.IDFILIAL = @IDFILIAL
                            AND PT.ATIVO = 1
                           " + where + "";
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                if (!string.IsNullOrEmpty(ilike))
                {
                    oSQL.ParamByName["DESCRICAO"] = "%" + ilike.ToUpper() + "%";
                }
                return oSQL.Open<PostoDeTrabalho>();
            }
        }

        /// <summary>
        /// Returns the active rows linked to any of the listed users, with no branch scope. Each
        /// matching user adds its own row, so users who share a row produce repeats. For example,
        /// ids {4, 9} gives IN (4, 9). A null or empty ilike skips the description filter.
        /// </summary>
        public List<PostoDeTrabalho> GetListByIDsUsuario(List<long> ids, string ilike = "")
        {
            string where = string.Empty;
            if (!string.IsNullOrEmpty(ilike))
            {
                where = " AND UPPER(PT.DESCRICAO) LIKE @DESCRICAO";
            }

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT " + GetStringPersistableAttributes("PT") + @"
                            FROM POSTODETRABALHO PT
                            INNER JOIN USUARIO U ON U.IDPOSTODETRABALHO = PT.IDPOSTODETRABALHO
                           WHERE U.IDUSUARIO IN (" + string.Join(", ", ids) + @")
                            AND PT.ATIVO = 1
                           " + where + "";
                if (!string.IsNullOrEmpty(ilike))
                {
                    oSQL.ParamByName["DESCRICAO"] = "%" + ilike.ToUpper() + "%";
                }
               
                return oSQL.Open<PostoDeTrabalho>();
            }
        }

        /// <summary>
        /// Returns true only when the row is active and at least one USUARIO points to it. An
        /// inactive row gives false even if users are linked to it.
        /// </summary>
        public bool ExisteUsuarioVinculado(long IDPostoDeTrabalhoResponsavel)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT PT.IDPOSTODETRABALHO
                            FROM POSTODETRABALHO PT
                            INNER JOIN USUARIO U ON U.IDPOSTODETRABALHO = PT.IDPOSTODETRABALHO
                           WHERE PT.IDPOSTODETRABALHO = @IDPOSTODETRABALHO
                            AND PT.ATIVO = 1";
         
                oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalhoResponsavel;
                return oSQL.OpenFirstOrDefault<PostoDeTrabalho>() != null;
            }
        }


        /// <summary>
        /// Lists active rows of the current branch and group that are free to join jornada
        /// IDJornadaDeTrabalho. Rows linked to any other jornada in force today are left out, and
        /// so are rows whose IDs are in listaJaInseridos. The text filter in Where is optional.
        /// listaJaInseridos must not be null, because its Count is read.
        /// </summary>
        public List<PostoDeTrabalho> GetListPostoDeTrabalhoSemJonadaVigente(string Where,List <long> listaJaInseridos, long IDJornadaDeTrabalho)
        {
            string where = string.Empty;
            if (!string.IsNullOrEmpty(Where))
            {
                where = " AND PT.DESCRICAO ILIKE @DESCRICAO";
            }
            string JaInseridos = string.Empty;

            // The NOT IN clause is added only when the list has IDs. For example, {5, 8} gives "
            // AND PT.IDPOSTODETRABALHO NOT IN (5,8)".
            if (listaJaInseridos.Count > 0)
            {
                JaInseridos = " AND PT.IDPOSTODETRABALHO NOT IN (" + string.Join(",", listaJaInseridos) + ")";
            }

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // In the subquery, both the jornada and the link must be in force today, and a
                // null end date counts as open-ended through COALESCE to CURRENT_DATE. The jornada
                // given as the argument is excluded from the subquery, so its own rows remain
                // available.
                oSQL.SQL = $@"SELECT 
                                " + GetStringPersistableAttributes("PT") + @"
                            FROM POSTODETRABALHO PT
                           WHERE PT.IDFILIAL = @FILIAL
                           AND PT.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                           AND PT.IDPOSTODETRABALHO NOT IN (
                                SELECT JP.IDPOSTODETRABALHO FROM JORNADADETRABALHOPOSTOSDETRABALHO JP
                                INNER JOIN JORNADADETRABALHO J ON J.IDJORNADADETRABALHO = JP.IDJORNADADETRABALHO
                                WHERE CURRENT_DATE BETWEEN J.DATAINICIOVIGENCIA AND COALESCE(J.DATAFIMVIGENCIA, CURRENT_DATE)
                                AND CURRENT_DATE BETWEEN JP.DATAINICIOVIGENCIA AND COALESCE(JP.DATAFIMVIGENCIA, CURRENT_DATE)
                                AND J.IDJORNADADETRABALHO <> @IDJORNADADETRABALHO
                            )
                           " + where + @"
                           " + JaInseridos + @"
                            AND PT.ATIVO = 1";

                // The branch and group go in as parameters here, while several other listings
                // interpolate them straight into the SQL.
                oSQL.ParamByName["FILIAL"] = Contexto.Instance.IDFilial;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDJORNADADETRABALHO"] = IDJornadaDeTrabalho;
                if (!string.IsNullOrEmpty(Where))
                {
                    oSQL.ParamByName["DESCRICAO"] = "%" + Where + "%";
                }
                return oSQL.Open<PostoDeTrabalho>();
            }
        }


    }
}
