/*
 * Declares a contract that creates a DbConnection for a given eDatabase target value.
 */
using System.Data.Common;

namespace ASRepository.Impl
{
    public interface IDbConnFactory
    {
        DbConnection CreateConnection(eDatabase target);
    }
}
