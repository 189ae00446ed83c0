/*
 * Runs a raw SQL text query on the context's connection and turns each row into a new T.
 * Parameters are bound by name from the dictionary. GetColumnMappings builds the
 * column-to-property map once per call, and LoadRecord then copies each non-null column of a row
 * onto a fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using CRMSync.Common.Reflections;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace CRMSync.Data.Extensions
{
    public static class DatabaseFacadeExtensions
    {
        public static List<T> RawSqlQuery<T>(this DatabaseFacade databaseFacade, string sqlQuery, Dictionary<string, object> parameters)
        {
            using (var cmd = databaseFacade.GetDbConnection().CreateCommand()) {
                cmd.CommandText = sqlQuery;
                cmd.CommandType = CommandType.Text;

                if (parameters != null && parameters.Any()) {
                    foreach (var param in parameters) {
                        var parameter = cmd.CreateParameter();
                        parameter.ParameterName = param.Key;
                        // Null values are sent as DBNull.Value, because ADO.NET parameters
                        // represent SQL NULL with DBNull rather than null.
                        parameter.Value = param.Value ?? DBNull.Value;
                        cmd.Parameters.Add(parameter);
                    }
                }

                // The command was created from the context's connection, which has to be open
                // before ExecuteReader can run.
                databaseFacade.OpenConnection();
                using (var result = cmd.ExecuteReader()) {
                    var columnMappings = GetColumnMappings<T>();

                    List<T> entities = new List<T>();
                    T entity = default(T);
                    while (result.Read()) {
                        entity = LoadRecord<T>(result, columnMappings);
                        entities.Add(entity);
                    }

                    return entities;
                }
            }
        }

        private static T LoadRecord<T>(DbDataReader result, Dictionary<string, PropertyInfo> columnMappings)
        { 
            var entity = Activator.CreateInstance<T>();
            foreach (string key in columnMappings.Keys) {
                // NULL columns are skipped, so the property keeps the value the parameterless
                // constructor gave it. The raw value is assigned without conversion, so its
                // runtime type must fit the property type.
                if (!object.Equals(result[key], DBNull.Value)) {
                    columnMappings[key].SetValue(entity, result[key], null);
                }
            }

            return entity;
        }

        private static Dictionary<string, PropertyInfo> GetColumnMappings<T>()
        {
            Dictionary<string, PropertyInfo> columnMappings = new Dictionary<string, PropertyInfo>();
            foreach (var property in TypeUtils.GetProperties(typeof(T))) {
                string columnName = EntityUtils.GetColumnName(property);
                // Add throws if two properties resolve to the same column name.
                columnMappings.Add(columnName, property);
            }

            return columnMappings;
        }
    }
}
