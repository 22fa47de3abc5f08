/*
 * Applies no filtering: BuildQueryOver hands back the given query unchanged, so every element it
 * yields is selected.
 */
using System.Linq;
using System.Linq.Expressions;

namespace ASRepository.Criteria
{
    public class SelectAll<T> : ICriteria<T> where T : class
    {
        public IQueryable<T> BuildQueryOver(IQueryable<T> queryableBase)
        {
            return queryableBase;
        }
    }
}
