/*
 * Migration that creates and removes SYS_OGC.Counter, which holds an initial count, current count,
 * increase amount and time stamp for each client and operator.
 */
namespace DORLELIO.Cliptest.Service.Backend.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public class Counter : DbMigration
    {
        public override void Up()
        {
            // Id is the primary key. ClientId and OperatorName are nullable strings of up to 100
            // characters, indexed together under the name IX_Unique.
            CreateTable(
                "SYS_OGC.Counter",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        ClientId = c.String(maxLength: 100),
                        OperatorName = c.String(maxLength: 100),
                        InitialCount = c.Int(nullable: false),
                        CurrentCount = c.Int(nullable: false),
                        IncreaseAmount = c.Int(nullable: false),
                        Timestamp = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => new { t.ClientId, t.OperatorName }, name: "IX_Unique");
            
        }
        
        /// <summary>
        /// Reverses Up by dropping the index first and then its table.
        /// </summary>
        public override void Down()
        {
            DropIndex("SYS_OGC.Counter", "IX_Unique");
            DropTable("SYS_OGC.Counter");
        }
    }
}
