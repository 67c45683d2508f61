/*
 * Declares an empty class whose parameterless constructor does nothing; it holds no state or
 * behavior.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace ASPNETAJAX
{
    public class Common
    {
        public Common()
        {
        }


    }
}
