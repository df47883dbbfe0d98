/*
 * Database row for one rich-text block and its last change time.
 */
using System;

namespace SelteFen.DAL
{
    public class Text
    {
        public int ID { get; set; }
        public DateTime? LastDateChanged { get; set; }
        public string TextVal { get; set; }
    }
}
