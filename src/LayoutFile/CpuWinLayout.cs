/*
 * Defines the XmlSerializer model of a layout file: a cpuwinlayout root holding enumeration,
 * tabular and tab elements, with each tab split into groups of items. Repeated child elements map
 * to arrays without a wrapper element, and an array stays null when its element is absent. Item
 * marks unset numeric attributes with uint.MaxValue, and preprocess fills Register and Width from
 * the item's name and its group.
 */
using System.Globalization;
using System.Xml.Serialization;

namespace CpuWin.LayoutFile
{
    [XmlRoot("cpuwinlayout", Namespace = "", IsNullable = false)]
    public class CpuWinLayout
    {
        [XmlElement("enumeration")]
        public Enumeration[] Enumerations;

        [XmlElement("tabular")]
        public Tabular[] Tabular;

        [XmlElement("tab")]
        public Page[] Pages;
    }

    public class Enumeration
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlElement("enum")]
        public EnumValue[] Values;
    }

    public class Tabular
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlElement("rows")]
        public RowsDefinition Rows;

        [XmlElement("columns")]
        public ColumnsDefinition Columns;
    }

    public class RowsDefinition
    {
        [XmlElement("row")]
        public string[] Rows;
    }

    public class ColumnsDefinition
    {
        [XmlElement("column")]
        public string[] Columns;
    }

    public class EnumValue
    {
        [XmlAttribute("value")]
        public string Value;

        [XmlText]
        public string Name;
    }

    public class Page
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("tabular")]
        public string Tabular;

        [XmlElement("group")]
        public Group[] Groups;
    }

    public class Group
    {
        /// <summary>
        /// Stays 32 when the attribute is absent, and becomes the width of any item in the group
        /// that sets none, via Item.preprocess.
        /// </summary>
        [XmlAttribute("width")]
        public uint Width = 32;

        [XmlElement("item")]
        public Item[] Items;
    }

    public class Item
    {
        [XmlAttribute("type")]
        public string Type;

        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("register")]
        public string Register;

        /// <summary>
        /// uint.MaxValue stays when the attribute is absent and marks the value as not given.
        /// </summary>
        [XmlAttribute("bit")]
        public uint StartBit = uint.MaxValue;

        [XmlAttribute("len")]
        public uint Length = uint.MaxValue;

        [XmlAttribute("width")]
        public uint Width = uint.MaxValue;

        [XmlAttribute("row")]
        public string Row;

        [XmlAttribute("column")]
        public string Column;

        [XmlAttribute("format")]
        public string Format = string.Empty;

        /// <summary>
        /// Only this string form is read and written, because Mask is ignored by the serializer.
        /// The getter always writes 0x and 16 upper-case hex digits, so 255 becomes
        /// 0x00000000000000FF.
        /// </summary>
        [XmlAttribute("mask")]
        public string MaskAsString
        {
            get
            {
                return string.Format("0x{0:X016}", Mask);
            }

            set
            {
                string txt = value.Trim();
                // Only a lower-case "0x" prefix selects hex; "0X10" goes to the decimal parse and
                // throws a FormatException, while "16" parses as decimal 16.
                if (true == txt.StartsWith("0x"))
                {
                    Mask = ulong.Parse(txt.Substring(2), NumberStyles.HexNumber);
                }
                else
                {
                    Mask = ulong.Parse(txt, NumberStyles.Number);
                }
            }
        }

        [XmlIgnore]
        public ulong Mask = ulong.MaxValue;

        /// <summary>
        /// An empty or missing register name takes the item's Name, and an unset Width takes the
        /// group width, for example 32 when the group sets none.
        /// </summary>
        public void preprocess(uint GroupRegisterWidth)
        {
            if (string.IsNullOrEmpty(Register))
            {
                Register = Name;
            }
            if (uint.MaxValue == Width)
            {
                Width = GroupRegisterWidth;
            }
        }
    }
}
