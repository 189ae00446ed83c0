/*
 * Reads stage (Estagio) records from the ESTAGIO table. Each method opens a query object from
 * Contexto.Util on the DAO's TransactionDB, sets its SQL text and named parameters, and maps the
 * rows into an Estagio list or a single Estagio. Several queries limit rows to the company group
 * in Contexto.Instance.IDGrupoEmpresarial, so that value must be set before they run.
 * PreparaSQLGet builds one filtered query shared by the sync and async demonstrative-field
 * lookups, while Get and GetAsync hand off to the generic lookup of AbstractDAO. Each query object
 * is disposed by its using block after its results are read.
 */
using System.Collections.Generic;

using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EstagioDAO : AbstractDAO<Estagio>
    {
        #region Propriedades
        /// <summary>
        /// Stored from the constructor argument, which defaults to 0 when none is given.
        /// </summary>
        private readonly int LimitResult;
        #endregion

        /// <summary>
        /// Every argument is optional; the transaction and controller are passed straight to
        /// AbstractDAO, and only LimitResult is kept here.
        /// </summary>
        public EstagioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResult = 0) : base(TransactionDB, Controller)
        {
            this.LimitResult = LimitResult;
        }

        /// <summary>
        /// Lookup by primary key through the base class's generic reader; GetAsync below does the
        /// same asynchronously.
        /// </summary>
        public Estagio Get(long idEstagio) => GetGeneric(idEstagio);

        public async Task<Estagio> GetAsync(long idEstagio) => await GetGenericAsync(idEstagio);

        public Estagio GetEstagio(long IDEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The id is a long, so only its digits and sign are written into the SQL text,
                // while the company group is bound as a parameter.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM ESTAGIO
                                WHERE ESTAGIO.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                AND ESTAGIO.IDESTAGIO = {IDEstagio}";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                // Returns the first matching row, or the default value when the id does not exist
                // in the current company group.
                return oSQL.OpenFirstOrDefault<Estagio>();
            }
        }


        public List<Estagio> GetListByListIDEstagio(List<long> ListIDEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are joined with commas, so [3, 7] becomes "IN(3,7)"; an empty list
                // produces "IN()" with nothing inside.
                oSQL.SQL =  "SELECT " + GetStringPersistableAttributes() + @"
                                FROM ESTAGIO
                                WHERE ESTAGIO.IDESTAGIO IN(" + string.Join(",", ListIDEstagio) + ")";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Estagio>();
            }
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDSafra = null, bool apenasAtivos = true, bool apenasCampoDesmonstrativo = false)
        {
            // Always joins CULTURA; the SAFRA join and the flag filters below are appended in
            // order onto this base text.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM ESTAGIO 
                           INNER JOIN CULTURA ON CULTURA.IDCULTURA = ESTAGIO.IDCULTURA ";
            // A null IDSafra or -1 both mean no harvest filter; for example, IDSafra = 5 adds a
            // join that keeps only stages whose culture matches harvest 5's culture.
            if (IDSafra != null && IDSafra != -1)
            {
                oSQL.SQL += @" INNER JOIN SAFRA ON SAFRA.IDCULTURA = CULTURA.IDCULTURA
                                               AND SAFRA.IDSAFRA = @IDSAFRA ";
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
            }

            // The WHERE clause must follow the optional join and come before the flag filters,
            // because each filter begins with AND.
            oSQL.SQL += $" WHERE ESTAGIO.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";

            // COALESCE treats a NULL flag as 0, so rows with no value set are excluded just like
            // rows set to 0.
            if (apenasAtivos) oSQL.SQL += " AND COALESCE(ESTAGIO.ATIVO, 0) = 1 ";
            if (apenasCampoDesmonstrativo) oSQL.SQL += " AND COALESCE(ESTAGIO.CAMPODEMONSTRATIVO, 0) = 1 ";

            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        public List<Estagio> GetListPorSafraParaCampoDemonstrativo(long? IDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Both flags are true, so only stages that are active and marked for the
                // demonstrative field are returned.
                PreparaSQLGet(oSQL, IDSafra,true, true);

                return oSQL.Open<Estagio>();
            }
        }

        public async Task<List<Estagio>> GetByListAsync(long[] IDs)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Ids are joined with ", ", so [3, 7] gives "IN (3, 7)"; this query binds no
                // parameters and has no company-group condition.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM ESTAGIO 
                               WHERE IDESTAGIO IN ({string.Join(", ", IDs)})";

                return await oSQL.OpenAsync<Estagio>();
            }
        }

        public async Task<List<Estagio>> GetListPorSafraParaCampoDemonstrativoAsync(long? IDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same filters as the synchronous version, with the rows read asynchronously.
                PreparaSQLGet(oSQL, IDSafra, true, true);
            
                return await oSQL.OpenAsync<Estagio>();
            }
        }

        /// <summary>
        /// Obtem a lista de estágios ativos de acordo com a cultura informada
        /// </summary>
        /// <param name="IDCultura">ID da cultura que os estágios retornados pertencem</param>
        /// <returns>Lista de estágios encontrados de acordo com o filtro informado como parâmetro</returns>
        public List<Estagio> GetAtivosPorCultura(long IDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike PreparaSQLGet, this compares ATIVO = 1 directly without COALESCE and adds
                // no company-group condition.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM ESTAGIO WHERE ATIVO = 1 AND IDCULTURA = @IDCULTURA";
                oSQL.ParamByName["IDCULTURA"] = IDCultura;

                return oSQL.Open<Estagio>();
            }
        }


        /// <summary>
        /// Obtem a lista de estágios ativos de acordo com a cultura informada
        /// </summary>
        /// <param name="IDCultura">ID da cultura que os estágios retornados pertencem</param>
        /// <returns>Lista de estágios encontrados de acordo com o filtro informado como parâmetro</returns>
        public async Task<List<Estagio>> GetAtivosPorCulturaAsync(long IDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM ESTAGIO WHERE ATIVO = 1 AND IDCULTURA = @IDCULTURA";
                oSQL.ParamByName["IDCULTURA"] = IDCultura;

                return await oSQL.OpenAsync<Estagio>();
            }
        }
        /// <summary>
        /// Obtem uma lista com o estagio resumido + cultura + grupoempresarial
        /// </summary>
        public List<Estagio> GetListEstagios()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // USING(IDCULTURA) joins on the column both tables share; the culture description
                // is aliased culturadescricao so it stays separate from the stage's own DESCRICAO.
                oSQL.SQL = $@"SELECT E.IDESTAGIO, 
                                        E.DESCRICAO, 
                                        E.SIGLA,
                                        E.ATIVO, 
                                        E.IDGRUPOEMPRESARIAL,
                                        C.IDCULTURA,
                                        C.DESCRICAO culturadescricao,
                                        E.CAMPODEMONSTRATIVO,
                                        E.OBSERVACAO
                                   FROM ESTAGIO E
                                  INNER JOIN CULTURA C USING(IDCULTURA)
                                  WHERE E.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                  ORDER BY IDESTAGIO";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<Estagio>();
            }
        }

        public List<Estagio> GetEstagioByIDCulturaRecente(long IDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Returns only the active stages of one culture, with the largest IDESTAGIO first
                // because of the descending order.
                oSQL.SQL = $@"SELECT E.IDESTAGIO, 
                                        E.DESCRICAO, 
                                        E.SIGLA,
                                        E.ATIVO, 
                                        E.IDGRUPOEMPRESARIAL,
                                        E.IDCULTURA,
                                        E.CAMPODEMONSTRATIVO,
                                        E.OBSERVACAO
                                   FROM ESTAGIO E
                                  WHERE E.IDCULTURA = @IDCULTURA
                                    AND E.ATIVO = 1
                                  ORDER BY IDESTAGIO DESC";
                oSQL.ParamByName["IDCULTURA"] = IDCultura;

                return oSQL.Open<Estagio>();
            }
        }
    }
}
