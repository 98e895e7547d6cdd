/*
 * Pairs a numeric value with a display name; when no name is given, the value's hex form is used,
 * so 255 shows as "0xFF".
 */
namespace CpuWin.Layouts
{
    public class EnumerationListEntry
    {
        public EnumerationListEntry(string Name, uint Value)
        {
            this.Name = Name;
            this.Value = Value;
            if (string.IsNullOrEmpty(Name)) {
                this.Name = string.Format("0x{0:X}", Value);
            }
        }

        public string Name { get; }
        public uint Value { get; }
    }
}
