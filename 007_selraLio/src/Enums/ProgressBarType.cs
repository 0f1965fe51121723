/*
 * Progress bar targets and actions. Main, Detail and All are fixed at 0 to 2; the rest number
 * implicitly from Marquee 3 to Default 31, so inserting a member shifts every later code.
 */
namespace _selraLio.Enums
{
    public enum ProgressBarType
    {
        Main = 0,
        Detail = 1,
        All = 2,
        Marquee,
        Bottom,
        End,
        Increment,
        Progress,
        Processing,
        Data,
        Continues,
        Finish,
        FormProgressBar1,
        HILITE,
        Message,
        NoBar,
        None,
        Percentage,
        Queue,
        Remove,
        Reset,
        Show,
        StatusStrip,
        Toolbar,
        TopLevel,
        Work,
        steps,
        Add,
        Bar,
        Clear,
        Close,
        Default

    }
}
