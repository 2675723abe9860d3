/*
 * An Entity Framework DbContext for the Cliptest database that exposes one DbSet per stored entity
 * type, including the Entities types that EntityMapper converts. The parameterless constructor
 * connects with the static ConnectionString, and the other constructor passes a caller-given
 * connection string or name to DbContext. Model building turns off cascade delete for one-to-many
 * relationships.
 */
using DORLELIO.Cliptest.Service.Backend.Entities;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    public class InternalDBModel : DbContext
    {
        /// <summary>
        /// A mutable static default that the parameterless constructor reads when a context is
        /// created, so assigning a new value beforehand changes where later contexts connect.
        /// </summary>
        public static string ConnectionString = "Data Source=localhost;Initial Catalog=Cliptest;User ID=sa;Password=<password>";

        public InternalDBModel(string connectionString) : base(connectionString)
        {
            
        }

        public InternalDBModel() : base(ConnectionString)
        {

        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // With this convention removed, deleting a principal row no longer cascades to its
            // dependents through the model, so those dependents have to be deleted or reassigned
            // first. The base call still runs afterwards.
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
            base.OnModelCreating(modelBuilder);
        }

        public virtual DbSet<Board> Boards { get; set; }
        public virtual DbSet<Clip> Clips { get; set; }
        public virtual DbSet<ClipStatus> ClipStatus { get; set; }
        public virtual DbSet<ClipStatusLog> ClipStatusLog { get; set; }
        public virtual DbSet<Variant> Variants { get; set; }
        public virtual DbSet<VariantParameter> VariantParameters { get; set; }
        public virtual DbSet<KSKType> KSKTypes { get; set; }
        public virtual DbSet<ClipToTest> ClipsToTest { get; set; }
        public virtual DbSet<ClientSetting> ClientSettings { get; set; }

        /////ADAT_DATA
        public virtual DbSet<ClipLog> ClipLog { get; set; }
        public virtual DbSet<ADAT_TestData> ADAT_TestData { get; set; }
        /////ADAT_DATA

        public virtual DbSet<Image> Images { get; set; }
        public virtual DbSet<MatrixLayout> MatrixLayouts { get; set; }
        public virtual DbSet<ViewConfiguration> ViewConfigurations { get; set; }

        public virtual DbSet<Module> Modules { get; set; }
        public virtual DbSet<Camera> Cameras { get; set; }

        public virtual DbSet<Entities.ClipGroup> ClipGroups { get; set; }
        public virtual DbSet<Entities.ClipGroupMapping> ClipGroupMappings { get; set; }

        public virtual DbSet<Counter> Counter { get; set; }
    }
}
