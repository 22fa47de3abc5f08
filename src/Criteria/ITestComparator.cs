/*
 * Declares a contract exposing a read-only predicate that tests values of type T.
 */
using System;

namespace ASRepository.Criteria
{
    public interface ITestComparator<T>
    {
        Func<T, Boolean> predicate { get; }
    }
}
