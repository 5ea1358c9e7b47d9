<%@ WebService Language="C#" CodeBehind="WebService1.asmx.cs" Class="ServerDemo.WebService_GX.WebService1" %>
