/*
 * Defines the first Entity Framework 6 code-based migration, which builds the schema across the
 * COM_OGC, SYS_OGC and CFG_OGC schemas. Those tables hold production test records, boards with
 * their clips and KSK types, variants and their parameters, cameras, modules, images, matrix
 * layouts, view configurations and per-client settings. Up creates the tables with their keys,
 * foreign keys and indexes through the DbMigration builder, and adds two filtered unique indexes
 * as raw SQL. Down undoes this by dropping foreign keys first, then indexes, then tables. Both
 * methods read the static SqlBackend.IgnoreInitialMigration flag first and change nothing when it
 * is set.
 */
namespace DORLELIO.Cliptest.Service.Backend.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using DORLELIO.Cliptest.Service.Backend.Sql;

    public class Initial : DbMigration
    {
        /// <summary>
        /// Builds every table in one pass. Keys are a Guid or a string that the caller supplies,
        /// except in ClipStatusLogs, where the database generates the key. Where a table has
        /// LastChange, that column is nullable, except in ClientSettings and ClipStatusLogs.
        /// </summary>
        public override void Up()
        {
            // When the flag is set, the method returns before any operation is added, so this
            // migration creates nothing; Down makes the same check, so the two stay symmetric.
            if (SqlBackend.IgnoreInitialMigration)
            {
                return;
            }
            // Test results are keyed by ID together with SwitchKey_Number, so one ID may hold
            // several rows, one per switch key number. Because SwitchKey_Number is part of the
            // key, it must be non-null, while every other data column is optional. ClipLog,
            // created later, repeats many of these columns but allows 20 characters for PCB_Batch
            // and 50 for ClipType_ID, against 30 each here.
            CreateTable(
                "COM_OGC.ADAT_TestData",
                c => new
                    {
                        ID = c.Guid(nullable: false),
                        ProdOrderID = c.String(maxLength: 10),
                        MaterialCode = c.String(maxLength: 100),
                        Operation_Code = c.String(maxLength: 20),
                        SwitchKey_Number = c.String(nullable: false, maxLength: 10),
                        MTestPunchOk = c.Boolean(),
                        MTestVisOk = c.Boolean(),
                        Cycles_Done = c.Int(),
                        VM_Board_Code = c.String(maxLength: 10),
                        VM_Prog_Code = c.String(maxLength: 10),
                        AllFastensPresent = c.Boolean(),
                        UnkeyedMatricesRemoved = c.Boolean(),
                        IsError = c.Boolean(),
                        VMResult = c.DateTime(),
                        Cycles_Nok = c.Int(),
                        Programmer_Code = c.String(maxLength: 30),
                        IsReady = c.Boolean(),
                        ProdTime = c.DateTime(),
                        ClipType_Number = c.Int(),
                        PCB_Batch = c.String(maxLength: 30),
                        ClipType_ID = c.String(maxLength: 30),
                        EndDate = c.DateTime(),
                    })
                .PrimaryKey(t => new { t.ID, t.SwitchKey_Number });
            
            // SYS_OGC
            CreateTable(
                "SYS_OGC.Boards",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Title = c.String(nullable: false, maxLength: 100),
                        Description = c.String(),
                        Height = c.Int(),
                        Width = c.Int(),
                        Version = c.Short(nullable: false),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.Title, unique: true, name: "IX_Unique");
            
            // A clip is unique by Address, LED, board and KSK type. KSKType_Id is nullable, and a
            // SQL Server unique index treats NULLs as equal. So on one board, two clips with
            // Address "A1", LED 3 and no KSK type collide, while the same pair under two different
            // KSK types is allowed. IX_Unique recurs on other tables, but SQL Server scopes index
            // names to their table, so the names do not clash.
            CreateTable(
                "SYS_OGC.Clips",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Address = c.String(nullable: false, maxLength: 10),
                        LED = c.Int(nullable: false),
                        Description = c.String(),
                        Hint = c.String(),
                        Tip = c.String(),
                        X = c.Double(nullable: false),
                        Y = c.Double(nullable: false),
                        Board_Id = c.Guid(nullable: false),
                        KSKType_Id = c.Guid(),
                        Free = c.Boolean(nullable: false),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("SYS_OGC.Boards", t => t.Board_Id)
                .ForeignKey("SYS_OGC.KSKTypes", t => t.KSKType_Id)
                .Index(t => new { t.Address, t.LED, t.Board_Id, t.KSKType_Id }, unique: true, name: "IX_Unique");
            
            // KSK type names are unique. Clips and Variants point here through nullable KSKType_Id
            // columns, so a clip or a variant may exist without a type.
            CreateTable(
                "SYS_OGC.KSKTypes",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        Description = c.String(),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.Name, unique: true, name: "IX_Unique");
            
            // Name and IP are unique among the rows not deleted, so a pair may be deleted any number
            // of times. EF6 migrations have no filtered index, so it is created in SQL.
            CreateTable(
                "SYS_OGC.Cameras",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Name = c.String(nullable: false, maxLength: 100),
                        IP = c.String(nullable: false, maxLength: 100),
                        Deleted = c.Boolean(nullable: false),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id);
            // The WHERE clause makes the index filtered. For Name "A" and one IP, any number of
            // rows with Deleted = 1 may coexist with a single row with Deleted = 0, and a second
            // row with Deleted = 0 is rejected. Down drops this index by the name IX_Unique, so
            // the two names must stay in step.
            Sql("CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[Cameras] ([Name], [IP]) WHERE [Deleted] = CAST(0 AS bit)");
            
            // CFG_OGC
            CreateTable(
                "CFG_OGC.ClientSettings",
                c => new
                    {
                        ClientId = c.String(nullable: false, maxLength: 100),
                        _Settings = c.String(),
                        LastChange = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ClientId);
            
            // COM_OGC
            CreateTable(
                "COM_OGC.ClipLog",
                c => new
                    {
                        ID = c.Guid(nullable: false),
                        ProdOrderID = c.String(maxLength: 10),
                        MaterialCode = c.String(maxLength: 100),
                        Operation_Code = c.String(maxLength: 20),
                        PCB_Batch = c.String(maxLength: 20),
                        Cycles_Done = c.Int(),
                        Cycles_Nok = c.Int(),
                        VM_Board_Code = c.String(maxLength: 10),
                        VM_Prog_Code = c.String(maxLength: 10),
                        SwitchKey_Number = c.String(nullable: false, maxLength: 10),
                        ClipType_ID = c.String(maxLength: 50),
                        ClipType_Number = c.Int(),
                        ProdTime = c.DateTime(),
                    })
                .PrimaryKey(t => new { t.ID, t.SwitchKey_Number });
            
            // SYS_OGC
            CreateTable(
                "SYS_OGC.ClipStatus",
                c => new
                    {
                        Address = c.String(nullable: false, maxLength: 10),
                        _Status = c.Short(nullable: false),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Address);
            
            // A clip may have many rows here, since the Clip_Id index is not unique, and the Guid
            // identity lets the database fill Id when an insert leaves it out. ClipStatus above is
            // keyed by the address string alone and has no foreign key, so it holds one status per
            // address rather than one per clip row.
            CreateTable(
                "SYS_OGC.ClipStatusLogs",
                c => new
                    {
                        Id = c.Guid(nullable: false, identity: true),
                        Clip_Id = c.Guid(nullable: false),
                        _Status = c.Short(nullable: false),
                        LastChange = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("SYS_OGC.Clips", t => t.Clip_Id)
                .Index(t => t.Clip_Id);
            
            // Links a clip to a variant, and the unique index allows each clip at most once per
            // variant. SwitchKey_Number here has no length limit and may be null, unlike the key
            // column of the same name in the COM_OGC tables.
            CreateTable(
                "SYS_OGC.ClipsToTest",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        SwitchKey_Number = c.String(),
                        Clip_Id = c.Guid(nullable: false),
                        Variant_Id = c.Guid(nullable: false),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("SYS_OGC.Clips", t => t.Clip_Id)
                .ForeignKey("SYS_OGC.Variants", t => t.Variant_Id)
                .Index(t => new { t.Clip_Id, t.Variant_Id }, unique: true, name: "IX_Unique");
            
            // Variant names are unique across all KSK types and hold at most 20 characters.
            // KSKType_Id gets its own non-unique index, which EF names IX_KSKType_Id after the
            // column; Down's DropIndex with a column array resolves to that same name.
            CreateTable(
                "SYS_OGC.Variants",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Name = c.String(nullable: false, maxLength: 20),
                        Description = c.String(),
                        KSKType_Id = c.Guid(),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("SYS_OGC.KSKTypes", t => t.KSKType_Id)
                .Index(t => t.Name, unique: true, name: "IX_Unique")
                .Index(t => t.KSKType_Id);
            
            // Parameter values are unique per variant: variant V may not hold "X" twice, but two
            // different variants may each hold "X". Value is capped at 200 characters and is
            // required.
            CreateTable(
                "SYS_OGC.VariantParameters",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Value = c.String(nullable: false, maxLength: 200),
                        Variant_Id = c.Guid(nullable: false),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("SYS_OGC.Variants", t => t.Variant_Id)
                .Index(t => new { t.Value, t.Variant_Id }, unique: true, name: "IX_Unique");
            
            // Image data is stored inline as varbinary(max) and must be present, while MimeType is
            // free text and may be null.
            CreateTable(
                "SYS_OGC.Images",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Bytes = c.Binary(nullable: false),
                        MimeType = c.String(),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Images and MatrixLayouts are referenced by the nullable Image_Id and MatrixLayout_Id
            // of ViewConfigurations below. That table's unique index spans both nullable columns,
            // and NULLs compare as equal, so a board can have only one configuration that lacks
            // both an image and a layout.
            CreateTable(
                "SYS_OGC.MatrixLayouts",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Text = c.String(nullable: false),
                        Title = c.String(),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id);
            
            // CFG_OGC
            CreateTable(
                "CFG_OGC.ViewConfigurations",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Board_Id = c.Guid(nullable: false),
                        Image_Id = c.Guid(),
                        MatrixLayout_Id = c.Guid(),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("SYS_OGC.Boards", t => t.Board_Id)
                .ForeignKey("SYS_OGC.Images", t => t.Image_Id)
                .ForeignKey("SYS_OGC.MatrixLayouts", t => t.MatrixLayout_Id)
                .Index(t => new { t.Board_Id, t.Image_Id, t.MatrixLayout_Id }, unique: true, name: "IX_Unique");
            
            // SYS_OGC
            // Number and LED are unique among the rows not deleted, so one pair may be deleted any
            // number of times. EF6 migrations have no filtered index, so it is created in SQL.
            CreateTable(
                "SYS_OGC.Modules",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Number = c.String(nullable: false, maxLength: 100),
                        LED = c.Int(nullable: false),
                        Deleted = c.Boolean(nullable: false),
                        LastChange = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id);
            // Follows the same filtered pattern as Cameras: Number "7" with LED 2 may appear in
            // many deleted rows but in only one live row. The index is created after the table
            // because it needs the Deleted column to exist.
            Sql("CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[Modules] ([Number], [LED]) WHERE [Deleted] = CAST(0 AS bit)");
        }
        
        /// <summary>
        /// Reverses Up in an order the database accepts: constraints that reference a table are
        /// removed before that table, because SQL Server refuses to drop a table that a foreign key
        /// still references.
        /// </summary>
        public override void Down()
        {
            if (SqlBackend.IgnoreInitialMigration)
            {
                return;
            }
            // EF finds each constraint by its dependent table, column and principal table, which
            // match the ForeignKey calls in Up.
            DropForeignKey("CFG_OGC.ViewConfigurations", "MatrixLayout_Id", "SYS_OGC.MatrixLayouts");
            DropForeignKey("CFG_OGC.ViewConfigurations", "Image_Id", "SYS_OGC.Images");
            DropForeignKey("CFG_OGC.ViewConfigurations", "Board_Id", "SYS_OGC.Boards");
            DropForeignKey("SYS_OGC.ClipsToTest", "Variant_Id", "SYS_OGC.Variants");
            DropForeignKey("SYS_OGC.VariantParameters", "Variant_Id", "SYS_OGC.Variants");
            DropForeignKey("SYS_OGC.Variants", "KSKType_Id", "SYS_OGC.KSKTypes");
            DropForeignKey("SYS_OGC.ClipsToTest", "Clip_Id", "SYS_OGC.Clips");
            DropForeignKey("SYS_OGC.ClipStatusLogs", "Clip_Id", "SYS_OGC.Clips");
            DropForeignKey("SYS_OGC.Clips", "KSKType_Id", "SYS_OGC.KSKTypes");
            DropForeignKey("SYS_OGC.Clips", "Board_Id", "SYS_OGC.Boards");
            // Drops given a name cover the IX_Unique indexes, including the two filtered ones
            // created with raw SQL. Drops given a column array use EF's default name, built from
            // those columns.
            DropIndex("SYS_OGC.Modules", "IX_Unique");
            DropIndex("CFG_OGC.ViewConfigurations", "IX_Unique");
            DropIndex("SYS_OGC.VariantParameters", "IX_Unique");
            DropIndex("SYS_OGC.Variants", new[] { "KSKType_Id" });
            DropIndex("SYS_OGC.Variants", "IX_Unique");
            DropIndex("SYS_OGC.ClipsToTest", "IX_Unique");
            DropIndex("SYS_OGC.ClipStatusLogs", new[] { "Clip_Id" });
            DropIndex("SYS_OGC.Cameras", "IX_Unique");
            DropIndex("SYS_OGC.KSKTypes", "IX_Unique");
            DropIndex("SYS_OGC.Clips", "IX_Unique");
            DropIndex("SYS_OGC.Boards", "IX_Unique");
            // Tables are dropped only after every foreign key is gone, so their order no longer
            // matters for constraints. Boards, the principal of Clips and ViewConfigurations,
            // comes near the end.
            DropTable("SYS_OGC.Modules");
            DropTable("CFG_OGC.ViewConfigurations");
            DropTable("SYS_OGC.MatrixLayouts");
            DropTable("SYS_OGC.Images");
            DropTable("SYS_OGC.VariantParameters");
            DropTable("SYS_OGC.Variants");
            DropTable("SYS_OGC.ClipsToTest");
            DropTable("SYS_OGC.ClipStatusLogs");
            DropTable("SYS_OGC.ClipStatus");
            DropTable("COM_OGC.ClipLog");
            DropTable("CFG_OGC.ClientSettings");
            DropTable("SYS_OGC.Cameras");
            DropTable("SYS_OGC.KSKTypes");
            DropTable("SYS_OGC.Clips");
            DropTable("SYS_OGC.Boards");
            // ADAT_TestData has no foreign keys and no secondary indexes, so dropping the table is
            // all it needs.
            DropTable("COM_OGC.ADAT_TestData");
        }
    }
}
