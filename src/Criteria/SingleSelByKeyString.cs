/*
 * Picks one element from a query using the predicate held by a comparator, yielding the default of
 * T when no element matches.
 */
using System.Linq;

namespace ASRepository.Criteria
{
    public class SingleSelByKeyString<T> : ISingleSelectCriteria<T>
    {
        private ITestComparator<T> _comp;

        public SingleSelByKeyString(ITestComparator<T> comp)
        {
            _comp = comp;
        }

        /// <summary>
        /// Virtual, so a derived criteria can override how the element is chosen.
        /// </summary>
        public virtual T BuildQueryOver(IQueryable<T> queryableBase)
        {
            return queryableBase.FirstOrDefault(_comp.predicate);
        }

    }
}
