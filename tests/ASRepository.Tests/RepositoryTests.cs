/*
 * These xUnit tests drive the repository layer against scratch databases that TestDatabase opens
 * for the length of each using block. Each test builds its table with MigrationUtils, mostly
 * through MakeInfos. It then writes or queries through repositories from the default engine's
 * context manager. Results are checked either through the Keys and Single helpers or through raw
 * DatabaseAccess calls that bypass the repository. Each helper opens and disposes its own
 * repository, so every check runs on a separate context from the one that saved the data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Linq;
using ASDataObjects.AstorBase;
using ASDataObjects.AstorDetails;
using ASRepository.Criteria;
using ASRepository.Impl;
using ASRepository.Migration;
using Xunit;

namespace ASRepository.Tests
{
    public class RepositoryTests
    {
        /// <summary>
        /// Expression-bodied, so every use calls RepositoryFactory again rather than holding one
        /// manager for the class.
        /// </summary>
        private static IDatabaseContextManager Manager => RepositoryFactory.GetDatabaseContextManager(RepositoryFactory.GetEngineDefault());

        /// <summary>
        /// Supplies the predicate for SingleSelByKeyString; with rows keyed 1 to 3 it picks key 2,
        /// whose Short is "Bolts".
        /// </summary>
        private class KeyComparator : ITestComparator<INFO>
        {
            public Func<INFO, bool> predicate => i => i.Key == 2;
        }

        private static ColumnInfo Column(string name, Type type, bool isKey = false)
        {
            // Key columns are made non-nullable and all others nullable; DataType holds the full
            // type name, e.g. "System.Int32".
            return new ColumnInfo { Name = name, DataType = type.ToString(), IsKey = isKey, AllowNull = !isKey };
        }

        // INFO rows (Key, Short, Long) in kBase's table INFOes, in this order
        private static void MakeInfos(params object[][] rows)
        {
            // CountrificationInfo is created but never filled by the inserts below, so it stays
            // null, which its nullable column allows.
            new MigrationUtils(eDatabase.kBase).CreateTable("INFOes", new[] { Column("Key", typeof(int), true), Column("Short", typeof(string)), Column("Long", typeof(string)), Column("CountrificationInfo", typeof(string)) }, true);
            foreach (object[] row in rows)
            {
                // The row array feeds string.Format's arguments, so {2, "Bolts", "b"} becomes
                // VALUES (2, 'Bolts', 'b'); each row needs at least three items.
                DatabaseAccess.ExecuteSQLStatement(eDatabase.kBase, string.Format("INSERT INTO INFOes ([Key], Short, Long) VALUES ({0}, '{1}', '{2}')", row));
            }
        }

        private static int[] Keys(ICriteria<INFO> criteria)
        {
            using (IRepository<INFO> repository = Manager.GetRepository<INFO>())
            {
                // ToArray runs the query before the using block disposes the repository, so the
                // caller gets plain keys rather than a lazy sequence over a closed context.
                return repository.Select(criteria).Select(i => i.Key).ToArray();
            }
        }

        private static INFO Single(ISingleSelectCriteria<INFO> criteria)
        {
            using (IRepository<INFO> repository = Manager.GetRepository<INFO>())
            {
                return repository.Select(criteria);
            }
        }

        [EF6Fact]
        public void EveryContext_HasAModelThatEF6Accepts()
        {
            // Clears the cached base models so each context below has to build its model again
            // within this test.
            DatabaseCompiledModelCache.baseModels.Clear();
            // Covers every database kind except kNotSpecified, each in its own test database.
            foreach (eDatabase db in Enum.GetValues(typeof(eDatabase)).Cast<eDatabase>().Where(d => d != eDatabase.kNotSpecified))
            {
                using (new TestDatabase(db))
                using (ASDbContext context = ContextBuilder.CreateContext(db, TestDatabase.Engine.CreateConnection(db)))
                {
                    // Reading the conceptual-space entity types makes EF6 build the model, and at
                    // least one must exist.
                    Assert.NotEmpty(((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace.GetItems<System.Data.Entity.Core.Metadata.Edm.EntityType>(System.Data.Entity.Core.Metadata.Edm.DataSpace.CSpace));
                }
            }
        }

        [EF6Fact]
        public void Repository_AddsSelectsRemovesAndSaves()
        {
            using (new TestDatabase(eDatabase.kBase))
            {
                // With no rows this only creates an empty INFOes table.
                MakeInfos();
                using (IRepository<INFO> repository = Manager.GetRepository<INFO>())
                {
                    repository.Add(new INFO { Key = 1, Short = "Materials" });
                    repository.AddRange(new[] { new INFO { Key = 2, Short = "Bolts" }, new INFO { Key = 3, Short = "Welds" } });
                    repository.SaveChanges();
                }
                DataRow[] rows;
                // Counted with raw SQL so the check does not rely on the repository that did the
                // saving.
                Assert.True(DatabaseAccess.GetTableValues(eDatabase.kBase, "SELECT * FROM INFOes", out rows));
                Assert.Equal(3, rows.Length);

                using (IRepository<INFO> repository = Manager.GetRepository<INFO>())
                {
                    List<INFO> all = repository.Select(new SelectAll<INFO>()).ToList();
                    // The entities removed come from this same repository's Select, so its context
                    // already tracks them.
                    repository.Remove(all.Single(i => i.Key == 1));
                    repository.RemoveRange(all.Where(i => i.Key == 3));
                    repository.SaveChanges();
                }
                Assert.Equal(new[] { 2 }, Keys(new SelectAll<INFO>()));
            }
        }

        [EF6Fact]
        public void Criteria_MatchStringsRegardlessOfCase_DoublesWithinEpsilon_ValuesOred_PropertiesAnded()
        {
            using (new TestDatabase(eDatabase.kBase))
            {
                MakeInfos(new object[] { 1, "Materials", "a" }, new object[] { 2, "Bolts", "b" }, new object[] { 3, "Welds", "b" });

                // "BOLTS" finds "Bolts", so string matching ignores case.
                Assert.Equal(new[] { 2 }, Keys(new SelByPropValue<INFO, string>("Short", "BOLTS")));
                // 2.000001 matches key 2 but 2.0001 does not, so the tolerance lies between 1e-6
                // and 1e-4.
                Assert.Equal(new[] { 2 }, Keys(new SelByPropValue<INFO, double>("Key", 2.000001)));
                Assert.Empty(Keys(new SelByPropValue<INFO, double>("Key", 2.0001)));
                // Either value may match, and the result is sorted because no order is assumed.
                Assert.Equal(new[] { 1, 3 }, Keys(new SelByPropValues<INFO, string>("Short", new[] { "welds", "materials" })).OrderBy(k => k));
                // Long "B" matches keys 2 and 3 regardless of case; Short "welds" narrows that to
                // key 3, so the properties are combined with AND.
                Assert.Equal(new[] { 3 }, Keys(new SelByMultipleProps<INFO>(new[] { "Long", "Short" }, new object[] { "B", "welds" })));
                // decimal and float values compare as doubles too
                Assert.Equal(new[] { 2 }, Keys(new SelByPropValue<INFO, decimal>("Key", 2m)));
                // Float values 1 and 3 are matched against the int Key column.
                Assert.Equal(new[] { 1, 3 }, Keys(new SelByPropValues<INFO, float>("Key", new[] { 1f, 3f })).OrderBy(k => k));
                Assert.Equal(new[] { 3 }, Keys(new SelByMultipleProps<INFO>(new[] { "Key", "Short" }, new object[] { 3m, "welds" })));
            }
        }

        [EF6Fact]
        public void SingleCriteria_GiveTheMatchOrNull()
        {
            using (new TestDatabase(eDatabase.kBase))
            {
                MakeInfos(new object[] { 1, "Materials", "a" }, new object[] { 2, "Bolts", "b" }, new object[] { 3, "Welds", "b" });

                Assert.Equal(3, Single(new SelectFirstOrDefaultCriteria<INFO>(i => i.Short == "Welds")).Key);
                // No row has Short "Nuts", so the criterion gives null instead of throwing.
                Assert.Null(Single(new SelectFirstOrDefaultCriteria<INFO>(i => i.Short == "Nuts")));
                Assert.Equal("Bolts", Single(new SingleSelByKeyString<INFO>(new KeyComparator())).Short);
                Assert.Equal(3, Single(new SingleSelByPropValue<INFO, string>("Short", "welds")).Key);
                Assert.Equal(2, Single(new SingleSelByMultipleProps<INFO>(new[] { "Long", "Short" }, new object[] { "b", "BOLTS" })).Key);
                // Long "a" belongs only to Materials, so no row meets both conditions and the
                // result is null.
                Assert.Null(Single(new SingleSelByMultipleProps<INFO>(new[] { "Long", "Short" }, new object[] { "a", "BOLTS" })));
                Assert.Equal(3, Single(new SingleSelByPropValue<INFO, decimal>("Key", 3m)).Key);
                // A single float value matched against the int Key still finds key 2.
                Assert.Equal(2, Single(new SingleSelByMultipleProps<INFO>(new[] { "Key" }, new object[] { 2f })).Key);
            }
        }

        [EF6Fact]
        public void OrderByProp_ThenOrderByProp2_OrdersThenBreaksTies()
        {
            using (new TestDatabase(eDatabase.kBase))
            {
                MakeInfos(new object[] { 3, "Welds", "A" }, new object[] { 1, "Materials", "B" }, new object[] { 2, "Bolts", "A" });

                // The inner criterion sorts by Long, so the "A" rows (keys 3 and 2) come before
                // the "B" row (key 1); the outer one breaks the tie by Key, giving 2, 3, 1.
                Assert.Equal(new[] { 2, 3, 1 }, Keys(new OrderByProp2<INFO, int>("Key", new OrderByProp<INFO, string>("Long", new SelectAll<INFO>()))));
            }
        }

        [EF6Fact]
        public void ContextDbParameter_SendsATypeOfSeveralDatabasesToTheNamedOne()
        {
            using (new TestDatabase(eDatabase.kDetails))
            using (new TestDatabase(eDatabase.kAddin))
            {
                // Linetypes exists only in kAddin, so a save that reached kDetails would have no
                // table.
                new MigrationUtils(eDatabase.kAddin).CreateTable("Linetypes", new[] { Column("Key", typeof(int), true) }, true);
                // The context parameter names kAddin, by its enum name, as the database for
                // Linetype.
                var contextParams = new Dictionary<string, string> { { RepositoryContextParameters.AS_CONTEXT_DB, eDatabase.kAddin.ToString() } };
                using (IRepositoryContext context = Manager.GetContext<Linetype>(contextParams))
                {
                    context.Context<Linetype>().Set<Linetype>().Add(new Linetype { Key = 7 });
                    context.SaveChanges();
                }
                object[] keys;
                Assert.True(DatabaseAccess.GetColumnValues(eDatabase.kAddin, "Linetypes", null, null, 0, out keys));
                Assert.Equal(new object[] { 7 }, keys);
                // The row is in kAddin and kDetails never got the table, so the parameter decided
                // where the context pointed.
                Assert.False(DatabaseAccess.DoesTableExists(eDatabase.kDetails, "Linetypes"));
            }
        }
    }
}
