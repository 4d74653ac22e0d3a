namespace DalvaRio.Infra
{
    /// <summary>
    /// Colours of the platform's status bar; colours are given as hex (#RRGGBB, #AARRGGBB) or by name.
    /// </summary>
    public interface IStatusBar
    {
        void ChangeStatusBarColor(string hexColor);
        void ChangeStatusBarTextColor(string hexColor);
    }
}
