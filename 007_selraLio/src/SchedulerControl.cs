/*
 * Scheduler control that sets the active scheduler localizer to the Dutch one on construction and
 * sets appointment dragging to Custom.
 */
namespace _selraLio
{
    using _selraLio.Localizers;
    using DevExpress.XtraScheduler;

    public class SchedulerControl : DevExpress.XtraScheduler.SchedulerControl
    {
        public SchedulerControl()
        {
            DevExpress.XtraScheduler.Localization.SchedulerLocalizer.Active = new DutchSchedulerLocalizer();

            this.OptionsCustomization.AllowAppointmentDrag = UsedAppointmentType.Custom;
        }
    }
}
