/*
 * Holds one public shared constant, a double equal to 0.00001.
 */
namespace ASRepository
{
    public static class ASRepositoryUtils
    {
        public const double EpsQueryWithFloat = 0.00001;
    }
}
