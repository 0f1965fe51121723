#region Using Directives

using _selraLio.Enums;
using System.Collections.Generic;

#endregion

namespace _selraLio.General
{
    /// <summary>
    /// Wordt leeg aangemaakt in MenuMap en gevuld met alle bevraagde actiegegevens en gereturned
    /// </summary>

    public class MenuAction
    {
        /// <summary>
        /// v_layout.inhoud
        /// </summary>
        public string Content { get; set; }
   
        /// <summary>
        /// v_layout.specificatie
        /// </summary>
        public string Specification { get; set; }
        
        /// <summary>
        /// v_layout.kleur
        /// </summary>
        public int Color { get; set; }

        /// <summary>
        /// v_layout.handelingid
        /// </summary>
        public int HandelingId { get; set; }

        /// <summary>
        /// v_layout.help
        /// </summary>
        public string Help { get; set; }

        /// <summary>
        /// Property waardoor menu items arbitrair kunnen worden ingevoegd in een boom
        /// </summary>
        public List<MenuObject> SubAction { get; set; }

        /// <summary>
        /// v_layout.p1layoutid
        /// </summary>
        public int RootId { get; set; }


        /// <summary>
        /// Kindof teken or dossier
        /// </summary>
        public DesktopKinds KindId { get; set; }

        /// <summary>
        /// The layout id of the currently selected node.
        /// </summary>
        public int LayoutId { get; set; }

        /// <summary>
        /// Zoom and VelravexInfo go with the action to whatever handles it.
        /// </summary>
        public bool Zoom { get; set; }

        public VelraVexInfo VelravexInfo { get; set; }

        /// <summary>
        /// Geeft extra informatie over de handeling
        /// </summary>
        public string Settings { get; set; }

        /// <summary>
        /// Settings column in h_pad
        /// </summary>
        public int mapType { get; set; }
        /// <summary>
        /// Cursor is passed along with the action data.
        /// </summary>
        public string Cursor { get; set; }

    }
}
