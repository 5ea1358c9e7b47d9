<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ImageShow.aspx.cs" Inherits="ServerDemo.ImageShow" %>
