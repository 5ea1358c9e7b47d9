<%@ WebService Language="C#" CodeBehind="BPMService.asmx.cs" Class="ServerDemo.ServiceBPM" %>
