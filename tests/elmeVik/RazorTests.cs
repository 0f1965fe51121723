using System;
using System.Collections.Generic;
using _elmeVik;
using Xunit;

namespace Tests.elmeVik
{
    public class RazorTests
    {
        [Fact]
        public void LoadedTemplateIsFilledFromTheModel()
        {
            Razor.Load("razor-brief", "<p>Geachte @Model.Naam, saldo @Model.Saldo</p>", true);

            Assert.Equal("<p>Geachte mevrouw De Vries, saldo 12,50</p>", Razor.Render("razor-brief", new { Naam = "mevrouw De Vries", Saldo = "12,50" }));
            Assert.Equal("<p>Geachte Jan, saldo 0</p>", Razor.Render("razor-brief", new Dictionary<string, object> { { "Naam", "Jan" }, { "Saldo", 0 } }));
        }

        [Fact]
        public void LoadingAnExistingNameNeedsOverride()
        {
            Razor.Load("razor-dubbel", "een", true);

            Assert.Throws<ArgumentException>(() => Razor.Load("razor-dubbel", "twee", false));
            Razor.Load("razor-dubbel", "drie", true);
            Assert.Equal("drie", Razor.Render("razor-dubbel", null));
        }

        [Fact]
        public void UnknownTemplateIsNotRendered()
        {
            Assert.Throws<Exception>(() => Razor.Render("razor-onbekend", new object()));
        }
    }
}
