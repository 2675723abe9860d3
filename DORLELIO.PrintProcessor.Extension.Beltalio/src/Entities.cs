/*
 * Exposes a database-first Entity Framework 6 context that maps nine entity sets and wraps
 * database functions behind typed C# methods. Each wrapper method follows the same path. It turns
 * every input argument into a named ObjectParameter, using a typed empty parameter when the
 * argument is null, and then hands the set to the underlying ObjectContext. The four methods
 * tagged with DbFunction build composable Entity SQL queries that run only when enumerated. The
 * other methods execute function imports at once and return either an affected-row count or a
 * streamed result set. Values can come back through ObjectParameter instances that the caller
 * creates and passes in.
 */
namespace DORLELIO.PrintProcessor.Extension.Beltalio {
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Linq;
    
    /// <summary>
    /// Each instance owns a connection and a change tracker. DbContext is not safe for concurrent
    /// use from several threads, so keep an instance to one unit of work and dispose it when done.
    /// </summary>
    public class Entities : DbContext {
        /// <summary>
        /// The string goes unchanged to DbContext, which accepts either a full connection string or
        /// the "name=..." form that names a configuration entry. Because OnModelCreating throws,
        /// the string must carry the Entity Framework mapping metadata, as an EntityClient
        /// connection string does.
        /// </summary>
        public Entities(string connectionString)
            : base(connectionString) {
        }
        /// <summary>
        /// Looks up the configuration entry named Entities. If the application configuration has no
        /// connection string of that name, DbContext raises an error instead of falling back to a
        /// default database.
        /// </summary>
        public Entities()
            : base("name=Entities") {
        }
        
        /// <summary>
        /// Entity Framework calls this only when it has to build the model by convention from the
        /// classes. When the connection string points at a mapping model, this override is never
        /// reached.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder) {
            // Throwing here makes a plain connection string fail at first use. Without it, Entity
            // Framework would derive its own model from the entity classes, and that model could
            // expect a schema that differs from the mapped one.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each of the nine sets below gives LINQ access and change tracking for one mapped entity
        /// type. Queries against a set are translated to SQL and run only when enumerated. Added or
        /// changed entities reach the database only on SaveChanges. The public setters let
        /// DbContext assign the sets when the context is constructed.
        /// </summary>
        public virtual DbSet<Log> Log { get; set; }
        public virtual DbSet<ErrorLog> ErrorLog { get; set; }
        public virtual DbSet<GraphVisu> GraphVisu { get; set; }
        public virtual DbSet<Parameter> Parameter { get; set; }
        public virtual DbSet<Protocol> Protocol { get; set; }
        public virtual DbSet<Step> Step { get; set; }
        public virtual DbSet<StepsConfig> StepsConfig { get; set; }
        public virtual DbSet<GraphConfig> GraphConfig { get; set; }
        public virtual DbSet<Procedures> Procedures { get; set; }
    
        /// <summary>
        /// DbFunction ties the method to the composable function PrintData_SelectAlarms in the
        /// Entities model namespace. Inside another LINQ to Entities query, Entity Framework
        /// translates the call into SQL instead of running this body.
        /// </summary>
        [DbFunction("Entities", "PrintData_SelectAlarms")]
        public virtual IQueryable<PrintData_SelectAlarms_Result> PrintData_SelectAlarms(string str_Area, string str_Von, string str_Bis, Nullable<int> int_Priority)
        {
            // A non-null argument gives a parameter whose type is inferred from the value. Null
            // carries no type, so the string type is stated explicitly and the parameter is sent
            // without a value, which the function sees as SQL NULL. For example, str_Area = null
            // and str_Von = "a" give a typed empty str_Area and a str_Von holding "a".
            var str_AreaParameter = str_Area != null ?
                new ObjectParameter("str_Area", str_Area) :
                new ObjectParameter("str_Area", typeof(string));
    
            var str_VonParameter = str_Von != null ?
                new ObjectParameter("str_Von", str_Von) :
                new ObjectParameter("str_Von", typeof(string));
    
            var str_BisParameter = str_Bis != null ?
                new ObjectParameter("str_Bis", str_Bis) :
                new ObjectParameter("str_Bis", typeof(string));
    
            // Nullable<int> is tested with HasValue rather than a null check. A priority of 3
            // yields a parameter holding 3. No value yields an int-typed parameter with no value,
            // so the database still receives a correctly typed NULL.
            var int_PriorityParameter = int_Priority.HasValue ?
                new ObjectParameter("int_Priority", int_Priority) :
                new ObjectParameter("int_Priority", typeof(int));
    
            // The Entity SQL text names each parameter with an at sign, and those names must equal
            // the ObjectParameter names built above or the query fails. CreateQuery does not
            // contact the database. The returned IQueryable runs when enumerated, and further
            // Where or OrderBy calls are folded into the same SQL statement rather than applied in
            // memory.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<PrintData_SelectAlarms_Result>("[Entities].[PrintData_SelectAlarms](@str_Area, @str_Von, @str_Bis, @int_Priority)", str_AreaParameter, str_VonParameter, str_BisParameter, int_PriorityParameter);
        }
    
