using System.CodeDom.Compiler;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Service.Properties;

[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.8.0.0")]
internal sealed class Settings : ApplicationSettingsBase
{
    private static Settings defaultInstance;

    public static Settings Default
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return defaultInstance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Settings()
    {
        ProtectionRuntime.Initializer.Initialize();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static Settings()
    {
        ProtectionRuntime.Initializer.Initialize();
        defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
    }
}
