/*
 * Converts between the Base.DataTypes objects and the Entities objects stored through the Entity
 * Framework context, in both directions, with one static overload per type pair. ToBackendEntity
 * builds Entities from Base data, and ToBaseEntity does the reverse. Nested objects, such as a
 * variant's parameters, a board's clips and a clip's KSKType, are converted by calling the
 * matching overload of the same method. Every method returns null for a null argument and builds
 * new objects instead of changing its input. Overloads with an extra argument use that argument
 * for the nested part instead of converting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLELIO.Cliptest.Service.Backend
{
    public static class EntityMapper
    {
        public static Entities.ClipGroup ToBackendEntity(Base.DataTypes.ClipGroup instance)
        {
            // A null argument yields null here and in every other overload, so optional nested
            // objects can be passed straight through without checks at the call site.
            if (instance == null)
            {
                return null;
            }

            return new Entities.ClipGroup
            {
                Id = instance.Id,
                Name = instance.Name,
                Description = instance.Description,
                CreateTime = instance.CreateTime
            };
        }

        public static Entities.Module ToBackendEntity(Base.DataTypes.Module instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.Module
            {
                Id = instance.Id,
                LED = instance.LED,
                Number = instance.Number,
                CreateTime = instance.CreateTime
            };
        }

        public static Entities.VariantParameter ToBackendEntity(Base.DataTypes.VariantParameter instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.VariantParameter
            {
                Id = instance.Id,
                Value = instance.Value,
                CreateTime = instance.CreateTime
            };
        }

        /// <summary>
        /// KSKType is built as a new Entities.KSKType from the OrderType by the OrderType overload,
        /// and each parameter goes through the VariantParameter overload. Parameters must not be
        /// null, since Enumerable.Select throws ArgumentNullException on a null source.
        /// </summary>
        public static Entities.Variant ToBackendEntity(Base.DataTypes.Variant instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.Variant
            {
                Id = instance.Id,
                Comment = instance.Comment,
                KSKType = ToBackendEntity(instance.KSKType),
                Name = instance.Name,
                Parameters = instance.Parameters.Select(ToBackendEntity).ToList(),
                CreateTime = instance.CreateTime
            };
        }

        /// <summary>
        /// Works like the overload above, except that the given kskType object is assigned as it is
        /// and instance.KSKType is never read. Passing null leaves the variant without a KSKType.
        /// </summary>
        public static Entities.Variant ToBackendEntity(Base.DataTypes.Variant instance, Entities.KSKType kskType)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.Variant
            {
                Id = instance.Id,
                Comment = instance.Comment,
                KSKType = kskType,
                Name = instance.Name,
                Parameters = instance.Parameters.Select(ToBackendEntity).ToList(),
                CreateTime = instance.CreateTime
            };
        }

        /// <summary>
        /// The Base side calls this type OrderType and the Entities side calls it KSKType. The four
        /// shared fields are copied one to one, and ToBaseEntity(Entities.KSKType) maps them back.
        /// </summary>
        public static Entities.KSKType ToBackendEntity(Base.DataTypes.OrderType instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.KSKType
            {
                Id = instance.Id,
                Name = instance.Name,
                Comment = instance.Comment,
                CreateTime = instance.CreateTime
            };
        }

        public static Entities.Image ToBackendEntity(Base.DataTypes.Image instance)
        {
            if (instance == null)
            {
                return null;
            }

            // Data is Base64 text on the Base side and raw bytes here; for example "AQID" decodes
            // to the three bytes 1, 2, 3. Text that is not valid Base64 throws FormatException,
            // and null Data throws ArgumentNullException.
            return new Entities.Image
            {
                Id = instance.Id,
                CreateTime = instance.CreateTime,
                Data = Convert.FromBase64String(instance.Data),
                Comment = instance.Comment
            };
        }

        public static Entities.ClipToTest ToBackendEntity(Base.DataTypes.ClipToTest instance)
        {
            if (instance == null)
            {
                return null;
            }

            // Only the key values Clip_Id and Variant_Id are set, and the Clip and Variant
            // navigation properties stay unset. ToBaseEntity(Entities.ClipToTest) reads those
            // navigation properties instead of the key values.
            return new Entities.ClipToTest
            {
                Id = instance.Id,
                Clip_Id = instance.ClipId,
                Variant_Id = instance.VariantId,
                Comment = instance.Comment,
                CreateTime = instance.CreateTime
            };
        }

        /// <summary>
        /// Each clip goes through the single-argument Clip overload, so every clip gets its own new
        /// KSKType object. Two clips with the same OrderType therefore end up with two distinct
        /// KSKType objects carrying the same Id. Clips must not be null.
        /// </summary>
        public static Entities.Board ToBackendEntity(Base.DataTypes.Board instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.Board
            {
                Clips = instance.Clips.Select(ToBackendEntity).ToList(),
                Description = instance.Description,
                Height = instance.Height,
                Id = instance.Id,
                Status = instance.Status,
                Title = instance.Title,
                Width = instance.Width,
                CreateTime = instance.CreateTime
            };
        }

        /// <summary>
        /// The given clipList is stored by reference as the board's Clips and is neither copied nor
        /// taken from instance.Clips, so the caller decides how the clips and their KSKType were
        /// built. A null clipList leaves Clips null.
        /// </summary>
        public static Entities.Board ToBackendEntity(Base.DataTypes.Board instance, List<Entities.Clip> clipList)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.Board
            {
                Clips = clipList,
                Description = instance.Description,
                Height = instance.Height,
                Id = instance.Id,
                Status = instance.Status,
                Title = instance.Title,
                Width = instance.Width,
                CreateTime = instance.CreateTime
            };
        }

        /// <summary>
        /// KSKType_Id is read from instance.KSKType with the null-conditional operator, so a clip
        /// without a type gets a null KSKType_Id and a null KSKType instead of an exception.
        /// ClipGroupMappings is not set here, although ToBaseEntity(Entities.Clip) reads it.
        /// </summary>
        public static Entities.Clip ToBackendEntity(Base.DataTypes.Clip instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.Clip
            {
                Address = instance.Address,
                Description = instance.Description,
                ForceTest = instance.ForceTest,
                Id = instance.Id,
                LED = instance.LED,
                X = instance.X,
                Y = instance.Y,
                Left = instance.Left,
                Top = instance.Top,
                KSKType = ToBackendEntity(instance.KSKType),
                KSKType_Id = instance.KSKType?.Id,
                CreateTime = instance.CreateTime
            };
        }

        /// <summary>
        /// Assigns the given kskType and derives KSKType_Id from that same object, so the two
        /// always agree. instance.KSKType is ignored, and a null kskType sets both to null.
        /// </summary>
        public static Entities.Clip ToBackendEntity(Base.DataTypes.Clip instance, Entities.KSKType kskType)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.Clip
            {
                Address = instance.Address,
                Description = instance.Description,
                ForceTest = instance.ForceTest,
                Id = instance.Id,
                LED = instance.LED,
                X = instance.X,
                Y = instance.Y,
                Left = instance.Left,
                Top = instance.Top,
                KSKType = kskType,
                KSKType_Id = kskType?.Id,
                CreateTime = instance.CreateTime
            };
        }

        /// <summary>
        /// All fields are copied by name, and only CreateTime has a fallback. A null CreateTime
        /// becomes DateTime.UtcNow at the moment of mapping, so two mappings of the same record
        /// without a time get different stamps.
        /// </summary>
        public static Entities.ADAT_TestData ToBackendEntity(Base.DataTypes.ADAT_TestData instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.ADAT_TestData
            {
                Board = instance.Board,
                ClipTest_Duration = instance.ClipTest_Duration,
                KSK = instance.KSK,
                ClipTest_Pressed = instance.ClipTest_Pressed,
                ClipTest_PressTime = instance.ClipTest_PressTime,
                ClipTest_Status = instance.ClipTest_Status,
                Configured = instance.Configured,
                ForceTest = instance.ForceTest,
                ID = instance.ID,
                LED = instance.LED,
                PreProcess_Duration = instance.PreProcess_Duration,
                PreProcess_Pressed = instance.PreProcess_Pressed,
                PreProcess_PressTime = instance.PreProcess_PressTime,
                PreProcess_Status = instance.PreProcess_Status,
                Requested = instance.Requested,
                Status = instance.Status,
                SwitchKey_Number = instance.SwitchKey_Number,
                SwitchKey_Status = instance.SwitchKey_Status,
                Workplace = instance.Workplace,
                X_Axis = instance.X_Axis,
                Y_Axis = instance.Y_Axis,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        /// <summary>
        /// Plain field copy. KSKType is assigned directly here instead of going through a
        /// ToBackendEntity overload as in the Clip and Variant mappings, and CreateTime has no
        /// fallback.
        /// </summary>
        public static Entities.ClipLog ToBackendEntity(Base.DataTypes.ClipLog instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.ClipLog
            {
                ID = instance.ID,
                Y_Axis = instance.Y_Axis,
                X_Axis = instance.X_Axis,
                Workplace = instance.Workplace,
                SwitchKey_Number = instance.SwitchKey_Number,
                Board = instance.Board,
                CreateTime = instance.CreateTime,
                KSK = instance.KSK,
                KSKType = instance.KSKType,
                LED = instance.LED,
                ProcessStatus = instance.ProcessStatus,
                TestDuration = instance.TestDuration,
                TriggerCount = instance.TriggerCount
            };
        }

        /// <summary>
        /// Copies the identity fields, the four IO/NIO counts and Timestamp unchanged.
        /// </summary>
        public static Entities.Counter ToBackendEntity(Base.DataTypes.Counter instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Entities.Counter
            {
                Id = instance.Id,
                ClientId = instance.ClientId,
                OperatorName = instance.OperatorName,
                ClipTestsIO = instance.ClipTestsIO,
                ClipTestsNIO = instance.ClipTestsNIO,
                EmptyTestsIO = instance.EmptyTestsIO,
                EmptyTestsNIO = instance.EmptyTestsNIO,
                Timestamp = instance.Timestamp
            };
        }

        #region To base entity
        /// <summary>
        /// On the way back to Base types, a null CreateTime on the stored entity becomes
        /// DateTime.UtcNow. The Module, VariantParameter, KSKType, Clip, ClipGroup, Board,
        /// ClipToTest and ADAT_TestData overloads do the same, while the Variant, ClipLog and Image
        /// overloads copy CreateTime unchanged.
        /// </summary>
        public static Base.DataTypes.Module ToBaseEntity(Entities.Module instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.Module
            {
                Id = instance.Id,
                Number = instance.Number,
                LED = instance.LED,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        public static Base.DataTypes.VariantParameter ToBaseEntity(Entities.VariantParameter instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.VariantParameter
            {
                Id = instance.Id,
                Value = instance.Value,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        public static Base.DataTypes.OrderType ToBaseEntity(Entities.KSKType instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.OrderType
            {
                Id = instance.Id,
                Comment = instance.Comment,
                Name = instance.Name,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        /// <summary>
        /// A clip can have several ClipGroupMappings, but the Base type holds one ClipGroup.
        /// FirstOrDefault takes the first mapping in enumeration order, and because Select is lazy,
        /// only that mapping is converted. For example, mappings to groups G1 then G2 give
        /// ClipGroup G1, and no mappings give null. ClipGroupMappings must not be null.
        /// </summary>
        public static Base.DataTypes.Clip ToBaseEntity(Entities.Clip instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.Clip
            {
                Id = instance.Id,
                Address = instance.Address,
                Description = instance.Description,
                X = instance.X,
                Y = instance.Y,
                LED = instance.LED,
                ForceTest = instance.ForceTest,
                KSKType = ToBaseEntity(instance.KSKType),
                ClipGroup = instance.ClipGroupMappings.Select(mapping => ToBaseEntity(mapping.ClipGroup)).FirstOrDefault(),
                Left = instance.Left,
                Top = instance.Top,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        /// <summary>
        /// Works like the overload above, but uses the given OrderType as KSKType instead of
        /// converting instance.KSKType, so one OrderType object can be shared by many clips.
        /// </summary>
        public static Base.DataTypes.Clip ToBaseEntity(Entities.Clip instance, Base.DataTypes.OrderType kskType)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.Clip
            {
                Id = instance.Id,
                Address = instance.Address,
                Description = instance.Description,
                X = instance.X,
                Y = instance.Y,
                LED = instance.LED,
                ForceTest = instance.ForceTest,
                KSKType = kskType,
                ClipGroup = instance.ClipGroupMappings.Select(mapping => ToBaseEntity(mapping.ClipGroup)).FirstOrDefault(),
                Left = instance.Left,
                Top = instance.Top,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        public static Base.DataTypes.ClipGroup ToBaseEntity(Entities.ClipGroup instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.ClipGroup
            {
                Id = instance.Id,
                Name = instance.Name,
                Description = instance.Description,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        /// <summary>
        /// ImageId and MatrixConfigurationId are not read from the entity, so the result always
        /// carries Guid.Empty for both. Clips are converted one by one with the single-argument
        /// Clip overload and must not be null.
        /// </summary>
        public static Base.DataTypes.Board ToBaseEntity(Entities.Board instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.Board
            {
                Clips = instance.Clips.Select(ToBaseEntity).ToList(),
                Description = instance.Description,
                Height = instance.Height,
                ImageId = Guid.Empty,
                MatrixConfigurationId = Guid.Empty,
                Status = instance.Status,
                Title = instance.Title,
                Width = instance.Width,
                Id = instance.Id,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        /// <summary>
        /// Works like the overload above, but the caller's clipList is stored by reference as
        /// Clips, and instance.Clips is not read.
        /// </summary>
        public static Base.DataTypes.Board ToBaseEntity(Entities.Board instance, List<Base.DataTypes.Clip> clipList)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.Board
            {
                Clips = clipList,
                Description = instance.Description,
                Height = instance.Height,
                ImageId = Guid.Empty,
                MatrixConfigurationId = Guid.Empty,
                Status = instance.Status,
                Title = instance.Title,
                Width = instance.Width,
                Id = instance.Id,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        /// <summary>
        /// KSKType and each parameter go through the matching ToBaseEntity overloads, and
        /// Parameters must not be null. CreateTime is copied without the DateTime.UtcNow fallback
        /// used by most other overloads.
        /// </summary>
        public static Base.DataTypes.Variant ToBaseEntity(Entities.Variant instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.Variant
            {
                Id = instance.Id,
                Comment = instance.Comment,
                Name = instance.Name,
                CreateTime = instance.CreateTime,
                KSKType = ToBaseEntity(instance.KSKType),
                Parameters = instance.Parameters.Select(ToBaseEntity).ToList(),
            };
        }

        public static Base.DataTypes.ClipToTest ToBaseEntity(Entities.ClipToTest instance)
        {
            if (instance == null)
            {
                return null;
            }

            // ClipId and VariantId come from the Clip and Variant navigation properties, not from
            // the Clip_Id and Variant_Id columns, so both objects must be present. A null Clip or
            // Variant throws NullReferenceException.
            return new Base.DataTypes.ClipToTest
            {
                Id = instance.Id,
                ClipId = instance.Clip.Id,
                VariantId = instance.Variant.Id,
                Comment = instance.Comment,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        /// <summary>
        /// Copies the same fields as the ToBackendEntity overload for ADAT_TestData, with the same
        /// DateTime.UtcNow fallback for a missing CreateTime.
        /// </summary>
        public static Base.DataTypes.ADAT_TestData ToBaseEntity(Entities.ADAT_TestData instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.ADAT_TestData
            {
                Board = instance.Board,
                ClipTest_Duration = instance.ClipTest_Duration,
                KSK = instance.KSK,
                ClipTest_Pressed = instance.ClipTest_Pressed,
                ClipTest_PressTime = instance.ClipTest_PressTime,
                ClipTest_Status = instance.ClipTest_Status,
                Configured = instance.Configured,
                ForceTest = instance.ForceTest,
                ID = instance.ID,
                LED = instance.LED,
                PreProcess_Duration = instance.PreProcess_Duration,
                PreProcess_Pressed = instance.PreProcess_Pressed,
                PreProcess_PressTime = instance.PreProcess_PressTime,
                PreProcess_Status = instance.PreProcess_Status,
                Requested = instance.Requested,
                Status = instance.Status,
                SwitchKey_Number = instance.SwitchKey_Number,
                SwitchKey_Status = instance.SwitchKey_Status,
                Workplace = instance.Workplace,
                X_Axis = instance.X_Axis,
                Y_Axis = instance.Y_Axis,
                CreateTime = instance.CreateTime ?? DateTime.UtcNow
            };
        }

        public static Base.DataTypes.ClipLog ToBaseEntity(Entities.ClipLog instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.ClipLog
            {
                ID = instance.ID,
                Y_Axis = instance.Y_Axis,
                X_Axis = instance.X_Axis,
                Workplace = instance.Workplace,
                SwitchKey_Number = instance.SwitchKey_Number,
                Board = instance.Board,
                CreateTime = instance.CreateTime,
                KSK = instance.KSK,
                KSKType = instance.KSKType,
                LED = instance.LED,
                ProcessStatus = instance.ProcessStatus,
                TestDuration = instance.TestDuration,
                TriggerCount = instance.TriggerCount
            };
        }

        public static Base.DataTypes.Image ToBaseEntity(Entities.Image instance)
        {
            if (instance == null)
            {
                return null;
            }

            // Bytes are turned back into Base64 text, the reverse of
            // ToBackendEntity(Base.DataTypes.Image); for example the bytes 1, 2, 3 give "AQID".
            // Null Data throws ArgumentNullException.
            return new Base.DataTypes.Image
            {
                Id = instance.Id,
                Comment = instance.Comment,
                CreateTime = instance.CreateTime,
                Data = Convert.ToBase64String(instance.Data),
            };
        }

        public static Base.DataTypes.Counter ToBaseEntity(Entities.Counter instance)
        {
            if (instance == null)
            {
                return null;
            }

            return new Base.DataTypes.Counter
            {
                Id = instance.Id,
                ClientId = instance.ClientId,
                OperatorName = instance.OperatorName,
                ClipTestsIO = instance.ClipTestsIO,
                ClipTestsNIO = instance.ClipTestsNIO,
                EmptyTestsIO = instance.EmptyTestsIO,
                EmptyTestsNIO = instance.EmptyTestsNIO,
                Timestamp = instance.Timestamp
            };
        }
        #endregion
    }
}
