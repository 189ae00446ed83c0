/*
 * Builds the confirmarRemocaoRegistro mutation text. It carries the table id and the confirmed
 * GUID keys, and selects message and success.
 */
using System;
using System.Collections.Generic;
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Models;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class ConfirmarRemocaoRegistroMutationBuilder
    {
        private readonly long idTable;
        private readonly IEnumerable<Guid> keys;

        public ConfirmarRemocaoRegistroMutationBuilder(long idTable, IEnumerable<Guid> keys)
        {
            this.idTable = idTable;
            this.keys = keys;
        }

        public string Build()
        {
            // Each GUID ends up quoted separately once the outer quotes are added, so three keys
            // give three array entries; no keys give one empty string entry.
            var keysJoined = string.Join("\",\"", keys);

            return $"mutation {{ result: confirmarRemocaoRegistro(confirmData: {{ idtable: {idTable}, keys: [\"{keysJoined}\"] }} ) {{ message, success }} }}";
        }
    }
}
