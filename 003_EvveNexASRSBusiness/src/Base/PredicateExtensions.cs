/*
 * Builds composite LINQ predicates. True and False give constant seeds, and Or and And merge two
 * expressions into one lambda over the first expression's parameter. Start an And chain from True
 * and an Or chain from False, since those seeds leave the result equal to the joined terms.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace EvveNex.ASRS.Business.Base
{
    public static class PredicateExtensions
    {
        public static Expression<Func<T, bool>> True<T>() { return f => true; }

        public static Expression<Func<T, bool>> False<T>() { return f => false; }

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expression1,
                                                   Expression<Func<T, bool>> expression2)
        {
            // Invoke applies expression2 to expression1's parameter so both bodies share one
            // parameter; Expression.Or and Expression.And evaluate both sides without
            // short-circuiting.
            var invokedExpression = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>
                  (Expression.Or(expression1.Body, invokedExpression), expression1.Parameters);
        }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expression1,
                                                    Expression<Func<T, bool>> expression2)
        {
            var invokedExpression = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>
                  (Expression.And(expression1.Body, invokedExpression), expression1.Parameters);
            
        }
    }
}
