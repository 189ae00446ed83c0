/*
 * Builds the field-selection text of a GraphQL query from an entity type's properties, with names
 * in lowercase. GetQuery walks TypeUtils.GetProperties and keeps those ReflectionUtils accepts.
 * Scalar fields are separated by commas and indented two spaces per level. Sync-dependent
 * properties expand into nested blocks of their element type when dependents are enabled.
 * Properties whose type is a sync entity, directly or as an underlying type, are left out. The
 * generic subclass only supplies typeof(T).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Collections;
using CRMSync.Common.Reflections;

namespace CRMSync.Common.GraphQL
{
    public class QueryFieldBuilder<T> : QueryFieldBuilder
    {
        public QueryFieldBuilder() : base(typeof(T))
        {
        }

        public QueryFieldBuilder(bool withDependents) : base(typeof(T), withDependents)
        {
        }
    }

    public class QueryFieldBuilder
    {
        readonly Type _entityType;
        /// <summary>
        /// Defaults to true, so the constructors without the flag include dependent collections.
        /// </summary>
        readonly bool _withDependents = true;

        public QueryFieldBuilder(Type entityType)
        {
            _entityType = entityType;
        }

        public QueryFieldBuilder(Type entityType, bool withDependents)
        {
            _entityType = entityType;
            _withDependents = withDependents;
        }

        public string Build()
        {
            return GetQuery(_entityType, new StringBuilder(), 0).ToString();
        }

        StringBuilder GetQuery(Type entityType, StringBuilder result, int level)
        {
            // The top type is level 0, so nesting beyond five dependent levels throws. This also
            // stops types whose dependents refer back to each other.
            if (level > 5)
                throw new InvalidOperationException("Nível de serialização maior que 5. Verifique.");

            bool firstField = true;

            foreach (PropertyInfo propInfo in TypeUtils.GetProperties(entityType))
            {
                if (ReflectionUtils.IsValidGraphQLProperty(propInfo))
                {
                    Type propType = propInfo.PropertyType;

                    if (EntityUtils.IsSyncDependent(propInfo))
                    {
                        if (_withDependents)
                        {
                            // Recupera o tipo do argumento do IEnumerable<T>
                            Type propSyncType = propType.GetGenericArguments()[0];
                            // The comma separates the block from the previous field. For scalar
                            // fields id and nome and a dependent itens with field codigo, the
                            // output is "id,\nnome,itens{\n  codigo}\n".
                            result.Append(',');
                            result.Append(' ', level * 2);
                            result.Append(propInfo.Name.ToLower());
                            result.AppendLine("{");
                            GetQuery(propSyncType, result, level + 1);
                            result.AppendLine("}");
                        }
                    }
                    else if (!EntityUtils.IsSyncEntity(propType) 
                        && !EntityUtils.IsUnderlyingSyncEntity(propType))
                    {
                        if (firstField)
                            firstField = false;
                        else
                            result.AppendLine(",");

                        result.Append(' ', level * 2);
                        result.Append(propInfo.Name.ToLower());
                    }
                }
            }
            return result;
        }
    }
}
