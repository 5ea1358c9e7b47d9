<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="getuicallback.aspx.cs" Inherits="ServerDemo.callback.getuicallback" %>
