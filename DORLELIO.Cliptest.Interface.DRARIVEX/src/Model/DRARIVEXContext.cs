/*
 * Maps six entity types onto tables in the COM_OGC schema of a SQL Server database through Entity
 * Framework Core. Callers query and save through the DbSet properties, and EF Core runs
 * OnModelCreating when it builds the model, taking table names, keys, column names, lengths and
 * server defaults from it. ADAT_TestData and ClipLog share one key shape, an ID plus a switch key
 * number, while Head and TimeOut are keyed by a single string. Error and LDAT_Cliplist have no
 * key, so EF can read them but never saves them. Head and TimeOut are marked as having triggers so
 * that saving to them still works.
 */
using Microsoft.EntityFrameworkCore;

namespace DORLELIO.Cliptest.Interface.DRARIVEX.Model;

public class DRARIVEXContext : DbContext
{
    public DRARIVEXContext()
    {
    }

    /// <summary>
    /// The options carry the provider and connection settings and are handed to the DbContext base
    /// unchanged.
    /// </summary>
    public DRARIVEXContext(DbContextOptions<DRARIVEXContext> options)
        : base(options)
    {
    }

    /// <summary>
    /// Each DbSet is the query entry point for one table; they are virtual so a subclass can
    /// override them.
    /// </summary>
    public virtual DbSet<AdatTestDatum> AdatTestData { get; set; }

    public virtual DbSet<ClipLog> ClipLogs { get; set; }

    public virtual DbSet<Error> Errors { get; set; }

    public virtual DbSet<Head> Heads { get; set; }

    public virtual DbSet<LdatCliplist> LdatCliplists { get; set; }

    public virtual DbSet<TimeOut> TimeOuts { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Sets the default collation used when EF Core creates the database: case-insensitive and
        // accent-sensitive, so in such a database 'abc' equals 'ABC' in a server-side Where
        // clause, but 'e' does not equal 'é'.
        modelBuilder.UseCollation("Latin1_General_CI_AS");

        modelBuilder.Entity<AdatTestDatum>(entity =>
        {
            // Composite key: a row is identified by the pair of ID and switch key number, so one
            // ID can occur once per switch key, and Find needs both values in this order. The
            // constraint name is used when the schema is generated.
            entity.HasKey(e => new { e.Id, e.SwitchKeyNumber }).HasName("PK_COM_OGC.ADAT_TestData.ID_SwitchKey_Number");

            entity.ToTable("ADAT_TestData", "COM_OGC");

            entity.Property(e => e.Id).HasColumnName("ID");
            // IsUnicode(false) with a length maps to varchar(10) rather than nvarchar(10).
            entity.Property(e => e.SwitchKeyNumber)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("SwitchKey_Number");
            entity.Property(e => e.Board)
                .HasMaxLength(100)
                .IsUnicode(false);
            entity.Property(e => e.ClipTestDuration).HasColumnName("ClipTest_Duration");
            // SQL Server datetime holds about 3 ms precision, so a time saved here comes back
            // rounded, for example .001 seconds becomes .000.
            entity.Property(e => e.ClipTestPressTime)
                .HasColumnType("datetime")
                .HasColumnName("ClipTest_PressTime");
            entity.Property(e => e.ClipTestPressed).HasColumnName("ClipTest_Pressed");
            entity.Property(e => e.ClipTestStatus)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("ClipTest_Status");
            // The server fills CreateTime with the current time when EF leaves the column out of
            // the INSERT, which it does while the property still holds its CLR default value.
            entity.Property(e => e.CreateTime)
                .HasDefaultValueSql("(getdate())")
                .HasColumnType("datetime");
            entity.Property(e => e.Ksk)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("KSK");
            entity.Property(e => e.Led).HasColumnName("LED");
            entity.Property(e => e.PreProcessDuration).HasColumnName("PreProcess_Duration");
            entity.Property(e => e.PreProcessPressTime)
                .HasColumnType("datetime")
                .HasColumnName("PreProcess_PressTime");
            entity.Property(e => e.PreProcessPressed).HasColumnName("PreProcess_Pressed");
            entity.Property(e => e.PreProcessStatus)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PreProcess_Status");
            entity.Property(e => e.Status)
                .HasMaxLength(30)
                .IsUnicode(false);
            entity.Property(e => e.SwitchKeyStatus).HasColumnName("SwitchKey_Status");
            entity.Property(e => e.Workplace)
                .HasMaxLength(10)
                .IsUnicode(false);
            entity.Property(e => e.XAxis)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("X_Axis");
            entity.Property(e => e.YAxis)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("Y_Axis");
        });

        modelBuilder.Entity<ClipLog>(entity =>
        {
            // Same key shape as ADAT_TestData, under a different constraint name.
            entity.HasKey(e => new { e.Id, e.SwitchKeyNumber }).HasName("PK_ID_SwitchKey_Number");

            entity.ToTable("ClipLog", "COM_OGC");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.SwitchKeyNumber)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("SwitchKey_Number");
            entity.Property(e => e.Board)
                .HasMaxLength(100)
                .IsUnicode(false);
            entity.Property(e => e.CreateTime)
                .HasDefaultValueSql("(getdate())")
                .HasColumnType("datetime");
            entity.Property(e => e.Ksk)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("KSK");
            entity.Property(e => e.Ksktype)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("KSKType");
            entity.Property(e => e.Led).HasColumnName("LED");
            entity.Property(e => e.ProcessStatus)
                .HasMaxLength(50)
                .IsUnicode(false);
            entity.Property(e => e.Workplace)
                .HasMaxLength(10)
                .IsUnicode(false);
            entity.Property(e => e.XAxis)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("X_Axis");
            entity.Property(e => e.YAxis)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("Y_Axis");
        });

