using System;

namespace _selraLio.Eval
{
    /// <summary>
    /// Define a class that contains logic for a panel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EvalPanelAttribute : System.Attribute
    {
        /// <summary>
        /// PanelName is the panel whose logic the decorated class holds.
        /// </summary>
        public string PanelName { get; set; }

        /// <summary>
        /// Define a class for a panel.
        /// </summary>
        /// <param name="panelName"></param>
        public EvalPanelAttribute(string panelName) => this.PanelName = panelName;
    }
}
