/*
 * Exercises the layout file format and the way items become typed register view models. One test
 * writes a full CpuWinLayout to a temporary file with CpuWinLayoutWriter and reads it back with
 * CpuWinLayoutReader. Another gives the reader a group whose width is not a number and expects the
 * error to name the file. A third checks how RegisterEntryTypeConverter and CRegisterEnumerations
 * classify item types and key enumeration values.
 */
using System;
using System.IO;
using CpuWin.CpuViewModel;
using CpuWin.LayoutFile;
using CpuWin.Layouts;
using Xunit;

namespace CpuWin.Tests
{
    public class LayoutFileTests
    {
        [Fact]
        public void a_written_layout_reads_back_whole()
        {
            // The layout fills in an enumeration, a tabular definition and a page that refers to
            // that tabular by name, with one table cell item and one bit field item, so the round
            // trip covers each kind.
            var layout = new CpuWinLayout()
            {
                Enumerations = new[] { new Enumeration() { Name = "Mode", Values = new[] { new EnumValue() { Value = "0x10", Name = "User" } } } },
                Tabular = new[] { new Tabular() { Name = "Bank", Rows = new RowsDefinition() { Rows = new[] { "0", "1" } }, Columns = new ColumnsDefinition() { Columns = new[] { "D" } } } },
                Pages = new[] { new Page() { Name = "Core", Tabular = "Bank", Groups = new[] { new Group() { Width = 16, Items = new[] {
                    new Item() { Name = "D0", Row = "0", Column = "D", Format = "Decimal" },
                    new Item() { Name = "M", Register = "PSW", Type = "Mode", StartBit = 0, Length = 5, Mask = 0x1F },
                } } } } },
            };
            string path = Path.GetTempFileName();
            new CpuWinLayoutWriter().write(path, layout);
            var read = new CpuWinLayoutReader().read_file(path);
            // The file is deleted before the assertions, so a failing assertion does not leave it
            // behind.
            File.Delete(path);

            Assert.Equal("User", read.Enumerations[0].Values[0].Name);
            Assert.Equal("0x10", read.Enumerations[0].Values[0].Value);
            Assert.Equal(new[] { "0", "1" }, read.Tabular[0].Rows.Rows);
            Assert.Equal(new[] { "D" }, read.Tabular[0].Columns.Columns);
            Assert.Equal("Bank", read.Pages[0].Tabular);
            Group group = read.Pages[0].Groups[0];
            Assert.Equal(16u, group.Width);
            // D0 sets no width or mask, and these read back as uint.MaxValue and ulong.MaxValue,
            // the same values the register model tests use for a field that is not given.
            Assert.Equal(("D0", "0", "D", "Decimal", uint.MaxValue, ulong.MaxValue), (group.Items[0].Name, group.Items[0].Row, group.Items[0].Column, group.Items[0].Format, group.Items[0].Width, group.Items[0].Mask));
            Assert.Equal(("PSW", "Mode", 0u, 5u, 0x1FUL), (group.Items[1].Register, group.Items[1].Type, group.Items[1].StartBit, group.Items[1].Length, group.Items[1].Mask));
        }

        [Fact]
        public void a_malformed_layout_file_throws_naming_it()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<cpuwinlayout><tab name=\"Core\"><group width=\"wide\"/></tab></cpuwinlayout>");
            // ThrowsAny accepts any exception type, because only the message is checked.
            var error = Assert.ThrowsAny<Exception>(() => new CpuWinLayoutReader().read_file(path));
            File.Delete(path);
            Assert.Contains(path, error.Message);
        }

        [Fact]
        public void register_types_come_from_names_digits_and_enumerations_else_numeric()
        {
            // Third has no value and Fourth writes its value with 0X; the assertions below find
            // them at their list positions 2 and 3. Repeated reuses 0x10, but 0x10 still gives
            // User.
            var enumerations = new CRegisterEnumerations(new[] { new Enumeration() { Name = "Mode", Values = new[] {
                new EnumValue() { Value = "0x10", Name = "User" },
                new EnumValue() { Value = "17", Name = "FIQ" },
                new EnumValue() { Name = "Third" },
                new EnumValue() { Value = "0X1F", Name = "Fourth" },
                new EnumValue() { Value = "0x10", Name = "Repeated" },
            } } });

            // Only the exact word Boolean or the digit 1 gives Boolean; lowercase boolean, 0 and a
            // missing type stay Numeric. A type naming an enumeration gives Enumeration even with
            // surrounding spaces.
            Assert.Equal(ERegisterType.Boolean, RegisterEntryTypeConverter.get_entry_type(new Item() { Type = "Boolean" }, enumerations));
            Assert.Equal(ERegisterType.Boolean, RegisterEntryTypeConverter.get_entry_type(new Item() { Type = "1" }, enumerations));
            Assert.Equal(ERegisterType.Numeric, RegisterEntryTypeConverter.get_entry_type(new Item() { Type = "0" }, enumerations));
            Assert.Equal(ERegisterType.Enumeration, RegisterEntryTypeConverter.get_entry_type(new Item() { Type = " Mode " }, enumerations));
            Assert.Equal(ERegisterType.Numeric, RegisterEntryTypeConverter.get_entry_type(new Item() { Type = "boolean" }, enumerations));
            Assert.Equal(ERegisterType.Numeric, RegisterEntryTypeConverter.get_entry_type(new Item(), enumerations));

            Assert.Equal("User", enumerations["Mode"][0x10]);
            Assert.Equal("FIQ", enumerations["Mode"][17]);
            Assert.Equal("Third", enumerations["Mode"][2]);
            Assert.Equal("Fourth", enumerations["Mode"][3]);

            var target = new Target();
            // The tooltip joins the register and item names with a dot, and Assert.Same requires
            // the model to hold the same enumeration instance.
            var mode = new CpuRegisterViewModel(new Item() { Name = "M", Register = "CPSR", Type = "Mode", StartBit = 0, Length = 5 }, enumerations, target.Cache, 32);
            Assert.Equal(ERegisterType.Enumeration, mode.RegisterType);
            Assert.Same(enumerations["Mode"], mode.Enumeration);
            Assert.Equal("CPSR.M", mode.Tooltip);
        }
    }
}
