/*
 * Reads and saves the destination-state rows of a price table. A lookup by ID goes through the
 * base GetGeneric. The two list queries return every row or only the rows of one price table, and
 * both sort by IDPVTABELAPRECOUFDESTINO, so callers get the same order each time. Salvar and
 * SalvarAsync work in the same way: when the existence check reports the row absent, they take the
 * registration time and user from Contexto.Instance and then hand the entity to the base save.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVTabelaPrecoUFDestinoDAO : AbstractDAO<PVTabelaPrecoUFDestino>
    {
        public PVTabelaPrecoUFDestinoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public PVTabelaPrecoUFDestino Get(long ID)
        {
            return GetGeneric(ID);
        }

        public List<PVTabelaPrecoUFDestino> GetPVTabelaPrecoUFDestinos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ORDER BY column comes from nameof on the entity property, so that property
                // name must equal the database column name, and renaming it changes the SQL.
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVTABELAPRECOUFDESTINO P 
                              ORDER BY P.{nameof(PVTabelaPrecoUFDestino.IDPVTABELAPRECOUFDESTINO)}";
                return oSQL.Open<PVTabelaPrecoUFDestino>();
            }
        }

        public List<PVTabelaPrecoUFDestino> GetListByPVTabelaPreco(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPrecoUFDestino>();
            }
        }

        public async Task<List<PVTabelaPrecoUFDestino>> GetListByPVTabelaPrecoAsync(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoUFDestino>();
            }
        }

        private void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVTABELAPRECOUFDESTINO P 
                               WHERE P.IDPVTABELAPRECO = @IDPVTABELAPRECO
                              ORDER BY P.{nameof(PVTabelaPrecoUFDestino.IDPVTABELAPRECOUFDESTINO)}";
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
        }

        /// <summary>
        /// The time and user are set only for an entity not found yet, so an existing row keeps the
        /// creator values it already carries.
        /// </summary>
        public void Salvar(PVTabelaPrecoUFDestino PVTabelaPrecoUFDestino)
        {
            if (!GetGenericExists(PVTabelaPrecoUFDestino))
            {
                PVTabelaPrecoUFDestino.Datahoracadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoUFDestino.idusuariocadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(PVTabelaPrecoUFDestino);
        }

        /// <summary>
        /// The existence check is awaited before the stamping, so the choice rests on its result.
        /// This method sets the same two fields as Salvar, and a change to one should be made in
        /// the other too.
        /// </summary>
        public async Task SalvarAsync(PVTabelaPrecoUFDestino PVTabelaPrecoUFDestino)
        {
            if (!await GetGenericExistsAsync(PVTabelaPrecoUFDestino))
            {
                PVTabelaPrecoUFDestino.Datahoracadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoUFDestino.idusuariocadastro = Contexto.Instance.IDUsuario;
            }

            await SaveChangesAsync(PVTabelaPrecoUFDestino);
        }
    }
}
