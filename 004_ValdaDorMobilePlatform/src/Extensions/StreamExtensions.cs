using System.IO;
using System.Threading.Tasks;

/// <summary>
/// Stream.DisposeAsync for this netstandard2.0 build, whose Stream has none: the stream is disposed
/// at once. Kept outside any namespace so every file that disposes a stream sees it.
/// </summary>
public static class StreamExtensions
{
    public static Task DisposeAsync(this Stream stream)
    {
        stream.Dispose();
        return Task.CompletedTask;
    }
}
