<%@ Page Language="C#" AutoEventWireup="true" Inherits="ServerDemo.O2OAsynNotify" %>
