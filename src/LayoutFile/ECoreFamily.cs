/*
 * Core families as 32-bit unsigned codes: Unknown has all bits set, and the others count up from
 * ARC at zero.
 */
using System;

namespace CpuWin.LayoutFile
{
    public enum ECoreFamily : UInt32
    {
        Unknown = 0xffffffff,
        ARC = 0,
        ARM11,
        ARM7,
        ARM9,
        C166,
        CORTEX,
        ETPU,
        GTM,
        PCP,
        PPC,
        RISCV,
        SUPERH,
        TRICORE,
        V850,
        RH850,
        XC800,
        XSCALE
    }
}
