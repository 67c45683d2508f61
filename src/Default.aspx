<%@ Page Title="Home" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="ASPNETAJAX._Default" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>Welcome to ASP.NET!</h2>
</asp:Content>
