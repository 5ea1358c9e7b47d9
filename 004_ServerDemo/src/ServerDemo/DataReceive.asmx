<%@ WebService Language="C#" CodeBehind="DataReceive.asmx.cs" Class="ServerDemo.DataReceive" %>
