-- Stand-in definition of the production line's facility database (not this product's): the objects that the NonJIT
-- interface (033) calls, written from its calls, and the error log that 029's DRARIVEXLogging fills. A line puts a
-- process request for a workplace in COM_FAC.ProcessRequest and the request's parameters (1: process status,
-- 2: board, 3: program number) in COM_FAC.Parameters. Process statuses are the interface's
-- ProductionInterfaceProcessStatus numbers. T-SQL, batches separated by GO.

CREATE SCHEMA [COM_FAC];
GO

CREATE SCHEMA [LEP_HIS];
GO

CREATE TABLE [COM_FAC].[ProcessRequest] (
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [NameByFacility] varchar(25) NOT NULL,
    [ScanCode] varchar(70) NOT NULL,
    [OrderVariant] varchar(30) NULL,
    [OrderType] varchar(30) NULL,
    [OrderNumber] varchar(50) NULL,
    [OrderClass] char(1) NULL,
    [SerialNumber] bigint NULL,
    [Quantity] int NULL,
    [ProcessStatus] int NOT NULL DEFAULT 0,
    [Result] int NULL,
    [NodeName] varchar(100) NULL,
    [ApplicationName] varchar(100) NULL,
    [Received] datetime NULL,
    [Confirmed] datetime NULL,
    [Finished] datetime NULL
);
GO

CREATE TABLE [COM_FAC].[Parameters] (
    [NameByFacility] varchar(25) NOT NULL,
    [ScanCode] varchar(70) NOT NULL,
    [ParameterKey] bigint NOT NULL,
    [Value] varchar(100) NOT NULL
);
GO

CREATE TABLE [LEP_HIS].[ErrorLog] (
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [NodeName] varchar(100) NULL,
    [ApplicationName] varchar(100) NULL,
    [ScriptNameUser] varchar(100) NULL,
    [ScriptPosUser] int NULL,
    [ErrorTextUser] nvarchar(max) NULL,
    [ErrorTextSystem] nvarchar(2048) NULL,
    [Created] datetime NOT NULL DEFAULT GETDATE()
);
GO

-- The workplace's oldest unfinished request, if any.
CREATE PROCEDURE [COM_FAC].[ProcessRequest_GetRequest]
    @str_NameByFacility varchar(25),
    @str_NodeName varchar(100),
    @str_ApplicationName varchar(100),
    @str_UserName varchar(100),
    @bit_ProcessRequest bit OUTPUT,
    @str_ScanCode varchar(70) OUTPUT,
    @str_OrderVariant varchar(30) OUTPUT,
    @str_OrderType varchar(30) OUTPUT,
    @int_ErrorCode int OUTPUT,
    @bint_ErrorID bigint OUTPUT,
    @bint_SerialNumber bigint OUTPUT,
    @str_OrderNumber varchar(50) OUTPUT,
    @str_OrderClass char(1) OUTPUT,
    @int_Quantity int OUTPUT
AS
BEGIN
    SET @str_ScanCode = NULL;
    SELECT @str_ScanCode = [ScanCode], @str_OrderVariant = [OrderVariant], @str_OrderType = [OrderType], @bint_SerialNumber = [SerialNumber],
           @str_OrderNumber = [OrderNumber], @str_OrderClass = [OrderClass], @int_Quantity = [Quantity]
        FROM [COM_FAC].[ProcessRequest] WHERE [NameByFacility] = @str_NameByFacility AND [Finished] IS NULL ORDER BY [ID];
    SET @bit_ProcessRequest = CASE WHEN @str_ScanCode IS NULL THEN 0 ELSE 1 END;
    SET @int_ErrorCode = 0;
    SET @bint_ErrorID = 0;
END
GO

-- The status of the workplace's request with this scan code; isInvalid when there is none.
CREATE PROCEDURE [COM_FAC].[ProcessRequest_GetStatus]
    @str_NameByFacility varchar(25),
    @str_ScanCode varchar(70),
    @str_NodeName varchar(100),
    @str_ApplicationName varchar(100),
    @str_UserName varchar(100),
    @bit_isInvalid bit OUTPUT,
    @int_ProcessStatus int OUTPUT,
    @int_Result int OUTPUT,
    @int_ScrapQuantity int OUTPUT,
    @int_ErrorCode int OUTPUT,
    @bint_ErrorID bigint OUTPUT
