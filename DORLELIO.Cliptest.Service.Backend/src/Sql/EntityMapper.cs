/*
 * Converts between the service's shared data types and the database model entities, with one
 * overload pair per entity kind. ToBackendEntity builds model objects for storage, and
 * ToBaseEntity builds shared objects from loaded rows. Each method returns null for null input;
 * otherwise it copies fields into a new object and renames them where the two sides differ, for
 * example LED to Led and ClipTest_Duration to ClipTestDuration. Nested objects go through the
 * matching overload, so a clip pulls in its Ksktype and clip group. Overloads that take an extra
 * argument use a related object the caller has already resolved instead of converting a fresh one.
 */
using Microsoft.EntityFrameworkCore;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Board = DORLELIO.Cliptest.Base.DataTypes.Board;
using Clip = DORLELIO.Cliptest.Base.DataTypes.Clip;
using ClipGroup = DORLELIO.Cliptest.Base.DataTypes.ClipGroup;
using ClipLog = DORLELIO.Cliptest.Base.DataTypes.ClipLog;
using ClipToTest = DORLELIO.Cliptest.Base.DataTypes.ClipToTest;
using Counter = DORLELIO.Cliptest.Base.DataTypes.Counter;
using Image = DORLELIO.Cliptest.Base.DataTypes.Image;
using Module = DORLELIO.Cliptest.Base.DataTypes.Module;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    using Base = DORLELIO.Cliptest.Base;

    public static class EntityMapper
    {
        public static Model.ClipGroup ToBackendEntity(Base.DataTypes.ClipGroup instance)
        {
            // Null in gives null out, so callers can pass optional values such as a clip's KSKType
            // without checking them first.
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.ClipGroup()
                {
                    Id = instance.Id,
                    Name = instance.Name,
                    Description = instance.Description,
                    CreateTime = instance.CreateTime,
                };
            }
        }

        /// <summary>
        /// LED on the shared side becomes Led on the model; Id, Number and CreateTime are copied as
        /// they are.
        /// </summary>
        public static Model.Module ToBackendEntity(Base.DataTypes.Module instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.Module()
                {
                    Id = instance.Id,
                    Led = instance.LED,
                    Number = instance.Number,
                    CreateTime = instance.CreateTime,
                };
            }
        }

        /// <summary>
        /// Maps one parameter on its own; it gets an owning variant only when the result is added
        /// to a variant's VariantParameters, as the two-argument Variant overload does.
        /// </summary>
        public static Model.VariantParameter ToBackendEntity(Base.DataTypes.VariantParameter instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.VariantParameter()
                {
                    Id = instance.Id,
                    Value = instance.Value,
                    CreateTime = instance.CreateTime,
                };
            }
        }

        /// <summary>
        /// Builds a new Ksktype from the variant's KSKType through the OrderType overload and does
        /// not read Parameters, so the result has no VariantParameters added here.
        /// </summary>
        public static Model.Variant ToBackendEntity(Base.DataTypes.Variant instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.Variant()
                {
                    Id = instance.Id,
                    Comment = instance.Comment,
                    Ksktype = ToBackendEntity(instance.KSKType),
                    Name = instance.Name,
                    CreateTime = instance.CreateTime,
                };
            }
        }

        /// <summary>
        /// Uses the given Ksktype as it is, so the variant refers to an entity the caller already
        /// holds. Its parameters are mapped with it, as SetMasterData stores them through this overload.
        /// </summary>
        public static Model.Variant ToBackendEntity(Base.DataTypes.Variant instance, Model.Ksktype kskType)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                var variant = new Model.Variant()
                {
                    Id = instance.Id,
                    Comment = instance.Comment,
                    Ksktype = kskType,
                    Name = instance.Name,
                    CreateTime = instance.CreateTime,
                };
                // Each shared parameter becomes a new model parameter in the variant's collection;
                // a null Parameters list throws NullReferenceException before any parameter is
                // added.
                foreach (var parameter in instance.Parameters) variant.VariantParameters.Add(ToBackendEntity(parameter));
                return variant;
            }
        }

        /// <summary>
        /// OrderType on the shared side is the model's Ksktype. Each call makes a new object, so
        /// two clips converted separately get two distinct Ksktype instances even when their Ids
        /// match.
        /// </summary>
        public static Model.Ksktype ToBackendEntity(Base.DataTypes.OrderType instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.Ksktype()
                {
                    Id = instance.Id,
                    Name = instance.Name,
                    Comment = instance.Comment,
                    CreateTime = instance.CreateTime,
                };
            }
        }

        /// <summary>
        /// Data arrives as Base64 text and is stored as bytes; for example "AQID" decodes to the
        /// three bytes 1, 2, 3. Convert.FromBase64String throws FormatException for text that is
        /// not valid Base64 and ArgumentNullException for null Data.
        /// </summary>
        public static Model.Image ToBackendEntity(Base.DataTypes.Image instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.Image()
                {
                    Id = instance.Id,
                    CreateTime = instance.CreateTime,
                    Data = Convert.FromBase64String(instance.Data),
                    Comment = instance.Comment,
                };
            }
        }

        /// <summary>
        /// Sets only the key values ClipId and VariantId, not the Clip or Variant navigation
        /// objects, so the link to the clip and variant rests on those ids alone.
        /// </summary>
        public static ClipsToTest ToBackendEntity(Base.DataTypes.ClipToTest instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.ClipsToTest()
                {
                    Id = instance.Id,
                    ClipId = instance.ClipId,
                    VariantId = instance.VariantId,
                    Comment = instance.Comment,
                    CreateTime = instance.CreateTime,
                };
            }
        }

        /// <summary>
        /// Status is stored as a short by casting the enum, so a BoardStatus member with underlying
        /// value 2 is stored as 2, and ToBaseEntity casts it back. No clips are added to the board
        /// row here.
        /// </summary>
        public static Model.Board ToBackendEntity(Base.DataTypes.Board instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.Board()
                {
                    Description = instance.Description,
                    Height = instance.Height,
                    Id = instance.Id,
                    Status = (short)instance.Status,
                    Title = instance.Title,
                    Width = instance.Width,
                    CreateTime = instance.CreateTime,
                };
            }
        }

        public static Model.Board ToBackendEntity(Base.DataTypes.Board instance, List<Model.Clip> clipList)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.Board()
                {
                    Description = instance.Description,
                    Height = instance.Height,
                    Id = instance.Id,
                    Status = (short)instance.Status,
                    Title = instance.Title,
                    Width = instance.Width,
                    CreateTime = instance.CreateTime,
                };
            }
        }

        /// <summary>
        /// Builds a fresh Ksktype from KSKType and takes KsktypeId from the same source, so both
        /// are null when the clip has no order type. BoardId is not set by this overload.
        /// </summary>
        public static Model.Clip ToBackendEntity(Base.DataTypes.Clip instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.Clip()
                {
                    Address = instance.Address,
                    Description = instance.Description,
                    ForceTest = instance.ForceTest,
                    Id = instance.Id,
                    Led = instance.LED,
                    X = instance.X,
                    Y = instance.Y,
                    Left = instance.Left,
                    Top = instance.Top,
                    Ksktype = ToBackendEntity(instance.KSKType),
                    KsktypeId = instance.KSKType?.Id,
                    CreateTime = instance.CreateTime,
                };
            }
        }

        /// <summary>
        /// Board here is the shared Board type, through the using alias, and only its Id is read.
        /// With no board, BoardId becomes Guid.Empty rather than null. The given Ksktype object is
        /// attached as passed, and KsktypeId is taken from it.
        /// </summary>
        public static Model.Clip ToBackendEntity(Base.DataTypes.Clip instance, Model.Ksktype kskType, Board board)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.Clip()
                {
                    Address = instance.Address,
                    Description = instance.Description,
                    ForceTest = instance.ForceTest,
                    Id = instance.Id,
                    Led = instance.LED,
                    X = instance.X,
                    Y = instance.Y,
                    Left = instance.Left,
                    Top = instance.Top,
                    Ksktype = kskType,
                    KsktypeId = kskType?.Id,
                    CreateTime = instance.CreateTime,
                    BoardId = board == null ? Guid.Empty : board.Id,
                };
            }
        }

        /// <summary>
        /// Field names lose their underscores and change case, for example X_Axis becomes XAxis and
        /// ID becomes Id. A missing CreateTime is filled with the current UTC time, so such a row
        /// records the moment it was mapped.
        /// </summary>
        public static Model.AdatTestDatum ToBackendEntity(Base.DataTypes.ADAT_TestData instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.AdatTestDatum()
                {
                    Board = instance.Board,
                    ClipTestDuration = instance.ClipTest_Duration,
                    Ksk = instance.KSK,
                    ClipTestPressed = instance.ClipTest_Pressed,
                    ClipTestPressTime = instance.ClipTest_PressTime,
                    ClipTestStatus = instance.ClipTest_Status,
                    Configured = instance.Configured,
                    ForceTest = instance.ForceTest,
                    Id = instance.ID,
                    Led = instance.LED,
                    PreProcessDuration = instance.PreProcess_Duration,
                    PreProcessPressed = instance.PreProcess_Pressed,
                    PreProcessPressTime = instance.PreProcess_PressTime,
                    PreProcessStatus = instance.PreProcess_Status,
                    Requested = instance.Requested,
                    Status = instance.Status,
                    SwitchKeyNumber = instance.SwitchKey_Number,
                    SwitchKeyStatus = instance.SwitchKey_Status,
                    Workplace = instance.Workplace,
                    XAxis = instance.X_Axis,
                    YAxis = instance.Y_Axis,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// KSKType is copied as a plain value rather than converted through the OrderType overload,
        /// and CreateTime is copied with no default.
        /// </summary>
        public static Model.ClipLog ToBackendEntity(Base.DataTypes.ClipLog instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.ClipLog()
                {
                    Id = instance.ID,
                    YAxis = instance.Y_Axis,
                    XAxis = instance.X_Axis,
                    Workplace = instance.Workplace,
                    SwitchKeyNumber = instance.SwitchKey_Number,
                    Board = instance.Board,
                    CreateTime = instance.CreateTime,
                    Ksk = instance.KSK,
                    Ksktype = instance.KSKType,
                    Led = instance.LED,
                    ProcessStatus = instance.ProcessStatus,
                    TestDuration = instance.TestDuration,
                    TriggerCount = instance.TriggerCount,
                };
            }
        }

        /// <summary>
        /// Counter fields map one to one, with the IO and NIO suffixes renamed to Io and Nio;
        /// Timestamp is copied with no default.
        /// </summary>
        public static Model.Counter ToBackendEntity(Base.DataTypes.Counter instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Model.Counter()
                {
                    Id = instance.Id,
                    ClientId = instance.ClientId,
                    OperatorName = instance.OperatorName,
                    ClipTestsIo = instance.ClipTestsIO,
                    ClipTestsNio = instance.ClipTestsNIO,
                    EmptyTestsIo = instance.EmptyTestsIO,
                    EmptyTestsNio = instance.EmptyTestsNIO,
                    Timestamp = instance.Timestamp,
                };
            }
        }

        /// <summary>
        /// A row with no CreateTime reports the time of this call, so reading the same row twice
        /// gives two different CreateTime values.
        /// </summary>
        public static Base.DataTypes.Module ToBaseEntity(Model.Module instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.Module()
                {
                    Id = instance.Id,
                    Number = instance.Number,
                    LED = instance.Led,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// Layout and Comment pass through unchanged, in whatever form the model holds them; only
        /// CreateTime gets a default.
        /// </summary>
        public static Base.DataTypes.MatrixLayout ToBaseEntity(Model.MatrixLayout instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.MatrixLayout()
                {
                    Id = instance.Id,
                    Layout = instance.Layout,
                    Comment = instance.Comment,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// BoardName is the Title of the Board navigation object, so it is null whenever the
        /// configuration was loaded without its board.
        /// </summary>
        public static Base.DataTypes.ViewConfiguration ToBaseEntity(Model.ViewConfiguration instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                // A configuration loaded without its Board gets Guid.Empty for the ids read from
                // the board. Image_Id
                // and MatrixLayout_Id are both filled from the board id.
                return new Base.DataTypes.ViewConfiguration()
                {
                    Id = instance.Id,
                    BoardName = instance.Board?.Title,
                    Board_Id = instance.Board?.Id ?? Guid.Empty,
                    Image_Id = instance.Board?.Id ?? Guid.Empty,
                    MatrixLayout_Id = instance.Board?.Id ?? Guid.Empty,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// The model's own Id and CreateTime are not read. Every call creates a new Guid and stamps
        /// the current UTC time, so converting the same row twice yields two objects with different
        /// Ids.
        /// </summary>
        public static Base.DataTypes.ClientSetting ToBaseEntity(Model.ClientSetting instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.ClientSetting()
                {
                    Id = Guid.NewGuid(),
                    ClientId = instance.ClientId,
                    Settings = instance.Settings,
                    TimeStamp = instance.TimeStamp,
                    CreateTime = DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// Reverse of the parameter mapping above; a null CreateTime becomes the current UTC time.
        /// </summary>
        public static Base.DataTypes.VariantParameter ToBaseEntity(Model.VariantParameter instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.VariantParameter()
                {
                    Id = instance.Id,
                    Value = instance.Value,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// Reverse of the OrderType overload. Comment and Name are copied, and a null CreateTime
        /// becomes the current UTC time.
        /// </summary>
        public static Base.DataTypes.OrderType ToBaseEntity(Model.Ksktype instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.OrderType()
                {
                    Id = instance.Id,
                    Comment = instance.Comment,
                    Name = instance.Name,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// KSKType is converted into a fresh OrderType for each clip, so clips sharing one Ksktype
        /// row end up holding separate objects.
        /// </summary>
        public static Base.DataTypes.Clip ToBaseEntity(Model.Clip instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.Clip()
                {
                    Id = instance.Id,
                    Address = instance.Address,
                    Description = instance.Description,
                    X = instance.X,
                    Y = instance.Y,
                    LED = instance.Led,
                    ForceTest = instance.ForceTest,
                    KSKType = ToBaseEntity(instance.Ksktype),
                    Left = instance.Left,
                    Top = instance.Top,
                    ClipGroup = instance.ClipGroupMappings.Select(mapping =>
                    {
                        // Select is lazy, so FirstOrDefault converts only the first mapping's
                        // group; a clip with no mappings gets a null ClipGroup.
                        return ToBaseEntity(mapping.ClipGroup);
                    }).FirstOrDefault(), // There might be more than one
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// Works like the one-argument overload but uses the given OrderType object, so one
        /// converted order type can be shared by many clips.
        /// </summary>
        public static Base.DataTypes.Clip ToBaseEntity(Model.Clip instance, Base.DataTypes.OrderType kskType)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.Clip()
                {
                    Id = instance.Id,
                    Address = instance.Address,
                    Description = instance.Description,
                    X = instance.X,
                    Y = instance.Y,
                    LED = instance.Led,
                    ForceTest = instance.ForceTest,
                    KSKType = kskType,
                    Left = instance.Left,
                    Top = instance.Top,
                    ClipGroup = instance.ClipGroupMappings.Select(mapping =>
                    {
                        // A mapping whose ClipGroup is null yields null from the ClipGroup
                        // overload, and FirstOrDefault returns that null unchanged.
                        return ToBaseEntity(mapping.ClipGroup);
                    }).FirstOrDefault(), // There might be more than one
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// Name and Description are copied as they are; CreateTime falls back to the current UTC
        /// time.
        /// </summary>
        public static Base.DataTypes.ClipGroup ToBaseEntity(Model.ClipGroup instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.ClipGroup()
                {
                    Id = instance.Id,
                    Name = instance.Name,
                    Description = instance.Description,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// Every clip goes through the one-argument Clip overload, which reads each clip's Ksktype
        /// and ClipGroupMappings. ImageId and MatrixConfigurationId are always Guid.Empty. The
        /// short Status is cast back to BoardStatus, and a number with no matching member still
        /// casts without error.
        /// </summary>
        public static Base.DataTypes.Board ToBaseEntity(Model.Board instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.Board()
                {
                    Clips = instance.Clips.Select(c => ToBaseEntity(c)).ToList(),
                    Description = instance.Description,
                    Height = instance.Height,
                    Status = (BoardStatus)instance.Status,
                    Title = instance.Title,
                    Width = instance.Width,
                    Id = instance.Id,
                    ImageId = Guid.Empty,
                    MatrixConfigurationId = Guid.Empty,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// Uses the caller's list as Clips without copying it, so later changes to that list show
        /// on the board; the other fields match the one-argument overload.
        /// </summary>
        public static Base.DataTypes.Board ToBaseEntity(Model.Board instance, List<Base.DataTypes.Clip> clipList)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.Board()
                {
                    Clips = clipList,
                    Description = instance.Description,
                    Height = instance.Height,
                    Status = (BoardStatus)instance.Status,
                    Title = instance.Title,
                    Width = instance.Width,
                    Id = instance.Id,
                    ImageId = Guid.Empty,
                    MatrixConfigurationId = Guid.Empty,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// CreateTime is copied without a default here. Parameters are converted one by one into a
        /// new list, and KSKType goes through the Ksktype overload.
        /// </summary>
        public static Base.DataTypes.Variant ToBaseEntity(Model.Variant instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.Variant()
                {
                    Id = instance.Id,
                    Comment = instance.Comment,
                    Name = instance.Name,
                    CreateTime = instance.CreateTime,
                    KSKType = ToBaseEntity(instance.Ksktype),
                    Parameters = instance.VariantParameters.Select(vp => ToBaseEntity(vp)).ToList(),
                };
            }
        }

        /// <summary>
        /// ClipId and VariantId are read from the Clip and Variant navigation objects, not from key
        /// fields, so both must be loaded; a null navigation throws NullReferenceException.
        /// </summary>
        public static Base.DataTypes.ClipToTest ToBaseEntity(Model.ClipsToTest instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.ClipToTest()
                {
                    Id = instance.Id,
                    ClipId = instance.Clip.Id,
                    VariantId = instance.Variant.Id,
                    Comment = instance.Comment,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// Mirror of the AdatTestDatum mapping above: names regain their underscores and upper-case
        /// forms, and CreateTime defaults to the current UTC time.
        /// </summary>
        public static Base.DataTypes.ADAT_TestData ToBaseEntity(Model.AdatTestDatum instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.ADAT_TestData()
                {
                    Board = instance.Board,
                    ClipTest_Duration = instance.ClipTestDuration,
                    KSK = instance.Ksk,
                    ClipTest_Pressed = instance.ClipTestPressed,
                    ClipTest_PressTime = instance.ClipTestPressTime,
                    ClipTest_Status = instance.ClipTestStatus,
                    Configured = instance.Configured,
                    ForceTest = instance.ForceTest,
                    ID = instance.Id,
                    LED = instance.Led,
                    PreProcess_Duration = instance.PreProcessDuration,
                    PreProcess_Pressed = instance.PreProcessPressed,
                    PreProcess_PressTime = instance.PreProcessPressTime,
                    PreProcess_Status = instance.PreProcessStatus,
                    Requested = instance.Requested,
                    Status = instance.Status,
                    SwitchKey_Number = instance.SwitchKeyNumber,
                    SwitchKey_Status = instance.SwitchKeyStatus,
                    Workplace = instance.Workplace,
                    X_Axis = instance.XAxis,
                    Y_Axis = instance.YAxis,
                    CreateTime = instance.CreateTime ?? DateTime.UtcNow,
                };
            }
        }

        /// <summary>
        /// KSKType and CreateTime pass through unchanged, matching the ClipLog mapping in the other
        /// direction.
        /// </summary>
        public static Base.DataTypes.ClipLog ToBaseEntity(Model.ClipLog instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.ClipLog()
                {
                    ID = instance.Id,
                    Y_Axis = instance.YAxis,
                    X_Axis = instance.XAxis,
                    Workplace = instance.Workplace,
                    SwitchKey_Number = instance.SwitchKeyNumber,
                    Board = instance.Board,
                    CreateTime = instance.CreateTime,
                    KSK = instance.Ksk,
                    KSKType = instance.Ksktype,
                    LED = instance.Led,
                    ProcessStatus = instance.ProcessStatus,
                    TestDuration = instance.TestDuration,
                    TriggerCount = instance.TriggerCount,
                };
            }
        }

        /// <summary>
        /// Bytes become Base64 text, so the three bytes 1, 2, 3 come back as "AQID"; null Data
        /// throws ArgumentNullException. CreateTime is copied without a default.
        /// </summary>
        public static Base.DataTypes.Image ToBaseEntity(Model.Image instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.Image()
                {
                    Id = instance.Id,
                    Comment = instance.Comment,
                    CreateTime = instance.CreateTime,
                    Data = Convert.ToBase64String(instance.Data),
                };
            }
        }

        /// <summary>
        /// The Counter return type is the shared Counter, through the using alias at the top, and
        /// every field is copied with no defaults.
        /// </summary>
        public static Counter ToBaseEntity(Model.Counter instance)
        {
            if (instance == null)
            {
                return null;
            }
            else
            {
                return new Base.DataTypes.Counter()
                {
                    Id = instance.Id,
                    ClientId = instance.ClientId,
                    OperatorName = instance.OperatorName,
                    ClipTestsIO = instance.ClipTestsIo,
                    ClipTestsNIO = instance.ClipTestsNio,
                    EmptyTestsIO = instance.EmptyTestsIo,
                    EmptyTestsNIO = instance.EmptyTestsNio,
                    Timestamp = instance.Timestamp,
                };
            }
        }
    }
}
