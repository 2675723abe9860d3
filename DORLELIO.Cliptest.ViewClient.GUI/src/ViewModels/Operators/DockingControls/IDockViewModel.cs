/*
 * Contract for a named docking panel that is told when a test starts or finishes, each with a
 * brush, and when the current test changes, along with its clip statuses.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DockingControls
{
    public interface IDockViewModel
    {
        string Name { get; }
        void TestStarted(CliptestViewModel currentTest, Brush brush);
        void TestChanged(CliptestViewModel currentTest, IEnumerable<ClipStatusViewModel> clips);
        void TestFinished(CliptestViewModel currentTest, Brush brush);
    }
}
