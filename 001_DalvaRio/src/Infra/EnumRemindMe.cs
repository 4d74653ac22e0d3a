namespace DalvaRio.Infra
{
    /// <summary>
    /// Which reminder a scheduled service carries; None is the default of a service without one.
    /// </summary>
    public enum EnumRemindMe
    {
        None,
        Alarm,
        BellOn,
        AlarmAndBellOn
    }
}
