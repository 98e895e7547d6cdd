/*
 * Holds a read-only description of a core: a numeric identifier plus name, type and family text,
 * all set only in constructors. Instances are built empty, from explicit values, as a copy of
 * another instance, or from a CoreInfo.
 */
using UDENetLib.NetViewSrv;


namespace CpuWin
{
    public class CoreIdentifier
    {
        public CoreIdentifier()
        {
            Identifier = InvalidCoreId;
            Name = "";
            Type = "";
            Family = "";
        }
        public CoreIdentifier(uint _Identifier, string _Name, string _Type, string _Family)
        {
            Identifier = _Identifier;
            Name = _Name;
            Type = _Type;
            Family = _Family;
        }
        public CoreIdentifier(CoreIdentifier Other)
        {
            Identifier = Other.Identifier;
            Name = Other.Name;
            Type = Other.Type;
            Family = Other.Family;
        }
        public CoreIdentifier(CoreInfo Info)
        {
            // Only the text fields are taken from Info, so a core built this way keeps the invalid
            // identifier marker.
            Identifier = InvalidCoreId;
            Name = Info.Name;
            Type = Info.Type;
            Family = Info.Family;
        }

        public uint Identifier
        {
            get;
        }
        public string Name
        {
            get;
        }
        public string Type
        {
            get;
        }
        public string Family
        {
            get;
        }

        /// <summary>
        /// uint.MaxValue marks an identifier that was never assigned, as in the parameterless and
        /// CoreInfo constructors.
        /// </summary>
        private static uint InvalidCoreId = uint.MaxValue;
    }
}
