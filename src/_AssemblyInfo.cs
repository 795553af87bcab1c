using System.Reflection;

[assembly: AssemblyCompany("VALNEVIK")]
[assembly: AssemblyCopyright("Copyright 2026")]

[assembly: AssemblyVersion("2026.11.1.4")]
[assembly: AssemblyFileVersion("26.11.1.28057,ABMS.Cortex3.11.1.Final$Revision$")]
