-- The print processor's database, layout DORLELIO_PrintProcessor_1 (src/Data/Contexts.cs,
-- DORLELIO_PrintProcessor_1Context): the print processors with their printers, the jobs that the service polls and
-- the processed jobs. T-SQL, batches separated by GO.

CREATE TABLE [dbo].[PrintProcessor_1] (
    [Name] nvarchar(100) NOT NULL PRIMARY KEY,
    [Printers] nvarchar(max) NULL,
    [MachineName] nvarchar(100) NULL,
    [ServiceName] nvarchar(100) NULL,
    [UserName] nvarchar(100) NULL,
    [Registered] datetime NOT NULL DEFAULT GETDATE()
);
GO

CREATE TABLE [dbo].[Job_1] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProcessorName] nvarchar(100) NOT NULL,
    [Data] nvarchar(max) NOT NULL,
    [Created] datetime NOT NULL DEFAULT GETDATE()
);
GO

CREATE TABLE [dbo].[ProcessJob_1] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [JobId] bigint NOT NULL,
    [ErrorCode] int NOT NULL,
    [ErrorText] nvarchar(4000) NULL,
    [Processed] datetime NOT NULL DEFAULT GETDATE()
);
GO

-- A print processor registers itself with its printers (JSON); a new registration replaces the last one.
CREATE PROCEDURE [dbo].[SetPrintProcessor_1]
    @str_PrintProcessorName nvarchar(100),
    @str_Printers nvarchar(max),
    @str_MachineName nvarchar(100),
    @str_ServiceName nvarchar(100),
    @str_UserName nvarchar(100),
    @int_ErrorCode int OUTPUT,
    @str_ErrorText nvarchar(4000) OUTPUT
AS
BEGIN
    DELETE FROM [dbo].[PrintProcessor_1] WHERE [Name] = @str_PrintProcessorName;
    INSERT INTO [dbo].[PrintProcessor_1] ([Name], [Printers], [MachineName], [ServiceName], [UserName])
        VALUES (@str_PrintProcessorName, @str_Printers, @str_MachineName, @str_ServiceName, @str_UserName);
    SET @int_ErrorCode = 0;
    SET @str_ErrorText = '';
END
GO

-- A processed job: its error code (0: printed) and text.
CREATE PROCEDURE [dbo].[CompleteJob_1]
    @bint_JobId bigint,
    @int_JobErrorCode int,
    @str_JobErrorText nvarchar(4000),
    @str_MachineName nvarchar(100),
    @str_ServiceName nvarchar(100),
    @str_UserName nvarchar(100),
    @int_ErrorCode int OUTPUT,
    @str_ErrorText nvarchar(4000) OUTPUT
AS
BEGIN
    INSERT INTO [dbo].[ProcessJob_1] ([JobId], [ErrorCode], [ErrorText]) VALUES (@bint_JobId, @int_JobErrorCode, @str_JobErrorText);
    SET @int_ErrorCode = 0;
    SET @str_ErrorText = '';
END
GO
