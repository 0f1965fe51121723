
/*
 * Pairs an id and an optional tag with a description. ToString returns the description, so a combo
 * box that shows items through ToString displays that text.
 */
namespace _selraLio.Objects {
    public class ComboItemTag {
        public ComboItemTag() {

        }

        public ComboItemTag(int id, string description, string tag = null) {
            Id = id;
            Description = description;
            Tag = tag;
        }

        public int Id { get; set; }

        public string Description { get; set; }

        public object Tag { get; set; }

        public override string ToString() {
            return Description;
        }
    }
}
