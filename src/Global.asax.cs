/*
 * Hooks the application's start, end and error events and each session's start and end. Every
 * handler has an empty body, so none of these events does any work and no shared state is kept
 * here.
 */
using System;
using System.Web.Routing;
using System.Web.UI;

namespace ASPNETAJAX
{
    #region Declarations
    using System;
    using System.Web;
    using Infragistics.Web;
    #endregion

    /// <summary>
    /// Global class
    /// </summary>
    public class Global : System.Web.HttpApplication
    {

        #region Methods

        void Application_Start(object sender, EventArgs e)
        {
        }

        void Application_End(object sender, EventArgs e)
        {
        }

        void Application_Error(object sender, EventArgs e)
        {
        }

        void Session_Start(object sender, EventArgs e)
        {
        }

        void Session_End(object sender, EventArgs e)
        {
        }

        #endregion

    }
}
