/*
 * Declares a navigation menu built on DevExpress AccordionControl elements. It is filled from
 * MenuObject lists and tracks the selected item and the previous item.
 */
using System.Collections.Generic;


using System.Windows.Forms;
using _selraLio.Enums;
using _selraLio.General;

namespace _selraLio.Interfaces;

public interface INavigation2Work
{
    bool AutoClose { get; set; }
    bool Visible { get; set; }
    List<MenuObject> ContentList { get; }
    string ControlName { get; set; }
    List<string> DragDropAccept { get; set; }

    List<DevExpress.XtraBars.Navigation.AccordionControlElement> GetAllElements { get; }
    MenuObject PreviousItem { get; }
    MenuObject SelectedItem { get; set; }

    void ActivateItem(MenuObject item);
    /// <summary>
    /// checkExists defaults to true on both AddElement overloads.
    /// </summary>
    void AddElement(List<MenuObject> menuList, bool checkExists = true);
    void AddElement(MenuObject menuItem, bool checkExists = true);
    void BuildAccordion(int hwnd, string mnuName, List<MenuObject> mList, bool withImages = false, bool autoClose = false, bool doSelected = true);
    void RemoveElement(MenuObject menuItem);
    void RemoveElement(string name);
    /// <summary>
    /// SetElementState accepts the target as a MenuObject, a layout id or a name.
    /// </summary>
    void SetElementState(MenuObject menuItem, VelraVexButtonState state);
    void SetElementState(int layoutId, VelraVexButtonState state);
    void SetElementState(string name, VelraVexButtonState state);
    MenuObject ToggleIsPinned(MenuObject item);
}
