using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;

// The VB "My" namespace and Main that the VB compiler generated for this program (startup form Frm_Main).
namespace DORLELIO.Cliptest.ClipReporting.My
{
    [StandardModule]
    internal static class MyProject
    {
        internal static ApplicationBase Application { get; } = new ApplicationBase();

        [STAThread]
        internal static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(new Frm_Main());
        }
    }

    internal sealed class MySettings : ApplicationSettingsBase
    {
        internal static MySettings Default { get; } = (MySettings)Synchronized(new MySettings());
    }

    [StandardModule]
    internal static class MySettingsProperty
    {
        internal static MySettings Settings => MySettings.Default;
    }
}

namespace DORLELIO.Cliptest.ClipReporting.My.Resources
{
    internal static class Resources
    {
        // The program's images are not in the repository: blank placeholders.
        internal static Bitmap logo_klein => new Bitmap(80, 20);
        internal static Bitmap clipreporting => new Bitmap(400, 300);
    }
}