        /// <summary>
        /// Same parameter list and null handling as PrintData_SelectAlarms. Only the composable
        /// function name and the result type PrintData_SelectEvents_Result differ.
        /// </summary>
        [DbFunction("Entities", "PrintData_SelectEvents")]
        public virtual IQueryable<PrintData_SelectEvents_Result> PrintData_SelectEvents(string str_Area, string str_Von, string str_Bis, Nullable<int> int_Priority)
        {
            var str_AreaParameter = str_Area != null ?
                new ObjectParameter("str_Area", str_Area) :
                new ObjectParameter("str_Area", typeof(string));
    
            var str_VonParameter = str_Von != null ?
                new ObjectParameter("str_Von", str_Von) :
                new ObjectParameter("str_Von", typeof(string));
    
            var str_BisParameter = str_Bis != null ?
                new ObjectParameter("str_Bis", str_Bis) :
                new ObjectParameter("str_Bis", typeof(string));
    
            var int_PriorityParameter = int_Priority.HasValue ?
                new ObjectParameter("int_Priority", int_Priority) :
                new ObjectParameter("int_Priority", typeof(int));
    
            // Execution is deferred as in the alarms query. Enumerating the returned query twice
            // sends it to the database twice, so callers that reuse the rows should materialize
            // them once, for example with ToList.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<PrintData_SelectEvents_Result>("[Entities].[PrintData_SelectEvents](@str_Area, @str_Von, @str_Bis, @int_Priority)", str_AreaParameter, str_VonParameter, str_BisParameter, int_PriorityParameter);
        }
    
        /// <summary>
        /// Takes a single argument, str_Auftragsnummer. A null argument is still sent as a typed
        /// NULL parameter, so the function always receives exactly one argument.
        /// </summary>
        [DbFunction("Entities", "PrintData_SelectStepsToDismiss")]
        public virtual IQueryable<PrintData_SelectStepsToDismiss_Result> PrintData_SelectStepsToDismiss(string str_Auftragsnummer)
        {
            var str_AuftragsnummerParameter = str_Auftragsnummer != null ?
                new ObjectParameter("str_Auftragsnummer", str_Auftragsnummer) :
                new ObjectParameter("str_Auftragsnummer", typeof(string));
    
            // The parameter name inside the Entity SQL text matches the ObjectParameter built
            // above. Renaming one without the other breaks the query.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<PrintData_SelectStepsToDismiss_Result>("[Entities].[PrintData_SelectStepsToDismiss](@str_Auftragsnummer)", str_AuftragsnummerParameter);
        }
    
