// Stand-in for the outside library NiXPS (a commercial XPS to PDF converter that NuGet does not serve).
// Written from MobilityMonitoring's calls only: Converter.Initialize(licenseKey) and Converter.XpsToPdf(xps, pdf).
// Each page of the XPS document is rendered by WPF to a bitmap (192 dpi) and placed on a PDF page of the same
// size, written with PDFsharp; the PDF therefore holds one raster image per page. Needs an STA thread (WPF).
// The licence key is kept but not checked: this replacement has no licence of its own.
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace NiXPS
{
    public static class Converter
    {
        private const double Scaling = 2.0;

        public static string LicenseKey { get; private set; }

        public static void Initialize(string licenseKey)
        {
            LicenseKey = licenseKey;
        }

        /// <summary>
        /// Reads the XPS package from xps (from its start) and writes a PDF with one page per XPS page to pdf.
        /// Neither stream is closed.
        /// </summary>
        public static void XpsToPdf(Stream xps, Stream pdf)
        {
            xps.Position = 0;
            Uri packageUri = new Uri("pack://nixps" + Guid.NewGuid().ToString("N") + ".xps");
            using (Package package = Package.Open(xps, FileMode.Open, FileAccess.Read))
            {
                PackageStore.AddPackage(packageUri, package);
                try
                {
                    using (XpsDocument xpsDocument = new XpsDocument(package, CompressionOption.NotCompressed, packageUri.AbsoluteUri))
                    using (PdfDocument pdfDocument = new PdfDocument())
                    {
                        DocumentPaginator paginator = xpsDocument.GetFixedDocumentSequence().DocumentPaginator;
                        paginator.ComputePageCount();
                        for (int i = 0; i < paginator.PageCount; i++)
                        {
                            using (DocumentPage page = paginator.GetPage(i))
                            {
                                AddPage(pdfDocument, page);
                            }
                        }
                        pdfDocument.Save(pdf, false);
                    }
                }
                finally
                {
                    PackageStore.RemovePackage(packageUri);
                }
            }
        }

        private static void AddPage(PdfDocument pdfDocument, DocumentPage page)
        {
            // WPF units are 1/96 inch, PDF points 1/72 inch.
            double width = page.Size.Width;
            double height = page.Size.Height;

            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Ceiling(width * Scaling), (int)Math.Ceiling(height * Scaling), 96 * Scaling, 96 * Scaling, PixelFormats.Pbgra32);
            DrawingVisual background = new DrawingVisual();
            using (DrawingContext dc = background.RenderOpen())
            {
                dc.DrawRectangle(Brushes.White, null, new System.Windows.Rect(0, 0, width, height));
            }
            bitmap.Render(background);
            bitmap.Render(page.Visual);

            MemoryStream png = new MemoryStream();
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(png);
            png.Position = 0;

            PdfPage pdfPage = pdfDocument.AddPage();
            pdfPage.Width = XUnit.FromPoint(width * 72 / 96);
            pdfPage.Height = XUnit.FromPoint(height * 72 / 96);
            using (XGraphics gfx = XGraphics.FromPdfPage(pdfPage))
            using (XImage image = XImage.FromStream(png))
            {
                gfx.DrawImage(image, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
            }
        }
    }
}
