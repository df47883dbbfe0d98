/*
 * Pairs an integer ID with display text for one selectable entry.
 */
namespace SelteFen.DAL.ViewItems
{
    public class SelectableItem
    {
        public int ID { get; set; }
        public string Text { get; set; }
    }
}
