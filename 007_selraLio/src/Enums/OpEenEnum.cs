namespace _selraLio.Enums;

/// <summary>
/// SecondDay and FirstDay are negative (-2, -1). WorkDay (0) is the default.
/// </summary>
public enum OpEenEnum
{
    SecondDay=-2,
    FirstDay=-1,
    WorkDay=0,
    Weekend=1,
    Nachtmonitoring=2,
    EveryDay = 3,
    AfterOfficeHours=4,
    WorkDayAfterOfficeHours = 5,
    FirstDayAfterOfficeHours = 6



}
