/*
 * Produces permanent long key values by asking the database for the next value of a named sequence
 * each time an entity is added. PostgreEntityMappingConfiguration attaches it to properties that
 * carry PostgreSequenceAttribute.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.ValueGeneration;

namespace CRMSync.Data.Generators
{
    public class SequenceValueGenerator : ValueGenerator<long>
    {
        private string _sequenceName;

        public SequenceValueGenerator(string sequenceName)
        {
            _sequenceName = sequenceName;
        }

        /// <summary>
        /// False tells EF Core that the generated value is final and is written to the database as
        /// it is.
        /// </summary>
        public override bool GeneratesTemporaryValues => false;

        public override long Next(EntityEntry entry)
        {
            long ret;
            using (var command = entry.Context.Database.GetDbConnection().CreateCommand())
            {
                command.CommandText = "SELECT NEXTVAL(@sequenceName)";
                var parameter = command.CreateParameter();
                parameter.ParameterName = "sequenceName";
                parameter.Value = _sequenceName;
                command.Parameters.Add(parameter);
                entry.Context.Database.OpenConnection();
                using (var result = command.ExecuteReader()) {
                    // NEXTVAL returns one row with one value, so only the first column of the
                    // first row is read.
                    result.Read();
                    ret = result.GetInt64(0);
                }
                entry.Context.Database.CloseConnection();
            }
            return ret;
        }
    }
}
