/*
 * Defines the handler signature that reports which field was added to which group.
 */
using _selraLio.Editor.Fields;


namespace _selraLio.Editor
{
    public delegate void OnFieldAddedDelegate(Group group, IField field);
}
