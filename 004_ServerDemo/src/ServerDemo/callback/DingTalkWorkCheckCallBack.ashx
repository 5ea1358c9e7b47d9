<%@ WebHandler Language="C#" Class="ServerDemo.callback.DingTalkWorkCheckCallBack" %>
