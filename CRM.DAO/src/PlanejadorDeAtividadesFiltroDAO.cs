/*
 * Persists the filters that belong to an activity planner, where each row in
 * PLANEJADORDEATIVIDADESFILTRO carries its planner's IDPLANEJADORDEATIVIDADES. Reads, saves and
 * deletes of a single filter by its own ID are handed to the base class generic helpers, with
 * synchronous and Task-based variants side by side. The per-planner list and the per-planner
 * delete use hand-written SQL on the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PlanejadorDeAtividadesFiltroDAO : AbstractDAO<PlanejadorDeAtividadesFiltro>
    {
        public PlanejadorDeAtividadesFiltroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public PlanejadorDeAtividadesFiltro Get(long ID)
        {
            return this.GetGeneric(ID);
        }

        public async Task<PlanejadorDeAtividadesFiltro> GetAsync(long ID)
        {
            return await this.GetGenericAsync(ID);
        }

        public void Salvar(PlanejadorDeAtividadesFiltro PlanejadorDeAtividadesFiltro)
        {
            this.SaveChanges(PlanejadorDeAtividadesFiltro);
        }

        public async Task SalvarAsync(PlanejadorDeAtividadesFiltro PlanejadorDeAtividadesFiltro)
        {
            await this.SaveChangesAsync(PlanejadorDeAtividadesFiltro);
        }

        /// <summary>
        /// Works on the filter's own ID, whereas the method below works on the planner's ID and can
        /// touch many rows.
        /// </summary>
        public void Excluir(long ID)
        {
            this.Remove(ID);
        }

        public void ExcluirRemoveByIDPlanejadorDeAtividades(long IDPlanejadorDeAtividades)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Deletes every filter of one planner in a single statement. A planner with no
                // filters simply affects zero rows.
                oSQL.SQL = $"DELETE FROM PLANEJADORDEATIVIDADESFILTRO WHERE IDPLANEJADORDEATIVIDADES = @IDPLANEJADORDEATIVIDADES";
                oSQL.ParamByName["IDPLANEJADORDEATIVIDADES"] = IDPlanejadorDeAtividades;
                oSQL.ExecSQL();
            }
        }

        public List<PlanejadorDeAtividadesFiltro> GetListByIDPlanejadorDeAtividades(long IDPlanejadorDeAtividades)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The P alias given to GetStringPersistableAttributes matches the FROM alias.
                // There is no ORDER BY, so the filters come back in the database's order.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")} 
                              FROM PLANEJADORDEATIVIDADESFILTRO P 
                              WHERE P.IDPLANEJADORDEATIVIDADES = @IDPLANEJADORDEATIVIDADES";
                oSQL.ParamByName["IDPLANEJADORDEATIVIDADES"] = IDPlanejadorDeAtividades;
                return oSQL.Open<PlanejadorDeAtividadesFiltro>();
            }
        }

        public async Task<List<PlanejadorDeAtividadesFiltro>> GetListByIDPlanejadorDeAtividadesAsync(long IDPlanejadorDeAtividades)
        {
            // The await sits inside the using block, so the query object is disposed only after
            // the asynchronous read has finished.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")} 
                              FROM PLANEJADORDEATIVIDADESFILTRO P 
                              WHERE P.IDPLANEJADORDEATIVIDADES = @IDPLANEJADORDEATIVIDADES";
                oSQL.ParamByName["IDPLANEJADORDEATIVIDADES"] = IDPlanejadorDeAtividades;
                return await oSQL.OpenAsync<PlanejadorDeAtividadesFiltro>(false);
            }
        }
    }
}
