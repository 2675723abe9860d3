-- The Cliptest database of the SqlBackend (src/Sql/Model/CliptestContext.cs): schemas SYS_OGC, CFG_OGC, COM_OGC and
-- their 19 tables, as EF Core creates them from the model. T-SQL, batches separated by GO.

CREATE SCHEMA [COM_OGC];
GO

CREATE SCHEMA [SYS_OGC];
GO

CREATE SCHEMA [CFG_OGC];
GO

CREATE TABLE [COM_OGC].[ADAT_TestData] (
    [ID] uniqueidentifier NOT NULL,
    [SwitchKey_Number] nvarchar(10) NOT NULL,
    [Workplace] nvarchar(100) NULL,
    [Board] nvarchar(100) NULL,
    [KSK] nvarchar(20) NULL,
    [SwitchKey_Status] bit NULL,
    [ForceTest] bit NULL,
    [LED] int NULL,
    [X_Axis] nvarchar(10) NULL,
    [Y_Axis] nvarchar(10) NULL,
    [Configured] bit NULL,
    [Requested] bit NULL,
    [PreProcess_Pressed] bit NULL,
    [PreProcess_PressTime] datetime2 NULL,
    [PreProcess_Duration] int NULL,
    [PreProcess_Status] nvarchar(30) NULL,
    [ClipTest_Pressed] bit NULL,
    [ClipTest_PressTime] datetime2 NULL,
    [ClipTest_Duration] int NULL,
    [ClipTest_Status] nvarchar(30) NULL,
    [Status] nvarchar(30) NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_ADAT_TestData] PRIMARY KEY ([ID], [SwitchKey_Number])
);
GO

CREATE TABLE [SYS_OGC].[Boards] (
    [Id] uniqueidentifier NOT NULL,
    [Title] nvarchar(100) NOT NULL,
    [Description] nvarchar(max) NULL,
    [Height] int NULL,
    [Width] int NULL,
    [Status] smallint NOT NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_Boards] PRIMARY KEY ([Id])
);
GO

CREATE TABLE [SYS_OGC].[Cameras] (
    [Id] uniqueidentifier NOT NULL,
    [Name] nvarchar(100) NOT NULL,
    [IP] nvarchar(100) NOT NULL,
    [Deleted] bit NOT NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_Cameras] PRIMARY KEY ([Id])
);
GO

CREATE TABLE [CFG_OGC].[ClientSettings] (
    [ClientId] nvarchar(100) NOT NULL,
    [Settings] nvarchar(max) NOT NULL,
    [TimeStamp] datetime2 NOT NULL,
    CONSTRAINT [PK_ClientSettings] PRIMARY KEY ([ClientId])
);
GO

CREATE TABLE [SYS_OGC].[ClipGroup] (
    [Id] uniqueidentifier NOT NULL,
    [Name] nvarchar(20) NOT NULL,
    [Description] nvarchar(max) NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_ClipGroup] PRIMARY KEY ([Id])
);
GO

CREATE TABLE [COM_OGC].[ClipLog] (
    [ID] uniqueidentifier NOT NULL,
    [SwitchKey_Number] nvarchar(10) NOT NULL,
    [Workplace] nvarchar(100) NULL,
    [Board] nvarchar(100) NULL,
    [KSK] nvarchar(20) NULL,
    [KSKType] nvarchar(20) NULL,
    [LED] int NULL,
    [TriggerCount] int NULL,
    [X_Axis] nvarchar(10) NULL,
    [Y_Axis] nvarchar(10) NULL,
    [ProcessStatus] nvarchar(50) NULL,
    [TestDuration] int NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_ClipLog] PRIMARY KEY ([ID], [SwitchKey_Number])
);
GO

CREATE TABLE [SYS_OGC].[ClipStatus] (
    [Address] nvarchar(10) NOT NULL,
    [State] smallint NOT NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_ClipStatus] PRIMARY KEY ([Address])
);
GO

CREATE TABLE [SYS_OGC].[Counter] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] nvarchar(100) NULL,
    [OperatorName] nvarchar(100) NULL,
    [ClipTestsIO] int NOT NULL,
    [ClipTestsNIO] int NOT NULL,
    [EmptyTestsIO] int NOT NULL,
    [EmptyTestsNIO] int NOT NULL,
    [Timestamp] datetime2 NOT NULL,
    CONSTRAINT [PK_Counter] PRIMARY KEY ([Id])
);
GO

