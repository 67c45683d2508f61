/*
 * Code-behind that passes the login page's ReturnUrl on to the registration link, so registering
 * can return to the same target.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;

namespace ASPNETAJAX.Account
{
    public partial class Login : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The value is URL-encoded so that its own '?', '&' or '/' stay inside the single
            // ReturnUrl parameter; a missing ReturnUrl leaves the parameter empty.
            RegisterHyperLink.NavigateUrl = "Register.aspx?ReturnUrl=" + HttpUtility.UrlEncode(Request.QueryString["ReturnUrl"]);
        }
    }
}
