/*
 * Stores and reads the condition ranges attached to a rule step (REGRAETAPAFAIXACONDICAO rows).
 * Single-record load, save and delete go through the generic base class. The list methods select
 * every range whose IDREGRAETAPA matches the given step, with no ordering and no validity filter.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraEtapaFaixaCondicaoDAO : AbstractDAO<RegraEtapaFaixaCondicao>
    {
        /// <summary>
        /// TransactionDB and Controller are passed to the base class as they are, and both default
        /// to null.
        /// </summary>
        public RegraEtapaFaixaCondicaoDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null,
            int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }
        
        public RegraEtapaFaixaCondicao Get(long IDRegraEtapaFaixaCondicao)
        {
            return GetGeneric(IDRegraEtapaFaixaCondicao);
        }

        public void Salvar(RegraEtapaFaixaCondicao RegraEtapaFaixaCondicao)
        {
            SaveChanges(RegraEtapaFaixaCondicao);
        }

        public void Excluir(long IDRegraEtapaFaixaCondicao)
        {
            Remove(IDRegraEtapaFaixaCondicao);
        }
        
        /// <summary>
        /// The synchronous and async list methods build the same statement and bind the same
        /// parameter. A change to one has to be copied to the other, or they will return different
        /// rows for the same step.
        /// </summary>
        public List<RegraEtapaFaixaCondicao> GetListRegraEtapaFaixaCondicao(long IDRegraEtapa)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT " + GetStringPersistableAttributes("FC") + @"
                               FROM REGRAETAPAFAIXACONDICAO FC
                               WHERE FC.IDREGRAETAPA = @IDREGRAETAPA";

                SQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

                return SQL.Open<RegraEtapaFaixaCondicao>();
            }
        }

        public async Task<List<RegraEtapaFaixaCondicao>> GetListRegraEtapaFaixaCondicaoAsync(long IDRegraEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("FC") + @"
                               FROM REGRAETAPAFAIXACONDICAO FC
                               WHERE FC.IDREGRAETAPA = @IDREGRAETAPA";

                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

                return await oSQL.OpenAsync<RegraEtapaFaixaCondicao>();
            }
        }
    }
}