CREATE TABLE [SYS_OGC].[Images] (
    [Id] uniqueidentifier NOT NULL,
    [Data] varbinary(max) NOT NULL,
    [Comment] nvarchar(max) NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_Images] PRIMARY KEY ([Id])
);
GO

CREATE TABLE [SYS_OGC].[KSKTypes] (
    [Id] uniqueidentifier NOT NULL,
    [Name] nvarchar(100) NOT NULL,
    [Comment] nvarchar(max) NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_KSKTypes] PRIMARY KEY ([Id])
);
GO

CREATE TABLE [SYS_OGC].[MatrixLayouts] (
    [Id] uniqueidentifier NOT NULL,
    [Layout] nvarchar(max) NOT NULL,
    [Comment] nvarchar(max) NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_MatrixLayouts] PRIMARY KEY ([Id])
);
GO

CREATE TABLE [SYS_OGC].[Modules] (
    [Id] uniqueidentifier NOT NULL,
    [Number] nvarchar(100) NOT NULL,
    [LED] int NOT NULL,
    [Deleted] bit NOT NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_Modules] PRIMARY KEY ([Id])
);
GO

CREATE TABLE [SYS_OGC].[Clips] (
    [Id] uniqueidentifier NOT NULL,
    [Address] nvarchar(10) NOT NULL,
    [LED] int NOT NULL,
    [Description] nvarchar(max) NULL,
    [X] nvarchar(max) NOT NULL,
    [Y] nvarchar(max) NOT NULL,
    [Left] float NOT NULL,
    [Top] float NOT NULL,
    [Board_Id] uniqueidentifier NOT NULL,
    [KSKType_Id] uniqueidentifier NULL,
    [ForceTest] bit NOT NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_Clips] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_Clips_Boards_Board_Id] FOREIGN KEY ([Board_Id]) REFERENCES [SYS_OGC].[Boards] ([Id]),
    CONSTRAINT [FK_Clips_KSKTypes_KSKType_Id] FOREIGN KEY ([KSKType_Id]) REFERENCES [SYS_OGC].[KSKTypes] ([Id])
);
GO

CREATE TABLE [SYS_OGC].[Variants] (
    [Id] uniqueidentifier NOT NULL,
    [Name] nvarchar(20) NOT NULL,
    [Comment] nvarchar(max) NULL,
    [KSKType_Id] uniqueidentifier NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_Variants] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_Variants_KSKTypes_KSKType_Id] FOREIGN KEY ([KSKType_Id]) REFERENCES [SYS_OGC].[KSKTypes] ([Id])
);
GO

CREATE TABLE [CFG_OGC].[ViewConfigurations] (
    [Id] uniqueidentifier NOT NULL,
    [Board_Id] uniqueidentifier NOT NULL,
    [Image_Id] uniqueidentifier NULL,
    [MatrixLayout_Id] uniqueidentifier NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_ViewConfigurations] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ViewConfigurations_Boards_Board_Id] FOREIGN KEY ([Board_Id]) REFERENCES [SYS_OGC].[Boards] ([Id]),
    CONSTRAINT [FK_ViewConfigurations_Images_Image_Id] FOREIGN KEY ([Image_Id]) REFERENCES [SYS_OGC].[Images] ([Id]),
    CONSTRAINT [FK_ViewConfigurations_MatrixLayouts_MatrixLayout_Id] FOREIGN KEY ([MatrixLayout_Id]) REFERENCES [SYS_OGC].[MatrixLayouts] ([Id])
);
GO

CREATE TABLE [CFG_OGC].[ClipGroupMapping] (
    [Id] uniqueidentifier NOT NULL,
    [Clip_Id] uniqueidentifier NOT NULL,
    [ClipGroup_Id] uniqueidentifier NOT NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_ClipGroupMapping] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClipGroupMapping_ClipGroup_ClipGroup_Id] FOREIGN KEY ([ClipGroup_Id]) REFERENCES [SYS_OGC].[ClipGroup] ([Id]),
    CONSTRAINT [FK_ClipGroupMapping_Clips_Clip_Id] FOREIGN KEY ([Clip_Id]) REFERENCES [SYS_OGC].[Clips] ([Id])
);
GO

