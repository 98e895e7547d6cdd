using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle(UDEVersion.LocalVersion.Title)]
[assembly: AssemblyVersion(UDEVersion.Version.ComponentVersion)]
[assembly: AssemblyFileVersion(UDEVersion.Version.ComponentVersion)]
[assembly: Guid(UDEVersion.LocalVersion.Guid)]
[assembly: ComVisible(UDEVersion.LocalVersion.COMVisible)]
