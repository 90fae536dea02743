using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("1.7.6.119")]
[assembly: AssemblyTitle("CPDev")]
[assembly: InternalsVisibleTo("CPDev.Tests")]
