/*
 * Builds a LINQ predicate for each entity type that is true when at least one byte-array property
 * of the entity is not null, and caches it in a static dictionary. ToExpression returns the cached
 * expression, or else builds one by OR-ing a not-null check for each property that
 * TypeUtils.GetByteArrayFields finds. Each check is built as its own lambda over a parameter of
 * the entity type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Extensions;
using CRMSync.Common.Reflections;
using CRMSync.Common.Specifications;

namespace CRMSync.Data.Specifications
{
    /// <summary>
    /// Criando verificação de nulidade para parametros do tipo byteArray
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    public class PredicateByteArrayNotNull<TEntity> : Specification<TEntity>
      where TEntity : SyncEntity
    {
        /// <summary>
        /// A static field in a generic class exists once per TEntity, so this dictionary only ever
        /// holds the single key typeof(TEntity).
        /// </summary>
        private static ConcurrentDictionary<Type, object> _cachePredicateByteArrayNotNull = new ConcurrentDictionary<Type, object>();

        private readonly Type entityType;
        public PredicateByteArrayNotNull()
        {
            this.entityType = typeof(TEntity);
        }

        //Configura a expression verificando se o campo é diferente de nulo
        public override Expression<Func<TEntity, bool>> ToExpression()
        {
            if (_cachePredicateByteArrayNotNull.TryGetValue(this.entityType, out object expression))
                return (Expression<Func<TEntity, bool>>)expression;
            expression = NotNullByteArrayPropertiesExpression<TEntity>();
            // If two threads build at the same time, TryAdd keeps the first expression and the
            // other thread still returns its own equivalent one.
            _cachePredicateByteArrayNotNull.TryAdd(this.entityType, expression);
            return (Expression<Func<TEntity, bool>>)expression;
        }

        private Expression<Func<TEntity, bool>> NotNullByteArrayPropertiesExpression<T>()
            where T : SyncEntity
        {
            var tableParameters = TypeUtils.GetByteArrayFields(this.entityType);

            // Starting from False keeps the OR chain neutral: for Foto and Anexo the result is
            // e.Foto != null || e.Anexo != null, and with no byte-array fields the predicate
            // matches nothing.
            var predicate = PredicateBuilder.False<TEntity>();
           
                    foreach (var item in tableParameters) // a = coluna1 || colunA2 || colunA3
            {
                var condition = NotNullCheckExpression<TEntity>(item);
                predicate = PredicateBuilder.Or(predicate, condition);
            }

            return predicate;
        }

        //Executação da condição com outro campo no where
        private Expression<Func<TEntity, bool>> NotNullCheckExpression<T>(PropertyInfo property)
            where T : SyncEntity
        {
            // The parameter is typed as the entity type itself, matching the lambda's TEntity
            // input, so each check is a complete lambda that PredicateBuilder.Or can combine.
            var arg = Expression.Parameter(entityType, "e");

            //e => e.Foto != null
            return Expression.Lambda<Func<TEntity, bool>>(
                Expression.NotEqual(
                    Expression.Property(arg, property),
                    Expression.Constant(null, property.PropertyType)),
                arg);
        }
    }
}
