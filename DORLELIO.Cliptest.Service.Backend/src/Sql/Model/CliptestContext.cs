/*
 * Maps each entity class to its table in one of three schemas (SYS_OGC, CFG_OGC, COM_OGC), with
 * keys, column names, unique indexes and relationships. The caller supplies provider and
 * connection through the constructor options, and OnConfiguring then adds lazy loading on top.
 * OnModelCreating decides the schema that EnsureCreated builds when the SQL settings view model
 * creates a database. Property names differ from column names in many places, so queries depend on
 * the HasColumnName calls below.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// EF Core context of the Cliptest database: the tables, schemas and column names of the EF6 generation
/// (src/Entities, src/Migrations). Navigations load lazily, as the backend reads them outside its Includes.
/// </summary>
public partial class CliptestContext : DbContext
{
    /// <summary>
    /// The context chooses no provider itself. CreateDatabaseConnectionAsync, for example, passes
    /// options built with UseSqlServer and its own connection string.
    /// </summary>
    public CliptestContext(DbContextOptions<CliptestContext> options)
        : base(options)
    {
    }

    /// <summary>
    /// Table names come from the ToTable calls in OnModelCreating, not from these property names:
    /// AdatTestData, for example, maps to ADAT_TestData in COM_OGC.
    /// </summary>
    public virtual DbSet<AdatTestDatum> AdatTestData { get; set; }

    public virtual DbSet<Board> Boards { get; set; }

    public virtual DbSet<Camera> Cameras { get; set; }

    public virtual DbSet<ClientSetting> ClientSettings { get; set; }

    public virtual DbSet<ClipGroup> ClipGroups { get; set; }

    public virtual DbSet<ClipGroupMapping> ClipGroupMappings { get; set; }

    public virtual DbSet<ClipLog> ClipLogs { get; set; }

    public virtual DbSet<ClipStatus> ClipStatuses { get; set; }

    public virtual DbSet<ClipStatusLog> ClipStatusLogs { get; set; }

    public virtual DbSet<Clip> Clips { get; set; }

    public virtual DbSet<ClipsToTest> ClipsToTests { get; set; }

    public virtual DbSet<Counter> Counters { get; set; }

    public virtual DbSet<Image> Images { get; set; }

    public virtual DbSet<Ksktype> Ksktypes { get; set; }

    public virtual DbSet<MatrixLayout> MatrixLayouts { get; set; }

    /// <summary>
    /// In this namespace, Module is Sql.Model.Module. It maps to the same SYS_OGC.Modules table as
    /// Entities.Module, with its Led property mapped to the LED column.
    /// </summary>
    public virtual DbSet<Module> Modules { get; set; }

    public virtual DbSet<VariantParameter> VariantParameters { get; set; }

    public virtual DbSet<Variant> Variants { get; set; }

    public virtual DbSet<ViewConfiguration> ViewConfigurations { get; set; }

    /// <summary>
    /// This runs for every context instance, so callers get lazy loading without asking for it.
    /// Reads through a navigation property need the context that loaded the entity to still be
    /// alive.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        => optionsBuilder.UseLazyLoadingProxies();

    /// <summary>
    /// EF Core builds this model once per context type and caches it, so this method runs once, not
    /// once per instance.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<AdatTestDatum>(entity =>
        {
            // Rows are identified by the pair: one Id with switch keys "A1" and "A2" is two rows.
            entity.HasKey(e => new { e.Id, e.SwitchKeyNumber });
            entity.ToTable("ADAT_TestData", "COM_OGC");
            // These calls map C# names to the underscored column names, for example
            // SwitchKeyNumber to SwitchKey_Number, and cap string lengths for the schema.
            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.Workplace).HasMaxLength(100);
            entity.Property(e => e.Board).HasMaxLength(100);
            entity.Property(e => e.Ksk).HasMaxLength(20).HasColumnName("KSK");
            entity.Property(e => e.SwitchKeyNumber).HasMaxLength(10).HasColumnName("SwitchKey_Number");
            entity.Property(e => e.SwitchKeyStatus).HasColumnName("SwitchKey_Status");
            entity.Property(e => e.Led).HasColumnName("LED");
            entity.Property(e => e.XAxis).HasMaxLength(10).HasColumnName("X_Axis");
            entity.Property(e => e.YAxis).HasMaxLength(10).HasColumnName("Y_Axis");
            entity.Property(e => e.PreProcessPressed).HasColumnName("PreProcess_Pressed");
            entity.Property(e => e.PreProcessPressTime).HasColumnName("PreProcess_PressTime");
            entity.Property(e => e.PreProcessDuration).HasColumnName("PreProcess_Duration");
            entity.Property(e => e.PreProcessStatus).HasMaxLength(30).HasColumnName("PreProcess_Status");
            entity.Property(e => e.ClipTestPressed).HasColumnName("ClipTest_Pressed");
            entity.Property(e => e.ClipTestPressTime).HasColumnName("ClipTest_PressTime");
            entity.Property(e => e.ClipTestDuration).HasColumnName("ClipTest_Duration");
            entity.Property(e => e.ClipTestStatus).HasMaxLength(30).HasColumnName("ClipTest_Status");
            entity.Property(e => e.Status).HasMaxLength(30);
        });

        modelBuilder.Entity<Board>(entity =>
        {
            entity.ToTable("Boards", "SYS_OGC");
            // The name IX_Unique recurs on many tables. SQL Server requires index names to be
            // unique only within one table.
            entity.HasIndex(e => e.Title, "IX_Unique").IsUnique();
            entity.Property(e => e.Title).IsRequired().HasMaxLength(100);
        });

        modelBuilder.Entity<Camera>(entity =>
        {
            entity.ToTable("Cameras", "SYS_OGC");
            // Only rows with Deleted = 0 are in this index. A deleted camera therefore frees its
            // Name and IP pair, while a second active camera with the same pair is rejected.
            entity.HasIndex(e => new { e.Name, e.Ip }, "IX_Unique").IsUnique().HasFilter("[Deleted] = CAST(0 AS bit)");
            entity.Property(e => e.Name).IsRequired().HasMaxLength(100);
            entity.Property(e => e.Ip).IsRequired().HasMaxLength(100).HasColumnName("IP");
        });

        modelBuilder.Entity<ClientSetting>(entity =>
        {
            entity.HasKey(e => e.ClientId);
            entity.ToTable("ClientSettings", "CFG_OGC");
            entity.Property(e => e.ClientId).HasMaxLength(100);
        });

        modelBuilder.Entity<ClipGroup>(entity =>
        {
            entity.ToTable("ClipGroup", "SYS_OGC");
            entity.HasIndex(e => e.Name, "IX_Unique").IsUnique();
            entity.Property(e => e.Name).HasMaxLength(20);
        });

        modelBuilder.Entity<ClipGroupMapping>(entity =>
        {
            entity.ToTable("ClipGroupMapping", "CFG_OGC");
            entity.HasIndex(e => new { e.ClipId, e.ClipGroupId }, "IX_Unique").IsUnique();
            entity.Property(e => e.ClipId).HasColumnName("Clip_Id");
            entity.Property(e => e.ClipGroupId).HasColumnName("ClipGroup_Id");
            // ClientSetNull puts no delete action on the database key. Removing a clip or group
            // that mappings still reference fails in the database unless those mappings are
            // changed first, because EF only nulls the keys of dependents it tracks.
            entity.HasOne(d => d.Clip).WithMany(p => p.ClipGroupMappings).HasForeignKey(d => d.ClipId).OnDelete(DeleteBehavior.ClientSetNull);
            entity.HasOne(d => d.ClipGroup).WithMany(p => p.ClipGroupMappings).HasForeignKey(d => d.ClipGroupId).OnDelete(DeleteBehavior.ClientSetNull);
        });

        modelBuilder.Entity<ClipLog>(entity =>
        {
            entity.HasKey(e => new { e.Id, e.SwitchKeyNumber });
            entity.ToTable("ClipLog", "COM_OGC");
            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.Workplace).HasMaxLength(100);
            entity.Property(e => e.Board).HasMaxLength(100);
            entity.Property(e => e.Ksk).HasMaxLength(20).HasColumnName("KSK");
            entity.Property(e => e.Ksktype).HasMaxLength(20).HasColumnName("KSKType");
            entity.Property(e => e.Led).HasColumnName("LED");
            entity.Property(e => e.XAxis).HasMaxLength(10).HasColumnName("X_Axis");
            entity.Property(e => e.YAxis).HasMaxLength(10).HasColumnName("Y_Axis");
            entity.Property(e => e.SwitchKeyNumber).HasMaxLength(10).HasColumnName("SwitchKey_Number");
            entity.Property(e => e.ProcessStatus).HasMaxLength(50);
        });

        modelBuilder.Entity<ClipStatus>(entity =>
        {
            entity.HasKey(e => e.Address);
            entity.ToTable("ClipStatus", "SYS_OGC");
            entity.Property(e => e.Address).HasMaxLength(10);
        });

        modelBuilder.Entity<ClipStatusLog>(entity =>
        {
            entity.ToTable("ClipStatusLogs", "SYS_OGC");
            // This index is not unique, so one clip can have many status logs. It speeds lookups
            // by clip.
            entity.HasIndex(e => e.ClipId);
            // An insert that gives no Id gets one from newsequentialid() in the database.
            entity.Property(e => e.Id).HasDefaultValueSql("(newsequentialid())");
            entity.Property(e => e.ClipId).HasColumnName("Clip_Id");
            entity.HasOne(d => d.Clip).WithMany(p => p.ClipStatusLogs).HasForeignKey(d => d.ClipId).OnDelete(DeleteBehavior.ClientSetNull);
        });

        modelBuilder.Entity<Clip>(entity =>
        {
            entity.ToTable("Clips", "SYS_OGC");
            // HasFilter(null) removes the IS NOT NULL filter that the SQL Server provider adds to
            // unique indexes over nullable columns. Rows with nulls then take part too, and SQL
            // Server treats nulls as equal here.
            entity.HasIndex(e => new { e.Address, e.Led, e.BoardId, e.KsktypeId }, "IX_Unique").IsUnique().HasFilter(null);
            entity.Property(e => e.Address).HasMaxLength(10);
            entity.Property(e => e.Led).HasColumnName("LED");
            entity.Property(e => e.BoardId).HasColumnName("Board_Id");
            entity.Property(e => e.KsktypeId).HasColumnName("KSKType_Id");
            entity.HasOne(d => d.Board).WithMany(p => p.Clips).HasForeignKey(d => d.BoardId).OnDelete(DeleteBehavior.ClientSetNull);
            entity.HasOne(d => d.Ksktype).WithMany(p => p.Clips).HasForeignKey(d => d.KsktypeId);
        });

        modelBuilder.Entity<ClipsToTest>(entity =>
        {
            entity.ToTable("ClipsToTest", "SYS_OGC");
            entity.HasIndex(e => new { e.ClipId, e.VariantId }, "IX_Unique").IsUnique();
            entity.Property(e => e.ClipId).HasColumnName("Clip_Id");
            entity.Property(e => e.VariantId).HasColumnName("Variant_Id");
            entity.HasOne(d => d.Clip).WithMany(p => p.ClipsToTests).HasForeignKey(d => d.ClipId).OnDelete(DeleteBehavior.ClientSetNull);
            entity.HasOne(d => d.Variant).WithMany(p => p.ClipsToTests).HasForeignKey(d => d.VariantId).OnDelete(DeleteBehavior.ClientSetNull);
        });

        modelBuilder.Entity<Counter>(entity =>
        {
            entity.ToTable("Counter", "SYS_OGC");
            // ClientId and OperatorName are nullable, and the filter is removed. Two counters for
            // client "C" that both have a null operator therefore collide.
            entity.HasIndex(e => new { e.ClientId, e.OperatorName }, "IX_Unique").IsUnique().HasFilter(null);
            entity.Property(e => e.ClientId).HasMaxLength(100);
            entity.Property(e => e.OperatorName).HasMaxLength(100);
            entity.Property(e => e.ClipTestsIo).HasColumnName("ClipTestsIO");
            entity.Property(e => e.ClipTestsNio).HasColumnName("ClipTestsNIO");
            entity.Property(e => e.EmptyTestsIo).HasColumnName("EmptyTestsIO");
            entity.Property(e => e.EmptyTestsNio).HasColumnName("EmptyTestsNIO");
        });

        modelBuilder.Entity<Image>(entity =>
        {
            entity.ToTable("Images", "SYS_OGC");
        });

        modelBuilder.Entity<Ksktype>(entity =>
        {
            entity.ToTable("KSKTypes", "SYS_OGC");
            entity.HasIndex(e => e.Name, "IX_Unique").IsUnique();
            entity.Property(e => e.Name).HasMaxLength(100);
        });

        modelBuilder.Entity<MatrixLayout>(entity =>
        {
            entity.ToTable("MatrixLayouts", "SYS_OGC");
        });

        modelBuilder.Entity<Module>(entity =>
        {
            entity.ToTable("Modules", "SYS_OGC");
            // Example: a deleted row with number "M1" and LED 3 allows a new active "M1"/3, but a
            // second active "M1"/3 is rejected.
            entity.HasIndex(e => new { e.Number, e.Led }, "IX_Unique").IsUnique().HasFilter("[Deleted] = CAST(0 AS bit)");
            entity.Property(e => e.Number).HasMaxLength(100);
            entity.Property(e => e.Led).HasColumnName("LED");
        });

        modelBuilder.Entity<VariantParameter>(entity =>
        {
            entity.ToTable("VariantParameters", "SYS_OGC");
            // The same value may appear under different variants, but only once within one
            // variant.
            entity.HasIndex(e => new { e.Value, e.VariantId }, "IX_Unique").IsUnique();
            entity.Property(e => e.Value).HasMaxLength(200);
            entity.Property(e => e.VariantId).HasColumnName("Variant_Id");
            entity.HasOne(d => d.Variant).WithMany(p => p.VariantParameters).HasForeignKey(d => d.VariantId).OnDelete(DeleteBehavior.ClientSetNull);
        });

        modelBuilder.Entity<Variant>(entity =>
        {
            entity.ToTable("Variants", "SYS_OGC");
            entity.HasIndex(e => e.Name, "IX_Unique").IsUnique();
            entity.Property(e => e.Name).HasMaxLength(20);
            entity.Property(e => e.KsktypeId).HasColumnName("KSKType_Id");
            // KsktypeId is nullable and no OnDelete is given, so EF Core uses ClientSetNull for
            // this optional relationship.
            entity.HasOne(d => d.Ksktype).WithMany(p => p.Variants).HasForeignKey(d => d.KsktypeId);
        });

        modelBuilder.Entity<ViewConfiguration>(entity =>
        {
            entity.ToTable("ViewConfigurations", "CFG_OGC");
            // ImageId and MatrixLayoutId are nullable and the filter is removed. A board can
            // therefore hold only one configuration with both of them null.
            entity.HasIndex(e => new { e.BoardId, e.ImageId, e.MatrixLayoutId }, "IX_Unique").IsUnique().HasFilter(null);
            entity.Property(e => e.BoardId).HasColumnName("Board_Id");
            entity.Property(e => e.ImageId).HasColumnName("Image_Id");
            entity.Property(e => e.MatrixLayoutId).HasColumnName("MatrixLayout_Id");
            entity.HasOne(d => d.Board).WithMany(p => p.ViewConfigurations).HasForeignKey(d => d.BoardId).OnDelete(DeleteBehavior.ClientSetNull);
            // Both links are optional and have no OnDelete, so they default to ClientSetNull like
            // the Variant link above.
            entity.HasOne(d => d.Image).WithMany(p => p.ViewConfigurations).HasForeignKey(d => d.ImageId);
            entity.HasOne(d => d.MatrixLayout).WithMany(p => p.ViewConfigurations).HasForeignKey(d => d.MatrixLayoutId);
        });
    }
}
