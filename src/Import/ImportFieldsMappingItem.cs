/*
 * One mapping row: a target field's DisplayName and Name, and the source column assigned to it in
 * Field.
 */
using System.Diagnostics;
namespace SelteFen.Import
{
    [DebuggerDisplay("{DisplayName} {Name} {Field}")]
    public class ImportFieldsMappingItem
    {
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string Field { get; set; }
    }
}
