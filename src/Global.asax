<%@ Application CodeBehind="Global.asax.cs" Inherits="ASPNETAJAX.Global" Language="C#" %>
