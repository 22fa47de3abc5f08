/*
 * Wraps one file path, given at construction and publicly writable afterwards.
 */
namespace ASRepository
{
    public class DbFile
    {
        public string Path = string.Empty;
        public DbFile(string path)
        {
            Path = path;
        }
    }
}
