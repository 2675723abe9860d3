/*
 * Defines three enums of integer codes: custom action identifiers, operation modes numbered 800 to
 * 807, and signed return codes. Every code whose name starts with OK_ is positive, the single
 * Warning_ code is -101, and every Error_ code is negative. There are no methods or shared state;
 * the values are plain constants for comparing and casting.
 */
namespace DORLELIO.Cliptest.Interface.AlbeRel.Enums
{
    /// <summary>
    /// Lists all custom actions
    /// </summary>
    public enum AlbeRelCustomAction
    {
        /// <summary>
        /// WriteErrorLog takes the next value, 2; no member is 0, so a default AlbeRelCustomAction
        /// has no name.
        /// </summary>
        WriteClipLog = 1,
        WriteErrorLog,
    }
    public enum OperationMode
    {
        /// <summary>
        /// Each value is explicit, so 800 to 807 do not depend on member order.
        /// </summary>
        Deranged = 800,
        Paused = 801,
        Deactivated = 802,
        Initialized = 803,
        AutomaticOperationMode = 804,
        ManualOperationMode = 805,
        StepOperationMode = 806,
        StopProductionCell = 807,
    }
    public enum Returncodes
    {
        /// <summary>
        /// Zero is the value a Returncodes field holds before anything is assigned.
        /// </summary>
        Undefined = 0,
        OK_Queried_Action_Is_Permitted = 1,
        OK_Queried_Action_Is_Permitted_Guide_InTo_Soldering_Production = 2,
        OK_Queried_Action_Is_Permitted_Guide_After_Soldering_ProductionStep = 3,
        /// <summary>
        /// This and the next member both equal 4. Casting 4 back gives either name, and a switch
        /// cannot have case labels for both.
        /// </summary>
        OK_Queried_Action_Is_Permitted_Guide_Through = 4,
        OK_Queried_Action_Is_Permitted_GuideOut_On_RECPCB_SOL06 = 4,
        /// <summary>
        /// This code is positive like the permitted codes, so telling it apart takes the exact
        /// value 7, not the sign.
        /// </summary>
        OK_Queyied_Action_Not_Allowed_Call_Again_Later = 7,
        OK_Queried_Action_Is_Permitted_But_Lot_Is_Full_now = 10,
        /// <summary>
        /// The negative codes fall into blocks by hundreds: -1xx busy, -2xx serial and item, -3xx
        /// material, lot and order, -4xx line, capacity, process location, database, network, DLL,
        /// order and version setup, -8xx process and quality, and -9xx lookup and dispatch.
        /// </summary>
        Warning_Try_Later_Program_is_Busy = -101,
        Error_Serial_is_unknown = -200,
        Error_Serial_was_marked_as_scraped = -201,
        Error_Serial_was_marked_as_Rework = -203,
		Error_Serial_may_not_be_processed_at_that_location = -204,
        Error_Serial_not_possible_on_this_location = -205,
        Error_Serial_may_be_processed_at_a_location_further_In_front = -206,
        Error_Serial_may_be_processed_at_a_location_further_behind = -207,
        Error_Serial_is_From_Another_Productionline = -208,
        Error_Serial_is_Not_Unique = -209,
        Error_SerialMerge_Dont_Possible = -220,
        Error_SerialMainPart_Has_Wrong_Status = -221,
        Error_SerialLowerPart_Has_Wrong_Status = -222,
        Error_Item_Has_Exceeded_Maximum_UseCount = -223,
        Error_Mismatch_Between_Item_And_Serial_Type = -224,
        Error_ItemIsLocked = -226,
        Error_Material_Not_Released_For_Production = -303,
        Error_Material_Expired = -304,
        Error_Material_WrongMaterial = -305,
        Error_Material_MaterialNotFitsTheMaterialList = -307,
        Error_Material_NoMaterialPrepared = -308,
        Error_Lot_LotisUnknown = -310,
        Error_Lot_SerialIsNotOKForThisLot = -311,
        Error_Lot_SerialDoesNotFitTheOtherSerialsInLot = -312,
        Error_Lot_SerialAlreadyAssignedToAnotherLot = -313,
        Error_No_Productionorder_availlable_TryLater = -317,
        Error_ID_production_Line_unknown = -400,
        Error_ID_Production_Capacity_unknown = -401,
        Error_ID_Production_ProcessInLocation_unknown = -402,
        Error_in_database = -403,
        Error_in_network = -404,
        Error_DLL_not_initialized = -405,
        Error_NoOrder_ActiveonMachine = -406,
        Error_VersionMismatch = -408,
        Error_General_Error = -800,
        Error_Problem_Transporting = -801,
        Error_Problem_Processing = -802,
        Error_Test_Failed = -803,
        Error_Production_Failed = -804,
        Error_Value_Out_Of_Range = -805,
        /// <summary>
        /// Codes -841 to -849 form a block of soldering and optical-check findings inside -8xx.
        /// </summary>
        Error_Component_Not_Set = -841,
        Error_SetPowerMonitoring_Announces_Error = -842,
        Error_PinWobble_CircumFerence_Error = -843,
        Error_Sethighness = -844,
        Error_No_Tin_Solder = -845,
        Error_Flat_Soldering = -846,
        Error_Cold_Soldering = -847,
        Error_Double_Pin = -848,
        Error_Other_Types_FGrom_Optical_Check = -849,
        Error_Unknown_Reason = -899,
        Error_IDBuffer_Unknown = -900,
        Error_Function_NotAllowd = -901,
        Error_Function_RequestedDataNotFound = -902,
        Error_Unknown_Dispatcher = -997,
        Error_Unknown = -999,
    }
}
