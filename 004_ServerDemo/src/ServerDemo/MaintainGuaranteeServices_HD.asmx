<%@ WebService Language="C#" CodeBehind="MaintainGuaranteeServices_HD.asmx.cs" Class="ServerDemo.WebService1" %>
