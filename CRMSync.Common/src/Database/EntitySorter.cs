using System;
using System.Linq.Expressions;
using CRMSync.Common.Reflections;

namespace CRMSync.Common.Database
{
    /// <summary>
    /// Order of a native query, by one property of the entity.
    /// </summary>
    public class EntitySorter<T>
    {
        private readonly string propertyName;
        private readonly bool descending;

        public EntitySorter(Expression<Func<T, object>> keySelector, bool descending)
        {
            this.propertyName = GetPropertyName(keySelector.Body);
            this.descending = descending;
        }

        /// <summary>
        /// The ORDER BY clause, e.g. " order by deleted_at asc".
        /// </summary>
        public string ToOrderBy()
        {
            var property = typeof(T).GetProperty(propertyName);
            var column = EntityUtils.GetColumnName(property);
            return $" order by {column} {(descending ? "desc" : "asc")}";
        }

        private static string GetPropertyName(Expression body)
        {
            if (body is UnaryExpression unary)
                body = unary.Operand;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("A ordenação deve ser por uma propriedade da entidade.");
        }
    }

    public static class EntitySorter
    {
        public static EntitySorter<T> OrderBy<T>(Expression<Func<T, object>> keySelector)
        {
            return new EntitySorter<T>(keySelector, false);
        }

        public static EntitySorter<T> OrderByDescending<T>(Expression<Func<T, object>> keySelector)
        {
            return new EntitySorter<T>(keySelector, true);
        }
    }
}
