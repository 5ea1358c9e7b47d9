/*
 * Mirrors workflow events from the BPM tables (BPMInstTasks, BPMInstProcSteps, BPMInstRouting)
 * into an external process service through SolvoZaOAProcess, and updates CRM, complaint-report and
 * attachment rows to match. Entry points such as Reject, Approve, RecedeBack and Jump first call
 * IsConnectToOA and JudgeSendToThird. They then read the relevant step rows, report finished steps
 * with StepFinish, and call DoNextStep. DoNextStep walks BPMInstRouting recursively and reports
 * each human step that has an owner with StepInsert. The instance field ht holds the step IDs that
 * DoNextStep has already handled, so that set is shared by all calls on one instance. Static state
 * is the BPM connection string, which must be set first, and the cached thirdID, which changes how
 * accounts are chosen and whether tasks are sent at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using System.Web;

namespace Obtelix.Interface
{
    /// <summary>
    /// 提供与OA对接的类
    /// </summary>
    public class HandleMinoFenOA
    {
      /// <summary>
      /// OA类型ID
      /// </summary>
      private static int _thirdID = -1;
      /// <summary>
      /// 流程审批和OA对接接口ID
      /// 1 = OA
      /// 0 = 物业自身
      /// 
      /// thirdID
      /// </summary>
      public static int thirdID
      {
          get
          {
              // The parameter is read once and cached in the static field. -1 marks "not loaded
              // yet". If the stored value converts to a negative number, this test stays true and
              // the parameter is read again on every access.
              if (_thirdID < 0)
                  _thirdID = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("100804","1"));
              return _thirdID;
          }
      }

      /// <summary>
      /// 启动流程
      /// </summary>
      /// <param name="TaskID"></param>
      /// <param name="StepID"></param>
      /// <param name="Title"></param>
      /// <param name="Level"></param>
      /// <param name="RecordID"></param>
      /// <param name="ProcessTag"></param>
      public void DoStartProcess(string TaskID, string StepID, string Title, int Level, int RecordID, int ProcessTag)
      {
          // TaskID must be numeric here, because int.Parse throws on anything else before any
          // message is sent.
          int OA_TaskID = int.Parse(TaskID);
          SolvoZaOAProcess process = new SolvoZaOAProcess();
          string OwnerAccount_Start = string.Empty;
          DateTime? ReceiveAt_Start;
          string ProcessName = "";
          string OwnerAccount;
          DateTime? ReceiveAt;
          DateTime? FinishAt;
          int OA_StepID = PublicFuction.CNullToInt(StepID);
          string NodeName = string.Empty;
          string NextStepID = StepID;
          // There are three phases: announce the task from its BPMInstTasks row, report the first
          // step, then let DoNextStep report every step routed from it. If no task row exists,
          // ProcessStart is skipped, but the later phases still run.
          DataTable dt = GetTaskInfo(TaskID);
          if (dt.Rows.Count > 0)
          {
              ProcessName = dt.Rows[0]["ProcessName"].ToString();
              OwnerAccount_Start = dt.Rows[0]["OwnerAccount"].ToString();
              try
              {
                  // A missing or unparsable CreateAt is replaced by the current time, so
                  // ProcessStart always gets a date.
                  ReceiveAt_Start = Convert.ToDateTime(dt.Rows[0]["CreateAt"].ToString());
              }
              catch
              {
                  ReceiveAt_Start = DateTime.Now;
              }
              process.ProcessStart(OA_TaskID, OA_StepID, ProcessName, Title, Level, OwnerAccount_Start, ReceiveAt_Start.Value,ProcessTag);
          }
          dt.Clear();
          // GetStartStepInfo returns the row with the lowest StepID for the task, which this code
          // treats as the starting step.
          dt = GetStartStepInfo(TaskID);
          if (dt.Rows.Count > 0)
          {
              OwnerAccount = dt.Rows[0]["OwnerAccount"].ToString();
              // ReceiveAt has no fallback, unlike FinishAt. An empty value makes
              // Convert.ToDateTime throw here.
              ReceiveAt = Convert.ToDateTime(dt.Rows[0]["ReceiveAt"].ToString());
              try
              {
                  FinishAt = Convert.ToDateTime(dt.Rows[0]["FinishAt"].ToString());
              }
              catch
              {
                  // A null FinishAt becomes DBNull, whose ToString() is "", and
                  // Convert.ToDateTime("") throws. The catch stores 1900-01-01 as a "not finished"
                  // marker, which the date test below checks for.
                  FinishAt = Convert.ToDateTime("1900-01-01");
              }
              StepID = dt.Rows[0]["StepID"].ToString();
              OA_StepID = int.Parse(StepID);
              // NextStepID is moved to the real first step, so DoNextStep starts routing from
              // there and not from the StepID argument.
              NextStepID = StepID;
              NodeName = dt.Rows[0]["NodeName"].ToString();
              // The recipient account comes from the current web request's session ("EmailID")
              // when set, otherwise from the task owner. This line therefore needs an HttpContext
              // with a session.
              string ToOwnerAccount = (System.Web.HttpContext.Current.Session["EmailID"] != null ? System.Web.HttpContext.Current.Session["EmailID"].ToString() : OwnerAccount_Start);
              process.StepInsert(OA_TaskID, OA_StepID, Title, NodeName, ProcessName, OwnerAccount, ReceiveAt.Value, ToOwnerAccount, ProcessTag);
              // StepFinish is sent only when FinishAt held a real date. For example, a null
              // FinishAt gives "1900-01-01" and is skipped, while 2023-05-04 10:00 would be sent.
              if (FinishAt.Value.ToString("yyyy-MM-dd") != "1900-01-01")
              {
                  process.StepFinish(OA_TaskID, OA_StepID, ProcessName, ToOwnerAccount, FinishAt.Value,ProcessTag);
              }
          }
          DoNextStep(TaskID, NextStepID, ProcessTag);
          // After the start, the linked record is tied to the task. Tags 1 and 3–6 set the
          // Crm_Record status to "2", tag 2 links the complaint day report, and any other tag
          // changes nothing.
          switch (ProcessTag)
          {
              case 1:
                  updateCRMRecord(TaskID, RecordID.ToString(), "2");
                  break;
              case 2:
                  updateComplaintDayReport(TaskID, RecordID.ToString());
                  break;
              case 3:
              case 4:
              case 5:
              case 6:
                  updateCRMRecord(TaskID, RecordID.ToString(), "2");
                  break;
          }
          
      }

      /// <summary>
      /// 非最后一个节点的完成
      /// </summary>
      /// <param name="TaskID"></param>
      /// <param name="StepID"></param>
      /// <param name="ProcessTag"></param>
      public void DoMiddleProcess(string TaskID, string StepID, int ProcessTag)
      {
          int OA_TaskID;
          SolvoZaOAProcess process = new SolvoZaOAProcess();
          string OwnerAccount ;
          DateTime? ReceiveAt;
          DateTime? FinishAt;
          int OA_StepID = int.Parse(StepID);
          string NodeName = string.Empty;
          string NextStepID = StepID;
          // The step row supplies the real TaskID. Callers such as RecedeBack and Jump pass "-1"
          // and rely on this lookup.
          DataTable dt = GetCurrStepInfo(NextStepID);
          if (dt.Rows.Count > 0)
          {

              OwnerAccount = dt.Rows[0]["OwnerAccount"].ToString();
              ReceiveAt = Convert.ToDateTime(dt.Rows[0]["ReceiveAt"].ToString());
              try
              {
                  FinishAt = Convert.ToDateTime(dt.Rows[0]["FinishAt"].ToString());
              }
              catch
              {
                  FinishAt = Convert.ToDateTime("1900-01-01");
              }
              DataRow dr = dt.Rows[0];
              StepID = dt.Rows[0]["StepID"].ToString();
              OA_StepID = int.Parse(StepID);
              NodeName = dt.Rows[0]["NodeName"].ToString();
              // TaskID is replaced only when the row exists. Otherwise DoNextStep below gets the
              // caller's value, possibly "-1".
              TaskID = dt.Rows[0]["TaskID"].ToString();
              OA_TaskID = int.Parse(TaskID);
              string ProcessName = dr["ProcessName"].ToString();

              {
                  // Only a finished step is reported. An unfinished step still continues to
                  // DoNextStep so that its successors are announced.
                  if (FinishAt.Value.ToString("yyyy-MM-dd") != "1900-01-01")
                  {
                      process.StepFinish(OA_TaskID, OA_StepID, ProcessName, OwnerAccount, FinishAt.Value, ProcessTag);
                  }

              }
          }
          // NextStepID was fixed to the StepID argument before the lookup, so routing always
          // continues from the step the caller named.
          DoNextStep(TaskID, NextStepID, ProcessTag);
      }

      /// <summary>
      /// 标记调研结果完成
      /// </summary>
      /// <param name="TaskID"></param>
      /// <param name="StepID"></param>
      /// <param name="ProcessTag">0 = OA，1=投诉单</param>
      /// <returns></returns>
      public ReturnCode DoStepFinish(string TaskID, string StepID, int ProcessTag)
      {
          // This overload sets DoCloseNotExists to false, so an unknown step yields Code -1
          // instead of a finish call.
          return DoStepFinish(TaskID, StepID, ProcessTag, false);
      }

      /// <summary>
      /// 标记调研结果完成
      /// </summary>
      /// <param name="TaskID"></param>
      /// <param name="StepID"></param>
      /// <param name="ProcessTag">0 = OA，1=投诉单</param>
      /// <param name="DoCloseNotExists">审批流中不存在的调研流程是否也调用标记完成</param>
      /// <returns></returns>
      public ReturnCode DoStepFinish(string TaskID, string StepID, int ProcessTag, bool DoCloseNotExists)
      {
          SolvoZaOAProcess process = new SolvoZaOAProcess() ;
          ReturnCode mResult = new ReturnCode();
          // 100 is the result when nothing is sent: either the step is not finished, or no call
          // happens on that path. A StepFinish call replaces it with that call's return value.
          mResult.Code = 100;

          int OA_TaskID;
          string OwnerAccount = string.Empty;
          DateTime? ReceiveAt = null;
          DateTime? FinishAt = null;
          // StepID must be numeric. With DoCloseNotExists and no matching row, this parsed value
          // is the one sent.
          int OA_StepID = int.Parse(StepID);
          string NodeName = string.Empty;
          string CurrStepID = StepID;
          string ProcessName = string.Empty;
          DataTable dt;

          dt = GetCurrStepInfo(CurrStepID);
          // The finish is attempted when the step exists, or when the caller asks to close steps
          // that are missing from the BPM tables.
          if (dt.Rows.Count > 0 || DoCloseNotExists)
          {
              if (dt.Rows.Count > 0)
              {
                  OwnerAccount = dt.Rows[0]["OwnerAccount"].ToString();
                  ReceiveAt = Convert.ToDateTime(dt.Rows[0]["ReceiveAt"].ToString());
                  try
                  {
                      FinishAt = Convert.ToDateTime(dt.Rows[0]["FinishAt"].ToString());
                  }
                  catch
                  {
                      FinishAt = Convert.ToDateTime("1900-01-01");
                  }
                  DataRow dr = dt.Rows[0];
                  StepID = dr["StepID"].ToString();
                  OA_StepID = int.Parse(StepID);
                  NodeName = dr["NodeName"].ToString();
                  TaskID = dr["TaskID"].ToString();
                  OA_TaskID = int.Parse(TaskID);
                  ProcessName = dr["ProcessName"].ToString();
              }
              else
              {
                  // For a missing step, the task ID comes straight from the argument and FinishAt
                  // is now. The finish is therefore always sent, with empty process name and
                  // owner.
                  OA_TaskID = PublicFuction.CNullToInt(TaskID);
                  FinishAt = DateTime.Now;
              }

              if (FinishAt.Value.ToString("yyyy-MM-dd") != "1900-01-01")
              {
                  mResult.Code=process.StepFinish(OA_TaskID, OA_StepID, ProcessName, OwnerAccount, FinishAt.Value, ProcessTag);
              }
          }
          else
          {
              // -1 tells the caller that the step was not found and no close was requested.
              mResult.Code = -1;

          }

          return mResult;
      }

      /// <summary>
      /// 流程结束
      /// </summary>
      /// <param name="TaskID"></param>
      /// <param name="StepID"></param>
      /// <param name="ProcessTag">0 = OA，1=投诉单</param>
      /// <returns></returns>
      public void DoEndProcess(string TaskID, string StepID, int RecordID, int ProcessTag)
      {
          int OA_TaskID =0 ;
          SolvoZaOAProcess process = new SolvoZaOAProcess();
          string OwnerAccount;
          DateTime? ReceiveAt;
          DateTime? FinishAt;
          int OA_StepID = int.Parse(StepID);
          string NodeName = string.Empty;
          string NextStepID = StepID;
          string ProcessName = string.Empty;
          // DoEndProcess first does the same work as DoMiddleProcess for the last step: report it
          // if finished, then route onward. After that it closes the whole task.
          DataTable dt = GetCurrStepInfo(NextStepID);
          if (dt.Rows.Count > 0)
          {
              OwnerAccount = dt.Rows[0]["OwnerAccount"].ToString();
              ReceiveAt = Convert.ToDateTime(dt.Rows[0]["ReceiveAt"].ToString());
              try
              {
                  FinishAt = Convert.ToDateTime(dt.Rows[0]["FinishAt"].ToString());
              }
              catch
              {
                  FinishAt = Convert.ToDateTime("1900-01-01");
              }
              DataRow dr = dt.Rows[0];
              StepID = dt.Rows[0]["StepID"].ToString();
              OA_StepID = int.Parse(StepID);
              NodeName = dt.Rows[0]["NodeName"].ToString();
              TaskID = dt.Rows[0]["TaskID"].ToString();
              OA_TaskID = int.Parse(TaskID);
              ProcessName = dr["ProcessName"].ToString();
              {
                  if (FinishAt.Value.ToString("yyyy-MM-dd") != "1900-01-01")
                  {
                      process.StepFinish(OA_TaskID, OA_StepID, ProcessName, OwnerAccount, FinishAt.Value, ProcessTag);
                  }

              }
          }
          // Any steps routed from the final step are reported before the task is closed, so
          // StepInsert messages come before ProcessFinish.
          DoNextStep(TaskID, NextStepID, ProcessTag);
          //结束流程
          dt.Clear();
          // TaskID here is the one read from the step row when it existed. If the step row was
          // missing, OA_TaskID stays 0 and that is what ProcessFinish receives.
          dt = GetTaskInfo(TaskID);
          if (dt.Rows.Count > 0)
          {
              DateTime? RealFinishAt;
              try
              {
                  RealFinishAt = Convert.ToDateTime(dt.Rows[0]["FinishAt"].ToString());
              }
              catch
              {
                  RealFinishAt = DateTime.Now;
              }
              // Status 1 is passed for a normal end. Reject passes 2 for the same call. A missing
              // task FinishAt falls back to now.
              process.ProcessFinish(OA_TaskID, OA_StepID, ProcessName, RealFinishAt.Value, 1, ProcessTag);
          }

          // At the end, tags 1 and 3–6 move the Crm_Record status to "3". Tag 2 and other tags
          // change nothing.
          switch (ProcessTag)
          {
              case 1:
                  updateCRMRecord(TaskID, RecordID.ToString(), "3");
                  break;
              case 2:
                  break;
              case 3:
              case 4:
              case 5:
              case 6:
                  updateCRMRecord(TaskID, RecordID.ToString(), "3");
                  break;
          }
      }
      //第一点的解决方案处理
      public void DoOtherSave(string stepid)
      {
          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // In one batch, and only for an unfinished step whose process and node names are in
              // the listed sets, the step is stamped finished and a routing row from -1 into it is
              // added. Otherwise the batch changes nothing.
              string sql = @"if (exists (select 1 from BPMInstProcSteps where StepID = @stepid and FinishAt is null and ProcessName in ('投诉处理流程','意见处理单','咨询建议单','信息上报流程' ) and NodeName in ('抄送部门处理','黄色预警','橙色预警','红色预警','领导审阅','抄送部门答复','抄送'))) 
begin 
     update BPMInstProcSteps set FinishAt = getdate() where StepID = @stepid 
     insert into BPMInstRouting(TaskID,FromStepID,ToStepID) 
     select TaskID,-1,StepID from BPMInstProcSteps where StepID = @stepid 
end ";

              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@stepid", SqlDbType.VarChar).Value = stepid;
              sqlcmd.ExecuteNonQuery();
          }
          finally
          {
              Conn.Close();
          }

          //发送环节结束信息到OA
          int ProcessTag = 0;
          // The external notification runs whether or not the SQL above changed a row.
          // DoMiddleProcess then reports the step only if its FinishAt is set.
          if (JudgeSendToThird(stepid, "-1", ref ProcessTag))
          {
              DoMiddleProcess("-1", stepid, ProcessTag);
          }
      }

      /// <summary>
      /// Holds the step IDs that DoNextStep has handled on this instance, mapped to their node
      /// names. Entries are never removed, so each StepID is handled at most once per instance.
      /// This is also what ends recursion when routing loops back.
      /// </summary>
      private Hashtable ht = new Hashtable();
      /// <summary>
      /// 流转到下一步
      /// </summary>
      /// <param name="TaskID"></param>
      /// <param name="CurrStepID"></param>
      /// <param name="ProcessTag">0 = OA，1=投诉单</param>
      public void DoNextStep(string TaskID, string CurrStepID, int ProcessTag)
      {
          string OwnerAccount ;
          DateTime? ReceiveAt;
          DateTime? FinishAt;
          int OA_StepID = int.Parse(CurrStepID);
          string NodeName = string.Empty;
          string StepID = string.Empty;
          string ProcessName = string.Empty;
          string Description = string.Empty;
          string FromOwnerAccount = string.Empty;
          int AutoProcess = 0;
          int HumanStep;
          // Only the task Description is taken here. It becomes the title of every StepInsert, or
          // falls back to the first next step's ProcessName when it is empty.
          DataTable dt = GetTaskInfo(TaskID);
          if (dt.Rows.Count > 0)
          {

              Description = dt.Rows[0]["Description"].ToString();
          }


          DataTable dtNextStepList = new DataTable();
          // These are the rows routed from CurrStepID, joined with the from-step owner
          // (FromOwnerAccount) and the task owner (originAccount).
          dtNextStepList = GetNextStepList(TaskID, CurrStepID);
          for (int i = 0; i < dtNextStepList.Rows.Count; i++)
          {
              try
              {
                  // A delegate (AgentAccount) takes precedence over the step owner. The catch
                  // covers a result set that lacks these columns.
                  if (dtNextStepList.Rows[i]["AgentAccount"] != DBNull.Value)
                  {
                      OwnerAccount = dtNextStepList.Rows[i]["AgentAccount"].ToString();
                  }
                  else
                  {
                      OwnerAccount = dtNextStepList.Rows[i]["OwnerAccount"].ToString();
                  }
              }
              catch
              {
                  OwnerAccount = string.Empty;
              }
              // Bit columns render as "True"/"False", so a lower-case compare turns them into 1/0.
              // A null renders as "" and counts as 0.
              if (dtNextStepList.Rows[i]["HumanStep"].ToString().ToLower() == "true")
              {
                  HumanStep = 1;
              }
              else
              {
                  HumanStep = 0;
              }
              if (dtNextStepList.Rows[i]["AutoProcess"].ToString().ToLower() == "true")
              {
                  AutoProcess = 1;
              }
              else
              {
                  AutoProcess = 0;
              }
              // As in the other methods, ReceiveAt has no fallback, while a missing FinishAt
              // becomes the 1900-01-01 marker.
              ReceiveAt = Convert.ToDateTime(dtNextStepList.Rows[i]["ReceiveAt"].ToString());
              try
              {
                  FinishAt = Convert.ToDateTime(dtNextStepList.Rows[i]["FinishAt"].ToString());
              }
              catch
              {
                  FinishAt = Convert.ToDateTime("1900-01-01");
              }
              DataRow dr = dtNextStepList.Rows[i];
              StepID = dtNextStepList.Rows[i]["StepID"].ToString();
              OA_StepID = int.Parse(StepID);
              NodeName = dtNextStepList.Rows[i]["NodeName"].ToString();
              ProcessName = dr["ProcessName"].ToString();
              // Once Description is non-empty it keeps that value, so the first row's ProcessName
              // fills in for a blank task description for all later rows.
              Description = (string.IsNullOrEmpty(Description) ? ProcessName : Description);
              // A DataRow field is never C# null; DBNull.ToString() gives "". When the left join
              // finds no from-step, the result is therefore "".
              FromOwnerAccount = ((dr["FromOwnerAccount"])!=null?dr["FromOwnerAccount"].ToString():"");
              if (!ht.ContainsKey(StepID))
              {
                  ht.Add(StepID, NodeName);

                  // Steps with no owner, or non-human steps, are not announced. The walk passes
                  // through them to their successors, so the external side only sees human steps
                  // with an owner.
                  if (string.IsNullOrEmpty(OwnerAccount) || HumanStep == 0)
                  {
                      DoNextStep(TaskID, StepID, ProcessTag);
                  }
                  else
                  {
                      SolvoZaOAProcess process = new SolvoZaOAProcess();
                      // The sender is the session "EmailUserID" when a web session provides one,
                      // otherwise the owner of the step this row was routed from.
                      string FromOwnerAccount_New = System.Web.HttpContext.Current.Session["EmailUserID"] != null ? System.Web.HttpContext.Current.Session["EmailUserID"].ToString() : FromOwnerAccount;
                      // When thirdID is 2, the sender is always the task owner (originAccount from
                      // BPMInstTasks), overriding the session and the from-step values.
                      if (thirdID == 2)
                      {
                          FromOwnerAccount_New= dr["originAccount"].ToString();
                      }
                      // TaskID must parse as an integer here.
                      process.StepInsert(int.Parse(TaskID), OA_StepID, Description, NodeName, ProcessName, OwnerAccount, ReceiveAt.Value, FromOwnerAccount_New, ProcessTag);
                      if (FinishAt.Value.ToString("yyyy-MM-dd") != "1900-01-01")
                      {
                          process.StepFinish(int.Parse(TaskID), OA_StepID, ProcessName, FromOwnerAccount_New, FinishAt.Value, ProcessTag);
                      }
                      // Auto-processed human steps are announced and then walked through, so their
                      // successors are reported in the same call.
                      if (AutoProcess == 1)
                      {
                          DoNextStep(TaskID, StepID, ProcessTag);
                      }

                  }
              }
          }
          
                      
      }

      /// <summary>
      /// 驳回
      /// </summary>
      /// <param name="taskid"></param>
      public void Reject(string taskid)
      {
          // IsConnectToOA returns the stored parameter text. Only the exact value "0" stops here,
          // so any other value, even one that is not "1", lets the reject through.
          if (IsConnectToOA() == "0")
              return;
          int procTag = 0;
          // Passing "0" as the step and the real task ID makes GetSerialNum look the serial up by
          // task. procTag receives the tag parsed from it.
          bool b = JudgeSendToThird("0", taskid, ref procTag);
          if (b == false)
              return;
          int OA_TaskID;
          int OA_StepID = 0;
          string ProcessName = string.Empty;
          string NodeName = string.Empty;

          DataTable dt;
          dt = GetTaskInfo(taskid);
          if (dt.Rows.Count > 0)
          {
              DataRow dr = dt.Rows[0];
              ProcessName = dr["ProcessName"].ToString();
              DateTime? FinishAt;
              try
              {
                  FinishAt = Convert.ToDateTime(dt.Rows[0]["FinishAt"].ToString());
              }
              catch
              {
                  FinishAt = DateTime.Now;
              }
              SolvoZaOAProcess process = new SolvoZaOAProcess();
              // The rejection is sent as a ProcessFinish with step 0 and status 2, in contrast to
              // status 1 in DoEndProcess. A missing task FinishAt falls back to now.
              process.ProcessFinish(int.Parse(taskid), OA_StepID, ProcessName, FinishAt.Value, 2, procTag);
          }
      }

      /// <summary>
      /// 撤销后重办
      /// </summary>
      /// <param name="taskid"></param>
      public void RecedeRestart(string taskid)
      {
          if (IsConnectToOA() == "0")
              return;
          int procTag = 0;
          bool b = JudgeSendToThird("0", taskid, ref procTag);
          if (b == false)
              return;
          string OwnerAccount;
          DateTime? ReceiveAt;
          DateTime? FinishAt;
          int OA_StepID = 0;
          string ProcessName = string.Empty;
          string NodeName = string.Empty;

          DataTable dt = new DataTable();
          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // The query finds the latest non-human step of this task whose SelAction marks a
              // recede-restart. It then returns the human steps with an owner that route into that
              // step, so that they are reported finished.
              string sql = @"select * from BPMInstProcSteps 
where StepID in (select FromStepID from BPMInstRouting  
                  where ToStepID in (select top 1 StepID from BPMInstProcSteps  
                                        where TaskID = @taskid  
                                        and SelAction='sysRecedeRestart'  
                                        and HumanStep = 0 order by StepID desc))  
and HumanStep = 1 and OwnerAccount is not null  
";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          // Each of those steps is reported with StepFinish only if its FinishAt holds a real
          // date.
          for (int i = 0; i < dt.Rows.Count; i++)
          {
              try
              {
                  OwnerAccount = dt.Rows[i]["OwnerAccount"].ToString();
              }
              catch
              {
                  OwnerAccount = string.Empty;
              }
              ReceiveAt = Convert.ToDateTime(dt.Rows[i]["ReceiveAt"].ToString());
              try
              {
                  FinishAt = Convert.ToDateTime(dt.Rows[i]["FinishAt"].ToString());
              }
              catch
              {
                  FinishAt = Convert.ToDateTime("1900-01-01");
              }
              DataRow dr = dt.Rows[0];
              string StepID = dt.Rows[i]["StepID"].ToString();
              OA_StepID = int.Parse(StepID);
              NodeName = dt.Rows[i]["NodeName"].ToString();
              SolvoZaOAProcess process = new SolvoZaOAProcess();
              ProcessName = dr["ProcessName"].ToString();
              if (FinishAt.Value.ToString("yyyy-MM-dd") != "1900-01-01")
              {
                  process.StepFinish(int.Parse(taskid), OA_StepID, ProcessName, OwnerAccount, FinishAt.Value,procTag);
              }
          }

          try
          {
              dt.Clear();
              // The connection closed above is reopened; a closed SqlConnection can be opened
              // again. dt.Clear() drops the old rows before the same table is filled with the
              // restart step ID.
              Conn.Open();
              string sql = @"select top 1  StepID from BPMInstProcSteps   
where TaskID = @taskid  
and SelAction='sysRecedeRestart'  
and HumanStep = 0 order by StepID desc  
";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          //发送到下一个环节
          if (dt.Rows.Count > 0)
          {
              // Routing continues from the newest restart step, so the steps it leads to are
              // announced again through DoNextStep.
              string NextStepID = dt.Rows[0]["StepID"].ToString();
              DoNextStep(taskid, NextStepID, procTag);
          }
      }

      /// <summary>
      /// 撤回后重办
      /// </summary>
      /// <param name="fromstepid"></param>
      public void RecedeBack(string fromstepid)
      {
          if (IsConnectToOA() == "0")
              return;
          int ProcessTag = 0;
          // The serial is looked up by step ("-1" as task), and DoMiddleProcess resolves the task
          // ID from the step row.
          if (JudgeSendToThird(fromstepid, "-1", ref ProcessTag))
          {
              DoMiddleProcess("-1", fromstepid, ProcessTag);
          }
      }

      /// <summary>
      /// 回退后重办
      /// </summary>
      /// <param name="fromStepIds"></param>
      public void Jump(int[] fromStepIds)
      {
          if (IsConnectToOA() == "0")
              return;

          // The tag is shared across iterations. Each JudgeSendToThird call that parses a serial
          // overwrites it, while the thirdID 2–5 path returns true and leaves it as it is.
          int OA_ProcessTag = 0;
          foreach (int fromStepId in fromStepIds)
          {
              //发送到下一步环节.
              if (JudgeSendToThird(fromStepId.ToString(), "-1", ref OA_ProcessTag))
              {
                  // Each step is handled separately: reported finished if it has a FinishAt, then
                  // followed by DoNextStep.
                  DoMiddleProcess("-1", fromStepId.ToString(), OA_ProcessTag);
              }
          }
      }

      /// <summary>
      /// 删除流程
      /// </summary>
      /// <param name="taskid"></param>
      public void TaskDelete(string taskid)
      {
          int procTag = 0;
          // The serial check comes before the OA check. A task whose serial does not yield a tag
          // is left alone completely, including its CRM record.
          bool b = JudgeSendToThird("0", taskid, ref procTag);
          if (b == false)
              return;
          // The external delete is sent only when the parameter is exactly "1". The CRM reset
          // below runs regardless.
          if (IsConnectToOA() == "1")
          {
              DataTable dt = GetTaskInfo(taskid);
              string ProcessName = dt.Rows.Count > 0 ? dt.Rows[0]["ProcessName"].ToString() : string.Empty;

              SolvoZaOAProcess process = new SolvoZaOAProcess();

              process.ProcessDelete(int.Parse(taskid), ProcessName, procTag);
          }

          // Only tags 1 and 3 clear the CRM link: status "0" and TaskID "0". When GetRecordID
          // finds no record it returns "", and updateCRMRecord then does nothing.
          if (procTag == 1 || procTag == 3)
          {
              string RecordID = GetRecordID(PublicFuction.CNullToInt(taskid), procTag);
              updateCRMRecord("0", RecordID, "0");
          }
      }

      /// <summary>
      /// 结束流程
      /// </summary>
      /// <param name="taskid"></param>
      /// <param name="stepid"></param>
      /// <param name="ProcessFlag"></param>
      public void DoTaskFinish(string taskid,string stepid,int ProcessFlag)
      {
          // Only flags 1 and 3 do any work; for every other flag the method returns without a
          // query or a call.
          if (ProcessFlag == 1 || ProcessFlag == 3)
          {
              DataTable dtCRM = new DataTable();
              string ConnectionString = GetBPMConnectionString();
              SqlConnection Conn = new SqlConnection(ConnectionString);
              try
              {
                  Conn.Open();
                  string sql = string.Empty;
                  if (ProcessFlag == 1)
                  {
                      sql = "select RecordID from BPM_投诉处理单 where TaskID = @taskid";
                  }else if (ProcessFlag ==3)
                  {
                      sql = "select RecordID from BPM_AdviceForm where TaskID = @taskid";
                  }else if(ProcessFlag ==4)
                  {
                      sql = "select RecordID from BPM_Consult where TaskID = @taskid";
                  }else if(ProcessFlag ==5)
                  {
                      sql = "select RecordID from BPM_OtherHandle where TaskID = @taskid";
                  }else if(ProcessFlag ==6)
                  {
                      sql = "select RecordID from BPM_CommentsHandle where TaskID = @taskid";
                  }
                  SqlCommand sqlcmd = new SqlCommand(sql, Conn);
                  sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
                  SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
                  adapter.Fill(dtCRM);
              }
              finally
              {
                  Conn.Close();
              }
              string RecordID = string.Empty;
              // Nothing is sent unless a form row links this task to a record.
              if (dtCRM.Rows.Count > 0)
              {
                  try
                  {
                      RecordID = dtCRM.Rows[0]["RecordID"].ToString();
                  }
                  catch
                  {
                      RecordID = "";
                  }
                  DateTime? FinishAt;
                  SolvoZaOAProcess process = new SolvoZaOAProcess();
                  DataTable dt = GetTaskInfo(taskid);
                  if (dtCRM.Rows.Count > 0)
                  {

                      try
                      {
                          FinishAt = Convert.ToDateTime(dt.Rows[0]["FinishAt"].ToString());
                      }
                      catch
                      {
                          FinishAt = DateTime.Now;
                      }
                      string ProcessName = dtCRM.Rows.Count > 0 ? dt.Rows[0]["ProcessName"].ToString() : string.Empty;

                      // The task is closed with status 1, the same status DoEndProcess sends.
                      // CNullToInt turns the string IDs into the integers the service expects.
                      process.ProcessFinish(PublicFuction.CNullToInt(taskid), PublicFuction.CNullToInt(stepid), ProcessName, FinishAt.Value, 1, ProcessFlag);
                  }
                  // After the close, the linked Crm_Record is moved to status "3", as in
                  // DoEndProcess.
                  switch (ProcessFlag)
                  {
                      case 1:
                          updateCRMRecord(taskid, RecordID.ToString(), "3");
                          break;
                      case 2:
                          break;
                      case 3:
                      case 4:
                      case 5:
                      case 6:
                          updateCRMRecord(taskid, RecordID.ToString(), "3");
                          break;
                  }
              }
              return;
          }
      }

      /// <summary>
      /// 回退后重办
      /// </summary>
      /// <param name="taskid"></param>
      public void PickBackRestart(string taskid)
      {
          if (IsConnectToOA() == "0")
              return;
          int procTag = 0;
          bool b = JudgeSendToThird("0", taskid, ref procTag);
          if (b == false)
              return;
          string OwnerAccount;
          DateTime? ReceiveAt;
          DateTime? FinishAt;
          int OA_StepID = 0;
          string NodeName = string.Empty;

          DataTable dt = new DataTable();
          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // This is the same pattern as RecedeRestart, keyed on the pick-back-restart action.
              // Here ProcessName is read from each row in the loop.
              string sql = @"select * from BPMInstProcSteps 
where StepID in (select FromStepID from BPMInstRouting  
                  where ToStepID in (select top 1 StepID from BPMInstProcSteps  
                                        where TaskID = @taskid  
                                        and SelAction='sysPickBackRestart'  
                                        and HumanStep = 0 order by StepID desc))  
and HumanStep = 1 and OwnerAccount is not null  
";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          for (int i = 0; i < dt.Rows.Count; i++)
          {
              try
              {
                  OwnerAccount = dt.Rows[i]["OwnerAccount"].ToString();
              }
              catch
              {
                  OwnerAccount = string.Empty;
              }
              ReceiveAt = Convert.ToDateTime(dt.Rows[i]["ReceiveAt"].ToString());
              try
              {
                  FinishAt = Convert.ToDateTime(dt.Rows[i]["FinishAt"].ToString());
              }
              catch
              {
                  FinishAt = Convert.ToDateTime("1900-01-01");
              }
              string ProcessName = dt.Rows[i]["ProcessName"].ToString();
              string StepID = dt.Rows[i]["StepID"].ToString();
              OA_StepID = int.Parse(StepID);
              NodeName = dt.Rows[i]["NodeName"].ToString();
              SolvoZaOAProcess process = new SolvoZaOAProcess();

              if (FinishAt.Value.ToString("yyyy-MM-dd") != "1900-01-01")
              {
                  process.StepFinish(int.Parse(taskid), OA_StepID, ProcessName, OwnerAccount, FinishAt.Value, procTag);
              }
          }

          // The second query fetches the newest pick-back restart step, and DoNextStep announces
          // what it routes to.
          try
          {
              dt.Clear();
              Conn.Open();
              string sql = @"select top 1  StepID from BPMInstProcSteps   
where TaskID = @taskid  
and SelAction='sysPickBackRestart'  
and HumanStep = 0 order by StepID desc  
";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          //发送到下一步环节
          if (dt.Rows.Count > 0)
          {
              string NextStepID = dt.Rows[0]["StepID"].ToString();
              DoNextStep(taskid, NextStepID, procTag);
          }
      }

      /// <summary>
      /// 指派主办人( 无需处理 )
      /// </summary>
      /// <param name="stepID"></param>
      /// <returns></returns>
      public bool AssignOwner(int stepID)
      {
          // 更新指派子流程第一个环节收到时间
          UpdateAssignOwnerStepReceiveAt(stepID);
          // The receive-time update runs first, so DoNextStep reads the new ReceiveAt of the
          // assigned steps and sends that to StepInsert.
          bool StatusResult = FinishCuurStepAndDoNextStep(stepID);

          return StatusResult;
      }

      public bool Transfer(int stepID)
      {

          // Transfer does the same as AssignOwner without resetting ReceiveAt on the following
          // steps.
          bool StatusResult = FinishCuurStepAndDoNextStep(stepID);

          return StatusResult;
          
      }

      /// <summary>
      /// 完成(通过/不通过)
      /// </summary>
      /// <param name="taskId"></param>
      /// <param name="stepId"></param>
      /// <param name="isFinish">是否完成</param>
      public bool Approve(int taskId, int stepId, bool isFinish)
      {
          // The method always returns true. Returning early here means a parameter value of "0"
          // skips all external calls.
          if (IsConnectToOA() == "0")
              return true;
          int OA_ProcessTag = 0;
          if (JudgeSendToThird(stepId.ToString(), "-1", ref OA_ProcessTag))
          {
              //预警确认阅读
              if (!isFinish)
              {
                  // A step that does not end the task is reported and routed onward.
                  DoMiddleProcess(taskId.ToString(), stepId.ToString(),OA_ProcessTag);
              }
              else
              {
                  // When the task finishes, the record ID is looked up from the form table for the
                  // tag. CNullToInt turns the string into the int that DoEndProcess needs for its
                  // CRM update.
                  string RecordId = GetRecordID(taskId,OA_ProcessTag);
                  int iRecordId = PublicFuction.CNullToInt(RecordId);
                  
                  DoEndProcess(taskId.ToString(), stepId.ToString(), iRecordId, OA_ProcessTag);
              }
          }
          return true;
      }
      /// <summary>
      /// 获取流程对应的单据ID
      /// </summary>
      /// <param name="taskId"></param>
      /// <param name="ProcessTag"></param>
      /// <returns></returns>
      private string GetRecordID(int taskId, int ProcessTag)
      {
          string recordId = "";
          DataTable dt = new DataTable();
          string sql = string.Empty;
          // Each tag reads RecordID from its own form table. Tag 2 and any tag outside 1 and 3–6
          // leave sql empty, and the method returns "" without a query.
          if (ProcessTag == 1)
          {
              sql = "select RecordID from BPM_投诉处理单 where TaskID = @taskid";
          }
          else if (ProcessTag == 3)
          {
              sql = "select RecordID from BPM_AdviceForm where TaskID = @taskid";
          }
          else if (ProcessTag == 4)
          {
              sql = "select RecordID from BPM_Consult where TaskID = @taskid";
          }
          else if (ProcessTag == 5)
          {
              sql = "select RecordID from BPM_OtherHandle where TaskID = @taskid";
          }
          else if (ProcessTag == 6)
          {
              sql = "select RecordID from BPM_CommentsHandle where TaskID = @taskid";
          }


          // An empty result or an unsupported tag both give "", which updateCRMRecord treats as
          // "no record".
          if (!string.IsNullOrEmpty(sql))
          {
              string ConnectionString = GetBPMConnectionString();
              SqlConnection Conn = new SqlConnection(ConnectionString);
              try
              {
                  Conn.Open();
                  SqlCommand sqlcmd = new SqlCommand(sql, Conn);
                  sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskId;
                  SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
                  adapter.Fill(dt);
                  if (dt.Rows.Count > 0)
                  {
                      try
                      {
                          recordId = dt.Rows[0]["RecordID"].ToString();
                      }
                      catch
                      {
                          recordId = "";
                      }
                  }
              }
              finally
              {
                  Conn.Close();
              }
          }
          return recordId;
      }
      /// <summary>
      /// 完成当前环节并发往下一步(通过/不通过)
      /// </summary>
      private bool FinishCuurStepAndDoNextStep(int stepID)
      {
          // true means "nothing to do or done". false is returned only when the step lookup does
          // not find exactly one row.
          if (IsConnectToOA() == "0")
              return true;

          int OA_ProcessTag = 0;
          if (JudgeSendToThird(stepID.ToString(), "-1", ref OA_ProcessTag))
          {
              // 得到taskid和完成时间

              DataTable dt = new DataTable();
              SqlConnection DbConn = new SqlConnection(GetBPMConnectionString());

              string sql = "select * from BPMInstProcSteps where StepID=@StepID";
              ParameterList pl = new ParameterList();
              pl.addParameter("@StepID", SqlDbType.Int, 0, stepID);
              // The row gives the task ID, owner and FinishAt that the finish message and the
              // routing walk need.
              DataSource.Query(DbConn, sql, pl, dt);
              // 完成当前步骤
              if (dt.Rows.Count == 1)
              {
                  int OA_taskID = PublicFuction.CNullToInt(dt.Rows[0]["TaskID"]);
                  DateTime dtFinishTime = PublicFuction.CNullToDate(dt.Rows[0]["FinishAt"]);
                  string OwnerAccount = dt.Rows[0]["OwnerAccount"].ToString();
                  string ProcessName = dt.Rows[0]["ProcessName"].ToString();
                  SolvoZaOAProcess process = new SolvoZaOAProcess();
                  // A task ID of 0 or below (for example a TaskID that CNullToInt cannot convert)
                  // skips StepFinish. DoNextStep below still runs with that value.
                  if (OA_taskID > 0)
                  {
                      process.StepFinish(OA_taskID, stepID, ProcessName, OwnerAccount, dtFinishTime, OA_ProcessTag);
                  }
                  DoNextStep(OA_taskID.ToString(), stepID.ToString(), OA_ProcessTag);
              }
              else
              {
                  // Zero or several rows for one StepID end here without any external call.
                  return false;
              }
          }
          return true;
      }

      /// <summary>
      /// 交接任务
      /// </summary>
      /// <param name="stepId">当前步骤ID</param>
      /// <param name="memberFullName">待接收人的全路径</param>
      /// <returns></returns>
      public string TaskHandover(int stepId, string memberFullName)
      {
          DataTable dtResult = new DataTable();
          ParameterList pl = new ParameterList();
          // The account is the text after the last "/". For "A/B-C/u01", the last "/" is at index
          // 5, so Substring(6, 9 - 5 - 1) gives "u01".
          string toAccount = memberFullName.Substring(memberFullName.LastIndexOf("/") + 1, memberFullName.Length - memberFullName.LastIndexOf("/") - 1);
          string opRes = string.Empty;
          COSystemLib.Log.ILogger logger = new COSystemLib.Log.DBLogger();
          try
          {
              pl.addParameter("@StepID", SqlDbType.BigInt, 0, stepId);
              pl.addParameter("@toAccount", SqlDbType.VarChar, 0, toAccount);
              pl.addParameter("@handlerAccount", SqlDbType.VarChar, 0, COSystemLib.Ado.SystemUsers.Account);
              // The text between the last "-" and the last "/" is removed. For "A/B-C/u01" that is
              // Remove(3, 2), giving "A/B/u01". With no "-", or a "-" after the last "/", Remove
              // throws, and the catch below returns that message.
              pl.addParameter("@MemberFullName", SqlDbType.VarChar, 0, memberFullName.Remove(memberFullName.LastIndexOf("-"), memberFullName.LastIndexOf("/") - memberFullName.LastIndexOf("-")));
              DataSource.RunProc("Proc_HandoverTransfer", pl, dtResult);
              if (dtResult != null && dtResult.Rows.Count > 0)
              {
                  opRes= PublicFuction.CNullToStr(dtResult.Rows[0][0]);
              }
          }
          catch (Exception ex)
          {
              // Errors reach the caller as the exception message text, so the return value is
              // either the procedure's first result cell, "" when there is none, or an error
              // message.
              return ex.Message;
          }
          return opRes;
      }

      /// <summary>
      /// 自动修改投诉超时的环节
      /// </summary>
      public static void AutoComplaintUpgrade()
      {
          string UserAccount;
          DateTime? ReceiveDate;
          string StepName = string.Empty;
          string StepID = string.Empty;
          string TaskID = string.Empty;
          int procTag = 1;

          DataTable dt = new DataTable();
          // The upgrade procedure runs on every call, whether or not OA is connected. Only the
          // notifications below depend on the parameter.
          DataSource.RunProc("BPM_ComplaintUpgrade", null, dt);

          // This check and TaskDelete need the value to be exactly "1", while the other entry
          // points only return on "0".
          if (IsConnectToOA() == "1")
          {
              // Department users are synchronised first, before any upgraded step is announced for
              // a user.
              new SolvoZaOAOrg().SynDepartmentUsers("1");
              for (int i = 0; i < dt.Rows.Count; i++)
              {
                  try
                  {
                      UserAccount = dt.Rows[i]["UserAccount"].ToString();
                  }
                  catch
                  {
                      UserAccount = string.Empty;
                  }
                  ReceiveDate = Convert.ToDateTime(dt.Rows[i]["ReceiveDate"].ToString());
                  TaskID = dt.Rows[i]["TaskID"].ToString();
                  StepID = dt.Rows[i]["StepID"].ToString();
                  StepName = dt.Rows[i]["StepName"].ToString();
                  // A new instance is needed because this method is static and GetTaskInfo is an
                  // instance method.
                  DataTable dttask = new HandleMinoFenOA().GetTaskInfo(TaskID);
                  string ProcessName = string.Empty;
                  string Description = string.Empty;
                  if (dttask.Rows.Count > 0)
                  {
                      // ProcessName comes from the task's ProcessName column and falls back to
                      // Description when it is empty.
                      ProcessName = dttask.Rows[0]["ProcessName"].ToString();
                      Description = dttask.Rows[0]["Description"].ToString();
                      ProcessName = (string.IsNullOrEmpty(ProcessName) ? Description : ProcessName);
                  }
                  SolvoZaOAProcess process = new SolvoZaOAProcess();
                  string FromOwnerAccount = "";
                  // Every upgraded step is sent with tag 1 and an empty sender account. TaskID and
                  // StepID from the procedure must be numeric.
                  process.StepInsert(int.Parse(TaskID), int.Parse(StepID), Description, StepName, ProcessName, UserAccount, ReceiveDate.Value, FromOwnerAccount, procTag);

              }
          }
      }

      /// <summary>
      /// 获取是否向OA发送数据的标识
      /// 0 = 否
      /// 1 = 是
      /// </summary>
      /// <returns></returns>
      public static string IsConnectToOA()
      {
          string Result = string.Empty;
          // The first matching row's ParamValue is returned as text, with no conversion.
          string sql = "select * from System_ParamValue where ParamTypeID='90100580' and ParamValueID = '3'";
          DataTable dt = new DataTable();
          DataSource.Query(sql, null, dt);
          if (dt != null && dt.Rows.Count > 0)
          {
              Result = dt.Rows[0]["ParamValue"].ToString();
          }
          else
          {
              // A missing parameter counts as "0", so the default is to send nothing for the
              // checks that test for "0".
              Result = "0";
          }
          return Result;
      }

      /// <summary>
      /// 获取流程信息
      /// </summary>
      /// <param name="taskid"></param>
      /// <returns></returns>
      public DataTable GetTaskInfo(string taskid)
      {
          DataTable dt = new DataTable();


          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // This returns all columns of the task. Callers read ProcessName, OwnerAccount,
              // CreateAt, FinishAt and Description from row 0.
              string sql = @"select * from  dbo.BPMInstTasks where taskid = @taskid";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          return dt;
      }

      /// <summary>
      /// 获取流程中发起人的步骤数据
      /// </summary>
      /// <param name="taskid"></param>
      /// <returns></returns>
      public DataTable GetStartStepInfo(string taskid)
      {
          DataTable dt = new DataTable();


          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // The lowest StepID of the task is taken as its first step.
              string sql = @"select top 1  * from BPMInstProcSteps where taskid = @taskid order by StepID";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          return dt;
      }

      /// <summary>
      /// 获取流程中步骤数据
      /// </summary>
      /// <param name="taskid"></param>
      /// <returns></returns>
      public DataTable GetStepList(int taskid)
      {
          DataTable dt = new DataTable();


          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // The newest step comes first because of the descending StepID order.
              string sql = @"select * from BPMInstProcSteps where taskid = @taskid order by StepID Desc";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          return dt;
      }

      /// <summary>
      /// 获取指定流程步骤的下一步环节数据
      /// </summary>
      /// <param name="taskid"></param>
      /// <param name="stepid"></param>
      /// <returns></returns>
      public DataTable GetNextStepList(string taskid, string stepid)
      {
          DataTable dt = new DataTable();


          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // Every step routed from @stepid is returned. FromOwnerAccount is the owner of the
              // routing's source step and originAccount is the task owner. The left joins leave
              // them null when no match exists.
              string sql = @"select d.OwnerAccount as originAccount,c.OwnerAccount as FromOwnerAccount,a.* from BPMInstProcSteps a 
inner join BPMInstRouting b on a.StepID = b.ToStepID 
left join BPMInstProcSteps c on c.StepID = b.FromStepID 
LEFT JOIN BPMInstTasks D ON A.TaskID=D.TaskID 
where b.taskid =@taskid and b.FromStepID = @stepid 
";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
              sqlcmd.Parameters.Add("@stepid", SqlDbType.VarChar).Value = stepid;
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          return dt;
      }

      /// <summary>
      /// 获取流程中指定步骤数据
      /// </summary>
      /// <param name="stepid"></param>
      /// <returns></returns>
      public DataTable GetCurrStepInfo(string stepid)
      {
          DataTable dt = new DataTable();


          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // This returns all columns of the step, including TaskID, so callers can work from a
              // step ID alone.
              string sql = @"select * from BPMInstProcSteps where stepid = @stepid";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@stepid", SqlDbType.VarChar).Value = stepid;
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          return dt;
      }

      /// <summary>
      /// 获取序列号
      /// </summary>
      /// <param name="stepid"></param>
      /// <param name="taskid"></param>
      public string GetSerialNum(string stepid, string taskid)
      {
          string reString = "";
          DataTable dt = new DataTable();
          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              string sql = string.Empty;
              SqlCommand sqlcmd = new SqlCommand();
              sqlcmd.Connection = Conn;
              // "-1" as task means "look up by step". Any other value, including "0", is used as
              // the task ID and the stepid is ignored.
              if (taskid !="-1")
              {
                  sql = @"select SerialNum from BPMInstTasks where taskid = @taskid";
                  sqlcmd.CommandText = sql;
                  sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = taskid;
              }
              else
              {
                  sql = @"select a.SerialNum from BPMInstTasks a 
inner join BPMInstProcSteps b on a.taskid = b.taskid 
where b.StepID = @stepid ";
                  sqlcmd.CommandText = sql;
                  sqlcmd.Parameters.Add("@stepid", SqlDbType.VarChar).Value = stepid;
              }
              SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
              adapter.Fill(dt);
          }
          finally
          {
              Conn.Close();
          }
          // An unknown task or step gives "", which JudgeSendToThird then rejects because its
          // length is not above 4.
          if (dt.Rows.Count > 0)
          {
              try
              {
                  reString = dt.Rows[0]["SerialNum"].ToString();
              }
              catch
              {
                  reString = "";
              }
          }
          return reString;
      }

      public bool JudgeSendToThird(string stepid, string taskid, ref int ProcessTag)
      {
          // For thirdID 2, 3, 4 or 5, every task passes, and ProcessTag keeps whatever value the
          // caller passed in.
          if (thirdID == 2||thirdID==3||thirdID == 4 || thirdID == 5)
              return true;
          string sn = GetSerialNum(stepid, taskid);
          // The serial must be longer than 4 characters and start with "TT" in any case. The tag
          // is read from the characters that follow.
          if (sn.Length > 4 && sn.Substring(0, 2).ToUpper()=="TT")
          {
              try
              {
                  // Two digits are tried first, then one. For example, "TT01..." gives 1.
                  // "TT3A..." fails the two-character parse and gives 3 from "3". "TTAB..." makes
                  // int.Parse throw, so the catch sets 0.
                  if(!int.TryParse(sn.Substring(2,2).ToString(),out ProcessTag))
                  {
                      ProcessTag = int.Parse(sn.Substring(2, 1).ToString());
                  }
                  
              }
              catch
              {
                  ProcessTag = 0;
              }
              // A tag of 0, whether parsed or forced by the catch, means the task is not sent.
              if (ProcessTag == 0)
              {
                  return false;
              }
          }
          else
          {
              return false;
          }
          return true;
      }

      public void updateCRMRecord(string taskid, string recordid, string status)
      {
          // "0" and "" both mean "no record" and skip the update. That is why GetRecordID's ""
          // fallback is harmless here.
          if (recordid != "0" && recordid != "")
          {
              string sql = "update Crm_Record set status=@status,TaskID = @taskid where ID = @recordid";
              ParameterList pl = new ParameterList();
              pl.addParameter("@status", status);
              pl.addParameter("@taskid", taskid);
              pl.addParameter("@recordid", recordid);
              DataTable dt = new DataTable();
              try
              {
                  DataSource.Execute(sql, pl);
              }
              finally
              {
                  
              }
          }
      }

      public void updateComplaintDayReport(string taskid, string recordid)
      {
          // Only "0" is skipped here; an empty recordid still runs the update.
          if (recordid != "0")
          {
              string sql = "update SR_ComplaintDayReport set TaskID = @taskid where ID = @recordid";
              ParameterList pl = new ParameterList();
              pl.addParameter("@taskid", taskid);
              pl.addParameter("@recordid", recordid);
              DataTable dt = new DataTable();
              try
              {
                  DataSource.Execute(sql, pl);
              }
              finally
              {

              }
          }
      }

      public void DoWorkContactSign(string stepid)
      {
          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // For a step with the given process and node names, the batch checks whether the
              // step it routes to also has incoming routes from other real steps (not this step
              // and not -1). If so, it copies that target row with ReceiveAt set to now and points
              // this step's routing at the copy's new identity.
              string sql = @"if (exists (select 1 from BPMInstProcSteps where StepID = @stepid and ProcessName = '工作联系单' and NodeName = '签收回复' )) 
begin 
     if (exists (select * from BPMInstRouting where ToStepID in (select ToStepID from BPMInstRouting where FromStepID = @stepid ) and FromStepID <> @stepid and FromStepID <> -1  )) 
     begin 
         declare @ReturnStepID int  
         insert into BPMInstProcSteps(TaskID,ProcessName,NodeName,OwnerPositionID,OwnerAccount,ReceiveAt,SelAction,Share,Memo,HumanStep,AgentAccount,HandlerAccount) 
         select TaskID,ProcessName,NodeName,OwnerPositionID,OwnerAccount,getdate(),SelAction,Share,Memo,HumanStep,AgentAccount,HandlerAccount from BPMInstProcSteps 
         where StepID in (select top 1 ToStepID from BPMInstRouting where FromStepID = @stepid) 
         set @ReturnStepID = SCOPE_IDENTITY() 
         update BPMInstRouting set ToStepID = @ReturnStepID where FromStepID = @stepid  
     end  
end ";
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@stepid", SqlDbType.VarChar).Value = stepid;
              sqlcmd.ExecuteNonQuery();
          }
          finally
          {
              Conn.Close();
          }
      }

      public void DoWorkContactCarbonCopy(string stepid)
      {
          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // This is the same finish-and-route batch as DoOtherSave, limited to one process and
              // node. It does not notify the external service.
              string sql = @"if (exists (select 1 from BPMInstProcSteps where StepID = @stepid and FinishAt is null and ProcessName ='工作联系单' and NodeName ='抄送部门处理')) 
begin 
     update BPMInstProcSteps set FinishAt = getdate() where StepID = @stepid 
     insert into BPMInstRouting(TaskID,FromStepID,ToStepID) 
     select TaskID,-1,StepID from BPMInstProcSteps where StepID = @stepid 
end ";

              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@stepid", SqlDbType.VarChar).Value = stepid;
              sqlcmd.ExecuteNonQuery();
          }
          finally
          {
              Conn.Close();
          }
      }

      public void DoUpLoadFile(string guid, string storepath,string fileName,string userid,string username)
      {
          string ConnectionString = GetBPMConnectionString();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // A row is inserted only when no row has the same guid, storepath and file name, so
              // repeated uploads of the same file add nothing. Null arguments are stored as "".
              string sql = "if not exists(select 1 from BPM_SysFiles where Guid = @guid and storepath = @storepath and fileName= @fileName)\r\nbegin \r\n     insert into BPM_SysFiles(Guid,Storepath,FileName,UserID,UserName) \r\n     values(@guid,@storepath,@fileName,@userid,@username) \r\nend \r\n"; 
              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@guid", SqlDbType.VarChar).Value = guid ?? "";
              sqlcmd.Parameters.Add("@storepath", SqlDbType.VarChar).Value = storepath ?? "";
              sqlcmd.Parameters.Add("@fileName", SqlDbType.VarChar).Value = fileName ?? "";
              sqlcmd.Parameters.Add("@userid", SqlDbType.VarChar).Value = userid ?? "";
              sqlcmd.Parameters.Add("@username", SqlDbType.VarChar).Value = username ?? "";
              sqlcmd.ExecuteNonQuery();
          }
          finally
          {
              Conn.Close();
          }
      }

      public void DoUpDateFile(string guid,string taskid,string stepid,string DraftGuid,string SN)
      {
          string ConnectionString = GetBPMConnectionString();
          DataTable dt = new DataTable() ;
          SqlConnection Conn = new SqlConnection(ConnectionString);
          string TaskID = string.Empty;
          // An empty guid does nothing.
          if (guid.Length==0)
          {
              
          }
          else
          {
              // "-1" as task means the task is resolved from the step. If that lookup finds
              // nothing, TaskID stays "".
              if (taskid!="-1")
              {
                 TaskID = taskid;
              }
              else
              {
                  try
                  {
                      Conn.Open();
                      SqlCommand sqlcmd = new SqlCommand();
                      sqlcmd.Connection = Conn;
                      string sql = @"select TaskID from BPMInstProcSteps  
where StepID = @stepid ";
                      sqlcmd.CommandText = sql;
                      sqlcmd.Parameters.Add("@stepid", SqlDbType.VarChar).Value = stepid;
                      SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
                      adapter.Fill(dt);
                      if (dt.Rows.Count > 0)
                      {
                          try
                          {
                              TaskID = dt.Rows[0]["TaskID"].ToString();
                          }
                          catch
                          {
                              TaskID = "";
                          }
                      }
                  }
                  finally
                  {
                      Conn.Close();
                  }
              }
                  try
                  {
                      string sql = string.Empty;
                      Conn.Open();
                      // With a task, files under either guid or the draft guid are linked to it.
                      // Without a task, files under guid are re-keyed to SN instead.
                      if(TaskID.Length>0)
                      sql = "update BPM_SysFiles set TaskID = @taskid where guid = @guid or guid = @draftguid \r\n";
                      else
                      sql = "update BPM_SysFiles set guid = @sn where guid = @guid \r\n"; 

                      SqlCommand sqlcmd = new SqlCommand();
                      sqlcmd.Connection = Conn;
                      sqlcmd.CommandText = sql;
                      sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = TaskID;
                      sqlcmd.Parameters.Add("@guid", SqlDbType.VarChar).Value = guid;
                      sqlcmd.Parameters.Add("@draftguid", SqlDbType.VarChar).Value = DraftGuid ?? "";
                      sqlcmd.Parameters.Add("@sn", SqlDbType.VarChar).Value = SN ?? "";
                      sqlcmd.ExecuteNonQuery();
                  }
                  finally
                  {
                      Conn.Close();
                  }
              }

      }

      public void DoDeleteFile( string DeleteAttachList, string taskid, string stepid)
      {
          string ConnectionString = GetBPMConnectionString();
          DataTable dt = new DataTable();
          SqlConnection Conn = new SqlConnection(ConnectionString);
          string TaskID = string.Empty;
          // An empty list deletes nothing.
          if (DeleteAttachList.Length == 0)
          {

          }
          else
          {
              if (taskid != "-1")
              {
                  TaskID = taskid;
              }
              else
              {
                  try
                  {
                      Conn.Open();
                      SqlCommand sqlcmd = new SqlCommand();
                      sqlcmd.Connection = Conn;
                      string sql = @"select TaskID from BPMInstProcSteps  
where StepID = @stepid ";
                      sqlcmd.CommandText = sql;
                      sqlcmd.Parameters.Add("@stepid", SqlDbType.VarChar).Value = stepid;
                      SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd);
                      adapter.Fill(dt);
                      if (dt.Rows.Count > 0)
                      {
                          try
                          {
                              TaskID = dt.Rows[0]["TaskID"].ToString();
                          }
                          catch
                          {
                              TaskID = "";
                          }
                      }
                  }
                  finally
                  {
                      Conn.Close();
                  }
              }
              try
              {
                  Conn.Open();
                  // Entries are separated by ";". Each is either "fileid" or "storepath\fileid".
                  // For "p1\f1.doc;f2.txt", entry 0 has storepath "p1" and filename "f1.doc", and
                  // entry 1 has storepath "" and filename "f2.txt".
                  string[] r_Attach = DeleteAttachList.Split(';');
                  string sql = string.Empty;
                  SqlCommand sqlcmd = new SqlCommand();
                  sqlcmd.Connection = Conn;
                  sqlcmd.Parameters.Add("@taskid", SqlDbType.VarChar).Value = TaskID;
                  for (int i = 0; i < r_Attach.Length; i++)
                  {
                      string str = r_Attach[i];
                      string[] atta = str.Split('\\');
                      string fileid = "";
                      string storepath = "";
                      if (atta.Length == 1)
                      {
                          fileid = atta[0];
                      }
                      else
                      {
                          storepath = atta[0];
                          fileid = atta[1];
                      }

                      // One DELETE per entry goes into a single batch, each with its own numbered
                      // parameters, so the whole list runs in one ExecuteNonQuery.
                      sql = sql + "delete from  BPM_SysFiles where TaskID = @taskid and filename = @filename" + i + " and storepath = @storepath" + i + " \r\n";
                      sqlcmd.Parameters.Add("@filename" + i, SqlDbType.VarChar).Value = fileid;
                      sqlcmd.Parameters.Add("@storepath" + i, SqlDbType.VarChar).Value = storepath;

                  }
                  // Without a resolved task ID nothing is deleted, because each DELETE is filtered
                  // on TaskID.
                  if (sql.Length > 0 && TaskID.Length > 0)
                  {
                      sqlcmd.CommandText = sql;
                      sqlcmd.ExecuteNonQuery();
                  }
              }
              finally
              {
                  Conn.Close();
              }
          }

      }

      #region ******  静态接口事假 ********

      public static string GetBPMConnectionString()
      {
          // Every SqlConnection in this class is built from the static BPMConnectionString, so it
          // has to be assigned before any of these methods run.
          return BPMConnectionString;
      }


      /// <summary>
      /// BPM数据库连接字符串
      /// </summary>
      public static string BPMConnectionString = "";

      #endregion

      #region ******  内部函数 ********

      /// <summary>
      /// 更新指派子流程的第一个环节的收到时间为指派子单流程启动时间
      /// </summary>
      /// <param name="stepid"></param>
      private void UpdateAssignOwnerStepReceiveAt(int stepid)
      {
          string ConnectionString = GetBPMConnectionString();
          // A step ID of 0 means there is no assignment source, so nothing is updated.
          if (stepid == 0)
          {
              return;
          }
          SqlConnection Conn = new SqlConnection(ConnectionString);
          try
          {
              Conn.Open();
              // Every step routed from the given step has its receive time reset to the database's
              // current time. The routing table is read with NOLOCK.
              string sql = @"update BPMInstProcSteps set ReceiveAt = GETDATE() where StepID in (
                                select ToStepID from BPMInstRouting with(nolock) where FromStepID = @stepid
                                ) ";

              SqlCommand sqlcmd = new SqlCommand(sql, Conn);
              sqlcmd.Parameters.Add("@stepid", SqlDbType.Int).Value = stepid;
              sqlcmd.ExecuteNonQuery();
          }
          finally
          {
              Conn.Close();
          }
      }

      /// <summary>
      /// 记录BPM和其他系统联动的操作信息
      /// </summary>
      /// <param name="ServiceName">业务名称</param>
      /// <param name="NWCode">控制编码</param>
      /// <param name="EventName">事件名称</param>
      /// <param name="TaskID">taskid</param>
      /// <param name="StepID">stepid</param>
      /// <param name="CurrUserID">操作人User</param>
      /// <param name="FailReason">失败原因</param>
      /// <param name="RequestData">请求数据</param>
      /// <param name="HandleStatus">操作状态</param>
      /// <param name="TypeID">操作类型</param>
      /// <param name="Description">描述</param>
      public void WriteEventBusinessLog(string ServiceName,string NWCode,string EventName,string TaskID,string StepID,string CurrUserID,string FailReason,string RequestData,
          int HandleStatus,int TypeID,string Description=null)
      {
          //记录日志
          COSystemLib.Log.ILogger log = new COSystemLib.Log.DBLogger();
          try
          {
              // The table name is prefixed with BPMDBSetting.DBNameSql, so the log row goes to the
              // database that setting names. All values are passed as parameters, with the integer
              // ones converted to strings.
              string sql = "INSERT INTO " + BPMDBSetting.DBNameSql + " BPM_EventBusinessOpLog" + 
              " (TaskID,StepID,EventName,ServiceName,NWCode,RequestData,HandleStatus,FailReason,CreateDate,CreateUserID,TypeID,Description) " +
              "VALUES (@TaskID,@StepID,@EventName,@ServiceName,@NWCode,@RequestData,@HandleStatus,@FailReason,GETDATE(),@CreateUserID,@TypeID,@Description)";
              ParameterList pl = new ParameterList();
              pl.addParameter("@TaskID", PublicFuction.CNullToStr(TaskID));
              pl.addParameter("@StepID",StepID);
              pl.addParameter("@EventName", EventName);
              pl.addParameter("@ServiceName", ServiceName);
              pl.addParameter("@NWCode", NWCode);
              pl.addParameter("@RequestData", RequestData);
              pl.addParameter("@HandleStatus", PublicFuction.CNullToStr(HandleStatus));
              pl.addParameter("@FailReason",FailReason);
              pl.addParameter("@CreateUserID",PublicFuction.CNullToStr(CurrUserID));
              pl.addParameter("@TypeID",TypeID.ToString());
              pl.addParameter("@Description",Description);
              DataSource.Execute(sql, pl);
          }
          catch(Exception ex)
          {
              // A failed insert is written to the DB logger and not rethrown, so logging never
              // interrupts the caller.
              log.LogException("业务日志保存失败",ex);
          }
          

      }
      #endregion
    }
}
