// Stand-in for MdbConverter.exe, the CAD host's converter of legacy Access databases, which is not part of this library.
// It writes no Access files: it copies a source that already is a SQLite database to Path.ChangeExtension(source, EXT).
using System;
using System.IO;
using System.Text;

namespace MdbConverter
{
    static class Program
    {
        const string Usage = "usage: MdbConverter.exe <source> /format:EXT [/skipObsolete]";
        static readonly byte[] SQLiteHeader = Encoding.ASCII.GetBytes("SQLite format 3\0");

        static int Main(string[] args)
        {
            string source = null;
            string ext = null;
            foreach (string arg in args)
            {
                if (arg.StartsWith("/format:", StringComparison.OrdinalIgnoreCase))
                    ext = arg.Substring("/format:".Length).TrimStart('.');
                else if (string.Equals(arg, "/skipObsolete", StringComparison.OrdinalIgnoreCase))
                    continue;
                else if (source == null)
                    source = arg;
                else
                    return Fail("unexpected argument '" + arg + "'; " + Usage);
            }
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(ext))
                return Fail("missing source or /format:EXT; " + Usage);
            if (!File.Exists(source))
                return Fail("source file not found: " + source);

            string target = Path.ChangeExtension(source, ext);
            try
            {
                byte[] header = new byte[SQLiteHeader.Length];
                using (FileStream stream = File.OpenRead(source))
                {
                    if (stream.ReadAtLeast(header, header.Length, false) < header.Length
                        || !header.AsSpan().SequenceEqual(SQLiteHeader))
                        return Fail("source is not a SQLite database (Access files are not converted by this stand-in): " + source);
                }
                File.Copy(source, target, true);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return Fail("cannot convert " + source + ": " + ex.Message);
            }
            return 0;
        }

        static int Fail(string reason)
        {
            Console.Error.WriteLine("MdbConverter: " + reason);
            return 1;
        }
    }
}
