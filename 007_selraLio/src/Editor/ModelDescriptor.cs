/*
 * Keeps a form model as ordered field groups plus an index from field ID to field, and renders the
 * visible fields as a read-only HTML page. AddGroup indexes a group's fields and subscribes to its
 * OnFieldAdded event, so later additions reach the index; GetFieldByID rebuilds the index when it
 * is empty. ToHtml recalculates each FieldSum, then places the fields on a ten-column grid of
 * floated divs.
 */
using _selraLio.Editor.Components.Conditionals;
using _selraLio.Editor.Fields;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace _selraLio.Editor
{
    /// <summary>
    /// Ordered fields under an optional heading; AddField and InsertField raise OnFieldAdded after
    /// the list has changed.
    /// </summary>
    public class Group
    {
        public event OnFieldAddedDelegate OnFieldAdded;

        public string Name { get; set; }
        public bool HideName { get; set; }
        public List<IField> Fields { get; set; } = new List<IField>();
        public int StartColumn { get; set; } = 1;

        public void AddField(IField field)
        {
            Fields.Add(field);
            OnFieldAdded?.Invoke(this, field);
        }

        public void InsertField(int index, IField field)
        {
            Fields.Insert(index, field);
            OnFieldAdded?.Invoke(this, field);
        }
    }
    public class ModelDescriptor
    {
        public List<Group> Groups { get; private set; } = new List<Group>();

        public string Header { get; set; }
        public string Footer { get; set; }

        [JsonIgnore]
        public List<IField> Fields => Groups.SelectMany(x => x.Fields).ToList();

        /// <summary>
        /// Index read by GetFieldByID; entries go in through Dictionary.Add, so a repeated field ID
        /// throws ArgumentException.
        /// </summary>
        private Dictionary<string, IField> fieldsLookup { get; set; } = new Dictionary<string, IField>();

        public Conditional Validation { get; set; }

        public void AddGroup(Group group)
        {
            Groups.Add(group);
            foreach (var e in group.Fields)
            {
                fieldsLookup.Add(e.ID, e);
            }

            // Fields added to this group later, through AddField, InsertField or AddAfterField,
            // are indexed by this handler.
            group.OnFieldAdded += (g, field) => fieldsLookup.Add(field.ID, field);
        }

        /// <summary>
        /// Uses the first group when it has a name, otherwise a new unnamed group placed at index
        /// 0; that new group is not subscribed, so the check below is what indexes the field.
        /// </summary>
        public void AddField(IField field)
        {
            var group = Groups.FirstOrDefault();

            if (group == null || string.IsNullOrEmpty(group.Name))
            {
                group = new Group();
                Groups.Insert(0, group);
            }

            // group.AddField raises OnFieldAdded, and if the group was added through AddGroup,
            // that handler has already added the ID, so the Add below is skipped for that same
            // field.
            group.AddField(field);
            if (!fieldsLookup.ContainsKey(field.ID) || fieldsLookup[field.ID] != field)
                fieldsLookup.Add(field.ID, field);
            
            // For a list of object rows, the row template's subfields are indexed too, so
            // GetFieldByID finds them by their own IDs.
            if (field is FieldList<Dictionary<string, dynamic>>)
            {
                foreach (var f in ((field as FieldList<Dictionary<string, dynamic>>).Field as FieldObject).Fields)
                    fieldsLookup.Add(f.ID, f);
            }
        }
        
        public void AddAfterField(IField field, IField newField)
        {
            var group = Groups.FirstOrDefault(X => X.Fields.Contains(field));

            if (group == null)
                throw new Exception("Field is not part of this model");

            var index = group.Fields.IndexOf(field);

            group.InsertField(index + 1, newField);
        }

        public IField GetFieldByID(string id)
        {
            // An empty index is rebuilt from every group field plus the subfields of object lists;
            // Union drops repeated items, but two distinct fields with one ID make ToDictionary
            // throw.
            if (fieldsLookup.Count == 0)
            {
                this.fieldsLookup = this.Fields.Union(this.Fields.OfType<FieldList<Dictionary<string, dynamic>>>().SelectMany(f => (f.Field as FieldObject).Fields)).ToDictionary(f => f.ID, f => f);
                
            }

            return fieldsLookup.ContainsKey(id) ? fieldsLookup[id] : null;
        }

        public Group GetGroupByName(string name)
        {
            return Groups.FirstOrDefault(x => x.Name == name);
        }

        public string ToHtml()
        {
            foreach (var sum in Fields.OfType<FieldSum>())
                sum.CalculateValue(this, 0);

            var html = new StringBuilder(@"
                <html>
                    <head>
                        <style>
                        * {
                            box-sizing: border-box;
                        }
                        .field {
                            float: left;
                            padding: 15px;
                        }
                        .row::after {
                            content: '';
                            clear: both;
                            display: table;
                        }
                        </style>
                    </head>
                    <body>");

            if (!string.IsNullOrEmpty(Header))
                html.Append("<h1>" + Header + "</h1>");

            foreach (var g in Groups)
            {
                html.Append("<div style='border:solid 1px;margin:5px;'>");

                if (!g.HideName && !string.IsNullOrEmpty(g.Name))
                    html.Append("<h2>" + g.Name + "</h2>");

                var line = 0;
                var column = 0;

                html.Append("<div class='row'>");
                foreach (var f in g.Fields.OrderBy(f => f.LineNumber).ThenBy(f => f.StartColumn))
                {
                    // A hidden field writes nothing and leaves column unchanged, so the next
                    // field's spacer covers its space.
                    if (f.Visible && (f.Visibility == null || f.Visibility.Execute(this)))
                    {
                        while (f.LineNumber > line)
                        {
                            html.Append("</div><div class='row'>");
                            line++;
                            column = 0;
                        }

                        // StartColumn is 1-based and column counts tenths of the width: from
                        // column 0, a field at StartColumn 4 gets a 30% spacer ((4 - 1 - 0) * 100
                        // / 10) and column becomes 3.
                        if (f.StartColumn - 1 > column)
                        {
                            html.Append(string.Format("<div class='field' style='width:{0}%'></div>", (f.StartColumn - 1 - column) * 100 / 10));
                            column = f.StartColumn - 1;
                        }

                        // Object and file fields are not written, yet the next line still moves
                        // column past them.
                        if (!(f is FieldObject) && !(f is FieldFile))
                            html.Append(f.GetReadonlyHtml(string.Format("class='field' style='width:{0}%'", (f.ColumnWidth + 1) * 100 / 10)));

                        // The span is ColumnWidth + 1 tenths: ColumnWidth 2 renders at 30% and
                        // moves column from 3 to 6.
                        column += f.ColumnWidth + 1;
                    }
                }
                html.Append("</div></div>");
            }

            if (!string.IsNullOrEmpty(Footer))
                html.Append("<h1>" + Footer + "</h1>");

            html.Append("</body></html>");

            var h = html.ToString();

            return h;
        }
    }
}
