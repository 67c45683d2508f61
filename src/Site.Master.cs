/*
 * Code-behind for a master page. It declares fields for its head content area, script manager,
 * login view, two anchor links and main content area, and its load handler does nothing.
 */
namespace ASPNETAJAX
{
    using System;
    using System.Web;
    using System.Web.UI;

    public class SiteMaster : System.Web.UI.MasterPage
    {
        protected System.Web.UI.WebControls.ContentPlaceHolder HeadContent;
        protected ScriptManager MasterPageScriptManager;
        protected System.Web.UI.WebControls.LoginView HeadLoginView;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor HeadHomeLink;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor HeadAboutLink;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
