using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("TORBENIX.Tests")]
