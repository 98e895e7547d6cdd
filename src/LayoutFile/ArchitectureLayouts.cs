/*
 * Maps a core family name and a core type name to a layout resource path such as "ARM/cortex_a8".
 * ArchitectureLayouts.Resource parses the family with Family, upper-cases the type and hands both
 * to one per-family class. Each per-family class checks the family again and switches on the exact
 * upper-cased type. Most families throw UnsupportedArchitectureException for a type they do not
 * list, while the Cortex, PowerPC and ARC classes fall back to a default layout. Both names must
 * be non-null, because each is upper-cased before any check.
 */
using System;

namespace CpuWin.LayoutFile
{
    /// <summary>
    /// Keeps the parsed family and the upper-cased type, and builds its text from them in Message
    /// instead of passing a message to the base constructor.
    /// </summary>
    public class UnsupportedArchitectureException : Exception
    {
        public UnsupportedArchitectureException(
            ECoreFamily _CoreFamily, 
            String _CoreType
        ) {
            CoreFamily = _CoreFamily;
            CoreType = _CoreType;
        }

        /// <summary>
        /// These are private, so callers see the values only through Message.
        /// </summary>
        private ECoreFamily CoreFamily { get; }
        private String      CoreType { get; }

        /// <summary>
        /// For example, family TRICORE with type "TC-2" gives "CpuWin: Unsupported Architecture
        /// and/or Core Type: (TRICORE/TC-2)".
        /// </summary>
        public override string Message
        {
            get
            {
                return
                    "CpuWin: Unsupported Architecture and/or Core Type: (" +
                    CoreFamily.ToString() + "/" + CoreType + ")"
                    ;
            }
        }
    }

    public class ArchitectureLayouts
    {
        /// <summary>
        /// Example: ("cortex", "cortexA53") becomes CORTEX and "CORTEXA53", goes to CortexLayouts
        /// and returns "ARM/cortex_a53".
        /// </summary>
        public static string Resource(String CoreFamily, String CoreType)
        {
            // A family that does not parse becomes Unknown and reaches the default case, so a
            // misspelled family and an unsupported one raise the same exception.
            ECoreFamily core_family = Family(CoreFamily);
            // Types are compared after upper-casing, so every case label in the family classes is
            // upper case.
            String core_type = CoreType.ToUpper();

            // Each family class receives the already upper-cased type and does not upper-case it
            // again, so a direct call with a lower-case type either throws or gets a default
            // layout.
            switch (core_family)
            {
                case ECoreFamily.ARC: 
                    return ARCLayouts.Resource(core_family, core_type);

                // All four legacy families share LegacyArmLayouts, which checks the same family
                // set again itself.
                case ECoreFamily.ARM11:
                case ECoreFamily.ARM7:
                case ECoreFamily.ARM9: 
                case ECoreFamily.XSCALE: 
                    return LegacyArmLayouts.Resource(core_family, core_type);

                case ECoreFamily.CORTEX: 
                    return CortexLayouts.Resource(core_family, core_type);

                case ECoreFamily.TRICORE: 
                    return TriCoreLayouts.Resource(core_family, core_type);

                case ECoreFamily.PPC: 
                    return PowerPcLayouts.Resource(core_family, core_type);

                case ECoreFamily.RISCV: 
                    return RiscVLayouts.Resource(core_family, core_type);

                case ECoreFamily.RH850: 
                    return RH850Layouts.Resource(core_family, core_type);

                case ECoreFamily.V850: 
                    return V850Layouts.Resource(core_family, core_type);

                case ECoreFamily.GTM:
                    return GTMLayouts.Resource(core_family, core_type);
                    
                case ECoreFamily.ETPU:
                    return EtpuLayouts.Resource(core_family, core_type);

                case ECoreFamily.SUPERH:
                    return SuperHLayouts.Resource(core_family, core_type);

                case ECoreFamily.XC800:
                    return XC800Layouts.Resource(core_family, core_type);

                case ECoreFamily.PCP:
                    return PCPLayouts.Resource(core_family, core_type);

                // Unknown, C166 and any other family without a case end here; C166Layouts is not
                // reached from this switch.
                default:
                    throw new UnsupportedArchitectureException(
                        core_family, 
                        core_type
                        );
            }
        }

        /// <summary>
        /// The input is upper-cased before the case-sensitive Enum.TryParse, so "tricore" finds
        /// TRICORE and only upper-case member names can match; a failed parse gives Unknown. A
        /// numeric string also parses, because TryParse accepts underlying values.
        /// </summary>
        public static ECoreFamily Family(string CoreFamily)
        {
            ECoreFamily result = ECoreFamily.Unknown;
            var parsed = System.Enum.TryParse<ECoreFamily>(CoreFamily.ToUpper(), out result);
            return (parsed) ? result : ECoreFamily.Unknown;
        }

