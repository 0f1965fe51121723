/*
 * Describes one selectable option with a description, a command string and a checked flag.
 * IsAllowed is a string, and neither constructor sets it.
 */
namespace _selraLio.Objects;

public class OptionItem
{
    public OptionItem() {}

    public OptionItem(string description, string command, bool isChecked)
    {
        Description = description;
        Commmand = command;
        IsChecked = isChecked;
    }

    public string Description { get; set; }
    public bool IsChecked { get; set; }
    public string IsAllowed { get; set; }
    public string Commmand { get; set; }
}
