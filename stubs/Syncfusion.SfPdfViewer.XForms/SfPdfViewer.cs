// Stands in for the PDF viewer of Syncfusion.SfPdfViewer.XForms, which the app uses to make
// thumbnails. It loads and checks a PDF document; it has no renderer, so exporting a page as an
// image throws NotSupportedException and the caller goes on without a thumbnail.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    public class SfPdfViewer : View, IDisposable
    {
        private byte[] _document;

        /// <summary>Reads the document from the stream's current position; it must start with the PDF header.</summary>
        public void LoadDocument(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                var bytes = copy.ToArray();
                if (bytes.Length < 5 || Encoding.ASCII.GetString(bytes, 0, 5) != "%PDF-")
                    throw new ArgumentException("The stream does not hold a PDF document.", nameof(stream));
                _document = bytes;
            }
        }

        public Task<Stream> ExportAsImageAsync(int pageIndex)
        {
            if (_document == null)
                throw new InvalidOperationException("No document is loaded.");
            throw new NotSupportedException("This stand-in has no PDF renderer, so pages cannot be exported as images.");
        }

        public void Dispose()
        {
            _document = null;
        }
    }
}
