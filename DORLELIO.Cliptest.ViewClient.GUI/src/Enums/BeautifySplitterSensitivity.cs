/*
 * Four sensitivity levels whose integer values rise in steps of five.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI.Enums;

public enum BeautifySplitterSensitivity
{
    Soft = 5,
    Medium = 10,
    Hard = 15,
    Extreme = 20
}
