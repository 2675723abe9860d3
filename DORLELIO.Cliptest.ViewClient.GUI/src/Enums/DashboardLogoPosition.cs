/*
 * CenterCenter is the first member, so it is value 0 and the default.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI.Enums;

public enum DashboardLogoPosition
{
    CenterCenter,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
