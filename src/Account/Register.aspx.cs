/*
 * Code-behind for registration: on load it accepts the query-string ReturnUrl only when IsLocalUrl
 * approves it. After the wizard creates a user, the user is signed in and redirected to that URL
 * or to the site root.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ASPNETAJAX.Account {
    public partial class Register : System.Web.UI.Page {
        protected void Page_Load(object sender, EventArgs e) {
            string returnUrl = Request.QueryString["ReturnUrl"];
            // A null destination is what RegisterUser_CreatedUser later turns into "~/".
            RegisterUser.ContinueDestinationPageUrl = IsLocalUrl(returnUrl) ? returnUrl : null;
        }

        private static bool IsLocalUrl(string url) {
            if (String.IsNullOrEmpty(url)) {
                return false;
            }
            if (url[0] == '/') {
                return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
            }
            if (url.Length > 1 && url[0] == '~' && url[1] == '/') {
                return url.Length == 2 || (url[2] != '/' && url[2] != '\\');
            }
            return false;
        }

        /// <summary>
        /// Runs after CreateUserWizard has created the account; the cookie is session-only, not
        /// persistent.
        /// </summary>
        protected void RegisterUser_CreatedUser(object sender, EventArgs e) {
            FormsAuthentication.SetAuthCookie(RegisterUser.UserName, createPersistentCookie: false);

            string continueUrl = RegisterUser.ContinueDestinationPageUrl;
            if (String.IsNullOrEmpty(continueUrl)) {
                continueUrl = "~/";
            }
            Response.Redirect(continueUrl);
        }
    }
}
