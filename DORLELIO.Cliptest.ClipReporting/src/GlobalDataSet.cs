using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace DORLELIO.Cliptest.ClipReporting
{
    // The typed DataSet of GlobalDataSet.xsd (not in the repository), with the tables, columns and
    // adapter query the forms use; table ClipLog as in 042's ClipLog entity.
    public class GlobalDataSet : DataSet
    {
        public GlobalDataSet()
        {
            DataSetName = "GlobalDataSet";
            Tables.Add(ClipLog);
        }

        public ClipLogDataTable ClipLog { get; } = new ClipLogDataTable();

        public class ClipLogDataTable : TypedTableBase<ClipLogRow>
        {
            public ClipLogDataTable()
            {
                TableName = "ClipLog";
                Columns.Add("ID", typeof(Guid));
                foreach (string name in new[] { "Workplace", "Board", "KSK", "KSKType" })
                    Columns.Add(name, typeof(string));
                Columns.Add("LED", typeof(int));
                Columns.Add("TriggerCount", typeof(int));
                foreach (string name in new[] { "X_Axis", "Y_Axis", "SwitchKey_Number", "ProcessStatus" })
                    Columns.Add(name, typeof(string));
                Columns.Add("TestDuration", typeof(int));
                Columns.Add("CreateTime", typeof(DateTime));
            }

            protected override Type GetRowType() => typeof(ClipLogRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new ClipLogRow(builder);
        }

        public class ClipLogRow : DataRow
        {
            internal ClipLogRow(DataRowBuilder builder) : base(builder) { }

            public Guid ID => this.Field<Guid>("ID");
            public string Workplace => this.Field<string>("Workplace");
            public string Board => this.Field<string>("Board");
            public string KSK => this.Field<string>("KSK");
            public string KSKType => this.Field<string>("KSKType");
            public int LED => this.Field<int>("LED");
            public int TriggerCount => this.Field<int>("TriggerCount");
            public string X_Axis => this.Field<string>("X_Axis");
            public string Y_Axis => this.Field<string>("Y_Axis");
            public string SwitchKey_Number => this.Field<string>("SwitchKey_Number");
        }

        public class ProductionServerConnectionStringTableDataTable : DataTable
        {
            public ProductionServerConnectionStringTableDataTable()
            {
                TableName = "ProductionServerConnectionStringTable";
                foreach (string name in new[] { "ID", "Name", "Server", "Database", "User", "Passwort", "ConnectionString" })
                    Columns.Add(name, typeof(string));
            }

            public DataColumn IDColumn => Columns["ID"];
            public DataColumn NameColumn => Columns["Name"];
            public DataColumn ServerColumn => Columns["Server"];
            public DataColumn DatabaseColumn => Columns["Database"];
            public DataColumn UserColumn => Columns["User"];
            public DataColumn PasswortColumn => Columns["Passwort"];
            public DataColumn ConnectionStringColumn => Columns["ConnectionString"];
        }
    }
}

namespace DORLELIO.Cliptest.ClipReporting.GlobalDataSetTableAdapters
{
    public class ClipLogTableAdapter : Component
    {
        public SqlConnection Connection { get; set; }

        public bool ClearBeforeFill { get; set; } = true;

        public virtual int FillByDateRange(GlobalDataSet.ClipLogDataTable dataTable, DateTime from, DateTime to)
        {
            var command = new SqlCommand("SELECT ID, Workplace, Board, KSK, KSKType, LED, TriggerCount, X_Axis, Y_Axis, SwitchKey_Number, ProcessStatus, TestDuration, CreateTime FROM COM_OGC.ClipLog WHERE CreateTime BETWEEN @from AND @to", Connection);
            command.Parameters.Add("@from", SqlDbType.DateTime).Value = from;
            command.Parameters.Add("@to", SqlDbType.DateTime).Value = to;
            using (var adapter = new SqlDataAdapter(command))
            {
                if (ClearBeforeFill)
                    dataTable.Clear();
                return adapter.Fill(dataTable);
            }
        }
    }
}
