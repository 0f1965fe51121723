using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _selraLio;
using _selraLio.Editor;
using _selraLio.Editor.Components.Conditionals;
using _selraLio.Editor.Fields;
using _selraLio.Editor.Fields.Controls;
using _selraLio.Localizers;
using DevExpress.XtraGrid.Localization;
using Xunit;

namespace Tests.selraLio
{
    public class WinFormsTests
    {
        [Fact]
        public void FieldModelIsRenderedToItsControlsAndReadBack()
        {
            var model = new ModelDescriptor();
            var naam = new FieldString { ID = "naam", Name = "Naam", Value = "Jansen" };
            var bedrag = new FieldDecimal { ID = "bedrag", Name = "Bedrag", Type = FieldDecimalFormatType.TwoDecimal };
            var akkoord = new FieldCheckbox { ID = "akkoord", Name = "Akkoord" };
            model.AddField(naam);
            model.AddField(bedrag);
            model.AddField(akkoord);

            var naamControl = naam.GetUserControl(model);
            var naamBox = (TextBox)((Control)naamControl).Controls[0];
            Assert.IsType<FieldStringControl>(naamControl);
            Assert.Equal("Jansen", naamBox.Text);

            IField changed = null;
            naamControl.OnFieldValueChanged += f => changed = f;
            naamBox.Text = "Pietersen";
            Assert.Equal("Pietersen", naam.Value);
            Assert.Same(naam, changed);

            // Amounts are typed the Dutch way: dots group thousands, the comma is the decimal sign.
            var bedragBox = (TextBox)((Control)bedrag.GetUserControl(model)).Controls[0];
            bedragBox.Text = "€ 1.234,56-";
            Assert.Equal(-1234.56m, bedrag.Value);

            var akkoordBox = (CheckBox)((Control)akkoord.GetUserControl(model)).Controls[0];
            akkoordBox.Checked = true;
            Assert.True(akkoord.Value);
        }

        [Fact]
        public void FieldControlFollowsReadOnlyAndItsVisibilityConditional()
        {
            var model = new ModelDescriptor();
            var soort = new FieldString { ID = "soort", Value = "bewind" };
            var toelichting = new FieldString { ID = "toelichting", Visibility = new ConditionalEqualsValue("soort", "curatele") };
            var nummer = new FieldString { ID = "nummer", ReadOnly = true };
            model.AddField(soort);
            model.AddField(toelichting);
            model.AddField(nummer);

            var toelichtingControl = toelichting.GetUserControl(model);
            Assert.False(toelichtingControl.IsVisible());
            Assert.False(((Control)nummer.GetUserControl(model)).Controls[0].Enabled);

            var soortBox = (TextBox)((Control)soort.GetUserControl(model)).Controls[0];
            soortBox.Text = "curatele";
            toelichtingControl.ExecuteConditionals();
            Assert.True(toelichtingControl.IsVisible());
        }

        private class AdresPanel : UserPanelBase
        {
            public readonly TextBox Straat = new TextBox { Tag = "field=straat&fieldtype=0", Text = "Dorpsstraat 1" };
            public readonly TextBox Plaats = new TextBox { Tag = "field=plaats&fieldtype=0", Text = "Utrecht" };
            public Dictionary<string, string> Saved;

            public AdresPanel()
            {
                var groep = new Panel();
                groep.Controls.Add(Plaats);
                Controls.Add(Straat);
                Controls.Add(groep);
            }

            public override bool Save()
            {
                Saved = CollectControls(this).ToDictionary(c => c.Key, c => c.Value.Text);
                return true;
            }
        }

        [Fact]
        public void UserPanelSavesItsValuesOnCleanUpOnlyWithAutosave()
        {
            var panel = new AdresPanel();
            panel.Initialize(null, null, null, null, null, "autosave=true");
            panel.Plaats.Text = "Zwolle";
            panel.CleanUp();
            Assert.Equal(new Dictionary<string, string> { { "straat", "Dorpsstraat 1" }, { "plaats", "Zwolle" } }, panel.Saved);

            var withoutAutosave = new AdresPanel();
            withoutAutosave.Initialize(null, null, null, null, null, "");
            withoutAutosave.CleanUp();
            Assert.Null(withoutAutosave.Saved);
        }

        [Fact]
        public void GridLocalizerGivesItsDutchTextAndLeavesOthersToTheBase()
        {
            GridLocalizer.Active = new DutchGridLocalizer();
            Assert.Equal("Kolom kiezer", GridLocalizer.Active.GetLocalizedString(GridStringId.CustomizationCaption));
            Assert.Equal(new GridLocalizer().GetLocalizedString(GridStringId.CancelButton), GridLocalizer.Active.GetLocalizedString(GridStringId.CancelButton));
        }
    }
}