AS
BEGIN
    SET @int_ProcessStatus = NULL;
    SELECT @int_ProcessStatus = [ProcessStatus], @int_Result = [Result]
        FROM [COM_FAC].[ProcessRequest] WHERE [NameByFacility] = @str_NameByFacility AND [ScanCode] = @str_ScanCode ORDER BY [ID] DESC;
    SET @bit_isInvalid = CASE WHEN @int_ProcessStatus IS NULL THEN 1 ELSE 0 END;
    SET @int_ScrapQuantity = 0;
    SET @int_ErrorCode = 0;
    SET @bint_ErrorID = 0;
END
GO

-- The station has received the request and started its test (TestStarted).
CREATE PROCEDURE [COM_FAC].[ProcessRequest_SetStatus_Receive]
    @str_NameByFacility varchar(25),
    @str_ScanCode varchar(70),
    @str_NodeName varchar(100),
    @str_ApplicationName varchar(100),
    @str_UserName varchar(100),
    @bit_isDone bit OUTPUT,
    @int_ErrorCode int OUTPUT,
    @bint_ErrorID bigint OUTPUT
AS
BEGIN
    UPDATE [COM_FAC].[ProcessRequest] SET [ProcessStatus] = 112, [Received] = GETDATE(), [NodeName] = @str_NodeName, [ApplicationName] = @str_ApplicationName
        WHERE [NameByFacility] = @str_NameByFacility AND [ScanCode] = @str_ScanCode AND [Finished] IS NULL;
    SET @bit_isDone = 1;
    SET @int_ErrorCode = 0;
    SET @bint_ErrorID = 0;
END
GO

-- The station has confirmed the clip test (CliptestConfirmed).
CREATE PROCEDURE [COM_FAC].[ProcessRequest_SetStatus_Confirm]
    @str_NameByFacility varchar(25),
    @str_ScanCode varchar(70),
    @str_NodeName varchar(100),
    @str_ApplicationName varchar(100),
    @str_UserName varchar(100),
    @bit_isDone bit OUTPUT,
    @int_ErrorCode int OUTPUT,
    @bint_ErrorID bigint OUTPUT
AS
BEGIN
    UPDATE [COM_FAC].[ProcessRequest] SET [ProcessStatus] = 21, [Confirmed] = GETDATE()
        WHERE [NameByFacility] = @str_NameByFacility AND [ScanCode] = @str_ScanCode AND [Finished] IS NULL;
    SET @bit_isDone = 1;
    SET @int_ErrorCode = 0;
    SET @bint_ErrorID = 0;
END
GO

-- The test's result (CliptestFinished); the request is finished.
CREATE PROCEDURE [COM_FAC].[ProcessRequest_SetStatus_Result]
    @str_NameByFacility varchar(25),
    @str_ScanCode varchar(70),
    @int_Result int,
    @str_NodeName varchar(100),
    @str_ApplicationName varchar(100),
    @str_UserName varchar(100),
    @bit_isDone bit OUTPUT,
    @int_ErrorCode int OUTPUT,
    @bint_ErrorID bigint OUTPUT
AS
BEGIN
    UPDATE [COM_FAC].[ProcessRequest] SET [ProcessStatus] = 24, [Result] = @int_Result, [Finished] = GETDATE()
        WHERE [NameByFacility] = @str_NameByFacility AND [ScanCode] = @str_ScanCode AND [Finished] IS NULL;
    SET @bit_isDone = 1;
    SET @int_ErrorCode = 0;
    SET @bint_ErrorID = 0;
END
GO

-- The request's parameters as key and value.
CREATE FUNCTION [COM_FAC].[Parameters_Get] (@str_NameByFacility varchar(25), @str_ScanCode varchar(70))
RETURNS TABLE
AS
RETURN (SELECT [ParameterKey], [Value] FROM [COM_FAC].[Parameters] WHERE [NameByFacility] = @str_NameByFacility AND [ScanCode] = @str_ScanCode);
GO
