/*
 * Exercises the site's grid pages end to end through a Browser that carries state from one call to
 * the next, asserting on the returned HTML and on exported files. Each test loads a page with Get,
 * then posts with Submit or PostBack and checks the next response. Export tests read the raw bytes
 * of browser.Response. Sheet turns a workbook into its first worksheet's XML and PdfText turns a
 * PDF into plain text, so both can be checked with plain string or regex matches.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UglyToad.PdfPig;
using Xunit;

namespace SiteTests
{
    public class GridTests
    {
        /// <summary>
        /// Patterns are regexes, so a literal dollar or backslash must be escaped; matches do not
        /// overlap.
        /// </summary>
        static int Count(string text, string pattern) { return Regex.Matches(text, pattern).Count; }

        [Fact]
        public async Task WebForm4PagesThroughItsRowsKeepingColumnsAndTicks()
        {
            Browser browser = new Browser();
            string html = await browser.Get("WebForm4.aspx");
            Assert.Contains("<a href='www.google.co.in'> Y01</a>", html);
            // Twenty row links means the first page shows Y01 to Y20.
            Assert.Equal(20, Count(html, "> Y\\d+</a>"));
            // Pager index 26 is the last page: 529 data rows at 20 per page need 27 pages,
            // numbered 0 to 26.
            Assert.Contains("javascript:__doPostBack(&#39;WebDataGrid1&#39;,&#39;26&#39;)", html);

            // The null button posts without one; the event target and argument 1 page to the
            // second page, zero-based, while ticking row 2.
            html = await browser.Submit(null, "WebDataGrid1$Select$2", "on", "__EVENTTARGET", "WebDataGrid1", "__EVENTARGUMENT", "1");
            Assert.Contains("> Y21</a>", html);
            Assert.DoesNotContain("> Y01</a>", html);
            Assert.Contains(">A1</th>", html);
            // Checkbox names use the row's overall zero-based index, so Y21 on page two is
            // Select$20.
            Assert.Contains("name=\"WebDataGrid1$Select$20\"", html);

            html = await browser.PostBack("WebDataGrid1", "0");
            // The tick made on page two survives paging back, and no other row is ticked.
            Assert.Contains("name=\"WebDataGrid1$Select$2\" checked=\"checked\"", html);
            Assert.Equal(1, Count(html, "checked=\"checked\""));
        }

        [Fact]
        public async Task WebForm5SavesEditedCellsAndKeepsOtherBoundColumnsReadOnly()
        {
            Browser browser = new Browser();
            string html = await browser.Get("WebForm5.aspx");
            Assert.Contains("name=\"WebHierarchicalDataGrid1$A4$Y02\" checked=\"checked\"", html);
            Assert.DoesNotContain("name=\"WebHierarchicalDataGrid1$A4$Y01\" checked", html);
            // Column A1 is bound read-only, so none of its cells render an input.
            Assert.DoesNotContain("$A1$", html);
            Assert.Contains("<input type=\"date\" name=\"WebHierarchicalDataGrid1$A3$Y01\"", html);
            Assert.Contains("<select name=\"WebHierarchicalDataGrid1$A5$Y01\"", html);
            Assert.Contains("<td style=\"width:100px\">Y05</td>", html);

            // Field names are given without the WebHierarchicalDataGrid1 prefix; null leaves Y02
            // unticked and the empty string clears the Y06 date.
            await browser.Submit("Save", "$A4$Y05", "on", "$A4$Y02", null, "$A3$Y04", "2030-01-02", "$A3$Y06", "", "$A5$Y03", "DeActive");
            html = await browser.Get("WebForm5.aspx");
            Assert.Contains("name=\"WebHierarchicalDataGrid1$A4$Y05\" checked=\"checked\"", html);
            Assert.DoesNotContain("name=\"WebHierarchicalDataGrid1$A4$Y02\" checked", html);
            Assert.Contains("name=\"WebHierarchicalDataGrid1$A3$Y04\" value=\"2030-01-02\"", html);
            Assert.Contains("name=\"WebHierarchicalDataGrid1$A3$Y06\" value=\"\"", html);
            // Checks that DeActive, not Active, is the selected option for A5 on row Y03.
            Assert.Matches("A5\\$Y03\"[^>]*><option value=\"Active\">Active</option><option value=\"DeActive\" selected", html);
        }

        [Fact]
        public async Task HiddenColumnValueHidesTheColumnButKeepsItsValues()
        {
            string html = await new Browser().Get("HiddenColumnValue.aspx");
            Assert.Equal(24, Count(html, "<td style=\"display:none\">Hidden \\d+</td>"));
            Assert.Contains("<td style=\"display:none\">Hidden 24</td>", html);
            Assert.Contains("<th style=\"display:none\">Hidden</th>", html);
            // The A4 column is left out of this page altogether.
            Assert.DoesNotContain(">A4</th>", html);

            Browser browser = new Browser();
            await browser.Get("WebForm5.aspx");
            html = await browser.Get("HiddenColumnValue.aspx");
            // After the same browser has visited WebForm5, the hidden cells hold plain numbers
            // instead of "Hidden n".
            Assert.Contains("<td style=\"display:none\">24</td>", html);
        }

        static string Sheet(byte[] workbook)
        {
            // Reads only the first worksheet entry of the xlsx zip.
            using (ZipArchive zip = new ZipArchive(new MemoryStream(workbook)))
                return new StreamReader(zip.GetEntry("xl/worksheets/sheet1.xml").Open()).ReadToEnd();
        }

        static string PdfText(byte[] pdf)
        {
            // Joins every page's text with newlines, so rows split across pages still match.
            using (PdfDocument document = PdfDocument.Open(pdf))
                return string.Join("\n", document.GetPages().Select(p => p.Text));
        }

        [Fact]
        public async Task WebForm4ExportsAllRowsToAMacroEnabledWorkbook()
        {
            Browser browser = new Browser();
            await browser.Get("WebForm4.aspx");
            await browser.Submit("Export2Excel", "WebDataGrid1$Select$1", "on");
            Assert.Equal("application/vnd.ms-excel.sheet.macroEnabled.12", browser.Response.Content.Headers.ContentType.MediaType);
            Assert.Equal("Test.xlsm", browser.Response.Content.Headers.ContentDisposition.FileName);
            string sheet = Sheet(await browser.Response.Content.ReadAsByteArrayAsync());
            // 530 rows are the header plus all 529 data rows, not just the 20 on screen.
            Assert.Equal(530, Count(sheet, "<x:row>"));
            Assert.Contains(">Select<", sheet);
            Assert.Contains("> Y05<", sheet);
            Assert.Contains("> Y529<", sheet);
            // The row links must be exported as text, not as escaped anchor markup.
            Assert.DoesNotContain("&lt;a", sheet);
            // Row Y02 was ticked, so a True cell comes before its name; without Singleline the dot
            // does not cross line breaks.
            Assert.Matches(">True<.*> Y02<", sheet);
        }

        [Fact]
        public async Task WebForm4ExportsAllRowsToAPdf()
        {
            Browser browser = new Browser();
            await browser.Get("WebForm4.aspx");
            await browser.Submit("Export2PDF");
            Assert.Equal("Test.pdf", browser.Response.Content.Headers.ContentDisposition.FileName);
            string text = PdfText(await browser.Response.Content.ReadAsByteArrayAsync());
            Assert.Contains("Y01", text);
            Assert.Contains("Y529", text);
            Assert.DoesNotContain("<a", text);
        }

        [Fact]
        public async Task WebForm5ExportsItsRowsToAWorkbookAndAPdf()
        {
            Browser browser = new Browser();
            await browser.Get("WebForm5.aspx");
            await browser.Submit("Export2Excel");
            Assert.Equal("Test.xlsx", browser.Response.Content.Headers.ContentDisposition.FileName);
            string sheet = Sheet(await browser.Response.Content.ReadAsByteArrayAsync());
            // 25 rows are the header plus 24 data rows.
            Assert.Equal(25, Count(sheet, "<x:row>"));
            Assert.Contains(">Y24<", sheet);
            Assert.DoesNotContain(">Hidden<", sheet);

            // Loads the page again because the browser's last response is now the workbook, not
            // the form.
            await browser.Get("WebForm5.aspx");
            await browser.Submit("Export2PDF");
            Assert.Equal("application/pdf", browser.Response.Content.Headers.ContentType.MediaType);
            string text = PdfText(await browser.Response.Content.ReadAsByteArrayAsync());
            Assert.Contains("Y01", text);
            Assert.Contains("Y24", text);
            Assert.Contains("Active", text);
        }
    }
}
