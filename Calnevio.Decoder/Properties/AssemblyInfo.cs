using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Calnevio.Decoder.Tests")]
