/*
 * Gives one Entity Framework context over the five entity sets, each DbSet property mapping one
 * class.
 */
namespace DORLELIO.Cliptest.Interface.DRARIVEX
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class DRARIVEXEntities : DbContext
    {
        /// <summary>
        /// The string must name or contain a connection that carries the model mapping, because
        /// Code First building is refused below.
        /// </summary>
        public DRARIVEXEntities(string connectionString)
            : base(connectionString)
        {
    
        }

        /// <summary>
        /// Reads the connection string named DRARIVEXEntities from the application configuration.
        /// </summary>
        public DRARIVEXEntities()
            : base("name=DRARIVEXEntities")
        {
        }
    
        /// <summary>
        /// Throwing stops Entity Framework from inferring a model from the classes, so the context
        /// works only with a mapping supplied by the connection string.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<ADAT_TestData> ADAT_TestData { get; set; }
        public virtual DbSet<ClipLog> ClipLogs { get; set; }
        public virtual DbSet<Head> Heads { get; set; }
        public virtual DbSet<Error> Errors { get; set; }
        public virtual DbSet<LDAT_Cliplist> LDAT_Cliplist { get; set; }
    }
}
