<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HiddenColumnValue.aspx.cs" Inherits="ASPNETAJAX.HiddenColumnValue" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>HiddenColumnValue</title>
</head>
<body>
    <form id="form1" runat="server">
        <ig:WebScriptManager ID="WebScriptManager1" runat="server" />
        <ig:WebHierarchicalDataGrid ID="WebHierarchicalDataGrid1" runat="server" />
    </form>
</body>
</html>