        /// <summary>
        /// Same single-argument form as PrintData_SelectStepsToDismiss, but it returns
        /// PrintData_SelectStepValues_Result rows.
        /// </summary>
        [DbFunction("Entities", "PrintData_SelectStepValues")]
        public virtual IQueryable<PrintData_SelectStepValues_Result> PrintData_SelectStepValues(string str_Auftragsnummer)
        {
            var str_AuftragsnummerParameter = str_Auftragsnummer != null ?
                new ObjectParameter("str_Auftragsnummer", str_Auftragsnummer) :
                new ObjectParameter("str_Auftragsnummer", typeof(string));
    
            // The returned query is composable. A caller that adds OrderBy and Take(10) gets at
            // most ten rows chosen by the server, instead of downloading everything and trimming
            // in memory.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<PrintData_SelectStepValues_Result>("[Entities].[PrintData_SelectStepValues](@str_Auftragsnummer)", str_AuftragsnummerParameter);
        }
    
        /// <summary>
        /// Runs the Log_Add function import immediately as its own command, outside SaveChanges.
        /// Tracked changes that are still pending in this context are not written by this call.
        /// </summary>
        public virtual int Log_Add(string str_NodeName, string str_ApplicationName, string str_UserName, string str_OrderNumber, string str_Equipment, string str_Message1, string str_Message2, string str_Message3)
        {
            var str_NodeNameParameter = str_NodeName != null ?
                new ObjectParameter("str_NodeName", str_NodeName) :
                new ObjectParameter("str_NodeName", typeof(string));
    
            var str_ApplicationNameParameter = str_ApplicationName != null ?
                new ObjectParameter("str_ApplicationName", str_ApplicationName) :
                new ObjectParameter("str_ApplicationName", typeof(string));
    
            var str_UserNameParameter = str_UserName != null ?
                new ObjectParameter("str_UserName", str_UserName) :
                new ObjectParameter("str_UserName", typeof(string));
    
            var str_OrderNumberParameter = str_OrderNumber != null ?
                new ObjectParameter("str_OrderNumber", str_OrderNumber) :
                new ObjectParameter("str_OrderNumber", typeof(string));
    
            var str_EquipmentParameter = str_Equipment != null ?
                new ObjectParameter("str_Equipment", str_Equipment) :
                new ObjectParameter("str_Equipment", typeof(string));
    
            var str_Message1Parameter = str_Message1 != null ?
                new ObjectParameter("str_Message1", str_Message1) :
                new ObjectParameter("str_Message1", typeof(string));
    
            var str_Message2Parameter = str_Message2 != null ?
                new ObjectParameter("str_Message2", str_Message2) :
                new ObjectParameter("str_Message2", typeof(string));
    
            var str_Message3Parameter = str_Message3 != null ?
                new ObjectParameter("str_Message3", str_Message3) :
                new ObjectParameter("str_Message3", typeof(string));
    
            // The returned int is the row count the provider reports for the command, not a value
            // produced inside the procedure. It can be -1 when the server suppresses row counts.
            // Each ObjectParameter name here must match a parameter of the Log_Add function import
            // in the model.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Log_Add", str_NodeNameParameter, str_ApplicationNameParameter, str_UserNameParameter, str_OrderNumberParameter, str_EquipmentParameter, str_Message1Parameter, str_Message2Parameter, str_Message3Parameter);
        }
    
