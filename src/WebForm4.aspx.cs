/*
 * Fills a paged grid with 529 generated rows that are cached in session state, and exports the
 * whole data source to Excel or PDF. Page_Load builds the columns once, on the first request, and
 * rebinds on every request and on each page change. Cells in column A1 hold HTML anchors. The grid
 * shows them as links, and both export handlers cut them down to their inner text with the same
 * regular expression.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI;
using Infragistics.Web.UI.GridControls;
using Infragistics.Documents.Excel;
using Infragistics.Web.UI.NavigationControls;
using System.Data;

namespace ASPNETAJAX
{
    public partial class WebForm4 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Columns are added only on the first request, while BindData runs on every postback.
            if (!this.Page.IsPostBack)
            {
                AddColumnsToGrid();
            }
            BindData();
        }

        /// <summary>
        /// Builds rows 1 to 529. A1 is an anchor whose text is i padded to at least two digits (5
        /// gives " Y05", 123 gives " Y123"). The table is stored under Session["ABC"], so later
        /// calls to GetData reuse it.
        /// </summary>
        private DataTable GenerateData()
        {
            DataTable oDataTable = new DataTable("ABC");
            oDataTable.Columns.Add(new DataColumn("A1", System.Type.GetType("System.String")));
            oDataTable.Columns.Add(new DataColumn("A2", System.Type.GetType("System.Int32")));
            for (Int32 i = 1; i < 530; i++)
            {
                DataRow oDataRow = oDataTable.NewRow();
                oDataRow["A1"] = "<a href='www.google.co.in'> Y" + i.ToString("00") + "</a>";
                oDataRow["A2"] = i;
                oDataTable.Rows.Add(oDataRow);
            }
            Session["ABC"] = oDataTable;
            return oDataTable;
        }

        private void BindData()
        {
            DataTable oDataTable = GetData();
            // Columns come only from AddColumnsToGrid, so table columns without a matching grid
            // column are not shown.
            WebDataGrid1.AutoGenerateColumns = false;
            WebDataGrid1.DataSource = oDataTable;
            WebDataGrid1.DataBind();
        }

        protected void WebDataGrid1_PageIndexChanged(object sender, PagingEventArgs e)
        {
            BindData();
        }

        private void SetPaging()
        {
            int iPageCount = WebDataGrid1.Behaviors.Paging.PageCount;
            DropDownList oPage = (DropDownList)WebDataGrid1.Behaviors.Paging.PagerTemplateContainerBottom.FindControl("drpPage");
            for (Int32 iCounter = 1; iCounter <= iPageCount; iCounter++)
            {
                oPage.Items.Add(iCounter.ToString());
            }
        }

        /// <summary>
        /// Returns the session copy when one exists; otherwise GenerateData creates the table and
        /// caches it.
        /// </summary>
        private DataTable GetData()
        {
            DataTable dataTable;
            if (Session["ABC"] != null)
                dataTable = (DataTable)Session["ABC"];
            else
                dataTable = GenerateData();
            return dataTable;
        }

        private void AddColumn(string columnKey, string baseColumn, string dataType)
        {
            BoundDataField gridColumn = new BoundDataField();
            // The grid key gets a "Key_" prefix, and DataFieldName links it to the table column.
            gridColumn.Key = "Key_" + columnKey;
            gridColumn.DataFieldName = baseColumn;
            // Encoding is off so that A1's anchor markup renders as a link and not as literal
            // text.
            gridColumn.HtmlEncode = false;
            gridColumn.DataType = dataType;
            gridColumn.Header.Text = columnKey;
            WebDataGrid1.Columns.Add(gridColumn);
        }

        private void AddCheckBoxColumn(string columnKey, string dataType)
        {
            // The checkbox column is unbound: its values belong to no table column, and its header
            // checkbox has three states.
            UnboundCheckBoxField cbfield = new UnboundCheckBoxField();
            cbfield.Key = columnKey;
            cbfield.HtmlEncode = false;
            cbfield.DataType = dataType;
            cbfield.HeaderCheckBoxMode = CheckBoxMode.TriState;
            cbfield.Header.Text = columnKey;
            WebDataGrid1.Columns.Add(cbfield);
        }

        private void AddColumnsToGrid()
        {
            AddCheckBoxColumn("Select", "System.Boolean");
            AddColumn("A1", "A1", "System.String");
            AddColumn("A2", "A2", "System.Int64");
        }

        protected void Export2Excel_Click(object sender, EventArgs e)
        {
            excelExporter.DownloadName = "Test";
            excelExporter.WorkbookFormat = WorkbookFormat.Excel2007MacroEnabled;
            // Exports every row of the data source, not just the page on screen.
            excelExporter.DataExportMode = DataExportMode.AllDataInDataSource;
            excelExporter.GridRecordItemExporting += new GridRecordItemExportingEventHandler(excelExporter_GridRecordItemExporting);
            excelExporter.Export(WebDataGrid1);
        }

        void excelExporter_GridRecordItemExporting(object sender, GridRecordItemExportingEventArgs e)
        {
            // Turns "<a href='…'> Y05</a>" into " Y05". Values without an anchor, such as A2's
            // numbers, go through Convert.ToString unchanged.
            e.WorksheetCell.Value = System.Text.RegularExpressions.Regex.Replace(Convert.ToString(e.GridCell.Value), @"<a[^>]+>([^<]+)</a>", @"$1");
            e.Cancel = true;
        }

        protected void Export2PDF_Click(object sender, EventArgs e)
        {
            documentExporter.Format = FileFormat.PDF;
            documentExporter.DownloadName = "Test";
            documentExporter.DataExportMode = DataExportMode.AllDataInDataSource;
            documentExporter.CellExporting += new EventHandler<DocumentCellExportingEventArgs>(documentExporter_CellExporting);
            documentExporter.Export(WebDataGrid1);
        }

        void documentExporter_CellExporting(object sender, DocumentCellExportingEventArgs e)
        {
            // Only cells that carry a grid cell are rewritten, with the same anchor-stripping as
            // the Excel export.
            if (e.GridCell != null)
                e.ExportValue = System.Text.RegularExpressions.Regex.Replace(Convert.ToString(e.GridCell.Value), @"<a[^>]+>([^<]+)</a>", @"$1");
        }
    }
}