        modelBuilder.Entity<Error>(entity =>
        {
            // Keyless: rows can be queried, but EF Core neither tracks them nor writes them
            // through SaveChanges.
            entity.HasNoKey();

            entity.ToTable("Error", "COM_OGC", tb => tb.HasComment("Error Table Operator Guided Cliptest"));

            // Clustered index, so rows are stored in KSK order. LDAT_Cliplist uses the same index
            // name, which SQL Server allows because index names only need to be unique within one
            // table.
            entity.HasIndex(e => e.Ksk, "ClusIndex_Trigger.KSK").IsClustered();

            entity.Property(e => e.Board)
                .IsRequired()
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')");
            entity.Property(e => e.CreateTime)
                .HasDefaultValueSql("(getdate())")
                .HasColumnType("datetime");
            entity.Property(e => e.ErrorCode).HasDefaultValueSql("((0))");
            entity.Property(e => e.ErrorText)
                .IsRequired()
                .HasMaxLength(150)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')");
            entity.Property(e => e.Ksk)
                .IsRequired()
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')")
                .HasColumnName("KSK");
            entity.Property(e => e.Led)
                .HasDefaultValueSql("((0))")
                .HasColumnName("LED");
            entity.Property(e => e.ProcessTime).HasColumnType("datetime");
        });

        modelBuilder.Entity<Head>(entity =>
        {
            // One Head row per workplace, found by its WorkPlace string.
            entity.HasKey(e => e.WorkPlace);

            entity.ToTable("Head", "COM_OGC", tb =>
            {
                tb.HasComment("Headtable Operator Guided Cliptest");
                // Declaring the trigger makes SaveChanges avoid the OUTPUT clause, which SQL
                // Server rejects on tables with triggers; without this, saves to Head fail.
                tb.HasTrigger("TR_HEAD_Log");
            });

            entity.Property(e => e.WorkPlace)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')");
            // Required text with a '.' server default: a null value is left out of the INSERT and
            // stored as '.', so the column is never NULL.
            entity.Property(e => e.Anlie)
                .IsRequired()
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')")
                .HasColumnName("ANLIE");
            entity.Property(e => e.Board)
                .IsRequired()
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')");
            // When this property holds its CLR default on insert, EF omits the column and the
            // server stores 1 instead of that default.
            entity.Property(e => e.ComEnable)
                .HasDefaultValueSql("((1))")
                .HasColumnName("COM_Enable");
            entity.Property(e => e.CreateTime)
                .HasDefaultValueSql("(getdate())")
                .HasColumnType("datetime");
            entity.Property(e => e.ErrorCode).HasDefaultValueSql("((0))");
            entity.Property(e => e.Ksk)
                .IsRequired()
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')")
                .HasColumnName("KSK");
            entity.Property(e => e.Ksktype)
                .IsRequired()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')")
                .HasColumnName("KSKType");
            entity.Property(e => e.ManualIn)
                .HasDefaultValueSql("((0))")
                .HasColumnName("Manual_In");
            entity.Property(e => e.ProcessStatus).HasDefaultValueSql("((0))");
            entity.Property(e => e.ProcessTime).HasColumnType("datetime");
            entity.Property(e => e.Result).HasDefaultValueSql("((0))");
            entity.Property(e => e.Steering)
                .IsRequired()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')");
        });

        modelBuilder.Entity<LdatCliplist>(entity =>
        {
            entity.HasNoKey();

            entity.ToTable("LDAT_Cliplist", "COM_OGC");

            entity.HasIndex(e => e.Ksk, "ClusIndex_Trigger.KSK").IsClustered();

            entity.Property(e => e.Board)
                .IsRequired()
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')");
            // No length is set, so this maps to varchar(max). Its default is an empty string, not
            // the '.' used by the other text columns.
            entity.Property(e => e.Comment)
                .IsUnicode(false)
                .HasDefaultValueSql("('')");
            entity.Property(e => e.CreateTime)
                .HasDefaultValueSql("(getdate())")
                .HasColumnType("datetime");
            entity.Property(e => e.Ksk)
                .IsRequired()
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')")
                .HasColumnName("KSK");
            entity.Property(e => e.Led).HasColumnName("LED");
            entity.Property(e => e.ProcessTime).HasColumnType("datetime");
            // WorkPlace here allows 20 characters, while Head.WorkPlace allows only 10.
            entity.Property(e => e.WorkPlace)
                .IsRequired()
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasDefaultValueSql("('.')");
        });

        modelBuilder.Entity<TimeOut>(entity =>
        {
            // TimeOut rows are keyed by Name, a varchar(30).
            entity.HasKey(e => e.Name);

            entity.ToTable("TimeOut", "COM_OGC", tb =>
            {
                tb.HasComment("Timeout Table Operator Guided Cliptest");
                // Trigger declared for the same reason as on Head, so SaveChanges can still write
                // to this table.
                tb.HasTrigger("TR_Timeout");
            });

            entity.Property(e => e.Name)
                .HasMaxLength(30)
                .IsUnicode(false);
            entity.Property(e => e.CreateTime)
                .HasDefaultValueSql("(getdate())")
                .HasColumnType("datetime");
            entity.Property(e => e.ErrorCode).HasDefaultValueSql("((0))");
            entity.Property(e => e.ProcessTime).HasColumnType("datetime");
        });
    }
}
