/*
 * Builds a typed getter lambda, a => a.propertyName, from a property name given at run time.
 */
namespace CRMSync.Common.Utils
{
    using System;
    using System.Linq.Expressions;

    /// <summary>
    /// Provides utility methods to <see cref="Expression"/>
    /// </summary>
    public static class PropertyExpressions
    {
        public static Expression<Func<TObject, TProperty>> MakeGetExpression<TObject, TProperty>(string propertyName)
        {
            var arg = Expression.Parameter(typeof(TObject), "a");

            // Expression.Property throws if TObject has no property with that name, and
            // Expression.Lambda throws if TProperty does not match the property's type.
            var p = Expression.Property(arg, propertyName);
            return Expression.Lambda<Func<TObject, TProperty>>(p, arg);
        }
    }
}
