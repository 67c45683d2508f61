// Stand-in for the commercial grid control library that no registry serves: the exporters, written
// from the site's callers (see README). DocumentFormat.OpenXml writes the workbook, PDFsharp the PDF.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Reports.Report;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Text;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Infragistics.Web
{
    /// <summary>Sends an exported file to the browser as an attachment, in place of the page.</summary>
    public static class Download
    {
        public static void Send(string fileName, string contentType, byte[] data)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = contentType;
            response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            response.BinaryWrite(data);
            response.End();
        }
    }
}

namespace Infragistics.Documents.Excel
{
    public enum WorkbookFormat { Excel2007, Excel2007MacroEnabled }

    public class WorksheetCell
    {
        public object Value { get; set; }
    }
}

namespace Infragistics.Documents.Reports.Report
{
    public class Report
    {
        /// <summary>
        /// AddSection hands back a new section that this stub's Report does not keep, so the report
        /// holds nothing afterwards; in the library, a section added through AddSection belongs to
        /// that report and is rendered with it.
        /// </summary>
        public ISection AddSection() { return new ReportSection(); }
    }
}

namespace Infragistics.Documents.Reports.Report.Section
{
    public interface ISection
    {
        IText AddText();
    }

    /// <summary>A section's text, a line break being a new line.</summary>
    class ReportSection : ISection, IText
    {
        internal readonly StringBuilder Content = new StringBuilder();
        public IText AddText() { return this; }
        public void AddContent(string text) { Content.Append(text); }
        public void AddLineBreak() { Content.Append('\n'); }
    }
}

namespace Infragistics.Documents.Reports.Report.Text
{
    public interface IText
    {
        void AddContent(string text);
        void AddLineBreak();
    }
}

namespace Infragistics.Web.UI.GridControls
{
    public enum DataExportMode { DataInGridOnly, AllDataInDataSource }

    public enum FileFormat { PDF }

    public class GridRecordItem
    {
        public object Value { get; internal set; }
    }

    public class GridRecordItemExportingEventArgs : CancelEventArgs
    {
        public GridRecordItem GridCell { get; internal set; }
        public WorksheetCell WorksheetCell { get; internal set; }
    }

    public delegate void GridRecordItemExportingEventHandler(object sender, GridRecordItemExportingEventArgs e);

    public class DocumentCellExportingEventArgs : EventArgs
    {
        /// <summary>Null for a header cell.</summary>
        public GridRecordItem GridCell { get; internal set; }
        public string ExportValue { get; set; }
    }

    /// <summary>Writes a header row of the visible columns' header texts, then a row a record.</summary>
    public class WebExcelExporter : System.Web.UI.Control
    {
        public string DownloadName { get; set; }
        public WorkbookFormat WorkbookFormat { get; set; }
        public DataExportMode DataExportMode { get; set; }
        public event GridRecordItemExportingEventHandler GridRecordItemExporting;

        public void Export(WebDataGrid grid)
        {
            bool macro = WorkbookFormat == WorkbookFormat.Excel2007MacroEnabled;
            MemoryStream stream = new MemoryStream();
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(stream, macro ? SpreadsheetDocumentType.MacroEnabledWorkbook : SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbook = document.AddWorkbookPart();
                WorksheetPart sheet = workbook.AddNewPart<WorksheetPart>();
                SheetData data = new SheetData(Row(grid.VisibleColumns.Select(c => (object)c.Header.Text)));
                foreach (int i in grid.Rows(DataExportMode == DataExportMode.AllDataInDataSource))
                    data.AppendChild(Row(grid.VisibleColumns.Select(c =>
                    {
                        GridRecordItemExportingEventArgs e = new GridRecordItemExportingEventArgs { GridCell = new GridRecordItem { Value = grid.Value(c, i) }, WorksheetCell = new WorksheetCell() };
                        GridRecordItemExporting?.Invoke(this, e);
                        return e.Cancel ? e.WorksheetCell.Value : e.GridCell.Value;
                    })));
                sheet.Worksheet = new Worksheet(data);
                workbook.Workbook = new Workbook(new Sheets(new Sheet { Id = workbook.GetIdOfPart(sheet), SheetId = 1, Name = "Sheet1" }));
            }
            Download.Send(DownloadName + (macro ? ".xlsm" : ".xlsx"), macro ? "application/vnd.ms-excel.sheet.macroEnabled.12"
                : "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", stream.ToArray());
        }

        static Row Row(IEnumerable<object> values)
        {
            return new Row(values.Select(v => v is int || v is long || v is double || v is decimal
                ? new Cell { DataType = CellValues.Number, CellValue = new CellValue(Convert.ToString(v, CultureInfo.InvariantCulture)) }
                : new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new DocumentFormat.OpenXml.Spreadsheet.Text(Convert.ToString(v)) { Space = SpaceProcessingModeValues.Preserve }) }));
        }
    }

    /// <summary>Writes the report's text, then a header row of the visible columns' header texts and a row a record.</summary>
    public class WebDocumentExporter : System.Web.UI.Control
    {
        public FileFormat Format { get; set; }
        public string DownloadName { get; set; }
        public DataExportMode DataExportMode { get; set; }
        public event EventHandler<DocumentCellExportingEventArgs> CellExporting;

        public void Export(WebDataGrid grid)
        {
            Export(grid, null, null);
        }

        /// <summary>
        /// The report argument is never read here: only the section's text is drawn, split at line
        /// breaks, one line a row above the grid. In the library, the grid is exported into the
        /// given section of the given report.
        /// </summary>
        public void Export(WebDataGrid grid, Report report, ISection section)
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            PdfDocument document = new PdfDocument();
            XFont font = new XFont("DejaVu Sans", 8);
            List<GridField> columns = grid.VisibleColumns.ToList();
            XGraphics graphics = null;
            double y = 0, width = 515.0 / columns.Count;
            Action<string[]> line = cells =>
            {
                if (graphics == null || y > 800)
                {
                    graphics = XGraphics.FromPdfPage(document.AddPage());
                    y = 40;
                }
                for (int c = 0; c < cells.Length; c++)
                    graphics.DrawString(cells[c] ?? "", font, XBrushes.Black, 40 + c * width, y);
                y += 12;
            };
            if (section != null)
                foreach (string text in ((ReportSection)section).Content.ToString().Split('\n'))
                    line(new[] { text });
            line(columns.Select(c => Cell(null, c.Header.Text)).ToArray());
            foreach (int i in grid.Rows(DataExportMode == DataExportMode.AllDataInDataSource))
                line(columns.Select(c =>
                {
                    object value = grid.Value(c, i);
                    return Cell(new GridRecordItem { Value = value }, Convert.ToString(value));
                }).ToArray());
            MemoryStream stream = new MemoryStream();
            document.Save(stream, false);
            Download.Send(DownloadName + ".pdf", "application/pdf", stream.ToArray());
        }

        string Cell(GridRecordItem gridCell, string value)
        {
            DocumentCellExportingEventArgs e = new DocumentCellExportingEventArgs { GridCell = gridCell, ExportValue = value };
            CellExporting?.Invoke(this, e);
            return e.ExportValue;
        }
    }

    /// <summary>PDFsharp finds no fonts of its own on Linux: every face is Debian's DejaVu Sans.</summary>
    class DejaVuFontResolver : IFontResolver
    {
        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            return new FontResolverInfo("DejaVuSans");
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
        }
    }
}
