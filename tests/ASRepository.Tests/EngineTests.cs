using System.IO;
using Xunit;

namespace ASRepository.Tests
{
    public class EngineTests
    {
        [Fact]
        public void CreateDatabase_MakesAFileAndPointsADatabaseAtIt()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                Assert.True(File.Exists(test.Path_));
                Assert.Equal(test.Path_, TestDatabase.Engine.GetDatabasePath(eDatabase.kBase));
                test.Execute("CREATE TABLE [Things] ([Key] int, [RunName] varchar(50))");
                Assert.True(DatabaseAccess.DoesTableExists(eDatabase.kBase, "Things"));
            }
        }
    }
}
