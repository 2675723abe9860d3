-- The print processor's database, layout COM_PRT (src/Data/Contexts.cs, COM_PRTContext): the print jobs that the
-- service polls, and the procedures it writes a job's status, document and report data back through.
-- T-SQL, batches separated by GO.

CREATE SCHEMA [COM_PRT];
GO

CREATE TABLE [COM_PRT].[PrintJob] (
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PrintProcessor] nvarchar(100) NOT NULL,
    [XML] nvarchar(max) NOT NULL,
    [ErrorCode] int NOT NULL DEFAULT 0,
    [ProcessTime] datetime NULL,
    [CreateTime] datetime NOT NULL DEFAULT GETDATE()
);
GO

CREATE TABLE [COM_PRT].[Documents] (
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PrintJobID] bigint NOT NULL,
    [Document] varbinary(max) NOT NULL,
    [ContentType] nvarchar(100) NOT NULL,
    [CreateTime] datetime NOT NULL DEFAULT GETDATE()
);
GO

CREATE TABLE [COM_PRT].[PrintJobData] (
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PrintJobID] bigint NOT NULL,
    [PrintProcessor] nvarchar(100) NULL,
    [Data] nvarchar(max) NOT NULL,
    [CreateTime] datetime NOT NULL DEFAULT GETDATE()
);
GO

-- A processed job's status: its error code (0: printed) and the time it was processed; @bint_ErrorID is 0, or 1 when
-- no job has that ID.
CREATE PROCEDURE [COM_PRT].[PrintJob_write]
    @bint_ID bigint OUTPUT,
    @str_PrintProcessor nvarchar(100),
    @str_XML nvarchar(max),
    @dt_ProcessTime datetime,
    @int_ErrorCode int,
    @str_MachineName nvarchar(100),
    @str_ServiceName nvarchar(100),
    @str_UserName nvarchar(100),
    @bint_ErrorID bigint OUTPUT
AS
BEGIN
    UPDATE [COM_PRT].[PrintJob] SET [ErrorCode] = @int_ErrorCode, [ProcessTime] = @dt_ProcessTime WHERE [ID] = @bint_ID;
    SET @bint_ErrorID = CASE WHEN EXISTS (SELECT 1 FROM [COM_PRT].[PrintJob] WHERE [ID] = @bint_ID) THEN 0 ELSE 1 END;
END
GO

-- The rendered document of a job.
CREATE PROCEDURE [COM_PRT].[Documents_add]
    @bint_PrintJobID bigint,
    @bin_Document varbinary(max),
    @str_ContentType nvarchar(100),
    @str_MachineName nvarchar(100),
    @str_ServiceName nvarchar(100),
    @str_UserName nvarchar(100),
    @bint_ErrorID bigint OUTPUT
AS
BEGIN
    INSERT INTO [COM_PRT].[Documents] ([PrintJobID], [Document], [ContentType]) VALUES (@bint_PrintJobID, @bin_Document, @str_ContentType);
    SET @bint_ErrorID = 0;
END
GO

-- The report data (XML) of a job.
CREATE PROCEDURE [COM_PRT].[PrintJob_AddData]
    @bint_PrintJobID bigint,
    @str_PrintProcessor nvarchar(100),
    @str_Data nvarchar(max),
    @str_MachineName nvarchar(100),
    @str_ServiceName nvarchar(100),
    @str_UserName nvarchar(100),
    @int_ErrorCode int OUTPUT,
    @str_ErrorText nvarchar(4000) OUTPUT
AS
BEGIN
    INSERT INTO [COM_PRT].[PrintJobData] ([PrintJobID], [PrintProcessor], [Data]) VALUES (@bint_PrintJobID, @str_PrintProcessor, @str_Data);
    SET @int_ErrorCode = 0;
    SET @str_ErrorText = '';
END
GO
