/*
 * Result codes for test and process requests. Zero and positive values are OK outcomes and
 * negative values are NIO. Process refusals run from -10 to -500, and data failures run from -1000
 * down in steps of 10.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum TestErrorCode
{
    OK = 0,

    OK_EmptyTestRequested = 100,
    OK_ClipTestRequested = 101,

    /// <summary>
    /// The succeeded codes 90 and 91 have the same size as the failed codes -90 and -91.
    /// </summary>
    OK_EmptyTestSucceeded = 90,
    OK_ClipTestSucceeded = 91,    

    /// <summary>
    /// The hundreds digit groups the request codes: 100s are test requests, 200s are KSK start or
    /// complete, and 300s are scans.
    /// </summary>
    OK_KSKStartRequested = 200,
    OK_KSKCompleteRequested = 201,

    OK_KSKScanRequested = 300,
    OK_Board01ScanRequested = 301,
    OK_Board02ScanRequested = 302,

    NIO_PROCESS_KSKnotAtLine = -10,
    NIO_PROCESS_KSKnotInProcess = -15,
    NIO_PROCESS_KSKNotFinnishedOnPreviousWorkPlace = -20,
    NIO_PROCESS_WorkPlaceNotFinnishedPreviousKSK = -30,
    NIO_PROCESS_BoardLockedByQM = -40,
    NIO_PROCESS_KSKcouldNotBeStarted = -50,
    NIO_PROCESS_WorkPlaceIsNotAStartPlace = -70,
    NIO_PROCESS_NoKSKrelatedToBoard = -71,
    NIO_PROCESS_KSKcanNotBeProducedOnBoard = -80,
    NIO_PROCESS_EmptyTestFailed = -90,
    NIO_PROCESS_ClipTestFailed = -91,
    NIO_PROCESS_EmptyTestNotPossibleTryLater = -91,
    NIO_PROCESS_ClipTestNotPossibleTryLater = -92,
    NIO_PROCESS_KSKScanWithOutBoard = -100,
    NIO_PROCESS_PicklistNotFinnished = -120,
    NIO_PROCESS_KSKisLocked = -130,
    NIO_PROCESS_NoNextKSK = -140,
    NIO_PROCESS_NothingToDoOnWorkplace = -500,

    NIO_DATA_InputDataFailure = -1000,
    NIO_DATA_ConfigurationDataFailure = -1010,
    NIO_DATA_DataLoadFailure = -1020,
    NIO_DATA_ExecutionFailure = -1030,
    NIO_DATA_GenerationFailure = -1040,
}
