/*
 * Contract for a criteria that takes a query and returns another query.
 */
using System.Linq;

namespace ASRepository
{
    public interface ICriteria<T>
    {
        IQueryable<T> BuildQueryOver(IQueryable<T> queryableBase);
    }
}
