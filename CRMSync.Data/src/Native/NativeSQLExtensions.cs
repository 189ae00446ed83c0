/*
 * Extension methods over ADO.NET: one fills a new object from the current row of a data reader by
 * matching column names to property names, and the other adds a named parameter to a command.
 * ReadToObject only reads the row the reader is on, so the caller must call Read first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

using CRMSync.Common.Reflections;

namespace CRMSync.Data.Native
{
    public static class NativeSQLExtensions
    {
        public static T ReadToObject<T>(this IDataReader reader, IDictionary<string, string> mappings = null)
            where T : class
        {
            var type = typeof(T);

            // Nullable properties are unwrapped so the converter gets the base type, for example
            // int for an int? property.
            var properties = TypeUtils.GetProperties(type)
                .Select(propertyInfo => new
                {
                    PropertyInfo = propertyInfo,
                    Type = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType
                })
                .ToList();

            var instance = (T)TypeUtils.CreateInstance(type);

            foreach (KeyValuePair<string, string> mapping in mappings)
            {
                var name = mapping.Value;

                object value = null;

                try
                {
                    // Matching is case-sensitive. If no property has that name, First throws and
                    // the catch reports the column name.
                    var property = properties.First(p => p.PropertyInfo.Name.Equals(mapping.Value));

                    value = SQLValueConverter.GetValue(reader, name, property.Type);

                    property.PropertyInfo.SetValue(instance, value, null);
                }
                catch (Exception e)
                {
                    throw new Exception($"Erro ao executar obter a coluna {name}", e);
                }
            }

            return instance;
        }

        public static void AddParameter(this IDbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();

            parameter.ParameterName = name;
            // A null value is sent as DBNull.Value, which ADO.NET uses for SQL NULL.
            parameter.Value = value ?? DBNull.Value;

            command.Parameters.Add(parameter);
        }
    }
}
