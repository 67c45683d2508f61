<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm4.aspx.cs" Inherits="ASPNETAJAX.WebForm4" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>WebForm4</title>
</head>
<body>
    <form id="form1" runat="server">
        <ig:WebScriptManager ID="WebScriptManager1" runat="server" />
        <ig:WebDataGrid ID="WebDataGrid1" runat="server" OnPageIndexChanged="WebDataGrid1_PageIndexChanged">
            <Behaviors>
                <ig:Paging PageSize="20" />
            </Behaviors>
        </ig:WebDataGrid>
        <ig:WebExcelExporter ID="excelExporter" runat="server" />
        <ig:WebDocumentExporter ID="documentExporter" runat="server" />
        <asp:Button ID="Export2Excel" runat="server" Text="Export to Excel" OnClick="Export2Excel_Click" />
        <asp:Button ID="Export2PDF" runat="server" Text="Export to PDF" OnClick="Export2PDF_Click" />
    </form>
</body>
</html>
