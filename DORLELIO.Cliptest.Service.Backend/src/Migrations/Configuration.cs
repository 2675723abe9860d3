using DORLELIO.Cliptest.Service.Backend.Sql;
using System.Data.Entity;

namespace DORLELIO.Cliptest.Service.Backend.Migrations
{
    /// <summary>
    /// reference link : https://docs.microsoft.com/en-us/ef/ef6/modeling/code-first/migrations/enabling-migrations
    /// </summary>
    internal sealed class Configuration : System.Data.Entity.Migrations.DbMigrationsConfiguration<InternalDBModel>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true; //必须ture, 不然Entity Model更新后, 就算有Migrations, Add-Migration 不会依据其知道前一个Migration 状态是依据什么
            // Lets an automatic upgrade drop columns or tables, and the data in them, when the
            // model no longer has them.
            AutomaticMigrationDataLossAllowed = true;
        }

        /// <summary>
        /// Runs after each upgrade to the latest version; it adds no rows, so an upgrade never
        /// inserts data of its own.
        /// </summary>
        protected override void Seed(InternalDBModel context)
        {
            // This method will be called after migrating to the latest version.
        }

    }
}
