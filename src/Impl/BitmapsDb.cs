/*
 * Entity Framework context for bitmap data: BuildModel registers the index and info entities and
 * the two links from Sign to saw-cut bitmaps, and OnModelCreating routes the framework's model
 * build through it.
 */
using ASDataObjects.AstorBase;
using ASDataObjects.AstorBitmaps;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository.Impl
{
    class BitmapsDb : ASDbContext
    {
        public BitmapsDb(DbConnection dbConn) : base(dbConn) { }
        public BitmapsDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm) : base(dbConn, dcm) { }
        public override void BuildModel(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<BitmapIndex>();

            modelBuilder.Entity<INFO>();

            // The same dependent references Sign twice, through AngleSign1 and AngleSign2, so each
            // pair of navigations is mapped explicitly; both are required, and neither cascades
            // when a Sign is deleted.
            modelBuilder.Entity<Sign>()
             .HasMany(e => e.SawCutBitmaps)
             .WithRequired(e => e.Sign)
             .HasForeignKey(e => e.AngleSign1).WillCascadeOnDelete(false);

            modelBuilder.Entity<Sign>()
                .HasMany(e => e.SawCutBitmaps1)
                .WithRequired(e => e.Sign1)
                .HasForeignKey(e => e.AngleSign2).WillCascadeOnDelete(false);

            Database.SetInitializer<BitmapsDb>(RepositorySettings.Instance.Initializer);
        }
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

       
    }
}
