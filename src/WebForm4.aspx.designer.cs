namespace ASPNETAJAX
{
    public partial class WebForm4
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Infragistics.Web.UI.WebScriptManager WebScriptManager1;

        protected global::Infragistics.Web.UI.GridControls.WebDataGrid WebDataGrid1;

        protected global::Infragistics.Web.UI.GridControls.WebExcelExporter excelExporter;

        protected global::Infragistics.Web.UI.GridControls.WebDocumentExporter documentExporter;

        protected global::System.Web.UI.WebControls.Button Export2Excel;

        protected global::System.Web.UI.WebControls.Button Export2PDF;
    }
}