CREATE TABLE [SYS_OGC].[ClipStatusLogs] (
    [Id] uniqueidentifier NOT NULL DEFAULT ((newsequentialid())),
    [Clip_Id] uniqueidentifier NOT NULL,
    [State] smallint NOT NULL,
    [TimeStamp] datetime2 NOT NULL,
    CONSTRAINT [PK_ClipStatusLogs] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClipStatusLogs_Clips_Clip_Id] FOREIGN KEY ([Clip_Id]) REFERENCES [SYS_OGC].[Clips] ([Id])
);
GO

CREATE TABLE [SYS_OGC].[ClipsToTest] (
    [Id] uniqueidentifier NOT NULL,
    [Comment] nvarchar(max) NULL,
    [Clip_Id] uniqueidentifier NOT NULL,
    [Variant_Id] uniqueidentifier NOT NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_ClipsToTest] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClipsToTest_Clips_Clip_Id] FOREIGN KEY ([Clip_Id]) REFERENCES [SYS_OGC].[Clips] ([Id]),
    CONSTRAINT [FK_ClipsToTest_Variants_Variant_Id] FOREIGN KEY ([Variant_Id]) REFERENCES [SYS_OGC].[Variants] ([Id])
);
GO

CREATE TABLE [SYS_OGC].[VariantParameters] (
    [Id] uniqueidentifier NOT NULL,
    [Value] nvarchar(200) NOT NULL,
    [Variant_Id] uniqueidentifier NOT NULL,
    [CreateTime] datetime2 NULL,
    CONSTRAINT [PK_VariantParameters] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_VariantParameters_Variants_Variant_Id] FOREIGN KEY ([Variant_Id]) REFERENCES [SYS_OGC].[Variants] ([Id])
);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[Boards] ([Title]);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[Cameras] ([Name], [IP]) WHERE [Deleted] = CAST(0 AS bit);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[ClipGroup] ([Name]);
GO

CREATE INDEX [IX_ClipGroupMapping_ClipGroup_Id] ON [CFG_OGC].[ClipGroupMapping] ([ClipGroup_Id]);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [CFG_OGC].[ClipGroupMapping] ([Clip_Id], [ClipGroup_Id]);
GO

CREATE INDEX [IX_Clips_Board_Id] ON [SYS_OGC].[Clips] ([Board_Id]);
GO

CREATE INDEX [IX_Clips_KSKType_Id] ON [SYS_OGC].[Clips] ([KSKType_Id]);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[Clips] ([Address], [LED], [Board_Id], [KSKType_Id]);
GO

CREATE INDEX [IX_ClipStatusLogs_Clip_Id] ON [SYS_OGC].[ClipStatusLogs] ([Clip_Id]);
GO

CREATE INDEX [IX_ClipsToTest_Variant_Id] ON [SYS_OGC].[ClipsToTest] ([Variant_Id]);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[ClipsToTest] ([Clip_Id], [Variant_Id]);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[Counter] ([ClientId], [OperatorName]);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[KSKTypes] ([Name]);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[Modules] ([Number], [LED]) WHERE [Deleted] = CAST(0 AS bit);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[VariantParameters] ([Value], [Variant_Id]);
GO

CREATE INDEX [IX_VariantParameters_Variant_Id] ON [SYS_OGC].[VariantParameters] ([Variant_Id]);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [SYS_OGC].[Variants] ([Name]);
GO

CREATE INDEX [IX_Variants_KSKType_Id] ON [SYS_OGC].[Variants] ([KSKType_Id]);
GO

CREATE UNIQUE INDEX [IX_Unique] ON [CFG_OGC].[ViewConfigurations] ([Board_Id], [Image_Id], [MatrixLayout_Id]);
GO

CREATE INDEX [IX_ViewConfigurations_Image_Id] ON [CFG_OGC].[ViewConfigurations] ([Image_Id]);
GO

CREATE INDEX [IX_ViewConfigurations_MatrixLayout_Id] ON [CFG_OGC].[ViewConfigurations] ([MatrixLayout_Id]);
GO
