/*
 * Shows a generated table in a hierarchical grid where every bound column is read-only and one
 * column is hidden. On the first request, Page_Load creates the editing behaviors and then the
 * columns, and that order matters. AddColumn writes each column's read-only setting into the
 * CellEditing behavior that AddBehaviors creates. On every request, BindData rebinds the grid from
 * the DataSet kept in session under "ABCXYZ", which GenerateDataSet builds once and stores there.
 * AutoGenerateColumns is false, so table column A4, which has no grid column, is not displayed.
 */
namespace ASPNETAJAX
{    
    using Infragistics.Web.UI;
    using Infragistics.Web.UI.GridControls;
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class HiddenColumnValue : System.Web.UI.Page
    {
        /// <summary>
        /// Shared by all requests because it is static. The generating loop runs while i &lt; 25,
        /// so it makes 24 rows keyed Y01 to Y24.
        /// </summary>
        static int NumberofRow = 25;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected WebHierarchicalDataGrid WebHierarchicalDataGrid1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Behaviors and columns are set up only on the first request, while BindData below
            // runs on postbacks too.
            if (!Page.IsPostBack)
            {
                // Must come before AddColumnsToGrid, because AddColumn adds to
                // EditingCore.Behaviors.CellEditing.ColumnSettings, which this call creates.
                AddBehaviors();

                AddColumnsToGrid();
            }
            BindData();
        }

        private void AddBehaviors()
        {
            this.WebHierarchicalDataGrid1.Behaviors.CreateBehavior<EditingCore>();
            this.WebHierarchicalDataGrid1.Behaviors.EditingCore.Behaviors.CreateBehavior<CellEditing>();
        }

        private void AddColumnsToGrid()
        {
            // Clearing first means a repeated call cannot leave a column key in the grid twice.
            WebHierarchicalDataGrid1.Columns.Clear();
            AddColumn("A1", "A1", "System.String", false);
            AddColumn("A2", "A2", "System.Int64", false);
            // A string, as the table built here fills it with values such as "Hidden 3".
            AddColumn("Hidden", "Hidden", "System.String", true);
            AddColumn("A3", "A3", "System.DateTime", false);
            AddColumn("A5", "A5", "System.String", false);
        }

        /// <summary>
        /// Builds an unbound Boolean-style checkbox column with a tri-state header checkbox. It
        /// adds no editing setting, unlike AddColumn.
        /// </summary>
        private void AddCheckBoxColumn(string columnKey, string dataType)
        {
            UnboundCheckBoxField cbfield = new UnboundCheckBoxField();
            cbfield.Key = columnKey;
            cbfield.HtmlEncode = false;
            cbfield.DataType = dataType;
            cbfield.HeaderCheckBoxMode = CheckBoxMode.TriState;
            cbfield.Header.Text = columnKey;


            cbfield.Width = Unit.Pixel(100);
            WebHierarchicalDataGrid1.Columns.Add(cbfield);
        }

        /// <summary>
        /// Binds the column key to the table field baseColumn. Hidden columns get no width, and
        /// visible ones are 100 pixels wide. Each column also gets a CellEditing setting with
        /// ReadOnly true, so no cell of a column added here can be edited.
        /// </summary>
        private void AddColumn(string columnKey, string baseColumn, string dataType, bool isHidden)
        {
            var gridColumn = new BoundDataField();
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
            WebHierarchicalDataGrid1.Columns.Add(gridColumn);

            EditingColumnSetting cs = new EditingColumnSetting();
            cs.ColumnKey = columnKey;
            cs.ReadOnly = true;
            WebHierarchicalDataGrid1.Behaviors.EditingCore.Behaviors.CellEditing.ColumnSettings.Add(cs);
        }

        /// <summary>
        /// Adds a Boolean checkbox column by key only. No DataFieldName is set here, and no editing
        /// setting is added.
        /// </summary>
        private void AddBoundCheckBoxColumn(string columnKey)
        {
            BoundCheckBoxField cbfield = new BoundCheckBoxField();
            cbfield.Key = columnKey;

            cbfield.DataType = "System.Boolean";
            cbfield.Header.Text = columnKey;


            cbfield.Width = Unit.Pixel(100);
            WebHierarchicalDataGrid1.Columns.Add(cbfield);
        }
        private void BindData()
        {
            DataSet ds = GetDataSet();

            WebHierarchicalDataGrid1.AutoGenerateColumns = false;
            WebHierarchicalDataGrid1.DataSource = ds;
            WebHierarchicalDataGrid1.DataMember = "ABC";
            // A1 values run from "Y01" to "Y24" with no repeats, so they can identify each row.
            WebHierarchicalDataGrid1.DataKeyFields = "A1";

            WebHierarchicalDataGrid1.DataBind();
        }

        private DataSet GetDataSet()
        {
            // The first call in a session builds the DataSet and stores it. Later calls return
            // that same stored object, so its rows and dates stay as first generated. WebForm5
            // uses the same session key, so whichever page builds it first supplies the other.
            return (Session["ABCXYZ"] != null) ? (DataSet)Session["ABCXYZ"] : GenerateDataSet();
        }

        private DataSet GenerateDataSet()
        {
            DataSet DS = new DataSet();
            DataTable dtABC = GenerateData();
            DS.Tables.Add(dtABC);


            // Stored before returning so the next GetDataSet call finds it and skips generation.
            Session["ABCXYZ"] = DS;
            return DS;

        }
        private DataTable GenerateData()
        {
            DataTable dt = new DataTable("ABC");
            dt.Columns.Add(new DataColumn("A1", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("A2", Type.GetType("System.Int32")));
            dt.Columns.Add(new DataColumn("A3", Type.GetType("System.DateTime")));
            dt.Columns.Add(new DataColumn("Hidden", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("A4", Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("A5", Type.GetType("System.String")));
            // Example for i = 3: A1 is "Y03", A2 is 3, Hidden is "Hidden 3", A3 is today's date
            // plus three days at midnight, and A4 is "False".
            for (int i = 1; i < NumberofRow; i++)
            {
                DataRow dr = dt.NewRow();
                dr["A1"] = "Y" + i.ToString("00");
                dr["A2"] = i;
                dr["Hidden"] = "Hidden " + i;
                dr["A3"] = DateTime.Now.AddDays(i).Date;
                dr["A4"] = (i % 2 == 0).ToString();
                dr["A5"] = "Active";
                dt.Rows.Add(dr);
            }
            return dt;
        }

    }
}
