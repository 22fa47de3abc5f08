/*
 * Contract for turning a LINQ queryable of T into one T value.
 */
using System.Linq;

namespace ASRepository
{
    public interface ISingleSelectCriteria<T>
    {
        T BuildQueryOver(IQueryable<T> queryableBase);
    }
}
