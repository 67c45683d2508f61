// Stand-in for the commercial grid control library that no registry serves: the grid controls
// that the site's pages call, written from those callers (see README).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.ListControls;
using Infragistics.Web.UI.NavigationControls;

namespace Infragistics.Web.UI
{
    /// <summary>The script manager of a page that holds the grid controls.</summary>
    public class WebScriptManager : ScriptManager { }
}

namespace Infragistics.Web.UI.ListControls
{
    [Serializable]
    public class DropDownItem
    {
        public DropDownItem(string text, string value) { Text = text; Value = value; }
        public string Text { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// WebDropDown is no control in this stub, only a serializable list of items kept in view state
    /// with the grid's editor providers; the library's WebDropDown is a server control of its own.
    /// </summary>
    [Serializable]
    public class WebDropDown
    {
        public List<DropDownItem> Items { get; } = new List<DropDownItem>();
    }
}

namespace Infragistics.Web.UI.NavigationControls
{
    /// <summary>The pager under a paged grid: a link a page, each posting its page index back to the grid.</summary>
    public class Pager : Control
    {
        internal int PageCount, PageIndex;

        protected override void Render(HtmlTextWriter writer)
        {
            for (int i = 0; i < PageCount; i++)
                writer.Write(i == PageIndex ? "<b>{0}</b> " : "<a href=\"{1}\">{0}</a> ", i + 1,
                    HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(Parent, i.ToString())));
        }
    }
}

namespace Infragistics.Web.UI.GridControls
{
    [Serializable]
    public class GridFieldCaption
    {
        public string Text { get; set; }
    }

    [Serializable]
    public class GridField
    {
        public string Key { get; set; }
        public GridFieldCaption Header { get; } = new GridFieldCaption();
        public bool HtmlEncode { get; set; } = true;
        public string DataType { get; set; }
        public Unit Width { get; set; }
        public bool Hidden { get; set; }
    }

    [Serializable]
    public class BoundDataField : GridField
    {
        public string DataFieldName { get; set; }
    }

    [Serializable]
    public class BoundCheckBoxField : BoundDataField { }

    public enum CheckBoxMode { Off, TriState }

    [Serializable]
    public class UnboundCheckBoxField : GridField
    {
        public CheckBoxMode HeaderCheckBoxMode { get; set; }
    }

    [Serializable]
    public abstract class Behavior { }

    [Serializable]
    public class BehaviorCollection : List<Behavior>
    {
        /// <summary>Returns the behavior of that type already there, else adds a new one.</summary>
        public T CreateBehavior<T>() where T : Behavior, new()
        {
            T behavior = Find<T>();
            if (behavior == null)
                Add(behavior = new T());
            return behavior;
        }

        T Find<T>() where T : Behavior { return this.OfType<T>().FirstOrDefault(); }

        public Paging Paging { get { return Find<Paging>(); } }
        public EditingCore EditingCore { get { return Find<EditingCore>(); } }
        public CellEditing CellEditing { get { return Find<CellEditing>(); } }
    }

    [Serializable]
    public class Paging : Behavior
    {
        public int PageSize { get; set; } = 10;
        public int PageIndex { get; set; }
        [NonSerialized] internal int RowCount;
        [NonSerialized] internal Pager Pager;
        public int PageCount { get { return (RowCount + PageSize - 1) / PageSize; } }
        public Control PagerTemplateContainerBottom { get { return Pager; } }
    }

    [Serializable]
    public class EditingClientEvents
    {
        public string CellValueChanged { get; set; }
    }

    [Serializable]
    public class EditingCore : Behavior
    {
        public BehaviorCollection Behaviors { get; } = new BehaviorCollection();
        public EditingClientEvents EditingClientEvents { get; } = new EditingClientEvents();
        [field: NonSerialized] public event EventHandler<RowUpdatingEventArgs> RowUpdating;
        [field: NonSerialized] public event EventHandler<RowUpdatedEventArgs> RowUpdated;

        /// <summary>
        /// Handlers get empty arguments here: no row, no values, and nothing they set stops the
        /// write. In the library, the row updating arguments carry the row's values and can cancel
        /// the update.
        /// </summary>
        internal void Update(object grid, DataRow row, string field, object value)
        {
            RowUpdating?.Invoke(grid, new RowUpdatingEventArgs());
            row[field] = value as string == "" ? DBNull.Value : value;
            RowUpdated?.Invoke(grid, new RowUpdatedEventArgs());
        }
    }

