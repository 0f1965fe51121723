using _selraLio.Attributes;
using _selraLio.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio.General
{
    /// <summary>
    /// Store all eigenschappen van menu, groep en item in het lint
    /// Read v_ribbon
    /// </summary>
    public class IsRibbon
    {
        #region Properties
        /// <summary>
        /// v_ribbon.ribbonid
        /// </summary>
        [Column("ribbonid")]
        public int RibbonID { get; set; }

        /// <summary>
        /// v_ribbon.menuid
        /// </summary>
        [Column("menuid")]
        public int MenuId { get; set; }

        /// <summary>
        /// v_ribbon.groepid
        /// </summary>
        [Column("groepid")]
        public int GroupId { get; set; }

        /// <summary>
        /// v_ribbon.menu
        /// </summary>
        [Column("menu")]
        public string Menu { get; set; }

        /// <summary>
        /// v_ribbon.groep
        /// </summary>
        [Column("groep")]
        public string Group { get; set; }

        /// <summary>
        /// v_ribbon.item
        /// </summary>
        [Column("item")]
        public string Item { get; set; }

        /// <summary>
        /// v_ribbon.kommando
        /// </summary>
        [Column("kommando")]
        public string Command { get; set; }

        /// <summary>
        /// v_ribbon.uitleg
        /// </summary>
        [Column("uitleg")]
        public string ToolTip { get; set; }

        /// <summary>
        /// v_ribbon.menubeheernivo
        /// </summary>
        [Column("menubeheernivo")]
        public int MenuControlLevel { get; set; }

        /// <summary>
        /// v_ribbon.menutonenbij
        /// </summary>
        [Column("menutonenbij")]
        public string MenuDisplayOn { get; set; }

        /// <summary>
        /// v_ribbon.menuis2show
        /// </summary>
        [Column("menuis2show")]
        public int MenuIs2show { get; set; }

        /// <summary>
        /// v_ribbon.menubij2work
        /// </summary>
        [Column("menubij2work")]
        public int MenuWithIn2Work { get; set; }

        /// <summary>
        /// v_ribbon.menuapart
        /// </summary>
        [Column("menuapart")]
        public int MenuOnApart { get; set; }

        /// <summary>
        /// v_ribbon.menuportal
        /// </summary>
        [Column("menuportal")]
        public int MenuOnPortal { get; set; }

        /// <summary>
        /// v_ribbon.viewer
        /// </summary>
        [Column("viewer")]
        public string onViewer { get; set; }

        /// <summary>
        /// v_ribbon.groeptonenbij
        /// </summary>
        [Column("groeptonenbij")]
        public string GroupDisplayOn { get; set; }

        /// <summary>
        /// v_ribbon.groepbeheernivo
        /// </summary>
        [Column("groepbeheernivo")]
        public int GroupControlLevel { get; set; }

        /// <summary>
        /// v_ribbon.groepis2show
        /// </summary>
        [Column("groepis2show")]
        public int GroupIs2show { get; set; }

        /// <summary>
        /// v_ribbon.groepbij2work
        /// </summary>
        [Column("groepbij2work")]
        public int GroupWithIn2Work { get; set; }

        /// <summary>
        /// v_ribbon.groepapart
        /// </summary>
        [Column("groepapart")]
        public int GroupOnApart { get; set; }

        /// <summary>
        /// v_ribbon.groepportal
        /// </summary>
        [Column("groepportal")]
        public int GroupOnPortal { get; set; }

        /// <summary>
        /// GroupActIds and GroupActList are kept in step by this setter; the list cannot be set
        /// from outside.
        /// </summary>
        private string actids;
        /// <summary>
        /// v_ribbon.groepactids
        /// </summary>
        [Column("groephandelingids")]
        public string GroupActIds
        {
            get
            {
                return actids;
            }
            set
            {
                actids = value;
                // For example, "4,8" becomes [4, 8]. A null value, an empty string or a
                // non-numeric part throws, so v_ribbon.groephandelingids must always hold a
                // non-empty list of integers.
                GroupActList = value.Split(',').Select(m => Int32.Parse(m)).ToList();
            }
        }
        /// <summary>
        /// GroupActList stays null until GroupActIds has been set.
        /// </summary>
        public List<int> GroupActList { get; private set; }


        /// <summary>
        /// v_ribbon.itemis2show
        /// </summary>
        [Column("itemis2show")]
        public int ItemIs2show { get; set; }

        /// <summary>
        /// v_ribbon.itembij2work
        /// </summary>
        [Column("itembij2work")]
        public int ItemWithIn2Work { get; set; }

        /// <summary>
        /// ItemActIds and ItemActList are kept in step by this setter, like the group ids above.
        /// </summary>
        private string itemactids;
        /// <summary>
        /// v_ribbon.itemactids
        /// </summary>
        [Column("itemhandelingids")]
        public string ItemActIds
        {
            get
            {
                return itemactids;
            }
            set
            {
                itemactids = value;
                // This follows the same rules as GroupActIds: null, empty or non-numeric parts
                // make the assignment throw.
                ItemActList = value.Split(',').Select(m => Int32.Parse(m)).ToList();

            }
        }

        /// <summary>
        /// ItemActList stays null until ItemActIds has been set.
        /// </summary>
        public List<int> ItemActList { get; private set; }

        /// <summary>
        /// v_ribbon.itembeheernivo
        /// </summary>
        [Column("itembeheernivo")]
        public int ItemControlLevel { get; set; }

        /// <summary>
        /// v_ribbon.itemtonenals
        /// </summary>
        [Column("itemtonenals")]
        public string ItemDisplayIf { get; set; }

        /// <summary>
        /// v_ribbon.itemgrijsals
        /// </summary>
        [Column("itemgrijsals")]
        public string ItemDisableIf { get; set; }
        /// <summary>
        /// hWnd has no column attribute, so it is not filled from v_ribbon and must be set by code.
        /// </summary>
        public int hWnd { get; set; }
        #endregion

    }
}