        /// <summary>
        /// Guards each per-family Resource. Through ArchitectureLayouts.Resource the family always
        /// matches, but a direct call such as TriCoreLayouts.Resource(ECoreFamily.PPC, "TC-1-8")
        /// throws.
        /// </summary>
        public static void assert_is_expected_family(
            ECoreFamily Expected, 
            ECoreFamily Given,
            String CoreType)
        {
            if (Expected != Given)
            {
                throw new UnsupportedArchitectureException(Given, CoreType);
            }
        }
    }

    /// <summary>
    /// Each per-family class is internal and exposes a static Resource overload that takes the
    /// already parsed family.
    /// </summary>
    class LegacyArmLayouts : ArchitectureLayouts
    {
        // Legacy ARM: ARM7/9/11
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            // The type list below is not split by family, so, for example, family ARM7 with type
            // "XSCALE" is accepted.
            switch (CoreFamily)
            {
                case ECoreFamily.ARM11: 
                case ECoreFamily.ARM7: 
                case ECoreFamily.ARM9: 
                case ECoreFamily.XSCALE: 
                    break;
                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }

            switch (CoreType)
            {
                case "ARM7TDMI":
                case "ARM710T":
                case "ARM720T":
                case "ARM740T":
                case "ARM7EJ":
                case "ARM9TDMI":
                case "ARM920T":
                case "ARM922T":
                case "ARM926EJ":
                case "ARM940T":
                case "ARM946E":
                case "ARM966E":
                case "ARM968E":
                case "ARM1020E":
                case "ARM1022E":
                case "ARM1026EJ":
                case "ARM1136J":
                case "ARM1136JF":
                case "ARM1156T2":
                case "ARM1156T2F":
                case "ARM1176JZ":
                case "ARM1176JZF":
                case "ARM11MP":
                case "XSCALE":
                    // Every listed legacy type shares this one generic layout.
                    return "ARM/generic_arm";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class CortexLayouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.CORTEX, CoreFamily, CoreType);
            // After the family check this switch never throws: any unlisted type, including an
            // unknown one, falls through to the default "ARM/cortex_V7M".
            switch (CoreType)
            {
                case "CORTEXR4":   // UDEHwCpuType.ARM_R4
                case "CORTEXR5":   // UDEHwCpuType.ARM_R5
                case "CORTEXR7":   // UDEHwCpuType.ARM_R7
                case "CORTEXA5":   // UDEHwCpuType.ARM_CortexA5
                case "CORTEXA7":   // UDEHwCpuType.ARM_CortexA7
                case "CORTEXA8":   // UDEHwCpuType.ARM_CortexA8
                case "CORTEXA9":   // UDEHwCpuType.ARM_CortexA9
                case "CORTEXA15":  // UDEHwCpuType.ARM_CortexA15
                case "CORTEXA17":  // UDEHwCpuType.ARM_CortexA17
                    // Nine R and A types share this layout; R52 and A32 below have their own.
                    return "ARM/cortex_a8";

                case "CORTEXR52":   // UDEHwCpuType.ARM_CortexR52
                case "CORTEXA32":   // UDEHwCpuType.ARM_CortexA32
                    return "ARM/cortex_r52";

                case "CORTEXA35":  // UDEHwCpuType.ARM_CortexA35
                case "CORTEXA53":  // UDEHwCpuType.ARM_CortexA53
                case "CORTEXA57":  // UDEHwCpuType.ARM_CortexA57
                case "CORTEXA72":  // UDEHwCpuType.ARM_CortexA72
                case "CORTEXA73":  // UDEHwCpuType.ARM_CortexA73
                    return "ARM/cortex_a53";

                case "CORTEXM23":   // UDEHwCpuType.ARM_CortexM23
                case "CORTEXM33":   // UDEHwCpuType.ARM_CortexM33
                case "CORTEXM55":   // UDEHwCpuType.ARM_CortexM55
                    return "ARM/cortex_V8M";

                // These labels share the default's return, so listing them does not change the
                // result for those types.
                case "CORTEXM0":
                case "CORTEXM0_DUMMY":
                case "CORTEXM1":
                case "CORTEXM3":
                case "CORTEXM4":
                case "CORTEXM7":
                default:            // Cortex-M V7 cores
                    return "ARM/cortex_V7M";
            }
        }
    }

    class TriCoreLayouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.TRICORE, CoreFamily, CoreType);
            // Type names keep their hyphens and must match exactly; "tc-1-8" upper-cases to
            // "TC-1-8" and returns "TriCore/aurix".
            switch (CoreType)
            {
                case "TC-1-2":
                case "TC-1-3":
                case "TC-1-3-1":
                case "TC-1-6":
                    return "TriCore/tricore";

                case "TC-1-6P":
                case "TC-1-6E":
                case "TC-1-6-2P":
                    return "TriCore/tricore3";

                case "TC-1-8":
                    return "TriCore/aurix";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class PowerPcLayouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.PPC, CoreFamily, CoreType);
            // Unlisted types never throw here; they get "PowerPC/generic", the same as PPCCORE and
            // PPC440.
            switch (CoreType)
            {
                case "E200Z336N3":
                case "E200Z410DN3":
                case "E200Z410N3":
                case "E200Z4201N3":
                case "E200Z4204N3":
                case "E200Z420N3":
                case "E200Z4251N3":
                case "E200Z4256N3":
                case "E200Z425BN3":
                case "E200Z425N3":
                case "E200Z4D":
                case "E200Z3":
                    return "PowerPC/e200z3";

                // E300C2 and E300C1 map to different resources, and only E300C1 gets the fpu
                // variant.
                case "E300C2":
                    return "PowerPC/e300";
                case "E300C1":
                    return "PowerPC/e300fpu";

                case "E200Z0":
                case "E200Z0HN2P":
                case "E200Z6":
                case "E200Z1":
                case "E200Z210N3":
                case "E200Z215AN3":
                case "E200Z225BN3":
                case "E200Z225N3":
                    return "PowerPC/e200";

                case "E200Z7":
                case "E200Z710N3":
                case "E200Z720N3":
                case "E200Z7260N3":
                case "E200Z759N3":
                case "E200Z760N3":
                    return "PowerPC/e200z7";

                case "PPCCORE":
                case "PPC440":
                default:
                    return "PowerPC/generic";
            }
        }
    }

    class RH850Layouts : ArchitectureLayouts
    {
        // HWCPU_RH850 : G3KH, G3K, G3M, G4MH, G4MH2
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.RH850, CoreFamily, CoreType);
            switch (CoreType)
            {
                case "G3KH":
                case "G3K":
                case "G3M":
                case "G4MH":
                case "G4MH2":
                    return "RH850/rh850";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class V850Layouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.V850, CoreFamily, CoreType);
            switch (CoreType)
            {
                case "V850E":
                case "V850ES":
                case "V850E2V3":
                case "V850E2V4":
                case "V850E2V5":
                    // V850 types reuse the RH850 resource, so a change to that layout affects both
                    // families.
                    return "RH850/rh850";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class ARCLayouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.ARC, CoreFamily, CoreType);
            // Any ARC type outside the EM and EV lists, including an unknown one, gets
            // "ARC/generic" instead of an exception.
            switch (CoreType)
            {
                case "ARC_EM4":
                case "ARC_EM5":
                case "ARC_EM6":
                case "ARC_EM7":
                case "ARC_EM9":
                case "ARC_EM11":
                case "ARC_EM22":
                    return "ARC/arc_em";

                case "ARC_EV61":
                case "ARC_EV62":
                case "ARC_EV64":
                case "ARC_EV71":
                case "ARC_EV72":
                case "ARC_EV74":
                    return "ARC/arc_ev";

                default:
                    return "ARC/generic";
            }
        }
    }

    class RiscVLayouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.RISCV, CoreFamily, CoreType);
            // FE310, GAP8 and RISC-V32 share "RISCV/rvi32"; only RISC-V64 selects "RISCV/rvi64",
            // and any other type throws.
            switch (CoreType)
            {
                case "FE310":
                case "GAP8":
                case "RISC-V32":
                    return "RISCV/rvi32";

                case "RISC-V64":
                    return "RISCV/rvi64";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class GTMLayouts : ArchitectureLayouts
    {
        // HWCPU_ATOM (HWCPUHD_GTM) / HWCPU_GTM_DFREG : GTM
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.GTM, CoreFamily, CoreType);
            // All five GTM type names, including the plain "GTM", resolve to one resource.
            switch (CoreType)
            {
                case "GTM":
                case "GTM30X":
                case "GTM31X":
                case "GTM34X":
                case "GTM41X":
                    return "GTM/gtmv4";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class EtpuLayouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.ETPU, CoreFamily, CoreType);
            // ETPU and ETPU2 share one resource; other types throw.
            switch (CoreType)
            {
                case "ETPU":
                case "ETPU2":
                    return "Etpu/etpu";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class SuperHLayouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.SUPERH, CoreFamily, CoreType);
            // SH2A with or without the _FPU suffix shares one resource; other SuperH types throw.
            switch (CoreType)
            {
                case "SH2A":
                case "SH2A_FPU":
                    return "SuperH/superh";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class XC800Layouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.XC800, CoreFamily, CoreType);
            // The only accepted type name is the one that equals the family name.
            switch (CoreType)
            {
                case "XC800":
                    return "XC800/xc800";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class PCPLayouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            assert_is_expected_family(ECoreFamily.PCP, CoreFamily, CoreType);
            // TCPCP and TCPCP2 select different resources, and there is no default.
            switch (CoreType)
            {
                case "TCPCP":
                    return "PCP/pcp";

                case "TCPCP2":
                    return "PCP/pcp2";

                default:
                    throw new UnsupportedArchitectureException(CoreFamily, CoreType);
            }
        }
    }

    class C166Layouts : ArchitectureLayouts
    {
        public static string Resource(ECoreFamily CoreFamily, string CoreType)
        {
            // After the family check this always throws, so no C166 type has a layout; a wrong
            // family throws from the check with the given family instead.
            assert_is_expected_family(ECoreFamily.C166, CoreFamily, CoreType);
            throw new UnsupportedArchitectureException(CoreFamily, CoreType);
        }
    }
}
