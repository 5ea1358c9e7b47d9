<%@ Page Language="C#" AutoEventWireup="true" CodeFile="SydeBex.aspx.cs" Inherits="ServerDemo.SydeBex" %>
