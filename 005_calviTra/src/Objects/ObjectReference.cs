/*
 * Wraps any service object that describes a reference and reads its Identificatie, Type and
 * model-version list by reflection. This lets different generated types share one wrapper. The
 * second constructor builds a BerichtService ObjectReferentie from a type name and an id.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using _calviTra.Kei.BerichtService;

namespace _calviTra.Objects
{
    public class ObjectReference
    {
        public const string BelongsTo_Case = "Zaak";
        public const string BelongsTo_Form = "Formulier";
        public const string BelongsTo_Template = "Formuliersjabloon";
        public const string BelongsTo_Task = "Taak";


        public object Original { get; private set; }

        /// <summary>
        /// Throws NullReferenceException when the wrapped type has no Identificatie property.
        /// </summary>
        public string ID => (string)Original.GetType().GetProperty("Identificatie").GetValue(Original);

        public string Type { get; private set; }

        /// <summary>
        /// Looks for ModelVersies first, then MogelijkeModelVersies. It returns an empty list when
        /// neither exists, and the cast requires the property to hold a List&lt;int&gt;.
        /// </summary>
        public List<int> PossibleModelVersions
        {
            get
            {
                var pInf = Original.GetType().GetProperty("ModelVersies");

                if (pInf == null)
                {
                    pInf = Original.GetType().GetProperty("MogelijkeModelVersies");
                }

                if (pInf != null)
                {
                    return (List<int>)pInf.GetValue(Original);
                }

                return new List<int>();
            }
        }

        public ObjectReference(object original)
        {
            Original = original;

            // Type stays null when the wrapped object has no Type property; an enum value is
            // stored as its member name.
            var pInfo = Original.GetType().GetProperty("Type");

            if (pInfo != null)
            {
                if (pInfo.PropertyType.IsEnum)
                {
                    Type = pInfo.GetValue(Original).ToString();
                }
                else
                {
                    Type = (string) pInfo.GetValue(Original);
                }
            }
        }

        /// <summary>
        /// The belongsTo name must match a SoortObject member exactly, because Enum.Parse here is
        /// case-sensitive, or it throws ArgumentException. This constructor leaves Type null.
        /// </summary>
        public ObjectReference(string belongsTo, string id)
        {
            Original = new ObjectReferentie
            {
                Identificatie = id,
                Type = (SoortObject) Enum.Parse(typeof(SoortObject), belongsTo)

            };
        }
    }
}
