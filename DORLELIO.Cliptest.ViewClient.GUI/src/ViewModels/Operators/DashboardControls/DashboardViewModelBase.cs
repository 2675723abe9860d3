/*
 * Defines the abstract base for dashboard view models, which share one lifecycle: each instance
 * gets its own Guid, Save packs that id and the control type into a settings object, and Update
 * restores from one. Subclasses must supply disposal and the handlers for a test starting,
 * changing and finishing, while the time-change handler, configuration control and configuration
 * model default to doing nothing or null. The static ReplaceBookmarks turns %Name% tokens in a
 * text into values taken from a clip test or a scanner message.
 */
#region

using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Enums;
using PrintingBookmarksMethods = DORLELIO.Cliptest.ViewClient.GUI.Enums.PrintingBookmarksMethods;
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Controls;

#endregion

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;

public abstract partial class DashboardViewModelBase : DialogViewModelBase, IDockViewModel {
    /// <summary>
    /// Created once when the instance is built; Id returns it and Save persists it, so a control
    /// keeps the same id from save to save.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Guid _id = Guid.NewGuid ();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DashboardControlType _type;

    /// <inheritdoc />
    public virtual Guid Id => _id;

    /// <inheritdoc />
    public virtual DashboardControlType Type => _type;

    /// <inheritdoc />
    public virtual UserControl ConfigurationControl => null;

    /// <inheritdoc />
    public virtual DockConfigurationViewModelBase ConfigurationModel => null;

    /// <inheritdoc />
    public virtual void Dispose () {
        // Dispose(true) runs the subclass cleanup of managed resources, and SuppressFinalize then
        // stops the garbage collector from running a finalizer for an object that has already been
        // cleaned up.
        Dispose (true);
        GC.SuppressFinalize (this);
    }

    /// <inheritdoc />
    protected abstract override void Dispose (bool disposing);

    /// <inheritdoc />
    public virtual DashboardControlSettingsBase Save () {
        // Only id and type are stored here; an override must add any further state it wants
        // restored.
        return new DashboardControlSettingsBase (Id, Type);
    }

    /// <inheritdoc />
    public virtual void Update (DashboardControlSettingsBase settings = null) { }

    /// <inheritdoc />
    public abstract void TestChanged (object sender, TestChangedEventArgs e);

    /// <inheritdoc />
    public abstract void TestFinished (object sender, TestChangedEventArgs e);

    /// <inheritdoc />
    public abstract void TestStarted (object sender, TestChangedEventArgs e);

    /// <inheritdoc />
    public virtual void TestTimeChanged (object sender, TestChangedEventArgs e) { }

    /// <summary>
    /// Replaces bookmarks in the specified input string with values from the test or scanner message provided.
    /// </summary>
    /// <param name="input">The input string containing bookmarks to be replaced.</param>
    /// <param name="test">Optional. A clip test containing bookmark values.</param>
    /// <param name="scannerMessage">Optional. A scanner message containing bookmark values.</param>
    /// <returns>The input string with bookmarks replaced by corresponding values.</returns>
    public static string ReplaceBookmarks (string input, CliptestViewModel test = null, ScannerMessage scannerMessage = null) {
        PrintingBookmarks bookmark;
        try {
            // Read once, so every test bookmark in one string is worked out against the same
            // moment.
            var startTime = DateTime.Now;
            var result = input;
            // Matches percent-delimited word tokens, including an empty "%%", whose empty name
            // fails to parse and is skipped.
            var bookmarkList = Regex.Matches (input, @"%\w*%");
            foreach (var bm in bookmarkList) {
                // Every "Test" is removed along with the percent signs before parsing, so
                // "%TestFoo%" and "%Foo%" resolve to the same bookmark. Tokens that match no enum
                // name stay in the text unchanged.
                if (!Enum.TryParse (bm.ToString ().Replace (@"Test", "").Replace ("%", ""), out bookmark)) continue;
                // When both sources are given, the test value goes in first. Because Replace swaps
                // every copy of the token, the scanner pass usually finds nothing left, and later
                // duplicate matches of the same token do nothing.
                if (test != null)
                    result = result.Replace (bm.ToString (), PrintingBookmarksMethods.GetValue (bookmark, test, startTime));
                if (scannerMessage != null)
                    result = result.Replace (bm.ToString (), PrintingBookmarksMethods.GetValue (bookmark, scannerMessage));
            }

            return result;
        } catch (Exception ex) {
            // Any failure is logged and the untouched input is returned, so replacements already
            // made are discarded.
            Logger.Log (LogLevels.Error, ex);
            return input;
        }
    }
}
