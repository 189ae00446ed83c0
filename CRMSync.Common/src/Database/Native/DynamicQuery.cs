using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace CRMSync.Common.Database.Native
{
    /// <summary>
    /// Builds the native SQL of one entity from its metadata. Parameters are named after the
    /// properties ("@IdPosse"); selected columns are aliased to their property names, so rows
    /// read back by property name.
    /// </summary>
    public class DynamicQuery<TEntity> where TEntity : class
    {
        private readonly EntityMetadata<TEntity> metadata;

        public DynamicQuery(EntityMetadata<TEntity> metadata)
        {
            this.metadata = metadata;
        }

        public string GetKeyField()
        {
            return metadata.KeyField;
        }

        public string GetSelectAllCommand()
        {
            return $"select {SelectList(metadata.Columns)} from {metadata.TableName}";
        }

        public string GetSelectAllCommandWithoutByteArray()
        {
            return $"select {SelectList(metadata.ColumnsNotByteArray)} from {metadata.TableName}";
        }

        public string GetSelectByIdCommand()
        {
            return $"{GetSelectAllCommand()} where {metadata.KeyColumn} = @{metadata.KeyField}";
        }

        /// <summary>
        /// Rows whose properties equal the given values (keys are property names); a null value
        /// selects rows where the column is null.
        /// </summary>
        public string GetSelectWithParameters(IDictionary<string, object> parameters)
        {
            return GetSelectAllCommand() + Where(parameters);
        }

        public string GetSelectWithParametersWithoutByteArray(IDictionary<string, object> parameters)
        {
            return GetSelectAllCommandWithoutByteArray() + Where(parameters);
        }

        /// <summary>
        /// Like GetSelectWithParameters, but a collection value becomes an IN list with one
        /// parameter an item (@Name_0, @Name_1, ...), returned in result.
        /// </summary>
        public string GetSelectWithInParameters(in IDictionary<string, object> parameters, out IDictionary<string, object> result, bool loadByteArray = true)
        {
            result = new Dictionary<string, object>();
            var conditions = new List<string>();

            foreach (var parameter in parameters)
            {
                var column = Column(parameter.Key);
                if (parameter.Value is IEnumerable values && !(parameter.Value is string))
                {
                    var names = new List<string>();
                    int i = 0;
                    foreach (var value in values)
                    {
                        var name = $"{parameter.Key}_{i++}";
                        names.Add("@" + name);
                        result[name] = value;
                    }
                    conditions.Add(names.Count == 0 ? "1 = 0" : $"{column} in ({string.Join(", ", names)})");
                }
                else if (parameter.Value == null)
                {
                    conditions.Add($"{column} is null");
                }
                else
                {
                    conditions.Add($"{column} = @{parameter.Key}");
                    result[parameter.Key] = parameter.Value;
                }
            }

            var select = loadByteArray ? GetSelectAllCommand() : GetSelectAllCommandWithoutByteArray();
            return conditions.Count == 0 ? select : $"{select} where {string.Join(" and ", conditions)}";
        }

        /// <summary>
        /// Insert of every column (names quoted: PARCEIRO has a column named check); without hasId
        /// the key column is left to the database.
        /// </summary>
        public string GetInsertCommand(bool hasId)
        {
            var columns = metadata.Columns.Where(c => hasId || c.Value != metadata.KeyField).ToList();
            return $"insert into {metadata.TableName} ({string.Join(", ", columns.Select(c => Quote(c.Key)))}) values ({string.Join(", ", columns.Select(c => "@" + c.Value))})";
        }

        /// <summary>
        /// Update of every column but the key, by the key; without withByteArray the byte[]
        /// columns keep their stored values. A table of the key alone sets the key to itself.
        /// </summary>
        public string GetUpdateCommand(bool withByteArray)
        {
            var columns = (withByteArray ? metadata.Columns : metadata.ColumnsNotByteArray).Where(c => c.Value != metadata.KeyField).ToList();
            if (columns.Count == 0)
                columns = metadata.Columns.Where(c => c.Value == metadata.KeyField).ToList();
            return $"update {metadata.TableName} set {string.Join(", ", columns.Select(c => $"{Quote(c.Key)} = @{c.Value}"))} where {metadata.KeyColumn} = @{metadata.KeyField}";
        }

        public string GetUpdateEntityCommand(bool withByteArray)
        {
            return GetUpdateCommand(withByteArray);
        }

        public string GetDeleteCommand()
        {
            return $"delete from {metadata.TableName} where {metadata.KeyColumn} = @{metadata.KeyField}";
        }

        /// <summary>
        /// Delete of the rows with the given synchronization keys, written into the text (quotes
        /// doubled).
        /// </summary>
        public string GetDeleteSynchronizationKeyCommand(List<string> keyList)
        {
            var keys = keyList.Select(k => "'" + k.Replace("'", "''") + "'");
            return $"delete from {metadata.TableName} where synchronization_key in ({string.Join(", ", keys)})";
        }

        public string GetDeleteAllCommand()
        {
            return $"delete from {metadata.TableName}";
        }

        /// <summary>
        /// Translates a filter such as c =&gt; c.LocalSynced == false &amp;&amp; c.TableName != null into
        /// a where clause with parameters @p0, @p1, ...
        /// </summary>
        public QueryResult GetDynamicQuery(Expression<Func<TEntity, bool>> filter)
        {
            var parameters = new Dictionary<string, object>();
            var where = new ExpressionTranslator(metadata, parameters).Translate(filter.Body);
            return new QueryResult
            {
                Sql = $"{GetSelectAllCommand()} where {where}",
                Param = parameters
            };
        }

        private string Column(string propertyName)
        {
            var column = metadata.GetColumnOfProperty(propertyName);
            if (column == null)
                throw new ArgumentException($"Propriedade {propertyName} não é coluna de {metadata.TableName}.");
            return Quote(column);
        }

        private string Where(IDictionary<string, object> parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return string.Empty;
            var conditions = parameters.Select(p => p.Value == null ? $"{Column(p.Key)} is null" : $"{Column(p.Key)} = @{p.Key}");
            return " where " + string.Join(" and ", conditions);
        }

        /// <summary>A column name or alias in double quotes, so one named like a keyword (check) is taken as a name.</summary>
        private static string Quote(string column)
        {
            return "\"" + column + "\"";
        }

        private static string SelectList(IDictionary<string, string> columns)
        {
            return string.Join(", ", columns.Select(c => $"{Quote(c.Key)} as {Quote(c.Value)}"));
        }

        private class ExpressionTranslator
        {
            private readonly EntityMetadata<TEntity> metadata;
            private readonly IDictionary<string, object> parameters;

            public ExpressionTranslator(EntityMetadata<TEntity> metadata, IDictionary<string, object> parameters)
            {
                this.metadata = metadata;
                this.parameters = parameters;
            }

            public string Translate(Expression expression)
            {
                switch (expression)
                {
                    case BinaryExpression binary when binary.NodeType == ExpressionType.AndAlso:
                        return $"({Translate(binary.Left)} and {Translate(binary.Right)})";
                    case BinaryExpression binary when binary.NodeType == ExpressionType.OrElse:
                        return $"({Translate(binary.Left)} or {Translate(binary.Right)})";
                    case BinaryExpression binary:
                        return Comparison(binary.NodeType, binary.Left, binary.Right);
                    case UnaryExpression unary when unary.NodeType == ExpressionType.Not:
                        return $"not ({Translate(unary.Operand)})";
                    case UnaryExpression unary when unary.NodeType == ExpressionType.Convert:
                        return Translate(unary.Operand);
                    case MethodCallExpression call when call.Method.Name == "Equals" && call.Object != null && call.Arguments.Count == 1:
                        return Comparison(ExpressionType.Equal, call.Object, call.Arguments[0]);
                    case MethodCallExpression call when call.Method.Name == "Contains" && IsEntityMember(call.Arguments.Last()):
                        return In(call.Object ?? call.Arguments[0], call.Arguments.Last());
                    case MemberExpression member when IsEntityMember(member):
                        return $"{ColumnOf(member)} = 1";
                    default:
                        throw new NotSupportedException($"Filtro não suportado na consulta nativa: {expression}");
                }
            }

            private string Comparison(ExpressionType nodeType, Expression left, Expression right)
            {
                if (!IsEntityMember(left) && IsEntityMember(right))
                {
                    (left, right) = (right, left);
                    nodeType = Mirror(nodeType);
                }

                var column = ColumnOf(left);
                var value = Evaluate(right);

                if (value == null)
                {
                    if (nodeType == ExpressionType.Equal) return $"{column} is null";
                    if (nodeType == ExpressionType.NotEqual) return $"{column} is not null";
                }

                var name = AddParameter(value);
                switch (nodeType)
                {
                    case ExpressionType.Equal: return $"{column} = @{name}";
                    case ExpressionType.NotEqual: return $"{column} <> @{name}";
                    case ExpressionType.GreaterThan: return $"{column} > @{name}";
                    case ExpressionType.GreaterThanOrEqual: return $"{column} >= @{name}";
                    case ExpressionType.LessThan: return $"{column} < @{name}";
                    case ExpressionType.LessThanOrEqual: return $"{column} <= @{name}";
                    default: throw new NotSupportedException($"Operador não suportado na consulta nativa: {nodeType}");
                }
            }

            private string In(Expression collection, Expression member)
            {
                var values = ((IEnumerable)Evaluate(collection)).Cast<object>().ToList();
                if (values.Count == 0)
                    return "1 = 0";
                return $"{ColumnOf(member)} in ({string.Join(", ", values.Select(v => "@" + AddParameter(v)))})";
            }

            private string AddParameter(object value)
            {
                var name = "p" + parameters.Count;
                parameters[name] = value;
                return name;
            }

            private static ExpressionType Mirror(ExpressionType nodeType)
            {
                switch (nodeType)
                {
                    case ExpressionType.GreaterThan: return ExpressionType.LessThan;
                    case ExpressionType.GreaterThanOrEqual: return ExpressionType.LessThanOrEqual;
                    case ExpressionType.LessThan: return ExpressionType.GreaterThan;
                    case ExpressionType.LessThanOrEqual: return ExpressionType.GreaterThanOrEqual;
                    default: return nodeType;
                }
            }

            private bool IsEntityMember(Expression expression)
            {
                expression = StripConvert(expression);
                return expression is MemberExpression member && member.Expression is ParameterExpression;
            }

            private string ColumnOf(Expression expression)
            {
                var member = (MemberExpression)StripConvert(expression);
                var column = metadata.GetColumnOfProperty(member.Member.Name);
                if (column == null)
                    throw new NotSupportedException($"Propriedade {member.Member.Name} não é coluna de {metadata.TableName}.");
                return column;
            }

            private static Expression StripConvert(Expression expression)
            {
                while (expression is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
                    expression = unary.Operand;
                return expression;
            }

            private static object Evaluate(Expression expression)
            {
                if (expression is ConstantExpression constant)
                    return constant.Value;
                return Expression.Lambda(expression).Compile().DynamicInvoke();
            }
        }
    }
}
