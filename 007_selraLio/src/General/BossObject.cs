using _selraLio.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio.General
{
    /// <summary>
    /// Object tbv 2Boss schermen
    /// </summary>
    public class BossObject : ICloneable
    {
        /// <summary>
        /// Window handle
        /// </summary>
        public int Hwnd { get; set; }

        /// <summary>
        /// Id van de keuze 
        /// </summary>
        public int OptionNumber { get; set; }
        /// <summary>
        /// Label van de keuze 
        /// </summary>
        public string OptionName { get; set; }

        /// <summary>
        /// Volgorde in het scherm
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// Verzameling met de te tonen panels, met als key de panelnaam
        /// </summary>
        public Dictionary<string, BossPanel> Panels { get; set; }

        /// <summary>
        /// Id van het huidige layout
        /// </summary>
        public int CurrentLayoutId { get; set; }

        /// <summary>
        /// Geselecteerd
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Ids van modules die in dit scherm moeten worden getoond
        /// </summary>
        public List<int> SubPanels { get; set; }

        /// <summary>
        /// Type toegang
        /// </summary>
        public BossScreenType OptionType { get; set; }

        /// <summary>
        /// Toegang bestaat, zichtbaar; maar niet te openen.
        /// </summary>
        public int FocusStatus { get; set; }
        /// <summary>
        /// Toelichting
        /// </summary>
        public string Tooltip { get; set; }

        /// <summary>
        /// Defintie wanneer dit scherm of subpaneel getoond moet worden
        /// Application = 1,
        /// At0Draft = 2,
        /// At1Draft = 4,
        /// At2Draft = 8,
        /// AtConcept = 16,
        /// Published = 32
        /// </summary>
        public string DisplayIf { get; set; }


        /// <summary>
        /// Overige instellingen
        /// </summary>
        public Dictionary<string, object> Settings { get; set; }


        /// <summary>
        /// Geeft een diepe kopie van het object terug.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies every value field and shares every reference; the lines below
            // replace the two collections so the clone can change them without touching this
            // object. Settings is still shared.
            var a = (BossObject)MemberwiseClone();

            // SubPanels may be null and is then left null on the clone, because new
            // List<int>(null) would throw.
            if (SubPanels != null)
            {
                a.SubPanels = new List<int>(SubPanels);
            }

            // Each panel is cloned through BossPanel.Clone, so a copy's panels are separate
            // objects. Panels is not checked for null here, so Clone throws when Panels was never
            // set.
            a.Panels = new Dictionary<string, BossPanel>(Panels.Select(p =>
                new KeyValuePair<string, BossPanel>(p.Key, (BossPanel)p.Value.Clone())).ToDictionary(p => p.Key, v => v.Value));
            return a;
        }
    }
}
