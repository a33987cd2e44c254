using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;

namespace ZalneZa.MobilityMonitoring.Printing
{
    /// <summary>
    /// Builds the print views of the comment overview and of the analysis views, lays them out on
    /// fixed pages of the given size and writes them as an XPS package into memory. The returned
    /// stream starts at position 0; the paginator serves the same pages for a PrintDialog. Must run
    /// on an STA thread.
    /// </summary>
    public static class PrintingHelper
    {
        public static MemoryStream GetXpsStreamForCommentOverview(Guid patientId, DateTime from, DateTime to, Size pageSize, bool displayAllComments, out DocumentPaginator paginator)
        {
            CommentWindow commentWindow = new CommentWindow(patientId, from, to, true, pageSize.Width, displayAllComments);
            try
            {
                // The window is never shown: its content is laid out on its own, at the page width
                // and as high as all comments need.
                FrameworkElement content = (FrameworkElement)commentWindow.Content;
                ProcessPendingBindings();
                content.Measure(new Size(pageSize.Width, double.PositiveInfinity));
                content.Arrange(new Rect(content.DesiredSize));
                content.UpdateLayout();

                FixedDocument document = new FixedDocument();
                document.DocumentPaginator.PageSize = pageSize;
                // Each page shows the next slice of the overview, one page height further down.
                int pageCount = Math.Max(1, (int)Math.Ceiling(content.ActualHeight / pageSize.Height));
                for (int i = 0; i < pageCount; i++)
                {
                    VisualBrush slice = new VisualBrush(content)
                    {
                        Viewbox = new Rect(0, i * pageSize.Height, pageSize.Width, pageSize.Height),
                        ViewboxUnits = BrushMappingMode.Absolute,
                        Stretch = Stretch.None,
                        AlignmentX = AlignmentX.Left,
                        AlignmentY = AlignmentY.Top
                    };
                    AddPage(document, new Rectangle() { Width = pageSize.Width, Height = pageSize.Height, Fill = slice }, pageSize);
                }

                return WriteXps(document, out paginator);
            }
            finally
            {
                commentWindow.Close();
            }
        }

        public static MemoryStream GetXpsStreamForAnalysisView(Guid patientId, DateTime start, DateTime end, Size pageSize, MobilityToleranceConfiguration mobilityToleranceConfiguration, bool displaySmallChangeOfPosition, int numberOfDays, bool isMultiAnalysisView, out DocumentPaginator paginator)
        {
            FixedDocument document = new FixedDocument();
            document.DocumentPaginator.PageSize = pageSize;

            // One page per day, each day shifted by one from the given window.
            for (int i = 0; i < numberOfDays; i++)
            {
                PatientAnalysisControl analysisControl = null;
                PatientMultiAnalysisControl multiAnalysisControl = null;
                if (isMultiAnalysisView)
                    multiAnalysisControl = new PatientMultiAnalysisControl(patientId, Guid.Empty, start.AddDays(i), end.AddDays(i), true, pageSize.Width, mobilityToleranceConfiguration, displaySmallChangeOfPosition);
                else
                    analysisControl = new PatientAnalysisControl(patientId, Guid.Empty, start.AddDays(i), end.AddDays(i), true, pageSize.Width, mobilityToleranceConfiguration, displaySmallChangeOfPosition);

                // A view higher than the page is scaled down to fit it.
                Viewbox viewbox = new Viewbox()
                {
                    Stretch = Stretch.Uniform,
                    StretchDirection = StretchDirection.DownOnly,
                    MaxWidth = pageSize.Width,
                    MaxHeight = pageSize.Height,
                    Child = isMultiAnalysisView ? (UIElement)multiAnalysisControl : analysisControl
                };
                ProcessPendingBindings();
                FixedPage page = AddPage(document, viewbox, pageSize);

                // The diagrams are drawn once the layout gave them a size, then swapped for bitmaps.
                if (isMultiAnalysisView)
                    multiAnalysisControl.PrintPostInitilize();
                else
                    analysisControl.PrintPostInitilize();
                page.UpdateLayout();
            }

            return WriteXps(document, out paginator);
        }

        /// <summary>
        /// Lets the dispatcher run what is queued above input priority (data binding), so the print
        /// views show their bound values before they are laid out.
        /// </summary>
        private static void ProcessPendingBindings()
        {
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Loaded, new Action(() => { }));
        }

        private static FixedPage AddPage(FixedDocument document, UIElement content, Size pageSize)
        {
            FixedPage page = new FixedPage() { Width = pageSize.Width, Height = pageSize.Height, Background = Brushes.White };
            page.Children.Add(content);
            page.Measure(pageSize);
            page.Arrange(new Rect(pageSize));
            page.UpdateLayout();

            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(page);
            document.Pages.Add(pageContent);
            return page;
        }

        private static MemoryStream WriteXps(FixedDocument document, out DocumentPaginator paginator)
        {
            MemoryStream stream = new MemoryStream();
            using (Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
            {
                XpsDocument xpsDocument = new XpsDocument(package);
                XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(document);
                xpsDocument.Close();
            }
            stream.Position = 0;
            paginator = document.DocumentPaginator;
            return stream;
        }
    }
}