    [Serializable]
    public class CellEditingClientEvents
    {
        public string EnteredEditMode { get; set; }
    }

    [Serializable]
    public class CellEditing : Behavior
    {
        public List<EditingColumnSetting> ColumnSettings { get; } = new List<EditingColumnSetting>();
        public CellEditingClientEvents CellEditingClientEvents { get; } = new CellEditingClientEvents();
    }

    [Serializable]
    public class EditingColumnSetting
    {
        public string ColumnKey { get; set; }
        public bool ReadOnly { get; set; }
        public string EditorID { get; set; }
    }

    [Serializable]
    public class EditorProvider
    {
        public string ID { get; set; }
    }

    [Serializable]
    public class DatePickerProvider : EditorProvider
    {
        public DatePickerProvider(string id) { ID = id; }
    }

    [Serializable]
    public class DropDownProvider : EditorProvider
    {
        public WebDropDown EditorControl { get; } = new WebDropDown();
    }

    public class PagingEventArgs : EventArgs { }
    public class RowEventArgs : EventArgs { }
    public class RowUpdatingEventArgs : RowEventArgs { }
    public class RowUpdatedEventArgs : RowEventArgs { }

    /// <summary>A child level of a hierarchical grid: the rows of its DataMember related to each parent row.</summary>
    [Serializable]
    public class Band
    {
        /// <summary>
        /// The band's AutoGenerateColumns, DataKeyFields and Behaviors are never read in this stub,
        /// and only its BoundDataField columns are drawn, read-only. The library's bands can
        /// generate columns and take their own behaviors.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }
        public string DataMember { get; set; }
        public string DataKeyFields { get; set; }
        public List<GridField> Columns { get; } = new List<GridField>();
        public BehaviorCollection Behaviors { get; } = new BehaviorCollection();
    }

    /// <summary>
    /// Renders the bound table as an HTML table. Columns, behaviors, bands, editor providers and the
    /// unbound checkboxes' states are kept in view state; edited values posted back are written into
    /// the bound rows, found by DataKeyFields.
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public class WebDataGrid : WebControl, IPostBackDataHandler, IPostBackEventHandler
    {
        protected List<Band> bands = new List<Band>();
        HashSet<string> ticked = new HashSet<string>();
        readonly Pager pager = new Pager();
        NameValueCollection posted;
        internal DataTable Table;

        public List<GridField> Columns { get; private set; } = new List<GridField>();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public BehaviorCollection Behaviors { get; private set; } = new BehaviorCollection();
        public List<EditorProvider> EditorProviders { get; private set; } = new List<EditorProvider>();
        /// <summary>
        /// This stub never reads AutoGenerateColumns, so only the columns listed in Columns are
        /// shown. The library's grid builds columns from the source's fields when it is true.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public string DataKeyFields { get; set; }
        public event EventHandler<PagingEventArgs> PageIndexChanged;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Controls.Add(pager);
        }

