<%@ Page Language="C#" AutoEventWireup="true" Inherits="ServerDemo.AlipayAsynNotify" %>
