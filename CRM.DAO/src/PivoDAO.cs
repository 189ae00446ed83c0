/*
 * Reads, saves and removes Pivo records. Each method either builds a SELECT over PIVO in its own
 * disposed ISQLQuery or passes straight through to the base class's GetGeneric, SaveChanges or
 * Remove helpers.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PivoDAO : AbstractDAO<Pivo>
    {
        public PivoDAO(ITransactionDB TransactionDB = null,
                                 DralaTraController Controller = null,
                                 int LimitResultados = 0) :
                                    base(TransactionDB, Controller) { }

        public List<Pivo> GetPivos()
        {
             using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
             {
                 // No WHERE clause, so this returns every PIVO row, ordered by MARCA ascending.
                 oSQL.SQL = @"SELECT
	                        " + this.GetStringPersistableAttributes() + @"
                             FROM PIVO ORDER BY MARCA ASC";
                 return oSQL.Open<Pivo>();
             }
        }

        public Pivo GetPivo(long IdPivo)
        {
            return GetGeneric(IdPivo);
        }

        public async Task<Pivo> GetAsyncPivos(long IdPivo)
        {
            return await this.GetGenericAsync(IdPivo);
        }

        public void Salvar(Pivo _Pivo)
        {
            this.SaveChanges(_Pivo);
        }

        /// <summary>
        /// Awaits the base SaveChangesAsync, so its exceptions reach the caller's await.
        /// </summary>
        public async Task SalvarAsync(Pivo _Pivo)
        {
            await this.SaveChangesAsync(_Pivo);
        }

        /// <summary>
        /// Takes the id, not the entity, and passes it to the base Remove.
        /// </summary>
        public void Excluir(long _Pivo)
        {
            this.Remove(_Pivo);
        }

        /// <summary>The pivots on the site; with Proprio only the producer's own (a pivot not marked counts as own).</summary>
        public async Task<List<Pivo>> GetListPorLocalAsync(long IDLocal, bool Proprio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The Proprio filter is added as fixed text, while IDLOCAL stays a bound
                // parameter. A row with PROPRIO 0 is dropped, and one with 1 or null is kept.
                // Results are ordered by NOME, unlike GetPivos.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                               FROM PIVO
                              WHERE IDLOCAL = @IDLOCAL " + (Proprio ? " AND COALESCE(PROPRIO, 1) = 1 " : "") + @"
                              ORDER BY NOME";
                oSQL.ParamByName["IDLOCAL"] = IDLocal;
                return await oSQL.OpenAsync<Pivo>();
            }
        }
    }
}
