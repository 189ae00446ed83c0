/*
 * Builds a LINQ predicate that tests whether a member picked from a T is contained in a given
 * collection, so the check can be used as a query filter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace CRMSync.Common.Extensions
{
    public static class CollectionExtension
    {
        public static Expression<Func<T, bool>> MatchOn<T, TValue>(this ICollection<TValue> items, Expression<Func<T, TValue>> predicate)
        {
            // The selector's body becomes the Contains argument and its parameters are reused. For
            // example, ids.MatchOn((T x) => x.Id) gives x => ids.Contains(x.Id), with the
            // collection embedded as a constant reference.
            return Expression.Lambda<Func<T, bool>>(
                Expression.Call(
                    Expression.Constant(items),
                    typeof(ICollection<TValue>).GetMethod("Contains", new[] { typeof(TValue) }),
                    predicate.Body
                ), predicate.Parameters);
        }
    }
}
