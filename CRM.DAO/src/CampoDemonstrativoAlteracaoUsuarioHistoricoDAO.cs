/*
 * Lists the change-history rows recorded for one demonstrative field, each enriched with a user
 * name taken through a join. The name comes from the field's IDUSUARIOCADASTRO on
 * CAMPODEMONSTRATIVO, so every row returned for one field carries the same USUARIOCADASTRO value.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CampoDemonstrativoAlteracaoUsuarioHistoricoDAO : AbstractDAO<CampoDemonstrativoAlteracaoUsuarioHistorico>
    {
        public CampoDemonstrativoAlteracaoUsuarioHistoricoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<CampoDemonstrativoAlteracaoUsuarioHistorico> GetListByIDCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Passing "C" to GetStringPersistableAttributes matches the alias given to the
                // history table in FROM. The inner joins drop history rows whose field, or that
                // field's user, has no matching row.
                oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes("C")},
                                    U.NOME AS USUARIOCADASTRO
                             FROM
                                 CAMPODEMONSTRATIVOALTERACAOUSUARIOHISTORICO C
                             INNER JOIN CAMPODEMONSTRATIVO CD ON CD.IDCAMPODEMONSTRATIVO = C.IDCAMPODEMONSTRATIVO
                             INNER JOIN USUARIO U ON U.IDUSUARIO = CD.IDUSUARIOCADASTRO
                             WHERE
                                 C.IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;
                return oSQL.Open<CampoDemonstrativoAlteracaoUsuarioHistorico>();
            }
        }
    }
}
