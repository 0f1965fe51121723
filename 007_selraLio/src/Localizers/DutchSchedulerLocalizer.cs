/*
 * Supplies Dutch user-interface text for the DevExpress scheduler by overriding its string
 * localizer. GetLocalizedString maps each SchedulerStringId to either a Dutch literal or the base
 * localizer's text. Ids listed with `break` and ids not listed at all both end at a base call, so
 * they show the same text as the base localizer. No state is kept between calls, so lookups do not
 * depend on call order. Nothing here registers the class with the scheduler; an instance only
 * takes effect once some other code installs it as the localizer in use.
 */
using System;
using DevExpress.XtraScheduler.Localization;

namespace _selraLio.Localizers
{
    /// <summary>
    /// Declared without an access modifier, so as a top-level class it is internal to this
    /// assembly. It adds no fields: both members are pure lookups whose results depend only on
    /// their input.
    /// </summary>
    class DutchSchedulerLocalizer : SchedulerLocalizer
    {
        /// <summary>
        /// Overrides the language name reported by the base localizer with a fixed Dutch label. The
        /// getter allocates nothing and can be read any number of times.
        /// </summary>
        public override string Language
        {
            get
            {
                return "Nederlands";
            }
        }
        /// <summary>
        /// Works in two tiers. A matching `return` case gives a Dutch literal at once. Every other
        /// id, whether it has a `break` case or hits `default`, ends in
        /// base.GetLocalizedString(id). Because id is an enum, it cannot be null. An undefined
        /// numeric value cast to SchedulerStringId matches no label and also falls to the base.
        /// Each case label must name a distinct enum member; repeating one is a compile error, so
        /// to translate an id that already has a `break` case, replace that line rather than adding
        /// a new one.
        /// </summary>
        public override string GetLocalizedString(SchedulerStringId id)
        {
            switch (id)
            {
                // A `break` case has no effect of its own. It leaves the switch and reaches the
                // final base call below, just as `default` would. These lines work as a checklist
                // of ids still in the base language. Turning one into a `return` is the only
                // change needed to translate it.
                case SchedulerStringId.Caption_AgendaView: break;
                case SchedulerStringId.Caption_DayView: break;
                case SchedulerStringId.Caption_FullWeekView: break;
                case SchedulerStringId.Caption_MonthView: break;
                case SchedulerStringId.Caption_TimelineView: break;
                case SchedulerStringId.Caption_WeekView: break;
                case SchedulerStringId.Caption_WorkWeekView: break;
                case SchedulerStringId.DateFilter_AllTime: break;
                case SchedulerStringId.DateFilter_All: break;
                // Date-filter labels. This group shares its Dutch words with the Menu_Label_*
                // entries further down, which add an ampersand for keyboard access. Keep the two
                // groups in step when editing a word so the filter and the label menu read alike.
                case SchedulerStringId.DateFilter_Custom: return "Geen";
                case SchedulerStringId.DateFilter_Important: return "Belangrijk";
                case SchedulerStringId.DateFilter_Business: return "Zakelijk";
                case SchedulerStringId.DateFilter_Personal: return "Prive";
                case SchedulerStringId.DateFilter_Vacation: return "Vakantie";
                case SchedulerStringId.DateFilter_MustAttend: return "Verplicht aanwezig";
                case SchedulerStringId.DateFilter_TravelRequired: return "Vereist reizen";
                case SchedulerStringId.DateFilter_NeedsPreparation: return "Voorbereiding nodig";
                case SchedulerStringId.DateFilter_Birthday: return "Verjaardag";
                case SchedulerStringId.DateFilter_Anniversary: return "Jubileum";
                case SchedulerStringId.DateFilter_PhoneCall: return "Telefoongesprek";
                case SchedulerStringId.DateFilter_Date: break;
                case SchedulerStringId.DateFilter_DateRequired: break;
                case SchedulerStringId.DateFilter_DateInvalid: break;
                case SchedulerStringId.DateFilter_DateEmpty: break;
                // {0} is a .NET composite-format placeholder for the count. The translated text
                // must keep it, and must not add other braces, or formatting the string would
                // throw a FormatException. For example, a count of 3 formatted into this text
                // gives "3 afspraak".
                case SchedulerStringId.DateFilter_AppointmentCount: return "{0} afspraak";
                case SchedulerStringId.DateFilter_EventCount: return "{0} event";
                case SchedulerStringId.DateFilter_DefaultAppointmentsCaption: return "Nieuwe afspraak";
                case SchedulerStringId.DateFilter_Timescale: break;
                case SchedulerStringId.DateFilter_Day: return "Dag";
                case SchedulerStringId.DateFilter_WorkingWeek: return "Werkweek";
                // Ordinal words for the possession entries, from first to fifth plus last, each
                // returned as a plain word with no placeholder or access key.
                case SchedulerStringId.DateFilter_Possession1st: return "Eerste";
                case SchedulerStringId.DateFilter_Possession2nd: return "Tweede";
                case SchedulerStringId.DateFilter_Possession3rd: return "Derde";
                case SchedulerStringId.DateFilter_Possession4th: return "Vierde";
                case SchedulerStringId.DateFilter_Possession5th: return "Vijfde";
                case SchedulerStringId.DateFilter_PossessionLast: return "Laatste";
                // Of all the day-of-week combo entries, only WeekendDays below is translated. The
                // rest keep base text, so a combo box may mix Dutch and base-language items.
                case SchedulerStringId.DayOfWeekCombo_AllDays: break;
                case SchedulerStringId.DayOfWeekCombo_Sunday: break;
                case SchedulerStringId.DayOfWeekCombo_Monday: break;
                case SchedulerStringId.DayOfWeekCombo_Tuesday: break;
                case SchedulerStringId.DayOfWeekCombo_Wednesday: break;
                case SchedulerStringId.DayOfWeekCombo_Thursday: break;
                case SchedulerStringId.DayOfWeekCombo_Friday: break;
                case SchedulerStringId.DayOfWeekCombo_Saturday: break;
                case SchedulerStringId.DayOfWeekCombo_EveryWorkingDay: break;
                case SchedulerStringId.DayOfWeekCombo_EveryDateInMonth: break;
                case SchedulerStringId.DayOfWeekCombo_DayTypes: break;
                case SchedulerStringId.DayOfWeekCombo_WeekTypes: break;
                case SchedulerStringId.DayOfWeekCombo_MonthTypes: break;
                case SchedulerStringId.DayOfWeekCombo_YearTypes: break;
                case SchedulerStringId.DayOfWeekCombo_WeekdaysAndWeekendDays: break;
                case SchedulerStringId.DayOfWeekCombo_Weekdays: break;
                case SchedulerStringId.DayOfWeekCombo_WeekendDays: return "Weekenddagen";
                // In these menu captions, `&` marks the next character as the keyboard access key,
                // shown underlined, and is not itself displayed. "&Open" is therefore shown as
                // Open with O as its key. Moving the ampersand changes the shortcut. A literal
                // ampersand in a caption would have to be written as `&&`.
                case SchedulerStringId.Menu_OpenAppointment: return "&Open";
                case SchedulerStringId.Menu_Print: return "&Print";
                case SchedulerStringId.Menu_DeleteAppointment: return "&Verwijder";
                // Ids ending in _TT are tooltip texts. They carry no ampersand because tooltips
                // have no access keys.
                case SchedulerStringId.Menu_DeleteAppointment_TT: return "Verwijder de geselecteerde afspraak";
                case SchedulerStringId.Menu_EditSeries: return "&Bewerk series";
                case SchedulerStringId.Menu_RestoreView: return "&Herstel originele weergave";
                case SchedulerStringId.Menu_NewAppointment: return "Nieuwe afspraak";
                // The tooltip text for a new appointment is the same as its menu caption above.
                // Changing one does not change the other.
                case SchedulerStringId.Menu_NewAppointment_TT: return "Nieuwe afspraak";
                case SchedulerStringId.Menu_NewAllDayEvent_TT: return "Nieuwe gehele dag afspraak";
                case SchedulerStringId.Menu_NewRecuringAppointment_TT: return "Nieuwe herhalende afspraak";
                case SchedulerStringId.Menu_NewRecurringEvent: break;
                case SchedulerStringId.Menu_NewRecuringEvent_TT: return "Nieuwe herhalend event";
                case SchedulerStringId.Menu_GoToThisDay: break;
                case SchedulerStringId.Menu_GoToDate: break;
                // The ampersand here puts the access key on the d of "datum", and the Today item
                // below uses V. Within one menu the keys should differ so that each key press
                // selects one item.
                case SchedulerStringId.Menu_GoToDate_Caption: return "Ga naar deze &datum";
                case SchedulerStringId.Menu_GoToToday: return "Ga naar &Vandaag";
                case SchedulerStringId.Menu_NonWorkingOverlayStyle: break;
                case SchedulerStringId.Menu_NonWorkingOverlayButton: return "&Ga naar datum...";
                case SchedulerStringId.Menu_TimeName: break;
                case SchedulerStringId.Menu_TimeScale: break;
                case SchedulerStringId.Menu_TimeScaleCaption: return "Tijdlijn aanpassen";
                // The access keys in this time-scale group are 5, 6, m, 1, 2, h and r. All differ,
                // and "uu&r" places the key on its last letter so it does not clash. Keep them
                // distinct when adding or editing entries of the same menu.
                case SchedulerStringId.Menu_TimeScale_FiveMin: return "&5 minuten";
                case SchedulerStringId.Menu_TimeScale_SixMin: return "&6 minuten";
                case SchedulerStringId.Menu_TimeScale_TenMin: return "10 &minuten";
                case SchedulerStringId.Menu_TimeScale_FifteenMin: return "&15 minuten";
                case SchedulerStringId.Menu_TimeScale_TwentyMin: return "&20 minuten";
                case SchedulerStringId.Menu_TimeScale_Half: return "&half uur";
                case SchedulerStringId.Menu_TimeScale_Hour: return "uu&r";
                case SchedulerStringId.Menu_ViewTypeCaption: return "Wijzig weergave";
                // The view-type keys are D, r, W, M, T, o and A, all distinct. "We&rkweek" uses r
                // so that it does not collide with W of the week view.
                case SchedulerStringId.Menu_ViewType_Day: return "&Dag weergave";
                case SchedulerStringId.Menu_ViewType_WorkWeek: return "We&rkweek weergave";
                case SchedulerStringId.Menu_ViewType_Week: return "&Week weergave";
                case SchedulerStringId.Menu_ViewType_Month: return "&Maand weergave";
                case SchedulerStringId.Menu_ViewType_Timeline: return "&Tijdlijn weergave";
                case SchedulerStringId.Menu_ViewType_FullWeek: return "V&olle werkweek weegave";
                case SchedulerStringId.Menu_ViewType_Agenda: return "&Agenda view";
                case SchedulerStringId.Menu_OverlayStyle: break;
                case SchedulerStringId.Menu_TimeZone: break;
                case SchedulerStringId.Menu_TimeScales: break;
                case SchedulerStringId.Menu_TimeScaleTitles: break;
                // The time-scale submenu captions use T and i as access keys. The combo items that
                // follow use U, D, W, M, K and J.
                case SchedulerStringId.Menu_TimeScales_Caption: return "&Tijdschalen";
                case SchedulerStringId.Menu_TimeScaleTitles_Caption: return "Tijdschalen T&itels";
                case SchedulerStringId.Menu_TimeScaleCombo_Hour: return "&Uur";
                case SchedulerStringId.Menu_TimeScaleCombo_Day: return "&Dag";
                case SchedulerStringId.Menu_TimeScaleCombo_Week: return "&Week";
                case SchedulerStringId.Menu_TimeScaleCombo_Month: return "&Maand";
                case SchedulerStringId.Menu_TimeScaleCombo_Quarter: return "&Kwartaal";
                case SchedulerStringId.Menu_TimeScaleCombo_Year: return "&Jaar";
                case SchedulerStringId.Menu_ReminderButton: break;
                // Show-time-as menu. The availability items use V, B, o, u and A as keys, all
                // distinct within this menu. Their non-ampersand forms appear again in the
                // *_Caption entries further down.
                case SchedulerStringId.Menu_ShowAs: return "&Toon tijd als";
                case SchedulerStringId.Menu_Label: break;
                case SchedulerStringId.Menu_Current: return "&Vrij";
                case SchedulerStringId.Menu_Busy: return "&Bezet";
                case SchedulerStringId.Menu_Proposed: return "V&oorstel";
                case SchedulerStringId.Menu_OutOfOffice: return "B&uiten kantoor";
                case SchedulerStringId.Menu_OtherLocation: return "&Andere locatie";
                // Label menu. Its items below use G, B, Z, P, V, A, R, o, e, J and T as keys, all
                // distinct. The same words without the ampersand are used by the date-filter
                // labels near the top.
                case SchedulerStringId.Menu_Label_As: return "&Label als";
                case SchedulerStringId.Menu_Label_Color: break;
                case SchedulerStringId.Menu_Label_None: return "&Geen";
                case SchedulerStringId.Menu_Label_Important: return "&Belangrijk";
                case SchedulerStringId.Menu_Label_Business: return "&Zakelijk";
                case SchedulerStringId.Menu_Label_Personal: return "&Prive";
                case SchedulerStringId.Menu_Label_Vacation: return "&Vakantie";
                case SchedulerStringId.Menu_Label_MustAttend: return "&Aanwezigheid verplicht";
                case SchedulerStringId.Menu_Label_TravelRequired: return "&Reizen nodig";
                case SchedulerStringId.Menu_Label_NeedsPreparation: return "V&oorbereiding vereist";
                case SchedulerStringId.Menu_Label_Birthday: return "V&erjaardag";
                case SchedulerStringId.Menu_Label_Anniversary: return "&Jubileum";
                case SchedulerStringId.Menu_Label_PhoneCall: return "&Telefoongesprek";
                case SchedulerStringId.Menu_DateFilter_All: break;
                case SchedulerStringId.Menu_None: break;
                case SchedulerStringId.Menu_Reminder: break;
                // Reminder choices are plain text with no access keys. They follow the same minute
                // and hour words as the time-scale menu, without the leading ampersand.
                case SchedulerStringId.Menu_Reminder_None: return "Geen";
                case SchedulerStringId.Menu_Reminder_FiveMinutes: return "5 minuten";
                case SchedulerStringId.Menu_Reminder_TenMinutes: return "10 minuten";
                case SchedulerStringId.Menu_Reminder_FifteenMinutes: return "15 minuten";
                case SchedulerStringId.Menu_Reminder_TwentyMinutes: return "20 minuten";
                case SchedulerStringId.Menu_Reminder_Half: return "half uur";
                case SchedulerStringId.Menu_Reminder_Hour: return "uur";
                // Caption forms of the availability states, without ampersands, for places where
                // the text is displayed rather than used as a menu item. Each one matches the
                // Show-as item with the same meaning above.
                case SchedulerStringId.Menu_Current_Caption: return "Vrij";
                case SchedulerStringId.Menu_Busy_Caption: return "Bezet";
                case SchedulerStringId.Menu_Proposed_Caption: return "Voorstel";
                case SchedulerStringId.Menu_NotSet_Caption: return "Andere locatie";
                case SchedulerStringId.Menu_OutOfOffice_Caption: return "Buiten kantoor";
                // View captions. The month and timeline captions below keep base text, while the
                // day, work-week and full-week captions are translated.
                case SchedulerStringId.Menu_DayView_Caption: return "Dag kalender";
                case SchedulerStringId.Menu_WorkWeekView_Caption: return "Werkweek kalender";
                case SchedulerStringId.Menu_MonthView_Caption: break;
                case SchedulerStringId.Menu_TimelineView_Caption: break;
                case SchedulerStringId.Menu_FullWeekView_Caption: return "Volle week kalender";
                case SchedulerStringId.Menu_ResourceCaption_None: break;
                case SchedulerStringId.Menu_ResourceCaption_ByDate: break;
                case SchedulerStringId.Menu_ResourceCaption_ByResource: return "Dag";
                case SchedulerStringId.Menu_ResourceCaption_List: return "Werk week";
                case SchedulerStringId.Menu_WeeksCaption: break;
                case SchedulerStringId.Menu_MultiWeeksCaption: break;
                case SchedulerStringId.Menu_Resources: break;
                case SchedulerStringId.Menu_ResourceNotDefined_Caption: break;
                // Full captions of the time-scale combo. They carry the same words as the
                // ampersand forms above but no access key.
                case SchedulerStringId.Menu_TimeScaleCombo_Hour_FullCaption: return "Uur";
                case SchedulerStringId.Menu_TimeScaleCombo_Day_FullCaption: return "Dag";
                case SchedulerStringId.Menu_TimeScaleCombo_Week_FullCaption: return "Week";
                case SchedulerStringId.Menu_TimeScaleCombo_Month_FullCaption: return "Maand";
                case SchedulerStringId.Menu_TimeScaleCombo_Quarter_FullCaption: return "Kwartaal";
                case SchedulerStringId.Menu_TimeScaleCombo_Year_FullCaption: return "Jaar";
                case SchedulerStringId.Menu_Reminder_ListViewHeaderCaption: break;
                case SchedulerStringId.Menu_Reminder_ListViewHeaderColumn_Subject: break;
                case SchedulerStringId.Menu_Reminder_ListViewHeaderColumn_Due: break;
                case SchedulerStringId.Menu_Reminder_ListViewHeaderColumn_ShortCutPath: break;
                // Unit abbreviations come in singular and plural ids, and some units also have a
                // third "Hours/Days/Weeks" id. Each id has its own literal, so changing the
                // singular does not update the plural. Edit the whole set for a unit together.
                case SchedulerStringId.FiveMinutesAbbreviation: return "m";
                case SchedulerStringId.FiveMinutesAbbreviationPlural: return "min";
                case SchedulerStringId.MinuteAbbreviation: return "minuut";
                case SchedulerStringId.MinuteAbbreviationPlural: return "minuten";
                case SchedulerStringId.HourAbbreviation: return "u";
                case SchedulerStringId.HourAbbreviationPlural: return "uur";
                case SchedulerStringId.HoursAbbreviation: return "uren";
                case SchedulerStringId.DayAbbreviation: return "d";
                case SchedulerStringId.DayAbbreviationPlural: return "dag";
                case SchedulerStringId.DaysAbbreviation: return "dagen";
                case SchedulerStringId.WeekAbbreviation: return "w";
                case SchedulerStringId.WeekAbbreviationPlural: return "week";
                case SchedulerStringId.WeeksAbbreviation: return "weken";
                case SchedulerStringId.MonthAbbreviation: return "maand";
                case SchedulerStringId.MonthAbbreviationPlural: return "maanden";
                case SchedulerStringId.YearAbbreviation: return "jaar";
                case SchedulerStringId.YearAbbreviationPlural: return "jaren";
                // The recurrence dialog mostly keeps base text. Only the "Times" interval text,
                // the year report items and the 30- and 31-day month entries below are translated.
                case SchedulerStringId.Dialog_Recurrence_Caption_New: break;
                case SchedulerStringId.Dialog_Recurrence_Caption_Open: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Secondly: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Minutely: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Hourly: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Daily: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Weekly: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Monthly: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Yearly: break;
                case SchedulerStringId.Dialog_Recurrence_Pattern_Secondly: break;
                case SchedulerStringId.Dialog_Recurrence_Pattern_Minutely: break;
                case SchedulerStringId.Dialog_Recurrence_Pattern_Hourly: break;
                case SchedulerStringId.Dialog_Recurrence_Pattern_Daily: break;
                case SchedulerStringId.Dialog_Recurrence_Pattern_Weekly: break;
                case SchedulerStringId.Dialog_Recurrence_Pattern_Monthly: break;
                case SchedulerStringId.Dialog_Recurrence_Pattern_Yearly: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Format: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Format_Endless: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Format_NoLess: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Format_Between: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Format_NoMore: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Format_Exact: break;
                case SchedulerStringId.Dialog_Recurrence_Intervals_Format_From: break;
                // A parenthesised literal with no placeholder. It is returned as is, whatever
                // interval the dialog shows next to it.
                case SchedulerStringId.Dialog_Recurrence_Intervals_Times: return "(Elke)";
                case SchedulerStringId.Dialog_Recurrence_MonthItems: break;
                // Report names for the year items. Each one ends in the same Dutch word for
                // report, so a wording change there has to be repeated across all six entries.
                case SchedulerStringId.Dialog_Recurrence_YearItems_DailyReport: return "Dagelijks rapport";
                case SchedulerStringId.Dialog_Recurrence_YearItems_WeeklyReport: return "Wekelijks rapport";
                case SchedulerStringId.Dialog_Recurrence_YearItems_MonthlyReport: return "Maandelijks rapport";
                case SchedulerStringId.Dialog_Recurrence_YearItems_TriFoldReport: return "Tri-fold rapport";
                case SchedulerStringId.Dialog_Recurrence_YearItems_DetailsReport: return "Details rapport";
                case SchedulerStringId.Dialog_Recurrence_YearItems_MemoReport: return "Memo rapport";
                case SchedulerStringId.Dialog_Recurrence_MonthCombo_0: break;
                case SchedulerStringId.Dialog_Recurrence_MonthCombo_Nonspecific: break;
                case SchedulerStringId.Dialog_Recurrence_MonthCombo_30Days: return "30 dagen";
                case SchedulerStringId.Dialog_Recurrence_MonthCombo_31Days: return "31 dagen";
                case SchedulerStringId.Dialog_Recurrence_YearCombo_0: break;
                case SchedulerStringId.Dialog_Recurrence_YearCombo_Nonspecific: break;
                case SchedulerStringId.Dialog_Recurrence_YearCombo_365Days: break;
                case SchedulerStringId.Dialog_Recurrence_YearCombo_366Days: break;
                case SchedulerStringId.Dialog_Recurrence_DateNavigatorWrongFirstDate_Message: break;
                case SchedulerStringId.Dialog_Recurrence_DateNavigatorWrongFirstDate_Caption: break;
                case SchedulerStringId.Dialog_Recurrence_ConfirmRecurrence_Message: break;
                case SchedulerStringId.Dialog_Recurrence_ConfirmRecurrence_Caption: break;
                case SchedulerStringId.Dialog_Recurrence_ConfirmRecurrenceFromThisDayOnly_Message: break;
                case SchedulerStringId.Dialog_Recurrence_ConfirmRecurrenceFromThisDayOnly_Caption: break;
                case SchedulerStringId.Dialog_Recurrence_ConfirmRecurrenceFromThisDayOnly_FromThisDayButtonCaption: break;
                case SchedulerStringId.Dialog_Recurrence_ConfirmRecurrenceFromThisDayOnly_WholeSeriesButtonCaption: break;
                case SchedulerStringId.Dialog_Recurrence_ConfirmTimePeriodChanging_Message: break;
                case SchedulerStringId.Dialog_Recurrence_ConfirmTimePeriodChanging_Caption: break;
                case SchedulerStringId.Dialog_InplaceEditor_DayViewMessage: break;
                case SchedulerStringId.Dialog_InplaceEditor_WorkWeekViewMessage: break;
                case SchedulerStringId.Dialog_InplaceEditor_WeekViewMessage: break;
                case SchedulerStringId.Dialog_InplaceEditor_FullWeekViewMessage: break;
                case SchedulerStringId.Dialog_InplaceEditor_MonthViewMessage: break;
                case SchedulerStringId.Dialog_InplaceEditor_TimelineViewMessage: break;
                // Only these two in-place-editor ids are translated. The view messages above them
                // fall through to the base.
                case SchedulerStringId.Dialog_InplaceEditor_AgendaViewMessage: return "Vorige afspraak";
                case SchedulerStringId.Dialog_InplaceEditor_AppointmentsListMessage: return "Volgende afspraak";
                case SchedulerStringId.FileFilter_XmlFiles_AppointmentsList: break;
                case SchedulerStringId.FileFilter_vCalendarFiles: break;
                case SchedulerStringId.FileFilter_ICalendarFiles: break;
                // {0} takes the first format argument. The literal must keep exactly this
                // placeholder, or formatting will either drop the value or throw.
                case SchedulerStringId.AppointmentMapping_NotSet: return "De vereiste mapping van {0} property is niet geset";
                // Placeholder indexes refer to argument position, not to where they appear in the
                // text. Formatted with arguments A and B, this produces "Ontbrekende 'B' member
                // van de'A' property mapping.", because {1} comes first in the sentence. Keep both
                // indexes when rewording.
                case SchedulerStringId.AppointmentMapping_IsNotSet: return "Ontbrekende '{1}' member van de'{0}' property mapping.";
                case SchedulerStringId.StatusMapping_NotSet: break;
                // This message has no placeholders, so it is returned and shown unchanged,
                // whatever mapping triggered it.
                case SchedulerStringId.AppointmentMapping_RecurrenceIsNotSet: return "Om recurrence te ondersteunen moeten RecuurenceInfo en Type members gemapt zijn.";
                case SchedulerStringId.ResourceMapping_NotSet: break;
                case SchedulerStringId.ResourceMapping_IsNotSet: break;
                // All IniFile key and marker ids keep their base values. Each of them has an
                // explicit `break` case, so the final base call after the switch supplies their
                // text.
                case SchedulerStringId.IniFileKey_AutoFitRowHeightDirty: break;
                case SchedulerStringId.IniFileKey_AutoFormatDirty: break;
                case SchedulerStringId.IniFileKey_RestoreScrollStateDirty: break;
                case SchedulerStringId.IniFileKey_WorkDayStartDirty: break;
                case SchedulerStringId.IniFileKey_WorkDayEndDirty: break;
                case SchedulerStringId.IniFileKey_WorkdaysDirty: break;
                case SchedulerStringId.IniFileKey_EnableRecurrenceDirty: break;
                case SchedulerStringId.IniFileKey_StartDayOfWeekDirty: break;
                case SchedulerStringId.IniFileKey_WeekDaysDirty: break;
                case SchedulerStringId.IniFileKey_CultureNameDirty: break;
                case SchedulerStringId.IniFileKey_TimeIteratorDirty: break;
                case SchedulerStringId.IniFileKey_MinuteScaleDirty: break;
                case SchedulerStringId.IniFileKey_MaxVisibleAppointmentsDirty: break;
                case SchedulerStringId.IniFileKey_ResourceSharingScaleDirty: break;
                case SchedulerStringId.IniFileKey_SelectedResourceCaptionDirty: break;
                case SchedulerStringId.IniFileKey_SelectedResourceOptionsDirty: break;
                case SchedulerStringId.IniFileKey_TimelineViewTimeScalesVisibleDirty: break;
                case SchedulerStringId.IniFileKey_MultiSelectionDirty: break;
                case SchedulerStringId.IniFileKey_NonworkingTimeColor: break;
                case SchedulerStringId.IniFileKey_SelectionColor: break;
                case SchedulerStringId.IniFileKey_RowCount: break;
                case SchedulerStringId.IniFileKey_HorizontalPosition: break;
                case SchedulerStringId.IniFileKey_ColumnWidth: break;
                case SchedulerStringId.IniFileKey_ScrollState: break;
                case SchedulerStringId.IniFileKey_Appointments: break;
                case SchedulerStringId.IniFileMarker_View: break;
                case SchedulerStringId.IniFileMarker_Storage: break;
                case SchedulerStringId.IniFileMarker_TimeScales: break;
                case SchedulerStringId.IniFileMarker_Marker: break;
                // The one translated dependency-creation text. The reminder and text-to-speech ids
                // that follow all keep base text.
                case SchedulerStringId.DependencyCreation_CreateDependency: return "Creeer afhankelijkheid";
                case SchedulerStringId.Reminder_CannotLoadDefaultSoundFile: break;
                case SchedulerStringId.Reminder_CannotLoadSoundFile_Message: break;
                case SchedulerStringId.Reminder_CannotLoadSoundFile_Caption: break;
                case SchedulerStringId.Reminder_CannotPlaySound: break;
                case SchedulerStringId.Reminder_NoSound: break;
                case SchedulerStringId.TextToSpeach_VoiceNotes: break;
                case SchedulerStringId.TextToSpeach_SpeachSpeedError: break;
                case SchedulerStringId.TextToSpeach_SpeachVolumeError: break;
                case SchedulerStringId.TextToSpeach_SpeachRateCalculation: break;
                case SchedulerStringId.TextToSpeach_Voice_Male: break;
                case SchedulerStringId.TextToSpeach_Voice_Female: break;
                case SchedulerStringId.TextToSpeach_Voice_VerySlow: break;
                case SchedulerStringId.TextToSpeach_Voice_Slow: break;
                case SchedulerStringId.TextToSpeach_Voice_Medium: break;
                case SchedulerStringId.TextToSpeach_Voice_Fast: break;
                case SchedulerStringId.TextToSpeach_Voice_VeryFast: break;
                case SchedulerStringId.TextToSpeach_Voice_SpeachRate: break;
                case SchedulerStringId.TextToSpeach_Voice_Volume: break;
                case SchedulerStringId.TextToSpeach_NotSelected: break;
                case SchedulerStringId.VisibleIntervals_CannotScroll: break;
                case SchedulerStringId.VisibleIntervals_FullMonth: break;
                // Only this user option and the two "Till" symbols below are overridden in the
                // visible-intervals group. Every format string in this group comes from the base.
                case SchedulerStringId.VisibleIntervals_UsersOption_None: return "Geen";
                case SchedulerStringId.VisibleIntervals_Times: break;
                // Returns a literal directly, so the base text for this id is never used, even
                // though the other week "Till" symbols fall back to it.
                case SchedulerStringId.VisibleIntervals_1Week_TillSymbol: return "";
                case SchedulerStringId.VisibleIntervals_1Week_TillForOneDaySymbol: break;
                case SchedulerStringId.VisibleIntervals_1Week_TillForTwoOrMoreDaysSymbol: break;
                // The month "Till" symbol is a word rather than a sign. The one-month and
                // multi-month variants below still use base text.
                case SchedulerStringId.VisibleIntervals_1Month_TillSymbol: return "tot";
                case SchedulerStringId.VisibleIntervals_1Month_TillForOneMonthSymbol: break;
                case SchedulerStringId.VisibleIntervals_1Month_TillForTwoOrMoreMonthsSymbol: break;
                case SchedulerStringId.VisibleIntervals_Format_Empty: break;
                case SchedulerStringId.VisibleIntervals_Format_Single: break;
                case SchedulerStringId.VisibleIntervals_Format_Multi: break;
                case SchedulerStringId.VisibleIntervals_Format_WeeksMulti: break;
                // Catches every id not listed, including any added to the enum later, so new ids
                // show base text until a case is written for them.
                default: return base.GetLocalizedString(id);
            }
            // Reached only through a `break` case. The compiler requires this return because
            // control can leave the switch, and removing it would fail with "not all code paths
            // return a value".
            return base.GetLocalizedString(id);
        }
    }
}
