/*
 * Work item for one entity table: its type, table name and sync control row, a thread-safe queue
 * of entity batches, and two flags.
 */
using CRM.Entidades.entidades;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace CRMSync.Client.Models
{
    public class WorkerData
    {
        public Type EntityType { get; set; }
        public DCTableName DCTableName { get; set; }

        public ControleSincronizacao ControleSincronizacao { get; set; }

        public ConcurrentQueue<IEnumerable<object>> Entities { get; set; }

        public bool ConsultaFinalizada { get; set; }

        public bool FirstTime { get; set; }
    }
}
