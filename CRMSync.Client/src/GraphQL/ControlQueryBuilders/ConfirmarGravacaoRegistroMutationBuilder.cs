/*
 * Builds the confirmarGravacaoRegistro mutation text. It sends a table id and a list of GUID keys,
 * and asks for message and success.
 */
using System;
using System.Collections.Generic;
using CRM.Entidades.sincronizador;
using CRMSync.Common.GraphQL;
using CRMSync.Common.Models;
using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class ConfirmarGravacaoRegistroMutationBuilder
    {
        private readonly long idTable;
        private readonly IEnumerable<Guid> keys;

        public ConfirmarGravacaoRegistroMutationBuilder(long idTable, IEnumerable<Guid> keys)
        {
            this.idTable = idTable;
            this.keys = keys;
        }

        public string Build()
        {
            // Joining with "," between quotes makes each key its own string, so keys a and b
            // become ["a","b"]; an empty sequence yields [""].
            var keysJoined = string.Join("\",\"", keys);

            return $"mutation {{ result: confirmarGravacaoRegistro(confirmData: {{ idtable: {idTable}, keys: [\"{keysJoined}\"] }} ) {{ message, success }} }}";
        }
    }
}
