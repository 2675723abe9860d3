/*
 * Names the info commands, numbered from 0 (Clients) to 13 (ClipStatus).
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum InfoCommands
{
	Clients,
	License,
	Test,
	HistoryTests,
	Clientsettings,
	Servicesettings,
	ServiceStatus,
	SignalR,
	Receiver,
	ServicesettingsApply,
	AdatTestData,
	ClipLog,
	Event,
	ClipStatus

}
