/*
 * Turns a list of report tables into one flat sequence of title, subtitle, header and row lines,
 * then outputs it in three ways. Lines feeds the Excel writer, which puts one line on each sheet
 * row. It also feeds Paginate, which splits the lines into page-sized groups using fixed line
 * heights. FillPages and SavePdf then draw each group onto a WPF fixed page or a PDFsharp page,
 * with the same margin, line heights and column split. Sizes are in WPF units of 1/96 inch, and
 * the PDF path multiplies them by 0.75 to get points.
 */
namespace ElvoTor.Managers.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Media;
    using ClosedXML.Excel;
    using ElvoTor.Managers.Reports.DataModel;
    using PdfSharp.Drawing;
    using PdfSharp.Pdf;
    using Telerik.Reporting;

    /// <summary>
    /// Lays the tables of a report out on A4 pages: as the pages of a report book for the viewer,
    /// as a PDF file and as an Excel workbook.
    /// </summary>
    public static class ReportRenderer
    {
        #region Constants
        /// <summary>
        /// A4 short side (210 mm) in 1/96-inch units; it is the page width in portrait and the page
        /// height in landscape.
        /// </summary>
        private const double PAGE_SHORT_SIDE = 793.7;

        private const double PAGE_LONG_SIDE = 1122.5;

        /// <summary>
        /// Kept on all four sides of the page, so text spans the page width minus 80.
        /// </summary>
        private const double MARGIN = 40;

        /// <summary>
        /// Height of every line except a title, which takes twice this. Paginate, FillPages and
        /// SavePdf must use the same heights, or drawn lines run past the page bottom.
        /// </summary>
        private const double LINE_HEIGHT = 16;

        private const double FONT_SIZE = 10;
        #endregion

        #region Public Methods
        /// <summary>
        /// Replaces the pages of the report book with the tables laid out in the orientation
        /// given; the book keeps the tables so it can be laid out again or saved.
        /// </summary>
        public static void FillPages(ReportBook report, List<ReportTable> tables, bool isLandscape)
        {
            // Orientation only swaps which constant is the width and which is the height.
            double width = isLandscape ? PAGE_LONG_SIDE : PAGE_SHORT_SIDE;
            double height = isLandscape ? PAGE_SHORT_SIDE : PAGE_LONG_SIDE;

            var document = new FixedDocument();

            // Paginate gets the page height, so a portrait page holds 1122.5 - 80 = 1042.5 units
            // of lines and a landscape page holds 713.7.
            foreach (List<ReportLine> lines in Paginate(tables, height))
            {
                var page = new FixedPage { Width = width, Height = height, Background = Brushes.White };
                double top = MARGIN;
                foreach (ReportLine line in lines)
                {
                    // Each line divides the text width by its own cell count, so a header and the
                    // rows of a table line up only when they have the same number of cells.
                    // Example: portrait with 5 cells gives (793.7 - 80) / 5 = 142.74 units per
                    // column.
                    double columnWidth = (width - 2 * MARGIN) / line.Cells.Count;
                    for (int i = 0; i < line.Cells.Count; i++)
                    {
                        // Width relies on the enum order: titles and subtitles span the whole text
                        // width, while other cells get their column less 4 units of gap. Overlong
                        // text is ended with an ellipsis.
                        var text = new TextBlock
                        {
                            Text = line.Cells[i],
                            Width = line.Kind <= ReportLineKind.Subtitle ? width - 2 * MARGIN : columnWidth - 4,
                            FontSize = line.Kind == ReportLineKind.Title ? FONT_SIZE * 1.6 : FONT_SIZE,
                            FontWeight = line.Kind == ReportLineKind.Row ? FontWeights.Normal : FontWeights.Bold,
                            TextTrimming = TextTrimming.CharacterEllipsis
                        };
                        FixedPage.SetLeft(text, MARGIN + i * columnWidth);
                        FixedPage.SetTop(text, top);
                        page.Children.Add(text);
                    }

                    // Must match the heights that Paginate counted for the same line kinds.
                    top += line.Kind == ReportLineKind.Title ? LINE_HEIGHT * 2 : LINE_HEIGHT;
                }

                // A FixedPage enters a FixedDocument only through a PageContent, which takes its
                // child through IAddChild.
                var content = new PageContent();
                ((IAddChild)content).AddChild(page);
                document.Pages.Add(content);
            }

            report.DataSource = tables;
            report.Document = document;
        }

        /// <summary>
        /// Whether the pages of the report book are laid out in landscape.
        /// </summary>
        public static bool IsLandscape(ReportBook report)
        {
            // A missing document, or one with no pages, counts as portrait.
            FixedPage page = report.Document != null && report.Document.Pages.Count > 0 ? report.Document.Pages[0].Child : null;
            return page != null && page.Width > page.Height;
        }

        /// <summary>
        /// Draws the same page groups as FillPages into a new PDF and writes it to path. Each cell
        /// is shortened one character at a time until it fits its box.
        /// </summary>
        public static void SavePdf(List<ReportTable> tables, bool isLandscape, string path)
        {
            var document = new PdfDocument();
            // Font sizes are in points: 10 * 0.75 = 7.5 for rows and headers, and 12 for titles,
            // which are the WPF sizes after scaling.
            var font = new XFont("Arial", FONT_SIZE * 0.75);
            var bold = new XFont("Arial", FONT_SIZE * 0.75, XFontStyleEx.Bold);
            var titleFont = new XFont("Arial", FONT_SIZE * 1.2, XFontStyleEx.Bold);
            // Converts 1/96-inch layout units to points at 72 per inch: a line height of 16
            // becomes 12 and the margin of 40 becomes 30.
            double scale = 0.75;

            // Paginate works in unscaled units. Every drawn height is scaled by the same 0.75, so
            // the page breaks match those of FillPages.
            foreach (List<ReportLine> lines in Paginate(tables, isLandscape ? PAGE_SHORT_SIDE : PAGE_LONG_SIDE))
            {
                PdfPage page = document.AddPage();
                page.Size = PdfSharp.PageSize.A4;
                page.Orientation = isLandscape ? PdfSharp.PageOrientation.Landscape : PdfSharp.PageOrientation.Portrait;

                using (XGraphics graphics = XGraphics.FromPdfPage(page))
                {
                    double width = page.Width.Point;
                    double top = MARGIN * scale;
                    foreach (ReportLine line in lines)
                    {
                        XFont lineFont = line.Kind == ReportLineKind.Title ? titleFont : line.Kind == ReportLineKind.Row ? font : bold;
                        double columnWidth = (width - 2 * MARGIN * scale) / line.Cells.Count;
                        for (int i = 0; i < line.Cells.Count; i++)
                        {
                            string text = line.Cells[i];
                            double available = line.Kind <= ReportLineKind.Subtitle ? width - 2 * MARGIN * scale : columnWidth - 3;
                            // Drops the last character until the text measures no wider than its
                            // box; a box narrower than one character leaves an empty string. The
                            // text is measured again on every pass.
                            while (text.Length > 0 && graphics.MeasureString(text, lineFont).Width > available)
                            {
                                text = text.Substring(0, text.Length - 1);
                            }

                            graphics.DrawString(text, lineFont, XBrushes.Black, new XRect(MARGIN * scale + i * columnWidth, top, available, LINE_HEIGHT * scale), XStringFormats.TopLeft);
                        }

                        top += (line.Kind == ReportLineKind.Title ? LINE_HEIGHT * 2 : LINE_HEIGHT) * scale;
                    }
                }
            }

            document.Save(path);
        }

        /// <summary>
        /// Writes every line to one sheet, one line per row, with no page breaks; isLandscape only
        /// sets the print orientation.
        /// </summary>
        public static void SaveExcel(List<ReportTable> tables, bool isLandscape, string path)
        {
            using (var workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.Worksheets.Add("Report");
                sheet.PageSetup.PageOrientation = isLandscape ? XLPageOrientation.Landscape : XLPageOrientation.Portrait;

                int row = 1;
                foreach (ReportLine line in Lines(tables))
                {
                    for (int i = 0; i < line.Cells.Count; i++)
                    {
                        // ClosedXML rows and columns start at 1, hence i + 1 and a row counter
                        // that starts at 1.
                        IXLCell cell = sheet.Cell(row, i + 1);
                        cell.Value = line.Cells[i];
                        // Titles, subtitles and headers are bold; only data rows are not.
                        cell.Style.Font.Bold = line.Kind != ReportLineKind.Row;
                    }

                    row++;
                }

                // Widths are fitted after all lines are written, so each column fits its widest
                // cell.
                sheet.Columns().AdjustToContents();
                workbook.SaveAs(path);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Flattens the tables in order. A title line is always emitted, even for an empty title,
        /// while an empty subtitle or an empty header list is left out. Header and row lines reuse
        /// the table's own lists.
        /// </summary>
        private static IEnumerable<ReportLine> Lines(List<ReportTable> tables)
        {
            foreach (ReportTable table in tables)
            {
                yield return new ReportLine(ReportLineKind.Title, new List<string> { table.Title });
                if (table.Subtitle.Length > 0)
                    yield return new ReportLine(ReportLineKind.Subtitle, new List<string> { table.Subtitle });
                if (table.Headers.Count > 0)
                    yield return new ReportLine(ReportLineKind.Header, table.Headers);
                foreach (List<string> row in table.Rows)
                {
                    yield return new ReportLine(ReportLineKind.Row, row);
                }
            }
        }

        /// <summary>
        /// Groups lines greedily: a line stays on the current page while the height already used
        /// plus its own fits into the page height less both margins. Example in portrait: 1042.5 is
        /// available, and a title (32) plus 63 rows (1008) use 1040. One more row would make 1056,
        /// so that row starts a new page.
        /// </summary>
        private static List<List<ReportLine>> Paginate(List<ReportTable> tables, double pageHeight)
        {
            var pages = new List<List<ReportLine>>();
            var page = new List<ReportLine>();
            double used = 0;
            double available = pageHeight - 2 * MARGIN;

            foreach (ReportLine line in Lines(tables))
            {
                double height = line.Kind == ReportLineKind.Title ? LINE_HEIGHT * 2 : LINE_HEIGHT;
                // The page.Count check places a line on an empty page even when it is taller than
                // the page, so no line is dropped and the loop always moves on.
                if (used + height > available && page.Count > 0)
                {
                    pages.Add(page);
                    page = new List<ReportLine>();
                    used = 0;
                }

                page.Add(line);
                used += height;
            }

            // The last page is added even when it is empty, so an empty table list yields one
            // blank page.
            pages.Add(page);
            return pages;
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// The order matters: the renderers test Kind &lt;= Subtitle to give titles and subtitles
        /// the full text width.
        /// </summary>
        private enum ReportLineKind
        {
            Title,
            Subtitle,
            Header,
            Row
        }

        /// <summary>
        /// Pairs a line kind with its cell texts; a title or subtitle line always has exactly one
        /// cell.
        /// </summary>
        private class ReportLine
        {
            public ReportLine(ReportLineKind kind, List<string> cells)
            {
                Kind = kind;
                Cells = cells;
            }

            public ReportLineKind Kind { get; private set; }

            public List<string> Cells { get; private set; }
        }
        #endregion
    }
}
