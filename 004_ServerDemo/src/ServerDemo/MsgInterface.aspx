<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MsgInterface.aspx.cs" Inherits="ServerDemo.MsgInterface" %>
