/*
 * A callback receiving a VelraVexInfo sender and a control object.
 */
using _selraLio.General;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;

namespace _selraLio.Interfaces;
public delegate void GridCustomizedDelegate(VelraVexInfo sender, object senderControl);
