using System;

namespace _selraLio.Eval
{

    /// <summary>
    /// Attribute to decorate a method for an Function
    /// </summary>
    public class TranslateAttribute : System.Attribute
    {
        /// <summary>
        /// Functie naam
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Functie omschrijving
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Aliasses are other names that can call the same function.
        /// </summary>
        public string[] Aliasses { get; set; }


        /// <summary>
        /// With params, aliases can be listed after the description; with none given, Aliasses is
        /// an empty array, not null.
        /// </summary>
        public TranslateAttribute(string name, string description = "",params string[] aliasses)
        {
            this.Name = name;
            this.Description = description;
            this.Aliasses = aliasses;
        }
    }
}
