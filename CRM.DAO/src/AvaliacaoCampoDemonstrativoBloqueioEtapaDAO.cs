/*
 * Reads, saves and deletes rows of AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA on top of the generic
 * AbstractDAO, which supplies the lookups by ID, the existence checks, saving and removal. Each
 * custom query opens its own SQL query object on the DAO's transaction, binds named parameters and
 * maps the rows back onto the entity. Saving sets the creation date and user only for records not
 * yet stored.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.enums;
using System;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoCampoDemonstrativoBloqueioEtapaDAO : AbstractDAO<AvaliacaoCampoDemonstrativoBloqueioEtapa>
    {
        public AvaliacaoCampoDemonstrativoBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        #region GETS

        public async Task<AvaliacaoCampoDemonstrativoBloqueioEtapa> GetAsync(long IDAvaliacaoCampoDemonstrativoBloqueioEtapa)
        {
            return await GetGenericAsync(IDAvaliacaoCampoDemonstrativoBloqueioEtapa);
        }

        /// <summary>
        /// Builds a temporary entity that carries only the ID, so the generic existence check can
        /// look it up by its key.
        /// </summary>
        public async Task<bool> GetExists(long IDAvaliacaoCampoDemonstrativoBloqueioEtapa)
        {
            return await GetGenericExistsAsync(new AvaliacaoCampoDemonstrativoBloqueioEtapa() { IDAvaliacaoCampoDemonstrativoBloqueioEtapa = IDAvaliacaoCampoDemonstrativoBloqueioEtapa });
        }

        public AvaliacaoCampoDemonstrativoBloqueioEtapa Get(long IDAvaliacaoCampoDemonstrativoBloqueioEtapa)
        {
            return GetGeneric(IDAvaliacaoCampoDemonstrativoBloqueioEtapa);
        }

        public List<AvaliacaoCampoDemonstrativoBloqueioEtapa> GetListPendentesByAvaliacaoCampoDemonstrativo(AvaliacaoCampoDemonstrativoBloqueioEtapaSituacao SituacaoAvaliacaoCampoDemonstrativo, long[] IDsQuestionarioAplicadoCampoDemonstrativo)
        {
            // An empty ID array returns an empty list without running a query, because the IN
            // clause below would otherwise be empty, which is not valid SQL.
            if (IDsQuestionarioAplicadoCampoDemonstrativo.Length == 0)
                return new List<AvaliacaoCampoDemonstrativoBloqueioEtapa>();
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var parametros = new List<string>();
                // Creates one named placeholder per ID, so three IDs give IN
                // (@IDQUESTIONARIOAPLICADO0, @IDQUESTIONARIOAPLICADO1, @IDQUESTIONARIOAPLICADO2).
                // The binding loop below uses the same index, so both loops must build the names
                // the same way.
                for (int i = 0; i < IDsQuestionarioAplicadoCampoDemonstrativo.Length; i++)
                    parametros.Add("@IDQUESTIONARIOAPLICADO" + i);

                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("BLO") + @"
                                FROM AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA BLO
                                WHERE BLO.SITUACAO = @SITUACAO
                                 AND BLO.IDQUESTIONARIOGERALAPLICADO IN (" + string.Join(", ", parametros) + ")";
                // The situation enum is bound as its integer value for the SITUACAO comparison.
                oSQL.ParamByName["SITUACAO"] = (int)SituacaoAvaliacaoCampoDemonstrativo;
                for (int i = 0; i < IDsQuestionarioAplicadoCampoDemonstrativo.Length; i++)
                    oSQL.ParamByName["IDQUESTIONARIOAPLICADO" + i] = IDsQuestionarioAplicadoCampoDemonstrativo[i];

                return oSQL.Open<AvaliacaoCampoDemonstrativoBloqueioEtapa>();
            }
        }

        public async Task<List<AvaliacaoCampoDemonstrativoBloqueioEtapa>> GetListByAvaliacaoCampoDemonstrativoAsync(long IDQuestionarioGeralAplicado)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Returns every block row for one applied questionnaire, whatever its situation,
                // unlike the situation-filtered list above.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("BLO") + @"
                                FROM AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA BLO
                               WHERE BLO.IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO";
                oSQL.ParamByName["IDQuestionarioGeralAplicado"] = IDQuestionarioGeralAplicado;
                return await oSQL.OpenAsync<AvaliacaoCampoDemonstrativoBloqueioEtapa>();
            }
        }

        #endregion GETS

        #region EXISTS

        #endregion EXISTS

        #region SALVAR

        public async Task SalvarAsync(AvaliacaoCampoDemonstrativoBloqueioEtapa AvaliacaoCampoDemonstrativoBloqueioEtapa)
        {
            // The date and user are set only when the record does not exist yet, so later saves
            // keep the original stamp. An existing record is saved with whatever values it already
            // carries.
            if (!GetGenericExists(AvaliacaoCampoDemonstrativoBloqueioEtapa))
            {
                AvaliacaoCampoDemonstrativoBloqueioEtapa.DataHora = Contexto.Instance.DataHoraAtual;
                AvaliacaoCampoDemonstrativoBloqueioEtapa.IDUsuario = Contexto.Instance.IDUsuario;
            }
            await SaveChangesAsync(AvaliacaoCampoDemonstrativoBloqueioEtapa);
        }


        #endregion SALVAR

        #region REMOVER

        public void Excluir(long IDAvaliacaoCampoDemonstrativoBloqueioEtapa)
        {
            Remove(IDAvaliacaoCampoDemonstrativoBloqueioEtapa);
        }

        #endregion REMOVER

        #region INDIVIDUAIS

        /// <summary>
        /// Returns the login of a user who recorded a block for the given applied questionnaire, in
        /// DESCRICAOAPROVADOR, together with that row's DATAHORA. The joins use USING on the shared
        /// IDUSUARIO and IDQUESTIONARIOGERALAPLICADO columns. With LIMIT 1 and no ORDER BY, the
        /// database decides which matching row is returned when there are several.
        /// </summary>
        public AvaliacaoCampoDemonstrativoBloqueioEtapa GetAprovador(long IDQuestionarioGeralAplicado)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT 
                              U.LOGIN as DESCRICAOAPROVADOR,
                              CDE.DATAHORA AS DATAHORA
                              FROM USUARIO U
                              JOIN AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA CDE USING(IDUSUARIO)
                              JOIN QUESTIONARIOGERALAPLICADO CD USING(IDQUESTIONARIOGERALAPLICADO)
                              WHERE IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO LIMIT 1";
                oSQL.ParamByName["IDQuestionarioGeralAplicado"] = IDQuestionarioGeralAplicado;
                return oSQL.OpenFirstOrDefault<AvaliacaoCampoDemonstrativoBloqueioEtapa>();
            }
        }



        #endregion INDIVIDUAIS
    }
}
