/*
 * Acts as one browser session against the site: each instance keeps its own cookies and remembers
 * the last HTML page and the URL it came from. Submit reads fields from that page and posts them
 * back to that URL, so a Get, or a Register or LogIn helper, must load the form before Submit is
 * called. Fields are found by regular expressions on the raw markup, which handle only
 * double-quoted attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace SiteTests
{
    /// <summary>Drives the running site as a browser does: a cookie jar, and forms posted back with their fields.</summary>
    public class Browser
    {
        /// <summary>
        /// The base address needs a trailing slash: against one without it, a relative path such as
        /// "Account/Login.aspx" would replace the last path segment.
        /// </summary>
        static readonly Uri Root = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8090/");
        /// <summary>
        /// Each Browser has its own cookie container, so a new instance is a signed-out visitor.
        /// </summary>
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = Root };

        public Uri Url { get; private set; }
        public string Html { get; private set; }
        public HttpResponseMessage Response { get; private set; }

        /// <summary>
        /// Gives "u" followed by the first ten hex digits of a new GUID, 11 characters in all.
        /// </summary>
        public static string UniqueName() { return "u" + Guid.NewGuid().ToString("N").Substring(0, 10); }

        public async Task<string> Get(string url)
        {
            return await Load(await http.GetAsync(url));
        }

        async Task<string> Load(HttpResponseMessage response)
        {
            Response = response;
            // Only HTML responses replace Url and Html; any other response, such as a download,
            // leaves the last page in place for the next Submit, while Response always holds the
            // latest.
            if (response.Content.Headers.ContentType?.MediaType == "text/html")
            {
                Url = response.RequestMessage.RequestUri;
                Html = await response.Content.ReadAsStringAsync();
            }
            return Html;
        }

        /// <summary>The fields a browser would post from the page: text and hidden inputs, ticked checkboxes, chosen options.</summary>
        public Dictionary<string, string> Fields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input([^>]*)>"))
            {
                string name = Attribute(input.Value, "name"), type = Attribute(input.Value, "type") ?? "text";
                // Unticked checkboxes and all submit buttons are left out, so only the button that
                // Submit presses is posted.
                if (name != null && (type == "checkbox" ? Attribute(input.Value, "checked") != null : type != "submit"))
                    fields[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : ""));
            }
            return fields;
        }

        static string Attribute(string tag, string name)
        {
            // The leading whitespace keeps "name" from matching inside an attribute such as
            // data-name.
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>Fills the fields whose names end with the given suffixes (a null value clears one) and presses the button whose name ends with the last.</summary>
        public async Task<string> Submit(string button, params string[] suffixAndValue)
        {
            Dictionary<string, string> fields = Fields();
            for (int i = 0; i < suffixAndValue.Length; i += 2)
            {
                // Looks first among the fields, then among every name in the page, such as selects
                // and unticked boxes. The first name ending with the suffix wins, so "$UserName"
                // matches a name like "...$UserName"; First throws if no name ends with the
                // suffix.
                string name = fields.Keys.Concat(Regex.Matches(Html, "name=\"([^\"]+)\"").Select(m => m.Groups[1].Value))
                    .First(n => n.EndsWith(suffixAndValue[i]));
                if (suffixAndValue[i + 1] == null) fields.Remove(name); else fields[name] = suffixAndValue[i + 1];
            }
            if (button != null)
                fields[Regex.Matches(Html, "name=\"([^\"]+)\"").Select(m => m.Groups[1].Value).First(n => n.EndsWith(button))] = "x";
            return await Load(await http.PostAsync(Url, new FormUrlEncodedContent(fields)));
        }

        /// <summary>Follows a __doPostBack link: the target and argument go in the form's event fields.</summary>
        public Task<string> PostBack(string target, string argument)
        {
            // With no button, only the hidden event fields are set, matched by suffix like any
            // other field.
            return Submit(null, "__EVENTTARGET", target, "__EVENTARGUMENT", argument);
        }

        public async Task<string> Register(string user, string password, string returnUrl = null)
        {
            // EscapeDataString encodes the return URL, so "/About.aspx" becomes "%2FAbout.aspx" in
            // the query.
            await Get("Account/Register.aspx" + (returnUrl == null ? "" : "?ReturnUrl=" + Uri.EscapeDataString(returnUrl)));
            return await Submit("StepNextButtonButton", "$UserName", user, "$Password", password, "$ConfirmPassword", password, "$Email", user + "@example.org");
        }

        public async Task<string> LogIn(string user, string password)
        {
            await Get("Account/Login.aspx");
            return await Submit("LoginButton", "$UserName", user, "$Password", password);
        }
    }
}
