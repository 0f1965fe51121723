// Stand-in for DevExpress.XtraScheduler (DevExpress is not served): the scheduler is a renderer, a plain month calendar here.
using System.Windows.Forms;

namespace DevExpress.XtraScheduler
{
	public enum UsedAppointmentType { None, All, Custom, Recurring, NonRecurring }

	public class SchedulerOptionsCustomization
	{
		public UsedAppointmentType AllowAppointmentDrag { get; set; } = UsedAppointmentType.All;
	}

	/// <summary>The scheduler: a MonthCalendar.</summary>
	public class SchedulerControl : MonthCalendar
	{
		public SchedulerOptionsCustomization OptionsCustomization { get; } = new SchedulerOptionsCustomization();
	}
}