        /// <summary>
        /// bint_ID is not wrapped like the other thirteen arguments. The caller creates that
        /// ObjectParameter, named to match the function import, and it is passed through unchanged.
        /// Any value the procedure writes to it can be read from its Value property after the call
        /// returns.
        /// </summary>
        public virtual int ErrorLog_Add(ObjectParameter bint_ID, string str_NodeName, string str_ApplicationName, string str_UserName, string str_OrderNumber, string str_ScriptNameUser, Nullable<int> int_ScriptPosUser, Nullable<int> int_ErrorClassUser, Nullable<int> int_ErrorCodeUser, string str_ErrorTextUser, string str_ScriptNameSystem, Nullable<int> int_ScriptPosSystem, Nullable<int> int_ErrorCodeSystem, string str_ErrorTextSystem)
        {
            var str_NodeNameParameter = str_NodeName != null ?
                new ObjectParameter("str_NodeName", str_NodeName) :
                new ObjectParameter("str_NodeName", typeof(string));
    
            var str_ApplicationNameParameter = str_ApplicationName != null ?
                new ObjectParameter("str_ApplicationName", str_ApplicationName) :
                new ObjectParameter("str_ApplicationName", typeof(string));
    
            var str_UserNameParameter = str_UserName != null ?
                new ObjectParameter("str_UserName", str_UserName) :
                new ObjectParameter("str_UserName", typeof(string));
    
            var str_OrderNumberParameter = str_OrderNumber != null ?
                new ObjectParameter("str_OrderNumber", str_OrderNumber) :
                new ObjectParameter("str_OrderNumber", typeof(string));
    
            var str_ScriptNameUserParameter = str_ScriptNameUser != null ?
                new ObjectParameter("str_ScriptNameUser", str_ScriptNameUser) :
                new ObjectParameter("str_ScriptNameUser", typeof(string));
    
            // All five Nullable<int> arguments in this method are converted this way. For example,
            // int_ScriptPosUser = 12 yields a parameter holding 12, while int_ErrorClassUser =
            // null yields an empty int-typed parameter.
            var int_ScriptPosUserParameter = int_ScriptPosUser.HasValue ?
                new ObjectParameter("int_ScriptPosUser", int_ScriptPosUser) :
                new ObjectParameter("int_ScriptPosUser", typeof(int));
    
            var int_ErrorClassUserParameter = int_ErrorClassUser.HasValue ?
                new ObjectParameter("int_ErrorClassUser", int_ErrorClassUser) :
                new ObjectParameter("int_ErrorClassUser", typeof(int));
    
            var int_ErrorCodeUserParameter = int_ErrorCodeUser.HasValue ?
                new ObjectParameter("int_ErrorCodeUser", int_ErrorCodeUser) :
                new ObjectParameter("int_ErrorCodeUser", typeof(int));
    
            var str_ErrorTextUserParameter = str_ErrorTextUser != null ?
                new ObjectParameter("str_ErrorTextUser", str_ErrorTextUser) :
                new ObjectParameter("str_ErrorTextUser", typeof(string));
    
            var str_ScriptNameSystemParameter = str_ScriptNameSystem != null ?
                new ObjectParameter("str_ScriptNameSystem", str_ScriptNameSystem) :
                new ObjectParameter("str_ScriptNameSystem", typeof(string));
    
            var int_ScriptPosSystemParameter = int_ScriptPosSystem.HasValue ?
                new ObjectParameter("int_ScriptPosSystem", int_ScriptPosSystem) :
                new ObjectParameter("int_ScriptPosSystem", typeof(int));
    
            var int_ErrorCodeSystemParameter = int_ErrorCodeSystem.HasValue ?
                new ObjectParameter("int_ErrorCodeSystem", int_ErrorCodeSystem) :
                new ObjectParameter("int_ErrorCodeSystem", typeof(int));
    
            var str_ErrorTextSystemParameter = str_ErrorTextSystem != null ?
                new ObjectParameter("str_ErrorTextSystem", str_ErrorTextSystem) :
                new ObjectParameter("str_ErrorTextSystem", typeof(string));
    
            // bint_ID goes first in the list, ahead of the wrapped parameters. Output values are
            // assigned to caller-supplied parameters only after the command completes, so before
            // that bint_ID.Value holds only what the caller put there.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ErrorLog_Add", bint_ID, str_NodeNameParameter, str_ApplicationNameParameter, str_UserNameParameter, str_OrderNumberParameter, str_ScriptNameUserParameter, int_ScriptPosUserParameter, int_ErrorClassUserParameter, int_ErrorCodeUserParameter, str_ErrorTextUserParameter, str_ScriptNameSystemParameter, int_ScriptPosSystemParameter, int_ErrorCodeSystemParameter, str_ErrorTextSystemParameter);
        }
    
