/*
 * Lists events (Evento) of one business group, optionally narrowed to those with a given partner
 * among the guests and, in the synchronous form, to those with a given receptionist user. Filters
 * are appended to a base SELECT and bound only when their argument is non-null.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EventoDAO : AbstractDAO<Evento>
    {
        public EventoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) 
        { 
        }
        
        public List<Evento> GetListByIDGrupoEmpresarial(long IDGrupoEmpresarial, long? IDParceiro, long? IDUsuarioRecepcionista = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The LEFT JOINs can produce one row per guest and receptionist combination for a
                // single event; DISTINCT folds those back to one row per event.
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("E")}
                                FROM EVENTO E
                                LEFT JOIN EVENTOCONVIDADO EC ON E.IDEVENTO = EC.IDEVENTO
                                LEFT JOIN EVENTOUSUARIORECEPCIONISTA EUR ON E.IDEVENTO = EUR.IDEVENTO
                                WHERE E.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                // Filtering on EC in WHERE drops events with no guest rows once IDParceiro is
                // given, so the left join then acts like an inner join.
                if (IDParceiro != null)
                {
                    oSQL.SQL += " AND EC.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                }
                // Likewise, a receptionist filter keeps only events that have that user among
                // their receptionists.
                if (IDUsuarioRecepcionista != null)
                {
                    oSQL.SQL += " AND EUR.IDUSUARIO = @IDUSUARIORECEPCIONISTA";
                    oSQL.ParamByName["IDUSUARIORECEPCIONISTA"] = IDUsuarioRecepcionista;
                }
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;

                return oSQL.Open<Evento>();
            }
        }
        
        /// <summary>
        /// Async form of GetListByIDGrupoEmpresarial with no receptionist filter and no
        /// EVENTOUSUARIORECEPCIONISTA join.
        /// </summary>
        public async Task<List<Evento>> GetListByIDGrupoEmpresarialAsync(long IDGrupoEmpresarial, long? IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("E")}
                                FROM EVENTO E
                                LEFT JOIN EVENTOCONVIDADO EC ON E.IDEVENTO = EC.IDEVENTO
                                WHERE E.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                if (IDParceiro != null)
                {
                    oSQL.SQL += " AND EC.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                }
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;

                // Disposal of the query waits until the awaited read completes, because the await
                // is inside the using block.
                return await oSQL.OpenAsync<Evento>(false);
            }
        }
    }
}
