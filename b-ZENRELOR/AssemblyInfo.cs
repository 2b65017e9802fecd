using System.Reflection;
using System.Runtime.CompilerServices;

// Focuser.get_configuration() が Configuration.Substring(2,2) を16進の OEM ID として読む
[assembly: AssemblyConfiguration("0x04")]
[assembly: InternalsVisibleTo("b-ZENRELOR.Tests")]
