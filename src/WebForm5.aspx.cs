/*
 * Shows generated rows in the hierarchical grid's top-level view. The user can edit date column A3
 * with a date picker and A5 with a two-item drop-down, while the other bound columns stay
 * read-only; the grid can be exported to Excel or PDF. On the first request, Page_Load creates the
 * behaviors, then the columns with their read-only settings, then swaps the A3 and A5 settings for
 * editor settings. BindData runs on every request against a DataSet cached in session under
 * "ABCXYZ". With the static Hierarchical flag false, no child tables, relations or band columns
 * are made. Both export handlers strip anchor tags from cell values before writing them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.SessionState;
using Infragistics.Web.UI;
using Infragistics.Web.UI.GridControls;
using System.Web.UI.WebControls;
using Infragistics.Documents.Reports.Report;
using Infragistics.Documents.Reports.Report.Text;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Excel;
using Infragistics.Web.UI.ListControls;
using System.Text.RegularExpressions;

namespace ASPNETAJAX
{
    public class WebForm5 : Page
    {

        #region Private variables

        /// <summary>
        /// The loops run while i &lt; 25, giving 24 parent rows. GenerateChildData adds six child
        /// rows per parent (x from 1 to 6), which makes 144.
        /// </summary>
        static int NumberofRow = 25;
        /// <summary>
        /// Static, so its value is shared by every request. While false, Page_Load skips the band
        /// setup and GenerateDataSet builds only table ABC.
        /// </summary>
        static bool Hierarchical = false;

        #endregion 

        #region Controls

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected WebDataGrid WebDataGrid1;
        protected WebHierarchicalDataGrid WebHierarchicalDataGrid1;
        protected WebExcelExporter excelExporter;
        protected WebDocumentExporter documentExporter;
        protected System.Web.UI.WebControls.Button Export2Excel;
        protected System.Web.UI.WebControls.Button Export2PDF;
        protected System.Web.UI.WebControls.Button Save;

        #endregion

        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                AddBehaviors();

                AddColumnsToGrid();

                // AddBandBehaviors must run before AddColumnToBand, because the band AddColumn
                // overload writes into the band's CellEditing settings.
                if (Hierarchical)
                {
                    AddBandBehaviors(0);
                    AddColumnToBand(0);
                }

                // These strings are names of browser-side script functions the grid calls when a
                // cell value changes and when a cell enters edit mode.
                this.WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.EditingClientEvents.CellValueChanged = "cellValueChanged";
                this.WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.Behaviors.CellEditing.CellEditingClientEvents.EnteredEditMode = "WebDataGridView_EnteredEditMode";
                
                // The provider is registered under the ID "DateInputProvider", and A3's setting
                // refers to it by that exact string.
                DatePickerProvider dtpicker = new DatePickerProvider("DateInputProvider");
                WebHierarchicalDataGrid1.GridView.EditorProviders.Add(dtpicker);

                EditingColumnSetting cs = new EditingColumnSetting();
                // A3 holds DateTime values, so it is edited with the date picker in place of the
                // read-only setting that AddColumn gave it.
                cs.ColumnKey = "A3";
                cs.EditorID = "DateInputProvider";
                // This depends on AddColumnsToGrid having run first: it removes the read-only
                // entry that call made for A3.
                WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.RemoveAll(s => s.ColumnKey == "A3");
                WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.Add(cs);

                //register provider
                DropDownProvider dpProvider = new DropDownProvider();
                // A5's setting refers to the provider by this ID through EditorID.
                dpProvider.ID = "DropDownProvider";
                // Both arguments are the same string, so each item's text and value match.
                DropDownItem dp1 = new DropDownItem("Active", "Active");
                DropDownItem dp2 = new DropDownItem("DeActive", "DeActive");
                dpProvider.EditorControl.Items.Add(dp1);
                dpProvider.EditorControl.Items.Add(dp2);
                WebHierarchicalDataGrid1.GridView.EditorProviders.Add(dpProvider);

                //Add as Column Setting
                cs = new EditingColumnSetting();
                // A5 holds only "Active" in the generated rows, which is one of the two drop-down
                // items; it too is edited in place of its read-only setting.
                cs.ColumnKey = "A5";
                cs.EditorID = "DropDownProvider";
                WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.RemoveAll(s => s.ColumnKey == "A5");
                WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.Add(cs);

                // Both handlers have empty bodies, so row updates run no extra server code here.
                WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.RowUpdating += EditingCore_RowUpdating;
                WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.RowUpdated += EditingCore_RowUpdated;
            }
            BindData();
        }

        private void GridView_InitializeRow(object sender, RowEventArgs e)
        {
        }

        void EditingCore_RowUpdated(object sender, RowUpdatedEventArgs e)
        {
        }

        void EditingCore_RowUpdating(object sender, RowUpdatingEventArgs e)
        {
        }

        #endregion

        #region Private Methods
        private void AddBandToGrid()
        {
            Infragistics.Web.UI.GridControls.Band b = new Infragistics.Web.UI.GridControls.Band();
            b.AutoGenerateColumns = false;
            WebHierarchicalDataGrid1.GridView.Bands.Add(b);
        }

        /// <summary>
        /// Clears both the grid's own column list and its top-level view's. All columns below are
        /// added to the view only.
        /// </summary>
        private void AddColumnsToGrid()
        {
            WebHierarchicalDataGrid1.Columns.Clear();
            WebHierarchicalDataGrid1.GridView.Columns.Clear();
            // "Select" has no data field behind it. Neither checkbox helper adds an editing
            // setting, so Select and A4 carry no read-only entry.
            AddCheckBoxColumn("Select", "System.Boolean");
            AddColumn("A1", "A1", "System.String", false);
            AddColumn("A2", "A2", "System.Int64", false);
            AddColumn("Hidden", "Hidden", "System.Int64", true);
            AddColumn("A3", "A3", "System.DateTime", false);
            // Binds a Boolean checkbox column over table column A4, whose values are the strings
            // "True" and "False".
            AddBoundCheckBoxColumn("A4");
            AddColumn("A5", "A5", "System.String", false);
        }

        private void AddColumnToBand(int band)
        {
            // In table XYZ, Z1 gets values 1 to 6, and Z2 is never assigned, so it stays null in
            // every row.
            AddColumn("Z1", "Z1", "System.Int64", band);
            AddColumn("Z2", "Z2", "System.Int64", band);
        }
        /// <summary>
        /// Points the top-level view at table ABC and band 0 at table XYZ, both keyed by A1, then
        /// binds only the view. It runs on every request, including postbacks.
        /// </summary>
        private void BindData()
        {
            DataSet ds = GetDataSet();
            WebHierarchicalDataGrid1.GridView.AutoGenerateColumns = false;
            WebHierarchicalDataGrid1.GridView.DataSource = ds;
            WebHierarchicalDataGrid1.GridView.DataMember = "ABC";
            WebHierarchicalDataGrid1.GridView.DataKeyFields = "A1";
            WebHierarchicalDataGrid1.DataMember = "ABC";
            WebHierarchicalDataGrid1.DataKeyFields = "A1";

            WebHierarchicalDataGrid1.AutoGenerateBands = false;
            // Indexing Bands[0] on both the view and the grid expects at least one band to exist
            // on each.
            WebHierarchicalDataGrid1.GridView.Bands[0].AutoGenerateColumns = false;
            // "XYZ" matches the table name in GenerateChildData. That table is present only when
            // Hierarchical was true when the DataSet was built.
            WebHierarchicalDataGrid1.GridView.Bands[0].DataMember = "XYZ";
            WebHierarchicalDataGrid1.GridView.Bands[0].DataKeyFields = "A1";
            WebHierarchicalDataGrid1.Bands[0].DataMember = "XYZ";
            WebHierarchicalDataGrid1.Bands[0].DataKeyFields = "A1";

            WebHierarchicalDataGrid1.GridView.DataBind();
        }

        private DataTable GenerateData()
        {
            DataTable dt = new DataTable("ABC");
            dt.Columns.Add(new DataColumn("A1", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("A2", Type.GetType("System.Int32")));
            dt.Columns.Add(new DataColumn("A3", Type.GetType("System.DateTime")));
            dt.Columns.Add(new DataColumn("Hidden", Type.GetType("System.Int32")));
            dt.Columns.Add(new DataColumn("A4", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("A5", Type.GetType("System.String")));
            for (int i = 1; i < NumberofRow; i++)
            {
                DataRow dr = dt.NewRow();
                dr["A1"] = "Y" + i.ToString("00");
                dr["A2"] = i;
                dr["Hidden"] = i;
                // Keeps only the date part. Since the DataSet is cached in session, these dates
                // stay fixed from the first request onward.
                dr["A3"] = DateTime.Now.AddDays(i).Date;
                // Even rows get "True" and odd rows "False".
                dr["A4"] = (i % 2 == 0).ToString();
                dr["A5"] = "Active";
                dt.Rows.Add(dr);
            }
            return dt;
        }
        /// <summary>
        /// Example for parent i = 2: six rows with A1 "Y02" and Z1 values 1 through 6. Each child
        /// A1 matches an existing parent A1, which the relation requires.
        /// </summary>
        private DataTable GenerateChildData()
        {
            DataTable dt = new DataTable("XYZ");
            dt.Columns.Add(new DataColumn("A1", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("Z1", Type.GetType("System.Int32")));
            dt.Columns.Add(new DataColumn("Z2", Type.GetType("System.Int32")));
            for (int i = 1; i < NumberofRow; i++)
            {
                for (int x = 1; x < 7; x++)
                {
                    DataRow dr = dt.NewRow();
                    dr["A1"] = "Y" + i.ToString("00");
                    dr["Z1"] = x;
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }
        /// <summary>
        /// Same shape as GenerateChildData but with columns L1 and L2 in table "LKP". L1 gets
        /// values 1 to 6 and L2 stays null. No grid column is bound to this table.
        /// </summary>
        private DataTable GenerateSecondChildData()
        {
            DataTable dt = new DataTable("LKP");
            dt.Columns.Add(new DataColumn("A1", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("L1", Type.GetType("System.Int32")));
            dt.Columns.Add(new DataColumn("L2", Type.GetType("System.Int32")));
            for (int i = 1; i < NumberofRow; i++)
            {
                for (int x = 1; x < 7; x++)
                {
                    DataRow dr = dt.NewRow();
                    dr["A1"] = "Y" + i.ToString("00");
                    dr["L1"] = x;
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }
        private DataSet GenerateDataSet()
        {
            DataSet DS = new DataSet();
            DataTable dtABC = GenerateData();
            DS.Tables.Add(dtABC);
            if (Hierarchical)
            {
                DataTable dt = GenerateChildData();
                DS.Tables.Add(dt);
                // Both tables must already be in the DataSet. By default, a DataRelation added
                // this way also adds a unique constraint on ABC.A1 and a foreign key on XYZ.A1, so
                // a child A1 with no parent would make the add fail.
                DataRelation rel = new DataRelation("Relation", DS.Tables["ABC"].Columns["A1"], DS.Tables["XYZ"].Columns["A1"]);
                DS.Relations.Add(rel);
                // A1 values "Y01" to "Y24" are unique, so setting them as the key succeeds.
                DS.Tables["ABC"].PrimaryKey = new DataColumn[] { DS.Tables["ABC"].Columns["A1"] };

                dt = GenerateSecondChildData();
                DS.Tables.Add(dt);
                DataRelation rel1 = new DataRelation("Relation2", DS.Tables["ABC"].Columns["A1"], DS.Tables["LKP"].Columns["A1"]);
                DS.Relations.Add(rel1);
            }
            // Cached so later requests in this session skip generation. HiddenColumnValue reads
            // and writes the same key.
            Session["ABCXYZ"] = DS;
            return DS;

        }
        private DataSet GetDataSet()
        {
            // Whichever page runs first in a session decides the DataSet's shape. For example,
            // HiddenColumnValue's version has Hidden as a string, while this page's has it as an
            // integer.
            return Session["ABCXYZ"] != null ? (DataSet)Session["ABCXYZ"] : GenerateDataSet();
        }

        /// <summary>
        /// Same as HiddenColumnValue's AddColumn, except it adds to the top-level view's columns
        /// and editing settings. It therefore needs AddBehaviors to have created the view's
        /// CellEditing first.
        /// </summary>
        private void AddColumn(string columnKey, string baseColumn, string dataType, bool isHidden)
        {
            Infragistics.Web.UI.GridControls.BoundDataField gridColumn = new Infragistics.Web.UI.GridControls.BoundDataField();
            gridColumn.Key = columnKey;
            gridColumn.DataFieldName = baseColumn;
            gridColumn.HtmlEncode = false;
            gridColumn.DataType = dataType;
            gridColumn.Header.Text = columnKey;


            if (isHidden)
            {
                gridColumn.Hidden = true;
            }
            else
            {
                gridColumn.Width = Unit.Pixel(100);
            }
            WebHierarchicalDataGrid1.GridView.Columns.Add(gridColumn);

            EditingColumnSetting cs = new EditingColumnSetting();
            cs.ColumnKey = columnKey;
            // All bound columns begin read-only; an EditorID setting added for the same key does
            // not change that flag, so Page_Load removes this setting for the columns it edits.
            cs.ReadOnly = true;
            WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.Add(cs);
        }

        /// <summary>
        /// Adds the column to band number band with no width or hidden handling, and marks it
        /// read-only in that band's CellEditing. An out-of-range band index fails on the Bands
        /// lookup.
        /// </summary>
        private void AddColumn(string columnKey, string baseColumn, string dataType, int band)
        {
            Infragistics.Web.UI.GridControls.BoundDataField gridColumn = new Infragistics.Web.UI.GridControls.BoundDataField();
            gridColumn.Key = columnKey;
            gridColumn.DataFieldName = baseColumn;
            gridColumn.HtmlEncode = false;
            gridColumn.DataType = dataType;
            gridColumn.Header.Text = columnKey;
            WebHierarchicalDataGrid1.GridView.Bands[band].Columns.Add(gridColumn);

            EditingColumnSetting cs = new EditingColumnSetting();
            cs.ColumnKey = columnKey;
            cs.ReadOnly = true;
            WebHierarchicalDataGrid1.GridView.Bands[band].Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.Add(cs);
        }

        private void AddBehaviors()
        {
            // Editing behaviors are created on both the view and the grid. The bool AddColumn
            // overload writes only to the view's.
            this.WebHierarchicalDataGrid1.GridView.Behaviors.CreateBehavior<EditingCore>();
            this.WebHierarchicalDataGrid1.GridView.Behaviors.EditingCore.Behaviors.CreateBehavior<CellEditing>();

            this.WebHierarchicalDataGrid1.Behaviors.CreateBehavior<EditingCore>();
            this.WebHierarchicalDataGrid1.Behaviors.EditingCore.Behaviors.CreateBehavior<CellEditing>();
        }

        private void AddBandBehaviors(int band)
        {
            this.WebHierarchicalDataGrid1.GridView.Bands[band].Behaviors.CreateBehavior<EditingCore>();
            this.WebHierarchicalDataGrid1.GridView.Bands[band].Behaviors.EditingCore.Behaviors.CreateBehavior<CellEditing>();
        }

        private void AddCheckBoxColumn(string columnKey, string dataType)
        {
            UnboundCheckBoxField cbfield = new UnboundCheckBoxField();
            cbfield.Key = columnKey;
            cbfield.HtmlEncode = false;
            cbfield.DataType = dataType;
            cbfield.HeaderCheckBoxMode = CheckBoxMode.TriState;
            cbfield.Header.Text = columnKey;


            cbfield.Width = Unit.Pixel(100);
            WebHierarchicalDataGrid1.GridView.Columns.Add(cbfield);
        }

        private void AddBoundCheckBoxColumn(string columnKey)
        {
            BoundCheckBoxField cbfield = new BoundCheckBoxField();
            cbfield.Key = columnKey;
            cbfield.DataFieldName = columnKey;

            cbfield.DataType = "System.Boolean";
            cbfield.Header.Text = columnKey;


            cbfield.Width = Unit.Pixel(100);
            WebHierarchicalDataGrid1.GridView.Columns.Add(cbfield);
        }

        #endregion

        #region Event Handlers
        protected void Export2Excel_Click(object sender, EventArgs e)
        {
            excelExporter.DownloadName = "Test";
            // Writes an Excel 2007 workbook downloaded under the name "Test", with only the rows
            // in the grid exported.
            excelExporter.WorkbookFormat = WorkbookFormat.Excel2007;
            excelExporter.DataExportMode = DataExportMode.DataInGridOnly;
            // Attached before Export so that every exported record item passes through the
            // handler.
            excelExporter.GridRecordItemExporting += excelExporter_GridRecordItemExporting;
            excelExporter.Export(WebHierarchicalDataGrid1);
        }

        private void excelExporter_GridRecordItemExporting(object sender, GridRecordItemExportingEventArgs e)
        {
            // Example: "<a href=\"x\">Y01</a>" becomes "Y01", and text without an anchor is left
            // as is. A null cell value becomes an empty string. The link text must be non-empty
            // and contain no "<", or the tag is not removed.
            e.WorksheetCell.Value = Regex.Replace(Convert.ToString(e.GridCell.Value), "<a[^>]+>([^<]+)</a>", "$1");
            e.Cancel = true;
        }

        /// <summary>
        /// Exports a PDF named "Test" with only the grid's rows, rewriting each cell value through
        /// documentExporter_CellExporting.
        /// </summary>
        protected void Export2PDF_Click(object sender, EventArgs e)
        {
            this.documentExporter.Format = FileFormat.PDF;
            this.documentExporter.DownloadName = "Test";
            this.documentExporter.DataExportMode = DataExportMode.DataInGridOnly;
            this.documentExporter.CellExporting += documentExporter_CellExporting;
            this.documentExporter.Export(WebHierarchicalDataGrid1);
        }

        private void documentExporter_CellExporting(object sender, DocumentCellExportingEventArgs e)
        {
            // When there is no grid cell, ExportValue is left as the exporter set it.
            if (e.GridCell != null)
                e.ExportValue = Regex.Replace(Convert.ToString(e.GridCell.Value), "<a[^>]+>([^<]+)</a>", "$1");
        }

        /// <summary>
        /// Builds a report section holding a header line and a timestamp in 12-hour form with an
        /// AM/PM marker. It then exports the grid into that same section after the text, as a PDF
        /// or another format depending on documentExporter.Format.
        /// </summary>
        private void AddAdditionalInfoInExport()
        {
            Report report = new Report();
            ISection section = report.AddSection();
            IText ht = section.AddText();
            ht.AddContent("Header Content");
            ht.AddLineBreak();
            ht.AddContent("Report Date: " + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"));
            ht.AddLineBreak();
            ht.AddLineBreak();

            documentExporter.Export(WebHierarchicalDataGrid1, report, section);
        }
        #endregion
    }
}
