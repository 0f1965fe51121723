/*
 * Declares the two markers the Eval loader looks for: one on classes to scan and one on methods to
 * register. The method marker carries an optional registration name plus description, parameters,
 * layout, option and background settings.
 */
using System;
using System.Collections.Generic;
using _selraLio.General;

namespace _selraLio.Eval
{
    [AttributeUsage(AttributeTargets.Class)]
    public class EvalClassAttribute : Attribute
    { }

    [AttributeUsage(AttributeTargets.Method)]
    public class EvalMethodAttribute : Attribute
    {
        public EvalMethodAttribute(string methodName, string description = null, string parameters = null,
            bool background = false, int layoutId = 0, int option = 0)
        {
            this.MethodName = methodName;
            this.Description = description;
            // The parameter text is converted to a dictionary by the ToValueDictionary extension.
            this.Parameters = parameters.ToValueDictionary(false, true);
            this.BackGround = background;
            this.LayoutId = layoutId;
            this.Option = option;
        }

        /// <summary>
        /// With this constructor MethodName stays null, so the loader registers the method under
        /// its own name.
        /// </summary>
        public EvalMethodAttribute()
        { }

        public int LayoutId { get; set; }
        public int Option { get; set; }
        public string MethodName { get; set; }
        public string Description { get; set; }
        public Dictionary<string, object> Parameters { get; set; }
        public bool BackGround { get; set; }
    }

}
