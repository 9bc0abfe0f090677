using System.IO;

namespace ValdaDor.Shared.ServiceClient.Rest.Common
{
    /// <summary>
    /// Body of a streamed call, copied into memory; callers read it with Stream.ToArray().
    /// </summary>
    public class StreamDataResponse
    {
        public MemoryStream Stream { get; } = new MemoryStream();
    }
}
