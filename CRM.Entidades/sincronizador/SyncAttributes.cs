using System;

namespace CRM.Entidades.sincronizador
{
    /// <summary>
    /// Marks a collection of child entities that is synced together with its parent (read nested
    /// in GraphQL queries, cascaded on insert, update and delete, never a table column).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SyncDependentAttribute : Attribute
    {
    }

    /// <summary>
    /// A column that exists only in the client's SQLite database.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SqliteColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public string TypeName { get; set; }
        public string DefaultValue { get; set; }
    }

    /// <summary>
    /// Default value (SQL text) of a column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultAttribute : Attribute
    {
        public DefaultAttribute(string defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public string DefaultValue { get; }
    }

    /// <summary>
    /// Default value (SQL text) of a column in the client's SQLite database only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SqliteDefaultAttribute : Attribute
    {
        public SqliteDefaultAttribute(string defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public string DefaultValue { get; }
    }

    /// <summary>
    /// Key drawn from a PostgreSQL sequence on the server.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PostgreSequenceAttribute : Attribute
    {
        public PostgreSequenceAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
