/*
 * Code-behind for a Web Forms page whose empty load handler leaves all work to the markup's
 * ChangePassword control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ASPNETAJAX.Account {
    public partial class ChangePassword : System.Web.UI.Page {
        protected void Page_Load(object sender, EventArgs e) {
        }
    }
}
