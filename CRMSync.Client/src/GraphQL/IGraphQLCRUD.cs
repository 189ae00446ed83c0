/*
 * Declares per-entity server operations for SyncEntity types: fetching one record by id, paging
 * records changed since a date, and sending creates, updates and deletes by synchronization key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Models;

namespace CRMSync.Client.GraphQL
{
    public interface IGraphQLCrud : IDisposable
    {
        Task<T> GetOne<T>(long id) where T : SyncEntity;

        Task<IEnumerable<T>> Find<T>(DateTime from, int limit, int offset, bool withDependents = false) where T : SyncEntity;

        Task<OperationResult> SendCreate<T>(T entity) where T : SyncEntity;

        Task<OperationResult> SendUpdate<T>(T entity) where T : SyncEntity;

        Task<OperationResult> SendDelete<T>(Guid synchronizationkey) where T : SyncEntity;
    }
}
