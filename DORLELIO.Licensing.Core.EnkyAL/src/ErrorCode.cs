/*
 * Defines the numeric result codes of the EnkyAL layer, each with a human-readable text held in a
 * System.ComponentModel Description attribute. Codes are grouped by numeric range: application and
 * transport (1–9), HID I/O (20–28), SetupAPI (50–52), transaction and protocol (100–116), file
 * system (202–209) and chip status (500–532). A caller turns a code into its message by reflecting
 * on the enum field for that attribute.
 */
using System.ComponentModel;

namespace DORLELIO.Licensing.Core.EnkyAL
{
    /// <summary>
    /// The underlying type is the default int, so values such as 500 fit and a negative member is
    /// allowed. Many members share the text "Internal Error", so the description alone does not
    /// identify a failure; logs need the numeric value or the member name as well.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// This is the only negative code, so a check such as "result &gt; 0 means failure" misses
        /// a timeout; test for non-zero instead.
        /// </summary>
        [Description("Operation Timeout")]
        E_OperationTimeout = -1,
        /// <summary>
        /// Zero is success, so default(ErrorCode) and any field left unset both read as
        /// E_Successfully.
        /// </summary>
        [Description("Successfully")]
        E_Successfully = 0,
        /// <summary>
        /// These two aliases have the same value as E_Successfully but carry no Description
        /// attribute. Enum.ToString on a value shared by several names may return any of them, so a
        /// description lookup by name can land on an alias that has no text.
        /// </summary>
        EALNoError = E_Successfully, E_Succeed = E_Successfully,

        // app level 1-2
        [Description("No found a dongle with the specified Application ID")]
        E_App_AppIDNotFound = 0x1,
        [Description("Invalid parameter")]
        E_App_InvalidParam = 0x2,

        //  transport level 3-8
        [Description("No found dongle")]
        E_FindKey_NotFound = 0x3,
        [Description("No found a dongle with the specified HANDLE")]
        E_HandleNotFound = 0x4,
        [Description("Access Denied")]
        E_AccessDenied          = 0x5,
        [Description("Driver not openned")]
        E_Driver_NotOpenned     = 0x6,
        [Description("Unsupported Feature")]
        E_App_UnSupportedFeature   = 0x7,
        [Description("Internal Error")]
        E_Libusb_Init_Failed     = 0x8,
        /// <summary>
        /// 0x9 lies one past the "3-8" span noted for the transport group, so range checks built
        /// from that note would leave this code out.
        /// </summary>
        [Description("Not supported operation")]
        E_OpNotSupport = 0x9,

        // HID  error  20 - 28
        [Description("HID Read Error")]
        E_HID_ReadInputReport_ReadFile      = 0x14,
        /// <summary>
        /// The HID values are hex literals: 0x14 is 20 and 0x1C is 28, which matches the 20–28 span
        /// noted for the group.
        /// </summary>
        [Description("HID Read Error - Lack Data")]
        E_HID_ReadInputReport_LackData      = 0x15,
        [Description("HID Write Error")]
        E_HID_WriteOutputReport_WriteFile   = 0x16,
        [Description("HID Write Error - Lack Data")]
        E_HID_WriteOutputReport_LackData    = 0x17,
        [Description("HID Read Error - Time out")]
        E_HID_ReadFileAsyn_TimeOut          = 0x18,
        [Description("HID Read Error - Undefined Error")]
        E_HID_ReadFileAsyn_UndefinedErr     = 0x19,
        [Description("HID Write Error - Time out")]
        E_HID_WriteFileAsyn_TimeOut         = 0x1A,
        [Description("HID Write Error- Undefined Error")]
        E_HID_WriteFileAsyn_UndefinedErr    = 0x1B,
        [Description("Device is disconnected or unplug")]
        E_HID_DeviceIsDisconected           = 0x1C,

        // setupapi 50-58
        [Description("Internal Error")]
        E_SetupAPI_SetupDiEnumDeviceInterfaces      = 0x32,
        /// <summary>
        /// In the SetupAPI group, 0x32 is 50 and 0x34 is 52. All three members share the "Internal
        /// Error" text.
        /// </summary>
        [Description("Internal Error")]
        E_SetupAPI_SetupDiGetDeviceInterfaceDetail  = 0x33,
        [Description("Internal Error")]
        E_SetupAPI_SetupDiGetClassDevs              = 0x34,

        // transaction error 100 -
        [Description("Internal Error")]
        E_Transaction_BuildRequest      = 100,
        /// <summary>
        /// From here the values are written in decimal and run on from 100 without gaps.
        /// </summary>
        [Description("Internal Error")]
        E_Transaction_GetCommKey        = 101,
        [Description("Internal Error")]
        E_Transaction_Serialize         = 102,
        [Description("Internal Error")]
        E_Transaction_ReportCommand     = 103,
        [Description("Internal Error")]
        E_Transaction_Deserialize       = 104,
        [Description("Internal Error")]
        E_Transaction_ValidResponse     = 105,
        [Description("Internal Error")]
        E_Transaction_ResponseError     = 106,
        [Description("Internal Error")]
        E_Transaction_LessExpectedData  = 107,

        /// <summary>
        /// The two DES codes, 108 and 109, extend the transaction group before the protocol codes
        /// begin at 110.
        /// </summary>
        [Description("Internal Error")]
        E_Transaction_DESEncryption     = 108,
        [Description("Internal Error")]
        E_Transaction_DESDecryption     = 109,

