<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="mypubkey.aspx.cs" Inherits="ServerDemo.mypubkey" %>
