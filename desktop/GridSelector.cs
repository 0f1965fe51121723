using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _zalvitor
{
    /// <summary>
    /// The selector dialog: a grid of choices (the desktop items, the dossiers, or a table) that the
    /// user narrows with a search text; "Openen" or "Apart" answers with the chosen ids, "Annuleren"
    /// with null.
    /// </summary>
    public class GridSelector : UserFormBase, IGridSelector
    {
        private readonly WorkGridControl grid = new WorkGridControl { Dock = DockStyle.Fill };
        private readonly TextBox search = new TextBox { Dock = DockStyle.Top };
        private readonly VelraVexSession instance;
        private DataTable choices = new DataTable();
        private DesktopKinds kind = DesktopKinds.Main;
        private string answer;

        public GridSelector(VelraVexSession instance)
        {
            this.instance = instance;
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(640, 420);
            grid.MultiSelect = true;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(Button("Annuleren", null));
            buttons.Controls.Add(Button("Apart", "separate"));
            buttons.Controls.Add(Button("Openen", "desktop"));
            Controls.Add(grid);
            Controls.Add(search);
            Controls.Add(buttons);
            search.TextChanged += (s, e) => Filter(search.Text);
        }

        private Button Button(string text, string result)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) =>
            {
                answer = result;
                DialogResult = result == null ? DialogResult.Cancel : DialogResult.OK;
            };
            return button;
        }

        /// <summary>The grid, for the tests.</summary>
        public WorkGridControl Grid => grid;

        public string Title { get => Text; set => Text = value; }

        public void CloseDialog() => Close();

        public void Initilialize(ISqlBase sqlBase, IZWorkHandler velravexHandler, IZWorkLayout velravexLayout, IEvalManager evalManager, VelraVexInfo velravexInfo)
        {
            Initialize(sqlBase, velravexLayout, evalManager, velravexHandler, velravexInfo);
            grid.Initialize(sqlBase, evalManager, velravexInfo?.hWnd ?? 0);
        }

        public void LoadData(int layoutId, DataTable dataSource, string specification, string pageSettings)
        {
            kind = DesktopKinds.Main;
            Choices(dataSource ?? new DataTable(), null);
        }

        /// <summary>dataSource "Desktop": the items of the desktop menu; "dossier": the dossiers; else a query.</summary>
        public void LoadData(string dataSource, string findString = null, string filterString = null)
        {
            var table = new DataTable();
            switch (dataSource?.ToLower())
            {
                case "desktop":
                    kind = DesktopKinds.Desktop;
                    table.Columns.Add("id", typeof(int));
                    table.Columns.Add("naam", typeof(string));
                    foreach (MenuObject item in (instance.DeskTopMenu ?? new List<MenuObject>()).Where(m => m.Action != null))
                        table.Rows.Add(item.LayoutId, item.Name);
                    break;
                case "dossier":
                    kind = DesktopKinds.Dossier;
                    table.Columns.Add("id", typeof(int));
                    table.Columns.Add("dossier", typeof(string));
                    table.Columns.Add("plaats", typeof(string));
                    table.Columns.Add("beheerder", typeof(string));
                    foreach (var dossier in instance.Dossiers ?? new List<_selraLio.Dossiers.Dossier>())
                        table.Rows.Add(dossier.dossierid, dossier.dossier, dossier.plaats, dossier.beheerder);
                    break;
                default:
                    kind = DesktopKinds.Main;
                    table = sqlBase.RetrieveDataTable(instance.ReplaceVerbs(dataSource, velraVexInfo?.hWnd ?? 0)) ?? table;
                    break;
            }
            Choices(table, findString);
        }

        private void Choices(DataTable table, string findString)
        {
            choices = table;
            grid.InternalLoadData(velraVexInfo?.LayoutId ?? 0, "selector", choices.Copy());
            search.Text = findString ?? "";
            Filter(search.Text);
        }

        /// <summary>Keeps the rows in which a value holds the search text.</summary>
        private void Filter(string text)
        {
            DataTable shown = choices.Clone();
            foreach (DataRow row in choices.Rows.Cast<DataRow>().Where(r => string.IsNullOrEmpty(text) || r.ItemArray.Any(v => Convert.ToString(v).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)))
                shown.ImportRow(row);
            grid.InternalLoadData(velraVexInfo?.LayoutId ?? 0, "selector", shown);
            grid.GotoFirstRow();
        }

        public Tuple<DesktopKinds, string, List<int>> ShowAndWaitforAnswer(IWin32Window owner = null)
        {
            if (ShowDialog(owner) != DialogResult.OK)
                return null;
            return Answer(answer);
        }

        /// <summary>The answer for the rows chosen now: their keys as numbers.</summary>
        public Tuple<DesktopKinds, string, List<int>> Answer(string where)
        {
            return new Tuple<DesktopKinds, string, List<int>>(kind, where, grid.SelectedRowList.Select(k => int.TryParse(k, out int id) ? id : 0).ToList());
        }
    }
}
