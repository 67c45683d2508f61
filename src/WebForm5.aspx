<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm5.aspx.cs" Inherits="ASPNETAJAX.WebForm5" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>WebForm5</title>
</head>
<body>
    <form id="form1" runat="server">
        <ig:WebScriptManager ID="WebScriptManager1" runat="server" />
        <ig:WebHierarchicalDataGrid ID="WebHierarchicalDataGrid1" runat="server">
            <Bands>
                <ig:Band />
            </Bands>
        </ig:WebHierarchicalDataGrid>
        <ig:WebExcelExporter ID="excelExporter" runat="server" />
        <ig:WebDocumentExporter ID="documentExporter" runat="server" />
        <asp:Button ID="Save" runat="server" Text="Save" />
        <asp:Button ID="Export2Excel" runat="server" Text="Export to Excel" OnClick="Export2Excel_Click" />
        <asp:Button ID="Export2PDF" runat="server" Text="Export to PDF" OnClick="Export2PDF_Click" />
    </form>
</body>
</html>
