/*
 * Stores a predicate expression and, when applied to a query, filters by it and returns the first
 * match, or the default of T when nothing matches.
 */
using System;
using System.Linq.Expressions;
using System.Linq;


namespace ASRepository.Criteria
{
    public class SelectFirstOrDefaultCriteria<T> : ISingleSelectCriteria<T>
    {
        private Expression<Func<T, bool>> m_expr;

        public SelectFirstOrDefaultCriteria(Expression<Func<T, bool>> predicate)
        {
            m_expr = predicate;
        }

        public T BuildQueryOver(IQueryable<T> queryableBase)
        {
            // Passing the Expression to Queryable.Where lets a LINQ provider translate it.
            return queryableBase.Where(m_expr).FirstOrDefault();
        }
    }
}
