/*
 * Supplies a register's display format and bit width, which the numeric converter reads from its
 * binding parameter.
 */
namespace CpuWin.Converter
{
    public interface INumericInformationProvider
    {
        CpuViewModel.ERegisterFormat Format { get; }
        uint BitWidth { get; }
    }
}
