/*
 * Combines two specifications into one that an entity satisfies only when both are satisfied, by
 * merging their expression trees with the And extension method.
 */
using CRMSync.Common.Extensions;
using System;
using System.Linq.Expressions;

namespace CRMSync.Common.Specifications
{
    public class AndSpecification<T> : Specification<T>
    {
        private readonly Specification<T> _left;
        private readonly Specification<T> _right;

        public AndSpecification(Specification<T> left, Specification<T> right)
        {
            _right = right;
            _left = left;
        }

        /// <summary>
        /// Both operands are rebuilt on every call, left before right, so the result always
        /// reflects their current ToExpression output.
        /// </summary>
        public override Expression<Func<T, bool>> ToExpression()
        {
            var leftExpression = _left.ToExpression();
            var rightExpression = _right.ToExpression();

            return leftExpression.And(rightExpression);
        }
    }
}
