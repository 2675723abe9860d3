/*
 * Holds the Non-JIT interface options: the database connection, polling and logging switches, and
 * six named SQL parameter groups, each a procedure or function name with its ordered parameter
 * list. The constructor fills every group that is missing or unnamed with a built-in default, so a
 * new instance always starts with all six groups. GetDefaults builds on that and adds the scalar
 * defaults. UpdateVersion is a separate, later step that only touches the request group's
 * application name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Sql;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.NonJIT
{
    /// <summary>
    /// Functional interface settings for NonJIT.
    /// Marked as <see cref="SerializableAttribute"/> for user settings saving algorithm.
    /// </summary>
    [Serializable]
    public class Settings : SettingsBase
    {
        /// <summary>
        /// Connection string to the SQL Server.
        /// </summary>
        [Setting(mandatory: true, defaultValue: @"data source=server\instance;initial catalog=database;user id=user;password=password")]
        public string ConnectionString { get; set; }
        
        /// <summary>
        /// Time of execution requests to SQL Server.
        /// </summary>
        [Setting(mandatory: false, defaultValue: 1)]
        public int PollInterval { get; set; }

        /// <summary>
        /// Determines whether or not to add Cliptest log messages to database.
        /// </summary>
        [Setting(mandatory: false, defaultValue: false)]
        public bool AddCliptestLogMessagesToDatabase { get; set; }

        /// <summary>
        /// Settings for saving critical events to a file.
        /// </summary>
        [Setting]
        public CriticalEventsFileSettings CriticalEventsFileSettings { get; set; }

        /// <summary>
        /// Parameter group for ProcessRequest_GetRequest, the only group that UpdateVersion
        /// changes. Its default holds inputs first, then outputs.
        /// </summary>
        [Setting]
        public InterfaceParameterGroup GetRequestProcedureSettings { get; set; }
        
        /// <summary>
        /// Parameter group for ProcessRequest_GetStatus. Unlike the other defaults, its output
        /// parameters start at "0" rather than empty.
        /// </summary>
        [Setting]
        public InterfaceParameterGroup GetStatusProcedureSettings { get; set; }
        
        /// <summary>
        /// Parameter group for Parameters_Get. Its default declares only the two input parameters
        /// and no outputs.
        /// </summary>
        [Setting]
        public InterfaceParameterGroup GetParametersFunctionSettings { get; set; }
        
        /// <summary>
        /// Parameter group for ProcessRequest_SetStatus_Result. Its default is the only one that
        /// sends int_Result as an input.
        /// </summary>
        [Setting]
        public InterfaceParameterGroup SetStatusResultProcedureSettings { get; set; }
        
        /// <summary>
        /// Parameter group for ProcessRequest_SetStatus_Receive. Its default has the same parameter
        /// layout as the confirm group.
        /// </summary>
        [Setting]
        public InterfaceParameterGroup SetStatusReceiveProcedureSettings { get; set; }
        
        /// <summary>
        /// Parameter group for ProcessRequest_SetStatus_Confirm. It is built as a separate list, so
        /// changing the receive group does not change this one.
        /// </summary>
        [Setting]
        public InterfaceParameterGroup SetStatusConfirmProcedureSettings { get; set; }
        
        /// <summary>
        /// Defaults to false, both through the attribute and explicitly in GetDefaults.
        /// </summary>
        [Setting(mandatory: false, defaultValue: false)]
        public bool UseProgramNumber { get; set; }

        /// <summary>
        /// Adds the version to the application name parameter of the request procedure only; the
        /// other groups keep their plain name. The text is appended each time this is called, so
        /// two calls with 1.2.0 give "DORLELIO.Cliptest.Interface.NonJIT 1.2.0 1.2.0".
        /// </summary>
        public void UpdateVersion(Version version)
        {
            // Without a request group there is nothing to tag, so the call does nothing.
            if (this.GetRequestProcedureSettings == null)
                return;
            
            // Matching by substring means the default name "str_ApplicationName" is found despite
            // its prefix. If several names contain the text, only the first in list order is
            // changed.
            var applicationNameParameter = GetRequestProcedureSettings.Parameters.FirstOrDefault(p => p.Name.Contains("ApplicationName"));
            // With no matching parameter the group is left unchanged. The version is added to
            // whatever value is already there, including any earlier version text.
            if (applicationNameParameter != null)
                applicationNameParameter.Value += $" {version}";
        }

        /// <summary>
        /// Checks each of the six groups on its own and rebuilds only those that are null or have a
        /// null or empty Name. A named group is kept as it is, even if its parameter list is short
        /// or empty, and a missing group never resets the others. In every default list,
        /// parameterIds count up from 0 in list order. Input parameters carry their starting
        /// values, and output parameters start empty, or at "0" for the status group.
        /// </summary>
        public void InitInterfaceParametersIfEmpty()
        {
            // The default request group has 14 parameters (ids 0 to 13). The first four are
            // inputs: facility name, node name, application name and user name. The remaining ten
            // are outputs, among them str_ScanCode with size 70, the same size the other groups
            // use for their str_ScanCode input. Environment.MachineName is read when this default
            // is built, so the node name is the machine's name at that moment.
            if (this.GetRequestProcedureSettings == null || string.IsNullOrEmpty(GetRequestProcedureSettings.Name))
                this.GetRequestProcedureSettings = new InterfaceParameterGroup("[COM_FAC].[ProcessRequest_GetRequest]",
                    new List<InterfaceParameter>
                    {
                        new(
                            parameterId: 0,
                            name: "str_NameByFacility",
                            value: "[Workplace]",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 25),
                        new(
                            parameterId: 1,
                            name: "str_NodeName",
                            value: Environment.MachineName,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 2,
                            name: "str_ApplicationName",
                            value: "DORLELIO.Cliptest.Interface.NonJIT",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 3,
                            name: "str_UserName",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 4,
                            name: "bit_ProcessRequest",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Bit,
                            size: 255),
                        new(
                            parameterId: 5,
                            name: "str_ScanCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 70),
                        new(
                            parameterId: 6,
                            name: "str_OrderVariant",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 30),
                        new(
                            parameterId: 7,
                            name: "str_OrderType",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 30),
                        new(
                            parameterId: 8,
                            name: "int_ErrorCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 70),
                        new(
                            parameterId: 9,
                            name: "bint_ErrorID",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.BigInt,
                            size: 70),
                        new(
                            parameterId: 10,
                            name: "bint_SerialNumber",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.BigInt,
                            size: 70),
                        new(
                            parameterId: 11,
                            name: "str_OrderNumber",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 50),
                        new(
                            parameterId: 12,
                            name: "str_OrderClass",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Char,
                            size: 1),
                        new(
                            parameterId: 13,
                            name: "int_Quantity",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 70),
                    });
            
            // The default status group has 11 parameters. Its five inputs put str_ScanCode second
            // (id 1), whereas in the request group id 1 is str_NodeName. Its six outputs, from
            // bit_isInvalid to bint_ErrorID, are seeded with "0" instead of an empty string.
            if (this.GetStatusProcedureSettings == null || string.IsNullOrEmpty(GetStatusProcedureSettings.Name))
                this.GetStatusProcedureSettings = new InterfaceParameterGroup("[COM_FAC].[ProcessRequest_GetStatus]",
                    new List<InterfaceParameter>
                    {
                        new(
                            parameterId: 0,
                            name: "str_NameByFacility",
                            value: "[Workplace]",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 25),
                        new(
                            parameterId: 1,
                            name: "str_ScanCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 70),
                        new(
                            parameterId: 2,
                            name: "str_NodeName",
                            value: Environment.MachineName,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 3,
                            name: "str_ApplicationName",
                            value: "DORLELIO.Cliptest.Interface.NonJIT",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 4,
                            name: "str_UserName",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 5,
                            name: "bit_isInvalid",
                            value: "0",
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Bit,
                            size: 255),
                        new(
                            parameterId: 6,
                            name: "int_ProcessStatus",
                            value: "0",
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 30),
                        new(
                            parameterId: 7,
                            name: "int_Result",
                            value: "0",
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 30),
                        new(
                            parameterId: 8,
                            name: "int_ScrapQuantity",
                            value: "0",
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 30),
                        new(
                            parameterId: 9,
                            name: "int_ErrorCode",
                            value: "0",
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 70),
                        new(
                            parameterId: 10,
                            name: "bint_ErrorID",
                            value: "0",
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.BigInt,
                            size: 70),
                    });
            
            // The default result group has 9 parameters. Six are inputs, with int_Result at id 2
            // between the scan code and the node name, so str_NodeName moves to id 3. The last
            // three are the outputs shared by all three set-status groups: bit_isDone,
            // int_ErrorCode and bint_ErrorID.
            if (this.SetStatusResultProcedureSettings == null || string.IsNullOrEmpty(SetStatusResultProcedureSettings.Name))
                this.SetStatusResultProcedureSettings = new InterfaceParameterGroup("[COM_FAC].[ProcessRequest_SetStatus_Result]",
                    new List<InterfaceParameter>
                    {
                        new(
                            parameterId: 0,
                            name: "str_NameByFacility",
                            value: "[Workplace]",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 25),
                        new(
                            parameterId: 1,
                            name: "str_ScanCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 70),
                        new(
                            parameterId: 2,
                            name: "int_Result",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 30),
                        new(
                            parameterId: 3,
                            name: "str_NodeName",
                            value: Environment.MachineName,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 4,
                            name: "str_ApplicationName",
                            value: "DORLELIO.Cliptest.Interface.NonJIT",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 5,
                            name: "str_UserName",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 6,
                            name: "bit_isDone",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Bit,
                            size: 255),
                        new(
                            parameterId: 7,
                            name: "int_ErrorCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 70),
                        new(
                            parameterId: 8,
                            name: "bint_ErrorID",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.BigInt,
                            size: 70),
                    });
            
            // The default receive group has 8 parameters. It is the result group without
            // int_Result, so every id after str_ScanCode is one lower: str_NodeName is 2 here, not
            // 3. It ends with the same three outputs.
            if (this.SetStatusReceiveProcedureSettings == null || string.IsNullOrEmpty(SetStatusReceiveProcedureSettings.Name))
                this.SetStatusReceiveProcedureSettings = new InterfaceParameterGroup("[COM_FAC].[ProcessRequest_SetStatus_Receive]",
                    new List<InterfaceParameter>
                    {
                        new(
                            parameterId: 0,
                            name: "str_NameByFacility",
                            value: "[Workplace]",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 25),
                        new(
                            parameterId: 1,
                            name: "str_ScanCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 70),
                        new(
                            parameterId: 2,
                            name: "str_NodeName",
                            value: Environment.MachineName,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 3,
                            name: "str_ApplicationName",
                            value: "DORLELIO.Cliptest.Interface.NonJIT",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 4,
                            name: "str_UserName",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 5,
                            name: "bit_isDone",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Bit,
                            size: 255),
                        new(
                            parameterId: 6,
                            name: "int_ErrorCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 70),
                        new(
                            parameterId: 7,
                            name: "bint_ErrorID",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.BigInt,
                            size: 70),
                    });
            
            // The default confirm group uses the same eight parameters, in the same order and with
            // the same types and sizes, as the receive group. Only the procedure name differs.
            if (this.SetStatusConfirmProcedureSettings == null || string.IsNullOrEmpty(SetStatusConfirmProcedureSettings.Name))
                this.SetStatusConfirmProcedureSettings = new InterfaceParameterGroup("[COM_FAC].[ProcessRequest_SetStatus_Confirm]",
                    new List<InterfaceParameter>
                    {
                        new(
                            parameterId: 0,
                            name: "str_NameByFacility",
                            value: "[Workplace]",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 25),
                        new(
                            parameterId: 1,
                            name: "str_ScanCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 70),
                        new(
                            parameterId: 2,
                            name: "str_NodeName",
                            value: Environment.MachineName,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 3,
                            name: "str_ApplicationName",
                            value: "DORLELIO.Cliptest.Interface.NonJIT",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 4,
                            name: "str_UserName",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 100),
                        new(
                            parameterId: 5,
                            name: "bit_isDone",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Bit,
                            size: 255),
                        new(
                            parameterId: 6,
                            name: "int_ErrorCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.Int,
                            size: 70),
                        new(
                            parameterId: 7,
                            name: "bint_ErrorID",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Output,
                            sqlDbType: System.Data.SqlDbType.BigInt,
                            size: 70),
                    });

            // The default parameters group holds just the facility name and scan code as inputs.
            // Unlike the process-request groups, it has no node name, application name, user name
            // or output parameters.
            if (this.GetParametersFunctionSettings == null || string.IsNullOrEmpty(GetParametersFunctionSettings.Name))
                this.GetParametersFunctionSettings = new InterfaceParameterGroup("[COM_FAC].[Parameters_Get]",
                    new List<InterfaceParameter>
                    {
                        new(
                            parameterId: 0,
                            name: "str_NameByFacility",
                            value: "[Workplace]",
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 25),
                        new(
                            parameterId: 1,
                            name: "str_ScanCode",
                            value: string.Empty,
                            parameterDirection: System.Data.ParameterDirection.Input,
                            sqlDbType: System.Data.SqlDbType.VarChar,
                            size: 70),
                    });
        }

        /// <summary>
        /// The constructor sets only the parameter groups. ConnectionString, PollInterval,
        /// AddCliptestLogMessagesToDatabase and CriticalEventsFileSettings keep their C# defaults
        /// (null, 0, false and null) unless something sets them afterwards, because the Setting
        /// attribute defaults are not applied here.
        /// </summary>
        public Settings()
        {
            // Running this in the constructor means every instance, including the one GetDefaults
            // creates, starts with all six named parameter groups. A caller never has to fill them
            // first.
            InitInterfaceParametersIfEmpty();
        }
        
        /// <summary>
        /// Returns a complete default settings object. The parameter groups come from the
        /// constructor, and the scalar values are set below.
        /// </summary>
        public static Settings GetDefaults()
        {
            // The values set here match the Setting attribute defaults: the same connection
            // string, a PollInterval of 1 and UseProgramNumber false.
            // AddCliptestLogMessagesToDatabase is not set, so it keeps false, which also matches
            // its attribute. The nested critical-events settings come from the generic
            // GetDefaults, and its out value is discarded.
            return new Settings()
            {
                ConnectionString = @"data source=server\instance;initial catalog=database;user id=user;password=password",
                PollInterval = 1,
                CriticalEventsFileSettings = GetDefaults<CriticalEventsFileSettings>(out _),
                UseProgramNumber = false
            };
        }
    }
}
