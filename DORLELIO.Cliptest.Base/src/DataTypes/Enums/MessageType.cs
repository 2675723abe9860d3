/*
 * Names message kinds from Get (0) to NEW_TEACH_CLIP_RECOGNIZED (8), with aliases for the names
 * other callers use.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum MessageType : int
{
	Get,
	Set,
	Delete,
	Start,
	Update,
	Stop,
	ExchangeClip,
    ExchangeAddress,
    NEW_TEACH_CLIP_RECOGNIZED,
    /// <summary>
    /// SET_BOARD_POSITIONS shares 6 with ExchangeClip, and the next alias shares 7 with
    /// ExchangeAddress, so the aliased kinds cannot be told apart by value.
    /// </summary>
    SET_BOARD_POSITIONS = ExchangeClip,
    EXCHANGE_CLIP_ADDRESS_BY_POSITIONS = ExchangeAddress,
    // names used by the MasterData editor (039)
    ClipExchange = ExchangeClip, ClipExchangeConfirm = ExchangeAddress, StartClipPressing = Start, StopClipPressing = Stop,
    // names used by the SignalR hub (045)
    GetMasterData = Get, ApplyMasterData = Set, DeleteMasterData = Delete, StartTeaching = Start, StopTeaching = Stop, GetTeaching = ExchangeClip, GetTest = ExchangeAddress,
}