        /// <summary>
        /// Mixes thirteen wrapped inputs with two caller-supplied parameters, int_ReturnCode and
        /// str_ErrorMessage, which are passed through unchanged. The int this method returns is the
        /// provider's row count. It is separate from whatever int_ReturnCode.Value holds after the
        /// call.
        /// </summary>
        public virtual int Param_add(string str_Auftragsnummer, string str_Behaeltername, Nullable<int> int_Schrittnummer, string str_Name, string str_Beschreibung, string str_Text, string str_Param1Name, string str_Param1Wert, string str_Param1Einheit, string str_Param2Name, string str_Param2Wert, string str_Param2Einheit, Nullable<System.DateTime> dte_Zeitstempel, ObjectParameter int_ReturnCode, ObjectParameter str_ErrorMessage)
        {
            var str_AuftragsnummerParameter = str_Auftragsnummer != null ?
                new ObjectParameter("str_Auftragsnummer", str_Auftragsnummer) :
                new ObjectParameter("str_Auftragsnummer", typeof(string));
    
            var str_BehaelternameParameter = str_Behaeltername != null ?
                new ObjectParameter("str_Behaeltername", str_Behaeltername) :
                new ObjectParameter("str_Behaeltername", typeof(string));
    
            var int_SchrittnummerParameter = int_Schrittnummer.HasValue ?
                new ObjectParameter("int_Schrittnummer", int_Schrittnummer) :
                new ObjectParameter("int_Schrittnummer", typeof(int));
    
            var str_NameParameter = str_Name != null ?
                new ObjectParameter("str_Name", str_Name) :
                new ObjectParameter("str_Name", typeof(string));
    
            var str_BeschreibungParameter = str_Beschreibung != null ?
                new ObjectParameter("str_Beschreibung", str_Beschreibung) :
                new ObjectParameter("str_Beschreibung", typeof(string));
    
            var str_TextParameter = str_Text != null ?
                new ObjectParameter("str_Text", str_Text) :
                new ObjectParameter("str_Text", typeof(string));
    
            var str_Param1NameParameter = str_Param1Name != null ?
                new ObjectParameter("str_Param1Name", str_Param1Name) :
                new ObjectParameter("str_Param1Name", typeof(string));
    
            var str_Param1WertParameter = str_Param1Wert != null ?
                new ObjectParameter("str_Param1Wert", str_Param1Wert) :
                new ObjectParameter("str_Param1Wert", typeof(string));
    
            var str_Param1EinheitParameter = str_Param1Einheit != null ?
                new ObjectParameter("str_Param1Einheit", str_Param1Einheit) :
                new ObjectParameter("str_Param1Einheit", typeof(string));
    
            var str_Param2NameParameter = str_Param2Name != null ?
                new ObjectParameter("str_Param2Name", str_Param2Name) :
                new ObjectParameter("str_Param2Name", typeof(string));
    
            var str_Param2WertParameter = str_Param2Wert != null ?
                new ObjectParameter("str_Param2Wert", str_Param2Wert) :
                new ObjectParameter("str_Param2Wert", typeof(string));
    
            var str_Param2EinheitParameter = str_Param2Einheit != null ?
                new ObjectParameter("str_Param2Einheit", str_Param2Einheit) :
                new ObjectParameter("str_Param2Einheit", typeof(string));
    
            // A Nullable<DateTime> with no value becomes a DateTime-typed NULL parameter. A
            // present value is passed as it is, with no conversion between local time and UTC in
            // this method.
            var dte_ZeitstempelParameter = dte_Zeitstempel.HasValue ?
                new ObjectParameter("dte_Zeitstempel", dte_Zeitstempel) :
                new ObjectParameter("dte_Zeitstempel", typeof(System.DateTime));
    
            // The argument order follows the method signature and ends with the two
            // caller-supplied parameters. Those two must be created with the names the Param_add
            // import expects.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Param_add", str_AuftragsnummerParameter, str_BehaelternameParameter, int_SchrittnummerParameter, str_NameParameter, str_BeschreibungParameter, str_TextParameter, str_Param1NameParameter, str_Param1WertParameter, str_Param1EinheitParameter, str_Param2NameParameter, str_Param2WertParameter, str_Param2EinheitParameter, dte_ZeitstempelParameter, int_ReturnCode, str_ErrorMessage);
        }
    
