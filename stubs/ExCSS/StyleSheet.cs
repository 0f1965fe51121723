// Stand-in for the ExCSS 2.x API (Parser, StyleSheet, StyleRule, Property, Term): the parsing is handed on to ExCSS 4.x.
extern alias ExCSS4;
using System.Collections.Generic;
using System.Linq;

namespace ExCSS
{
    public class Parser
    {
        public StyleSheet Parse(string css)
        {
            var sheet = new ExCSS4::ExCSS.StylesheetParser().Parse(css ?? string.Empty);
            return new StyleSheet
            {
                StyleRules = sheet.StyleRules.Select(r => new StyleRule
                {
                    Value = r.SelectorText,
                    Declarations = new StyleDeclaration
                    {
                        Properties = r.Style.Declarations.Select(p => new Property { Name = p.Name, Term = new Term(p.Value) }).ToList()
                    }
                }).ToList()
            };
        }
    }

    public class StyleSheet
    {
        public List<StyleRule> StyleRules { get; set; } = new List<StyleRule>();
    }

    public class StyleRule
    {
        /// <summary>The selector text, e.g. ".a, .b".</summary>
        public string Value { get; set; }

        public StyleDeclaration Declarations { get; set; } = new StyleDeclaration();

        public override string ToString() => Value;
    }

    public class StyleDeclaration
    {
        public List<Property> Properties { get; set; } = new List<Property>();
    }

    public class Property
    {
        public string Name { get; set; }

        public Term Term { get; set; }
    }

    public class Term
    {
        private readonly string _text;

        public Term(string text)
        {
            _text = text;
        }

        public override string ToString() => _text;
    }
}
