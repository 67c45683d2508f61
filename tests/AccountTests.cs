/*
 * End-to-end tests of the site's account pages, run over HTTP against the running site through
 * Browser. Each test makes its own Browser instances and fresh user names from UniqueName, so
 * tests share no sign-in cookies and do not collide on accounts. Registering and logging in go
 * through Browser's helpers, and other forms are filled through Submit, naming fields by the end
 * of their posted names. Outcomes are checked on the returned HTML and on the URL the last page
 * came from, after redirects.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SiteTests
{
    public class AccountTests
    {
        [Fact]
        public async Task HomeShowsTheMasterLinksAndLogInWhenAnonymous()
        {
            string html = await new Browser().Get("");
            // The ids carry the ctl00 prefix that ASP.NET gives controls of the master page, so
            // these links come from the master.
            Assert.Contains("id=\"ctl00_HeadHomeLink\"", html);
            Assert.Contains("id=\"ctl00_HeadAboutLink\"", html);
            Assert.Contains(">Log In</a>", html);
            Assert.DoesNotContain("Log Out", html);
        }

        [Fact]
        public async Task AboutIsShownInTheMaster()
        {
            string html = await new Browser().Get("About.aspx");
            Assert.Contains("<h2>About</h2>", html);
            Assert.Contains("id=\"ctl00_HeadHomeLink\"", html);
        }

        [Fact]
        public async Task RegisterSignsTheNewUserInAndGoesToALocalReturnUrl()
        {
            Browser browser = new Browser();
            string user = Browser.UniqueName();
            string html = await browser.Register(user, "secret1", "/About.aspx");
            // Browser.Url is the address of the final page after the redirect that follows a
            // successful registration.
            Assert.Equal("/About.aspx", browser.Url.AbsolutePath);
            Assert.Contains("Welcome <span>" + user + "</span>", html);
        }

        [Fact]
        public async Task RegisterSendsAnotherHostsReturnUrlToTheRoot()
        {
            Browser browser = new Browser();
            // A protocol-relative URL and a slash-backslash one both point a browser at another
            // host; new Uri(browser.Url, "/") is the root of the site's own host, so the test
            // expects the redirect to land there.
            await browser.Register(Browser.UniqueName(), "secret1", "//example.org/x");
            Assert.Equal(new Uri(browser.Url, "/"), browser.Url);
            await browser.Register(Browser.UniqueName(), "secret1", "/\\example.org/x");
            Assert.Equal(new Uri(browser.Url, "/"), browser.Url);
        }

        [Fact]
        public async Task RegisterRefusesATakenNameAndAMismatchedConfirmation()
        {
            string user = Browser.UniqueName();
            await new Browser().Register(user, "secret1");
            Browser browser = new Browser();
            // The second Browser has no cookies, so a taken name must leave it signed out. The
            // log-in with other12 then shows that the first account's password was not replaced.
            string html = await browser.Register(user, "other12");
            Assert.Contains("Please enter a different user name.", html);
            Assert.DoesNotContain("Log Out", html);
            Assert.Contains("Your login attempt was not successful", await browser.LogIn(user, "other12"));

            await browser.Get("Account/Register.aspx");
            // Same form as Register fills, but with a different confirmation, which must stop the
            // wizard before an account is made.
            html = await browser.Submit("StepNextButtonButton", "$UserName", Browser.UniqueName(), "$Password", "secret1", "$ConfirmPassword", "secret2", "$Email", "a@example.org");
            Assert.Contains("The Password and Confirmation Password must match.", html);
            Assert.DoesNotContain("Log Out", html);
        }

        [Fact]
        public async Task LogInLinksToRegisterAndRefusesAWrongPassword()
        {
            string user = Browser.UniqueName();
            await new Browser().Register(user, "secret1");
            Browser browser = new Browser();
            string html = await browser.Get("Account/Login.aspx?ReturnUrl=%2fAbout.aspx%3fa%3d1");
            // The ReturnUrl must reach the Register link still URL-encoded, query string included.
            Assert.Contains("href=\"Register.aspx?ReturnUrl=%2fAbout.aspx%3fa%3d1\"", html);

            html = await browser.Submit("LoginButton", "$UserName", user, "$Password", "wrong12");
            Assert.Contains("Your login attempt was not successful", html);
            Assert.DoesNotContain("Log Out", html);

            html = await browser.LogIn(user, "secret1");
            Assert.Contains("Welcome <span>" + user + "</span>", html);
        }

        [Fact]
        public async Task ChangePasswordNeedsASignedInUserAndTheCurrentPassword()
        {
            Browser browser = new Browser();
            await browser.Get("Account/ChangePassword.aspx");
            // An anonymous visitor is redirected to the login page.
            Assert.Equal("/Account/Login.aspx", browser.Url.AbsolutePath);

            string user = Browser.UniqueName();
            await browser.Register(user, "secret1");
            await browser.Get("Account/ChangePassword.aspx");
            string html = await browser.Submit("ChangePasswordPushButton", "$CurrentPassword", "wrong12", "$NewPassword", "newpass1", "$ConfirmNewPassword", "newpass1");
            Assert.Contains("Password incorrect or New Password invalid.", html);

            await browser.Submit("ChangePasswordPushButton", "$CurrentPassword", "secret1", "$NewPassword", "newpass1", "$ConfirmNewPassword", "newpass1");
            // The continue button on the wizard's completion step goes on to the success page.
            await browser.Submit("ContinuePushButton");
            Assert.Equal("/Account/ChangePasswordSuccess.aspx", browser.Url.AbsolutePath);

            // Fresh browsers with no cookies prove that the old password no longer works and the
            // new one does.
            Assert.Contains("Your login attempt was not successful", await new Browser().LogIn(user, "secret1"));
            Assert.Contains("Welcome <span>" + user + "</span>", await new Browser().LogIn(user, "newpass1"));
        }

        [Fact]
        public async Task LogOutSignsTheUserOut()
        {
            Browser browser = new Browser();
            string html = await browser.Register(Browser.UniqueName(), "secret1");
            // Takes the target of the first __doPostBack link on the signed-in page, whose quotes
            // appear HTML-encoded as &#39;, and posts it back with an empty argument, as clicking
            // the log-out link does.
            html = await browser.PostBack(Regex.Match(html, "__doPostBack\\(&#39;([^&]+)&#39;").Groups[1].Value, "");
            Assert.DoesNotContain("Log Out", html);
            Assert.Contains(">Log In</a>", await browser.Get(""));
        }
    }
}
