// Stand-in for DatabaseTranslator.exe, the CAD host's translator of database texts into the user's language, which is not part of this library.
// It only checks its arguments (<file> /Execute <N>) and changes nothing.
using System;
using System.IO;

namespace DatabaseTranslator
{
    static class Program
    {
        const string Usage = "usage: DatabaseTranslator.exe <file> /Execute <N>";

        static int Main(string[] args)
        {
            if (args.Length != 3)
                return Fail("expected 3 arguments, got " + args.Length + "; " + Usage);
            if (!File.Exists(args[0]))
                return Fail("file not found: " + args[0]);
            if (!string.Equals(args[1], "/Execute", StringComparison.OrdinalIgnoreCase))
                return Fail("expected /Execute, got '" + args[1] + "'; " + Usage);
            int language;
            if (!int.TryParse(args[2], out language))
                return Fail("expected an integer language index, got '" + args[2] + "'; " + Usage);
            return 0;
        }

        static int Fail(string reason)
        {
            Console.Error.WriteLine("DatabaseTranslator: " + reason);
            return 1;
        }
    }
}
