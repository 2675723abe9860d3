/*
 * Hands an XML settings file path unchanged to the base client settings controller and adds no
 * behavior of its own.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Interfaces;

namespace DORLELIO.Cliptest.ViewClient.GUI
{
    public class SettingsController : BaseClientSettingsController
    {
        internal SettingsController(string settingsXmlFilePath) : base(settingsXmlFilePath)
        {
        }
    }
}
