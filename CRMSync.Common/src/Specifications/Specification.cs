/*
 * Base for predicates kept as expression trees, so they can be combined with And and Or and still
 * be evaluated against a single entity in memory.
 */
using System;
using System.Linq.Expressions;

namespace CRMSync.Common.Specifications
{
    public abstract class Specification<T>
    {
        public abstract Expression<Func<T, bool>> ToExpression();

        public bool IsSatisfiedBy(T entity)
        {
            // The expression is compiled again on every call, and nothing is cached between calls.
            Func<T, bool> predicate = ToExpression().Compile();
            return predicate(entity);
        }

        public Specification<T> And(Specification<T> specification)
        {
            return new AndSpecification<T>(this, specification);
        }

        public Specification<T> Or(Specification<T> specification)
        {
            return new OrSpecification<T>(this, specification);
        }
    }
}