        /// <summary>
        /// Wraps six inputs and passes ten caller-supplied ObjectParameter instances, xml through
        /// bint_ErrorID, straight to the function import. The caller must create each of the ten
        /// with the name and type the import expects, and reads their Value properties after the
        /// call.
        /// </summary>
        public virtual int PrintData_CreateChartXML(string str_Prozedur, string str_IOName1, string str_IOName2, string str_ChartName, string str_Auftragsnummer, Nullable<int> str_ChartCounter, ObjectParameter xml, ObjectParameter start, ObjectParameter start_Value, ObjectParameter end, ObjectParameter end_Value, ObjectParameter min, ObjectParameter max, ObjectParameter interval, ObjectParameter count, ObjectParameter bint_ErrorID)
        {
            var str_ProzedurParameter = str_Prozedur != null ?
                new ObjectParameter("str_Prozedur", str_Prozedur) :
                new ObjectParameter("str_Prozedur", typeof(string));
    
            var str_IOName1Parameter = str_IOName1 != null ?
                new ObjectParameter("str_IOName1", str_IOName1) :
                new ObjectParameter("str_IOName1", typeof(string));
    
            var str_IOName2Parameter = str_IOName2 != null ?
                new ObjectParameter("str_IOName2", str_IOName2) :
                new ObjectParameter("str_IOName2", typeof(string));
    
            var str_ChartNameParameter = str_ChartName != null ?
                new ObjectParameter("str_ChartName", str_ChartName) :
                new ObjectParameter("str_ChartName", typeof(string));
    
            var str_AuftragsnummerParameter = str_Auftragsnummer != null ?
                new ObjectParameter("str_Auftragsnummer", str_Auftragsnummer) :
                new ObjectParameter("str_Auftragsnummer", typeof(string));
    
            // str_ChartCounter is a Nullable<int>, so it uses HasValue and an int type. A counter
            // of 2 is sent as 2, and a missing value is sent as an int-typed NULL.
            var str_ChartCounterParameter = str_ChartCounter.HasValue ?
                new ObjectParameter("str_ChartCounter", str_ChartCounter) :
                new ObjectParameter("str_ChartCounter", typeof(int));
    
            // Any values the procedure writes come back only through the ten caller-supplied
            // parameters. The int returned here is just the provider's row count.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("PrintData_CreateChartXML", str_ProzedurParameter, str_IOName1Parameter, str_IOName2Parameter, str_ChartNameParameter, str_AuftragsnummerParameter, str_ChartCounterParameter, xml, start, start_Value, end, end_Value, min, max, interval, count, bint_ErrorID);
        }
    
        /// <summary>
        /// Unlike the int-returning wrappers, this uses the generic ExecuteFunction, which runs the
        /// procedure at once and returns its rows typed as
        /// PrintData_SelectAdditionalProtHeadData_Result. An ObjectResult can be enumerated only
        /// once and keeps its data reader open until it is fully read or disposed.
        /// </summary>
        public virtual ObjectResult<PrintData_SelectAdditionalProtHeadData_Result> PrintData_SelectAdditionalProtHeadData(string str_Auftragsnummer, string str_Behaeltername)
        {
            var str_AuftragsnummerParameter = str_Auftragsnummer != null ?
                new ObjectParameter("str_Auftragsnummer", str_Auftragsnummer) :
                new ObjectParameter("str_Auftragsnummer", typeof(string));
    
            var str_BehaelternameParameter = str_Behaeltername != null ?
                new ObjectParameter("str_Behaeltername", str_Behaeltername) :
                new ObjectParameter("str_Behaeltername", typeof(string));
    
            // The result is not composable. A Where applied to it filters in memory after the rows
            // arrive, unlike the queries returned by the DbFunction methods.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<PrintData_SelectAdditionalProtHeadData_Result>("PrintData_SelectAdditionalProtHeadData", str_AuftragsnummerParameter, str_BehaelternameParameter);
        }
    