        // protocol error
        [Description("Internal Error")]
        E_Protocol_Invalid_BuffLen      = 110,
        [Description("Internal Error")]
        E_Protocol_Invalid_CRC          = 111,
        [Description("Internal Error")]
        E_Protocol_Invalid_ApduLen      = 112,
        [Description("Internal Error")]
        E_Protocol_Invalid_CHN          = 113,
        [Description("Internal Error")]
        E_Protocol_Invalid_Flag         = 114,

        /// <summary>
        /// Codes 115 and 116 are file-system errors, but by number they fall inside the protocol
        /// run that starts at 110. Classifying a code by range alone would therefore place them in
        /// the wrong group.
        /// </summary>
        [Description("File size must be a multiple of 8")]
        E_FileSystem_DataAlignment      = 115,

        [Description("File system is not load")]
        E_FileSystem_NotLoad            = 116,

        // file system 202-
        [Description("File system is not initialized")]
        E_FileSystem_NotInitialized     = 202,
        /// <summary>
        /// This group resumes at 202 and runs without gaps to 209; 200 and 201 are not defined.
        /// </summary>
        [Description("Error file system format")]
        E_FileSystem_InvalidFSMagic     = 203,
        [Description("Unsupported file system type")]
        E_FileSystem_InvalidFSType      = 204,
        [Description("This file does not exist")]
        E_FileSystem_BeyondMaxFileId    = 205,
        [Description("Invalid file size")]
        E_FileSystem_InvalidFileSize    = 206,
        [Description("No more items")]
        E_FileSystem_NoMoreItems        = 207,
        [Description("More space required")]
        E_FileSystem_MoreSpaceRequired   = 208,
        [Description("Reach max file number")]
        E_FileSystem_ReachMaxFileNum    = 209,

        // chip return error 500
        [Description("Internal Error")]
        E_Chip_PAK_STATUS_PACKAGE_ERR           = 500,
        /// <summary>
        /// The chip status codes run from 500 to 532 with no gaps. 501 is one of the few in this
        /// group whose text is meant for end users rather than "Internal Error".
        /// </summary>
        [Description("Insufficient Authority")]
        E_Chip_PAK_STATUS_LOW_LIM               = 501,
        [Description("Internal Error")]
        E_Chip_PAK_STATUS_CMD_ERR               = 502,
        [Description("Internal Error")]
        E_Chip_PAK_STATUS_LC_ERR                = 503,
        [Description("Internal Error")]
        E_Chip_PAK_STATUS_LE_ERR                = 504,
        [Description("Internal Error")]
        E_Chip_PAK_STATUS_P1_ERR                = 505,
        [Description("Internal Error")]
        E_Chip_PAK_STATUS_P2_ERR                = 506,
        [Description("Admin Error")]
        E_Chip_PAK_STATUS_ADMIN_ERR             = 507,
        [Description("User login failure")]
        E_Chip_PAK_STATUS_USER_ERR              = 508,
        [Description("Failed to write data")]
        E_Chip_PAK_STATUS_WRITE_ERR             = 509,
        [Description("Failed to erase data")]
        E_Chip_PAK_STATUS_ERASE_ERR             = 510,
        [Description("This ID file does not exist")]
        E_Chip_PAK_STATUS_NO_FSID               = 511,
        [Description("NT file does not exist")]
        E_Chip_PAK_STATUS_NO_NTFS               = 512,
        [Description("NT file ID overflow")]
        E_Chip_PAK_STATUS_FSID_OVERFLOW         = 513,
        [Description("File read only")]
        E_Chip_PAK_STATUS_FILE_RO               = 514,
        [Description("File write only")]
        E_Chip_PAK_STATUS_FILE_WO               = 515,
        [Description("This file is not permit to read or write")]
        E_Chip_PAK_STATUS_FILE_NONE             = 516,
        [Description("This file is not key file")]
        E_Chip_PAK_STATUS_NOT_KEYFILE           = 517,
        [Description("File size not match")]
        E_Chip_PAK_STATUS_NOT_FILESIZE          = 518,
        [Description("Not Registered")]
        E_Chip_PAK_STATUS_NOT_REGED             = 519,
        [Description("Activated Error")]
        E_Chip_PAK_STATUS_ACTIVA_ERR            = 520,
        [Description("Error page password")]
        E_Chip_PAK_STATUS_PASSWORD_ERR          = 521,
        [Description("The count usage has expired and the page is unusable")]
        E_Chip_PAK_STATUS_COUNT_LIMIT           = 522,
        [Description("Failed to upgrade data")]
        E_Chip_PAK_STATUS_UPDATE_FAIL           = 523,
        [Description("Not supported this item properties")]
        E_Chip_PAK_STATUS_NO_ITEM               = 524,
        [Description("Failed to set item properties")]
        E_Chip_PAK_STATUS_SET_ITEM_FAIL         = 525,
        [Description("Failed to get item properties")]
        E_Chip_PAK_STATUS_GET_ITEM_FAIL         = 526,
        [Description("3DES Error")]
        E_Chip_PAK_STATUS_TDES_ERR              = 527,
        [Description("SHA1 Error")]
        E_Chip_PAK_STATUS_SHA1_ERR              = 528,
        [Description("File not enable")]
        E_Chip_PAK_STATUS_ENABLE                = 529,
        [Description("3DES key can encrypt only")]
        E_Chip_PAK_STATUS_EN_ONLY               = 530,
        [Description("3DES key can decrypt only")]
        E_Chip_PAK_STATUS_DE_ONLY               = 531,
        /// <summary>
        /// This is the last member and has no trailing comma, so appending a new code needs a comma
        /// added here first.
        /// </summary>
        [Description("3DES PKCS7 Error")]
        E_Chip_PAK_STATUS_PKCS7_ERROR           = 532

    };
}
