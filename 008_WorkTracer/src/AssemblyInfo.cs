using System.Reflection;
using System.Runtime.CompilerServices;


[assembly : AssemblyVersion("1.0.1.0")]
