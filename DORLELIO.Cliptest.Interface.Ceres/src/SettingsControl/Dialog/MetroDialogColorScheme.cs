namespace DORLELIO.Cliptest.Interface.Ceres.SettingsControl.Dialog
{
    // Colour scheme of a dialog, as BELTEZADialogSettings names it (MahApps' names).
    public enum MetroDialogColorScheme
    {
        Theme,
        Accented,
        Inverted
    }
}
