// The clipboard's image as PNG, for the feedback dialog's screenshot (Closures.Feedback.ClipboardPng),
// written from that caller.
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Vallavan.Prism
{
    public static class ClipboardHelper
    {
        /// <summary>The image on the clipboard encoded as PNG; null when the clipboard holds no image.</summary>
        public static byte[] GetClipboardPng()
        {
            BitmapSource image = Clipboard.GetImage();
            if (image == null)
                return null;
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using var stream = new MemoryStream();
            encoder.Save(stream);
            return stream.ToArray();
        }
    }
}
