using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using System;
using System.IO;
using ZXing;
using ZXing.Common;

namespace Jalrano.Kuaidi.Utility
{
    public static class CodeHelper
    {
        /// <summary>
        /// Draws code as a Code 128 barcode of width by height pixels, with no text under it, and
        /// returns it as a base64 GIF.
        /// </summary>
        public static string GenerateCode(string code, int width, int height)
        {
            var writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Width = width, Height = height, PureBarcode = true }
            };
            var pixels = writer.Write(code);
            using (var image = Image.LoadPixelData<Bgra32>(pixels.Pixels, pixels.Width, pixels.Height))
            using (var stream = new MemoryStream())
            {
                // A long code comes out wider than asked; the label's img tag wants the exact size.
                if (image.Width != width || image.Height != height)
                    image.Mutate(x => x.Resize(width, height, KnownResamplers.NearestNeighbor));
                image.SaveAsGif(stream);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