        public override void DataBind()
        {
            // Only a DataTable, or the DataSet table named by DataMember, binds in this stub; any
            // other source throws on the cast. The library's grid also binds other enumerable
            // sources.
            Table = DataSource as DataTable ?? ((DataSet)DataSource).Tables[DataMember];
            Paging paging = Behaviors.Paging;
            if (paging != null)
            {
                paging.RowCount = Table.Rows.Count;
                paging.Pager = pager;
            }
        }

        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), Columns, Behaviors, bands, EditorProviders, ticked };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            base.LoadViewState(state[0]);
            Columns = (List<GridField>)state[1];
            Behaviors = (BehaviorCollection)state[2];
            bands = (List<Band>)state[3];
            EditorProviders = (List<EditorProvider>)state[4];
            ticked = (HashSet<string>)state[5];
        }

        /// <summary>The indexes of the rows the grid shows (its page), or of every row of the table.</summary>
        internal IEnumerable<int> Rows(bool all)
        {
            Paging paging = Behaviors.Paging;
            int from = all || paging == null ? 0 : paging.PageIndex * paging.PageSize;
            int to = all || paging == null ? Table.Rows.Count : Math.Min(Table.Rows.Count, from + paging.PageSize);
            for (int i = from; i < to; i++)
                yield return i;
        }

        internal IEnumerable<GridField> VisibleColumns { get { return Columns.Where(c => !c.Hidden); } }

        string RowKey(int i)
        {
            return String.IsNullOrEmpty(DataKeyFields) ? i.ToString() : Convert.ToString(Table.Rows[i][DataKeyFields]);
        }

        /// <summary>Names a cell: its column's key and its row's key; the posted input is the grid's UniqueID, "$", this.</summary>
        string CellKey(GridField column, int i) { return column.Key + "$" + RowKey(i); }

        static bool TriState(GridField column)
        {
            UnboundCheckBoxField unbound = column as UnboundCheckBoxField;
            return unbound != null && unbound.HeaderCheckBoxMode == CheckBoxMode.TriState;
        }

        /// <summary>A bound cell's value (none where the column names no field), or an unbound checkbox's state.</summary>
        internal object Value(GridField column, int i)
        {
            BoundDataField bound = column as BoundDataField;
            return bound == null ? ticked.Contains(CellKey(column, i)) : bound.DataFieldName == null ? null : Table.Rows[i][bound.DataFieldName];
        }

        static bool IsTrue(object value)
        {
            bool b;
            return Boolean.TryParse(Convert.ToString(value), out b) && b;
        }

        static string EditText(object value)
        {
            return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : Convert.ToString(value);
        }

        IEnumerable<EditingColumnSetting> Settings(GridField column)
        {
            CellEditing editing = Behaviors.EditingCore?.Behaviors.CellEditing;
            return editing == null ? null : editing.ColumnSettings.Where(s => s.ColumnKey == column.Key);
        }

        bool Editable(GridField column)
        {
            return column is UnboundCheckBoxField || Settings(column) != null && !Settings(column).Any(s => s.ReadOnly);
        }

        string CellStyle(GridField column)
        {
            return column.Hidden ? " style=\"display:none\"" : column.Width.IsEmpty ? "" : " style=\"width:" + column.Width + "\"";
        }

        string ClientCall(string function)
        {
            return String.IsNullOrEmpty(function) ? "" : "if(window." + function + ")" + function + "(document.getElementById('" + ClientID + "'),this);";
        }

        string Editor(GridField column, object value, string name)
        {
            EditingCore core = Behaviors.EditingCore;
            string events = core == null ? "" : " onfocus=\"" + ClientCall(core.Behaviors.CellEditing.CellEditingClientEvents.EnteredEditMode)
                + "\" onchange=\"" + ClientCall(core.EditingClientEvents.CellValueChanged) + "\"";
            if (column is UnboundCheckBoxField || column is BoundCheckBoxField)
                return "<input type=\"checkbox\" name=\"" + name + "\"" + (IsTrue(value) ? " checked=\"checked\"" : "") + events
                    + (TriState(column) ? " data-tri=\"" + column.Key + "\" onclick=\"igTri(this,'" + column.Key + "')\"" : "") + " />";
            string editorID = Settings(column).Select(s => s.EditorID).FirstOrDefault(id => id != null);
            EditorProvider provider = EditorProviders.FirstOrDefault(p => p.ID == editorID);
            string text = HttpUtility.HtmlAttributeEncode(EditText(value));
            if (provider is DropDownProvider)
                return "<select name=\"" + name + "\"" + events + ">" + String.Concat(((DropDownProvider)provider).EditorControl.Items.Select(item =>
                    "<option value=\"" + HttpUtility.HtmlAttributeEncode(item.Value) + "\"" + (item.Value == EditText(value) ? " selected=\"selected\"" : "") + ">" + HttpUtility.HtmlEncode(item.Text) + "</option>")) + "</select>";
            return "<input type=\"" + (provider is DatePickerProvider ? "date" : "text") + "\" name=\"" + name + "\" value=\"" + text + "\"" + events + " />";
        }

        static string Text(GridField column, object value)
        {
            return column.HtmlEncode ? HttpUtility.HtmlEncode(Convert.ToString(value)) : Convert.ToString(value);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"{0}\"><input type=\"hidden\" name=\"{1}\" /><table border=\"1\"><tr>", ClientID, UniqueID);
            foreach (GridField column in Columns)
                writer.Write("<th{0}>{1}{2}</th>", CellStyle(column), TriState(column)
                    ? "<input type=\"checkbox\" data-head=\"" + column.Key + "\" onclick=\"igTri(this,'" + column.Key + "',this.checked)\" />" : "", HttpUtility.HtmlEncode(column.Header.Text));
            writer.Write("</tr>");
            foreach (int i in Rows(false))
            {
                writer.Write("<tr>");
                foreach (GridField column in Columns)
                    writer.Write("<td{0}>{1}</td>", CellStyle(column), Editable(column)
                        ? Editor(column, Value(column, i), UniqueID + "$" + CellKey(column, i)) : Text(column, Value(column, i)));
                writer.Write("</tr>");
                RenderChildRows(writer, Table.Rows[i]);
            }
            writer.Write("</table>");
            Paging paging = Behaviors.Paging;
            if (paging != null)
            {
                pager.PageCount = paging.PageCount;
                pager.PageIndex = paging.PageIndex;
                pager.RenderControl(writer);
            }
            writer.Write("</div><script>function igTri(box,key,all){var t=box.closest('div'),b=t.querySelectorAll('input[data-tri=\"'+key+'\"]'),h=t.querySelector('input[data-head=\"'+key+'\"]'),n=0;"
                + "for(var i=0;i<b.length;i++){if(all!==undefined)b[i].checked=all;n+=b[i].checked;}h.checked=n==b.length;h.indeterminate=n>0&&n<b.length;}"
                + "document.querySelectorAll('#{0} input[data-head]').forEach(function(h){{igTri(h,h.getAttribute('data-head'))}});</script>".Replace("{0}", ClientID));
        }

        /// <summary>Each band shows the rows of its DataMember related to this row; a table the DataSet lacks shows none.</summary>
        void RenderChildRows(HtmlTextWriter writer, DataRow row)
        {
            DataSet dataSet = DataSource as DataSet;
            foreach (Band band in bands)
            {
                DataRelation relation = dataSet?.Relations.Cast<DataRelation>().FirstOrDefault(r => r.ParentTable == row.Table && r.ChildTable.TableName == band.DataMember);
                if (relation == null)
                    continue;
                writer.Write("<tr><td colspan=\"{0}\"><table border=\"1\">", Columns.Count);
                foreach (DataRow child in row.GetChildRows(relation))
                    writer.Write("<tr>" + String.Concat(band.Columns.OfType<BoundDataField>().Select(c => "<td>" + Text(c, child[c.DataFieldName]) + "</td>")) + "</tr>");
                writer.Write("</table></td></tr>");
            }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            posted = postCollection;
            return true;
        }

        /// <summary>Runs after the page's load has bound the data: keeps the checkboxes' states and writes changed values into their rows.</summary>
        public void RaisePostDataChangedEvent()
        {
            foreach (int i in Rows(false))
            {
                foreach (GridField column in Columns.Where(Editable))
                {
                    string key = CellKey(column, i), value = posted[UniqueID + "$" + key];
                    BoundDataField bound = column as BoundDataField;
                    if (bound == null)
                    {
                        if (value != null) ticked.Add(key); else ticked.Remove(key);
                    }
                    else if (bound is BoundCheckBoxField ? IsTrue(Value(column, i)) != (value != null) : value != null && value != EditText(Value(column, i)))
                        Behaviors.EditingCore.Update(this, Table.Rows[i], bound.DataFieldName, bound is BoundCheckBoxField ? (object)(value != null) : value);
                }
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            Behaviors.Paging.PageIndex = Int32.Parse(eventArgument);
            PageIndexChanged?.Invoke(this, new PagingEventArgs());
        }
    }

    /// <summary>A grid with child bands; its GridView, the top level, is the grid itself.</summary>
    public class WebHierarchicalDataGrid : WebDataGrid
    {
        public WebHierarchicalDataGrid GridView { get { return this; } }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<Band> Bands { get { return bands; } }
        /// <summary>
        /// Never read in this stub, so only the listed Bands appear; the library generates bands
        /// from the data set's relations when it is true.
        /// </summary>
        public bool AutoGenerateBands { get; set; }
    }
}
