/*
 * Checks the HTML waybill label that BillCodePrint.CreateHtml builds from an order, a bill code
 * and a sorting mark. The test checks that fields are filled and escaped and that no template
 * token is left. It also checks that the bill code appears as text twice and as two Code 128
 * images that decode back to it, and that item text falls back to goods names when descriptions
 * are null.
 */
using Jalrano.Kuaidi.Zto.HtmlPrint;
using Jalrano.Kuaidi.Zto.Models;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using ZXing;
using ZXing.Common;

namespace Jalrano.Kuaidi.Zto.Tests
{
    public class BillCodePrintTests
    {
        [Fact]
        public void LabelCarriesOrderMarkAndScannableBarcodes()
        {
            var mark = new ZTOMarkView { status = true, result = new Models.Result { mark = "300-A01 02", bagAddr = "广州转" } };

            string html = new BillCodePrint().CreateHtml(Orders.Sample(), "730000000042", mark);

            Assert.Contains("300-A01 02", html);
            Assert.Contains("广州转", html);
            // The sample receiver has a Tel but no Mobile, so the name is expected to be joined to
            // the landline by a non-breaking space.
            Assert.Contains("张三&nbsp;020-80000000", html);
            // The receiver company "A<B & Co" must come out HTML-escaped.
            Assert.Contains("A&lt;B &amp; Co", html);
            Assert.Contains("数量：3", html);
            // When descriptions are present they replace the goods names, so 水杯 must not appear at
            // all.
            Assert.Contains("蓝色衬衫 玻璃杯", html);
            Assert.DoesNotContain("水杯", html);
            Assert.Equal(2, Regex.Matches(html, "730000000042").Count);
            Assert.DoesNotContain("{{", html);

            // The pattern stops at a single quote, so it expects the image src to be
            // single-quoted; two matches are taken as the main barcode first and the stub barcode
            // second.
            var barcodes = Regex.Matches(html, "data:image/gif;base64,([^']+)").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(2, barcodes.Length);
            using var main = Image.Load<Rgba32>(Convert.FromBase64String(barcodes[0]));
            Assert.Equal((270, 56), (main.Width, main.Height));
            Assert.Equal("730000000042", Scan(main));
            using var stub = Image.Load<Rgba32>(Convert.FromBase64String(barcodes[1]));
            Assert.Equal((176, 30), (stub.Width, stub.Height));
            Assert.Equal("730000000042", Scan(stub));

            var withoutDescriptions = Orders.Sample();
            withoutDescriptions.Commodity.ForEach(c => c.GoodsDesc = null);
            // Clearing every GoodsDesc makes the label join the goods names with a space instead.
            Assert.Contains("衬衫 水杯", new BillCodePrint().CreateHtml(withoutDescriptions, "730000000042", mark));
        }

        [Fact]
        public void SampleLabelFillsEveryToken()
        {
            // The parameterless overload fills the template with built-in sample values, including
            // the code 12345678901234.
            string html = new BillCodePrint().CreateHtml();

            Assert.DoesNotContain("{{", html);
            Assert.Contains("12345678901234", html);
        }

        /// <summary>
        /// Copies the image as RGBA bytes, four per pixel, and decodes Code 128 only; when nothing
        /// is found it returns null, which fails the equality check.
        /// </summary>
        private static string Scan(Image<Rgba32> image)
        {
            var pixels = new byte[image.Width * image.Height * 4];
            image.CopyPixelDataTo(pixels);
            var reader = new BarcodeReaderGeneric { Options = new DecodingOptions { PossibleFormats = new[] { BarcodeFormat.CODE_128 } } };
            return reader.Decode(new RGBLuminanceSource(pixels, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.RGBA32))?.Text;
        }
    }
}
