/*
 * Entity Framework context for default settings, GUI sheets and toolbars: BuildModel registers the
 * entities and their links and sets the initializer, and OnModelCreating forwards to it.
 */
using ASDataObjects.AstorBase;
using ASDataObjects.AstorSettings;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository.Impl
{
    class DefaultsDb : ASDbContext
    {
        public DefaultsDb(DbConnection dbConn) : base(dbConn) { }
        public DefaultsDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm) : base(dbConn, dcm) { }
        public override void BuildModel(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<INFO>();

            modelBuilder.Entity<Toolbar>();

            // One Default_TypeValue row can own double, integer and string default rows alike; all
            // three tables use a nullable TypeValue key, so a default can exist without a type
            // value.
            modelBuilder.Entity<Default_TypeValue>()
                .HasMany(e => e.Default_DBL)
                .WithOptional(e => e.Default_TypeValue)
                .HasForeignKey(e => e.TypeValue);

            modelBuilder.Entity<Default_TypeValue>()
                .HasMany(e => e.Default_INT)
                .WithOptional(e => e.Default_TypeValue)
                .HasForeignKey(e => e.TypeValue);

            modelBuilder.Entity<Default_TypeValue>()
                .HasMany(e => e.Default_STR)
                .WithOptional(e => e.Default_TypeValue)
                .HasForeignKey(e => e.TypeValue);

            // Every GUI setting must name its sheet through SheetId, and with cascading off,
            // deleting a sheet does not delete its settings.
            modelBuilder.Entity<GUISheet>()
                .HasMany(e => e.GUISettings)
                .WithRequired(e => e.GUISheet)
                .HasForeignKey(e => e.SheetId)
                .WillCascadeOnDelete(false);

            // Toolbars and toolbar defaults both point at a dock status through an optional Docked
            // key.
            modelBuilder.Entity<ToolbarDockStatu>()
                .HasMany(e => e.Toolbars)
                .WithOptional(e => e.ToolbarDockStatu)
                .HasForeignKey(e => e.Docked);

            modelBuilder.Entity<ToolbarDockStatu>()
                .HasMany(e => e.ToolbarsDefaults)
                .WithOptional(e => e.ToolbarDockStatu)
                .HasForeignKey(e => e.Docked);

            

            Database.SetInitializer<DefaultsDb>(RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }

    }
}
