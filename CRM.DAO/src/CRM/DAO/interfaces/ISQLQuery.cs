/*
 * Disposable query contract: set SQL and the named values in ParamByName, then run ExecSQL for a
 * count or Open, OpenAsync or OpenFirstOrDefault to map rows into T. It also creates sequences and
 * validates sync models.
 */
using CRM.DAO.contexto;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.interfaces
{
    public interface ISQLQuery : IDisposable
    {
        String SQL { get; set; }
        Dictionary<string, object> ParamByName { get; set; }
        int ExecSQL();
        int ExecSQL<T>();

        int CreateSequence();

        List<T> Open<T>() where T : new();
        Task<List<T>> OpenAsync<T>(Boolean auto = false) where T : new();
        T OpenFirstOrDefault<T>() where T : new();
        Task<T> OpenFirstOrDefaultAsync<T>(Boolean auto = false) where T : new();

        void ClearAll();

        void ClearParameters();

        void ValidateSyncModel(int syncVersion, IDbContextOptionsBuilderDC IDbContextOptionsBuilderDC);
        void ValidateSyncContext(int syncVersion);
    }
}
