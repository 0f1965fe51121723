/*
 * Describes one issue: its title, text, urgency, layout and kind, assignee, scrum column,
 * checkpoints, needs, result and logging. Stage times such as Done, Accepted, Stuck and Doing are
 * nullable, so a stage not yet reached stays null, while Created is always a value. SuperToolTip
 * builds a DevExpress tooltip from the issue text, assignee, column, explanation and needs. Owner
 * has no Column attribute of its own.
 */
namespace _selraLio.General
{
    using _selraLio.Attributes;
    using _selraLio.Enums;
    using DevExpress.Utils;
    using System;

    public class IssueObject
    {

        [Column("issueid")]
        public int IssueId { get; set; }

        [Column("title")]
        public string Title { get; set; }

        [Column("issue")]
        public string Issue { get; set; }

        [Column("urgency")]
        public int Urgency { get; set; }

        [Column("explanation")]
        public string Explanation { get; set; }

        [Column("layoutid")]
        public int LayoutId { get; set; }

        [Column("kindid")]
        public DesktopKinds KindId { get; set; }

        [Column("rootid")]
        public int RootId { get; set; }

        [Column("created")]
        public DateTime Created { get; set; }

        [Column("doby")]
        public string DoBy { get; set; }

        [Column("done")]
        public DateTime? Done { get; set; }

        [Column("week")]
        public int Week { get; set; }

        [Column("checkpoints")]
        public string Checkpoints { get; set; }

        [Column("accepted")]
        public DateTime? Accepted { get; set; }

        [Column("stuck")]
        public DateTime? Stuck { get; set; }

        [Column("needs")]
        public string Needs { get; set; }

        [Column("about")]
        public string About { get; set; }

        [Column("groepid")]
        public int GroupId { get; set; }

        [Column("doing")]
        public DateTime? Doing { get; set; }

        [Column("location")]
        public string Location { get; set; }

        [Column("scrumcolumn")]
        public string ScrumColumn { get; set; }

        [Column("result")]
        public string Result { get; set; }

        [Column("logging")]
        public string Logging { get; set; }

        [Column("inscrum")]
        public int InScrum { get; set; }

        public string Owner { get; set; }

        /// <summary>
        /// Each call builds a new tooltip with HTML text enabled and a 300-pixel maximum width.
        /// Because HTML is enabled, tags inside Issue, DoBy, ScrumColumn, Explanation or Needs are
        /// interpreted as formatting.
        /// </summary>
        [Column("owner")]
        public SuperToolTip SuperToolTip()
        {
            var superTip1 = new SuperToolTip
            {
                AllowHtmlText = DefaultBoolean.True, MaxWidth = 300
            };

            SuperToolTip sti = superTip1;
            sti.Items.AddTitle(Issue);
            sti.Items.AddSeparator();

            // With DoBy "team" and ScrumColumn "Doing", the line reads "<b>team</b> <i>Doing</i>".
            // With DoBy null or empty, only the italic column is shown.
            sti.Items.Add(string.IsNullOrEmpty(DoBy) ? $"<i>{ScrumColumn}</i>" : $"<b>{DoBy}</b> <i>{ScrumColumn}</i>");

            // Explanation is added even when it is empty.
            sti.Items.Add(Explanation);
            // The needs line appears only when Needs has non-whitespace text, in the form "Needs:
            // " followed by the text.
            if (string.IsNullOrWhiteSpace(Needs) == false)
            {
                sti.Items.Add($"Needs: {Needs}");
            }

            return sti;
        }
    }
}
