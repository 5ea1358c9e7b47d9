<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_LargeScreenELRALOR.aspx.cs" Inherits="ServerDemo._LargeScreenELRALOR" %>