        /// <summary>
        /// Executes the import with three wrapped string inputs and no caller-supplied parameters.
        /// The int it returns is the provider's row count, and this method returns no rows to the
        /// caller.
        /// </summary>
        public virtual int PrintData_SelectHistorianValues(string str_Messstelle, string str_Von, string str_Bis)
        {
            var str_MessstelleParameter = str_Messstelle != null ?
                new ObjectParameter("str_Messstelle", str_Messstelle) :
                new ObjectParameter("str_Messstelle", typeof(string));
    
            var str_VonParameter = str_Von != null ?
                new ObjectParameter("str_Von", str_Von) :
                new ObjectParameter("str_Von", typeof(string));
    
            var str_BisParameter = str_Bis != null ?
                new ObjectParameter("str_Bis", str_Bis) :
                new ObjectParameter("str_Bis", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("PrintData_SelectHistorianValues", str_MessstelleParameter, str_VonParameter, str_BisParameter);
        }
    
        /// <summary>
        /// Nine inputs are wrapped with the usual null rule. bint_ErrorID is passed through
        /// unchanged as the last parameter, so any value written to it is read from its Value after
        /// the call.
        /// </summary>
        public virtual int PrintJob_Insert(string str_Auftragsnummer, string str_LabelName, string str_PrinterName, Nullable<int> int_PrintCount, string str_NodeName, string str_ApplicationName, string str_UserName, string str_DocumentName, string str_DocumentPath, ObjectParameter bint_ErrorID)
        {
            var str_AuftragsnummerParameter = str_Auftragsnummer != null ?
                new ObjectParameter("str_Auftragsnummer", str_Auftragsnummer) :
                new ObjectParameter("str_Auftragsnummer", typeof(string));
    
            var str_LabelNameParameter = str_LabelName != null ?
                new ObjectParameter("str_LabelName", str_LabelName) :
                new ObjectParameter("str_LabelName", typeof(string));
    
            var str_PrinterNameParameter = str_PrinterName != null ?
                new ObjectParameter("str_PrinterName", str_PrinterName) :
                new ObjectParameter("str_PrinterName", typeof(string));
    
            // An int_PrintCount of 0 has a value, so it is sent as 0, not as NULL. Only a missing
            // value becomes NULL.
            var int_PrintCountParameter = int_PrintCount.HasValue ?
                new ObjectParameter("int_PrintCount", int_PrintCount) :
                new ObjectParameter("int_PrintCount", typeof(int));
    
            var str_NodeNameParameter = str_NodeName != null ?
                new ObjectParameter("str_NodeName", str_NodeName) :
                new ObjectParameter("str_NodeName", typeof(string));
    
            var str_ApplicationNameParameter = str_ApplicationName != null ?
                new ObjectParameter("str_ApplicationName", str_ApplicationName) :
                new ObjectParameter("str_ApplicationName", typeof(string));
    
            var str_UserNameParameter = str_UserName != null ?
                new ObjectParameter("str_UserName", str_UserName) :
                new ObjectParameter("str_UserName", typeof(string));
    
            var str_DocumentNameParameter = str_DocumentName != null ?
                new ObjectParameter("str_DocumentName", str_DocumentName) :
                new ObjectParameter("str_DocumentName", typeof(string));
    
            var str_DocumentPathParameter = str_DocumentPath != null ?
                new ObjectParameter("str_DocumentPath", str_DocumentPath) :
                new ObjectParameter("str_DocumentPath", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("PrintJob_Insert", str_AuftragsnummerParameter, str_LabelNameParameter, str_PrinterNameParameter, int_PrintCountParameter, str_NodeNameParameter, str_ApplicationNameParameter, str_UserNameParameter, str_DocumentNameParameter, str_DocumentPathParameter, bint_ErrorID);
        }
    
        /// <summary>
        /// All five inputs are wrapped and there are no caller-supplied parameters. The only
        /// feedback from this call is the provider's row count, or an exception if the command
        /// fails.
        /// </summary>
        public virtual int Protocol_add(string str_Auftragsnummer, string str_Behaeltername, string str_Chargennummer, string str_Artikelbezeichnung, Nullable<System.DateTime> dte_Start)
        {
            var str_AuftragsnummerParameter = str_Auftragsnummer != null ?
                new ObjectParameter("str_Auftragsnummer", str_Auftragsnummer) :
                new ObjectParameter("str_Auftragsnummer", typeof(string));
    
            var str_BehaelternameParameter = str_Behaeltername != null ?
                new ObjectParameter("str_Behaeltername", str_Behaeltername) :
                new ObjectParameter("str_Behaeltername", typeof(string));
    
            var str_ChargennummerParameter = str_Chargennummer != null ?
                new ObjectParameter("str_Chargennummer", str_Chargennummer) :
                new ObjectParameter("str_Chargennummer", typeof(string));
    
            var str_ArtikelbezeichnungParameter = str_Artikelbezeichnung != null ?
                new ObjectParameter("str_Artikelbezeichnung", str_Artikelbezeichnung) :
                new ObjectParameter("str_Artikelbezeichnung", typeof(string));
    
            // A dte_Start with no value is sent as a DateTime-typed NULL. This method fills in no
            // default such as the current time.
            var dte_StartParameter = dte_Start.HasValue ?
                new ObjectParameter("dte_Start", dte_Start) :
                new ObjectParameter("dte_Start", typeof(System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Protocol_add", str_AuftragsnummerParameter, str_BehaelternameParameter, str_ChargennummerParameter, str_ArtikelbezeichnungParameter, dte_StartParameter);
        }
    
        /// <summary>
        /// str_Schrittnummer is a Nullable&lt;int&gt;, and str_Start and str_Ende are
        /// Nullable&lt;DateTime&gt;, so all three use HasValue checks. int_ReturnCode and
        /// str_ErrorMessage are caller-supplied and passed through unchanged, as in Param_add.
        /// </summary>
        public virtual int Step_add(string str_Auftragsnummer, string str_Behaeltername, Nullable<int> str_Schrittnummer, string str_Schrittname, string str_Bediener, Nullable<System.DateTime> str_Start, Nullable<System.DateTime> str_Ende, ObjectParameter int_ReturnCode, ObjectParameter str_ErrorMessage)
        {
            var str_AuftragsnummerParameter = str_Auftragsnummer != null ?
                new ObjectParameter("str_Auftragsnummer", str_Auftragsnummer) :
                new ObjectParameter("str_Auftragsnummer", typeof(string));
    
            var str_BehaelternameParameter = str_Behaeltername != null ?
                new ObjectParameter("str_Behaeltername", str_Behaeltername) :
                new ObjectParameter("str_Behaeltername", typeof(string));
    
            // A step number of 5 is sent as 5. A missing number becomes an int-typed NULL, not 0.
            var str_SchrittnummerParameter = str_Schrittnummer.HasValue ?
                new ObjectParameter("str_Schrittnummer", str_Schrittnummer) :
                new ObjectParameter("str_Schrittnummer", typeof(int));
    
            var str_SchrittnameParameter = str_Schrittname != null ?
                new ObjectParameter("str_Schrittname", str_Schrittname) :
                new ObjectParameter("str_Schrittname", typeof(string));
    
            var str_BedienerParameter = str_Bediener != null ?
                new ObjectParameter("str_Bediener", str_Bediener) :
                new ObjectParameter("str_Bediener", typeof(string));
    
            // str_Start and str_Ende are converted independently. A set start with a missing end
            // sends the start value together with a DateTime-typed NULL end.
            var str_StartParameter = str_Start.HasValue ?
                new ObjectParameter("str_Start", str_Start) :
                new ObjectParameter("str_Start", typeof(System.DateTime));
    
            var str_EndeParameter = str_Ende.HasValue ?
                new ObjectParameter("str_Ende", str_Ende) :
                new ObjectParameter("str_Ende", typeof(System.DateTime));
    
            // The two caller-supplied parameters come last. Their Value properties hold whatever
            // the procedure wrote once this call returns.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Step_add", str_AuftragsnummerParameter, str_BehaelternameParameter, str_SchrittnummerParameter, str_SchrittnameParameter, str_BedienerParameter, str_StartParameter, str_EndeParameter, int_ReturnCode, str_ErrorMessage);
        }
    }
}
