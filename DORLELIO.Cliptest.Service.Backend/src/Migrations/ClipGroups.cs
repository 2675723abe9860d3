/*
 * Entity Framework migration that adds named clip groups: Up makes LED required on clips, rebuilds
 * their uniqueness index, and creates a group table and a clip-to-group mapping table, while Down
 * removes the group and mapping tables.
 */
namespace DORLELIO.Cliptest.Service.Backend.Migrations
{
    using System;
    using System.Data.Entity.Migrations;

    public class ClipGroups : DbMigration
    {
        public override void Up()
        {
            // The index includes LED, so it is dropped before the column change and rebuilt after,
            // since SQL Server refuses to alter an indexed column.
            DropIndex("SYS_OGC.Clips", "IX_Unique");
            AlterColumn("SYS_OGC.Clips", "LED", c => c.Int(nullable: false));
            CreateIndex("SYS_OGC.Clips", new[] { "Address", "LED", "Board_Id", "KSKType_Id" }, unique: true, name: "IX_Unique");
            
            // The unique pair index stops a clip joining the same group twice, though a clip may
            // belong to several groups.
            CreateTable(
                "CFG_OGC.ClipGroupMapping",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Clip_Id = c.Guid(nullable: false),
                        ClipGroup_Id = c.Guid(nullable: false),
                        CreatedOn = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("SYS_OGC.Clips", t => t.Clip_Id)
                .ForeignKey("SYS_OGC.ClipGroup", t => t.ClipGroup_Id)
                .Index(t => new { t.Clip_Id, t.ClipGroup_Id }, unique: true, name: "IX_Unique");
            
            CreateTable(
                "SYS_OGC.ClipGroup",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Name = c.String(nullable: false, maxLength: 20),
                        Description = c.String(),
                        CreatedOn = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.Name, unique: true, name: "IX_Unique");
        }
        
        public override void Down()
        {
            // Foreign keys are dropped first so no constraint still references a table when it is
            // dropped.
            DropForeignKey("CFG_OGC.ClipGroupMapping", "ClipGroup_Id", "SYS_OGC.ClipGroup");
            DropForeignKey("CFG_OGC.ClipGroupMapping", "Clip_Id", "SYS_OGC.Clips");
            DropIndex("SYS_OGC.ClipGroup", "IX_Unique");
            DropIndex("CFG_OGC.ClipGroupMapping", "IX_Unique");
            DropTable("SYS_OGC.ClipGroup");
            DropTable("CFG_OGC.ClipGroupMapping");
        }
    }
}
