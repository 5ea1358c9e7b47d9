<%@ Application Inherits="WebRoot.Global" Language="C#" %>
