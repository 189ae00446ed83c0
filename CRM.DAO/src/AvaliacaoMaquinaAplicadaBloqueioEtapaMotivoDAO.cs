/*
 * Reads, saves and deletes AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo rows. Single-row get, save
 * and delete are handed to the AbstractDAO base, while the list queries build their own SELECT
 * statements. Each list query opens a new ISQLQuery bound to the DAO's TransactionDB, sets its SQL
 * text and parameter, and maps the rows to entities with Open or OpenAsync. The using block then
 * disposes the query. The sync and async lists by the row's own key share one preparation method,
 * so both run the same SQL.
 */
using System;
using System.Collections.Generic;

using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoMaquinaAplicadaBloqueioEtapaMotivoDAO : AbstractDAO<AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo>
    {
        /// <summary>
        /// The optional TransactionDB goes to the base and is later passed to each ISQLQuery this
        /// class creates, so these queries run inside it.
        /// </summary>
        public AvaliacaoMaquinaAplicadaBloqueioEtapaMotivoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {

        }

        public AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo Get(long IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo)
        {
            return GetGeneric(IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo);
        }

        public async Task<AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo> GetAsync(long IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo)
        {
            return await GetGenericAsync(IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo);
        }

        /// <summary>
        /// Filters on the parent key IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA rather than the row's
        /// own key, so it returns every motivo row linked to that parent. The column list comes
        /// from GetStringPersistableAttributes, keeping the SELECT aligned with the entity's
        /// persisted attributes.
        /// </summary>
        public async Task<List<AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo>> GetListByIDAvaliacaoMaquinaAplicadaBloqueioEtapaAsync(long IDAvalicaoMaquinaAplicadaBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM AVALIACAOMAQUINAAPLICADABLOQUEIOETAPAMOTIVO
                               WHERE IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA = @IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA";
                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA"] = IDAvalicaoMaquinaAplicadaBloqueioEtapa;
                return await oSQL.OpenAsync<AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo>();
            }
        }

        public async Task SalvarAsync(AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo)
        {
            await SaveChangesAsync(AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo);
        }

        /// <summary>
        /// Unlike Get, this returns a List that Open builds from every row whose own key equals the
        /// given ID.
        /// </summary>
        public List<AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo> GetListAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo(long IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo(IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo, oSQL);
                return oSQL.Open<AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo>();
            }
        }

        public async Task<List<AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo>> GetListAvaliacaoMaquinaAplicadaBloqueioEtapaMotivoAsync(long IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo(IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo, oSQL);
                return await oSQL.OpenAsync<AvaliacaoMaquinaAplicadaBloqueioEtapaMotivo>();
            }
        }

        /// <summary>
        /// Only sets the SQL text and the named parameter on the caller's query. The caller owns
        /// oSQL, runs it afterwards and disposes it.
        /// </summary>
        private void PreparaSQLGetListAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo(long IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM AVALIACAOMAQUINAAPLICADABLOQUEIOETAPAMOTIVO
                           WHERE IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPAMOTIVO = @IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPAMOTIVO";
            oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPAMOTIVO"] = IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo;
        }

        /// <summary>
        /// Deletion by key is left entirely to the base Remove.
        /// </summary>
        public void Excluir(long IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo)
        {
            Remove(IDAvaliacaoMaquinaAplicadaBloqueioEtapaMotivo);
        }
    }
}
