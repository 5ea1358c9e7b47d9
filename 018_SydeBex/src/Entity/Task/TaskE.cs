/*
 * Defines a task record and the file record it can list. TaskE holds a task's keys, texts, coded
 * status, urgency and tag values, people, dates, location and department data, plus display names
 * and lists of steps and files; FileE holds an ID, a file name and a URL. Both are plain property
 * bags: each property returns or stores its field directly, so codes and their display names,
 * dates and the delay flag are never derived from one another and must be kept in step by whoever
 * fills them.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Task
{
	public class TaskE
	{
		/// <summary>
		/// ID
		/// </summary>
		private long id;

		/// <summary>
		/// 小区ID
		/// </summary>
		private long houseID;

		/// <summary>
		/// 任务标识，0：待认领任务；1：自助任务；2：下发任务
		/// </summary>
		private int taskTag;

		/// <summary>
		/// 小区名称
		/// </summary>
		private string houseName;

		/// <summary>
		/// 任务编号
		/// </summary>
		private string taskCode;

		/// <summary>
		/// 任务标题
		/// </summary>
		private string taskName;

		/// <summary>
		/// 任务目标
		/// </summary>
		private string taskContent;

		/// <summary>
		/// 任务状态，2：新建；3：执行中；4：已完成；5：已关闭
		/// </summary>
		private byte taskStatus;

		/// <summary>
		/// 任务来源
		/// </summary>
		private byte taskKind;

		/// <summary>
		/// 紧急程度，1：正常；2：急件；3：特急
		/// </summary>
		private byte taskLayer;

		/// <summary>
		/// 任务负责人ID
		/// </summary>
		private long followUserID;

		/// <summary>
		/// 任务开始时间
		/// </summary>
		private DateTime startDate;

		/// <summary>
		/// 任务完成时间
		/// </summary>
		private DateTime endDate;

		/// <summary>
		/// 任务发起人
		/// </summary>
		private long sendUserID;

		/// <summary>
		/// 任务提交时间
		/// </summary>
		private DateTime sendDate;

		/// <summary>
		/// 维修计划ID
		/// </summary>
		private long planID;

		/// <summary>
		/// taskStatusName and the other name fields below are independent strings: setting
		/// TaskStatus to 4 leaves TaskStatusName as it was, which is null on a new instance.
		/// </summary>
		private string taskStatusName;

		/// <summary>
		/// taskSourceName and taskKindName are separate fields, and this class ties neither of them
		/// to taskKind or to each other.
		/// </summary>
		private string taskSourceName;

		private string taskKindName;

		private string taskLayerName;

		private string followUserName;

		private string sendUserName;

		private string taskDeptmentName;

		/// <summary>
		/// stepList and fileList stay null until assigned, since the constructor creates no lists;
		/// a caller must assign a list before calling Add on StepList or FileList.
		/// </summary>
		private List<TaskStepE> stepList;

		private List<FileE> fileList;

		/// <summary>
		/// 是否延期  1：延期 0：按时
		/// </summary>
		private int isDelay;

		private string classTypeName;

		/// <summary>
		/// classType and classTypeName are also unlinked: changing one leaves the other unchanged.
		/// </summary>
		private int classType;

		private DateTime createDate;

		private long createUserID;

		private string createUserName;

		/// <summary>
		/// fileID is a single long stored alongside fileList; the class does not relate the two.
		/// </summary>
		private long fileID;

		/// <summary>
		/// latitude and longitude are strings, so any numeric use requires parsing; no format or
		/// range is checked.
		/// </summary>
		private string latitude;

		private string longitude;

		private string userIDMac;

		private string addrStr;

		private long locationID;

		private long departmentID;

		private string departmentName;

		private int transferService;

		public long ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public long HouseID
		{
			get
			{
				return this.houseID;
			}
			set
			{
				this.houseID = value;
			}
		}

		/// <summary>
		/// The tag codes in the field comment are not enforced; any int, such as 7, is stored as
		/// given.
		/// </summary>
		public int TaskTag
		{
			get
			{
				return this.taskTag;
			}
			set
			{
				this.taskTag = value;
			}
		}

		public string HouseName
		{
			get
			{
				return this.houseName;
			}
			set
			{
				this.houseName = value;
			}
		}

		public string TaskCode
		{
			get
			{
				return this.taskCode;
			}
			set
			{
				this.taskCode = value;
			}
		}

		public string TaskName
		{
			get
			{
				return this.taskName;
			}
			set
			{
				this.taskName = value;
			}
		}

		public string TaskContent
		{
			get
			{
				return this.taskContent;
			}
			set
			{
				this.taskContent = value;
			}
		}

		/// <summary>
		/// TaskStatus, TaskKind and TaskLayer are bytes, so they hold 0 to 255; a fresh TaskE
		/// reports 0 for each, which lies outside both the listed status codes 2 to 5 and the
		/// urgency codes 1 to 3.
		/// </summary>
		public byte TaskStatus
		{
			get
			{
				return this.taskStatus;
			}
			set
			{
				this.taskStatus = value;
			}
		}

		public byte TaskKind
		{
			get
			{
				return this.taskKind;
			}
			set
			{
				this.taskKind = value;
			}
		}

		public byte TaskLayer
		{
			get
			{
				return this.taskLayer;
			}
			set
			{
				this.taskLayer = value;
			}
		}

		public long FollowUserID
		{
			get
			{
				return this.followUserID;
			}
			set
			{
				this.followUserID = value;
			}
		}

		/// <summary>
		/// StartDate, EndDate and SendDate start at DateTime.MinValue, and no check keeps EndDate
		/// after StartDate.
		/// </summary>
		public DateTime StartDate
		{
			get
			{
				return this.startDate;
			}
			set
			{
				this.startDate = value;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return this.endDate;
			}
			set
			{
				this.endDate = value;
			}
		}

		public long SendUserID
		{
			get
			{
				return this.sendUserID;
			}
			set
			{
				this.sendUserID = value;
			}
		}

		public DateTime SendDate
		{
			get
			{
				return this.sendDate;
			}
			set
			{
				this.sendDate = value;
			}
		}

		public long PlanID
		{
			get
			{
				return this.planID;
			}
			set
			{
				this.planID = value;
			}
		}

		public string TaskStatusName
		{
			get
			{
				return this.taskStatusName;
			}
			set
			{
				this.taskStatusName = value;
			}
		}

		public string TaskSourceName
		{
			get
			{
				return this.taskSourceName;
			}
			set
			{
				this.taskSourceName = value;
			}
		}

		public string TaskKindName
		{
			get
			{
				return this.taskKindName;
			}
			set
			{
				this.taskKindName = value;
			}
		}

		public string TaskLayerName
		{
			get
			{
				return this.taskLayerName;
			}
			set
			{
				this.taskLayerName = value;
			}
		}

		public string FollowUserName
		{
			get
			{
				return this.followUserName;
			}
			set
			{
				this.followUserName = value;
			}
		}

		public string SendUserName
		{
			get
			{
				return this.sendUserName;
			}
			set
			{
				this.sendUserName = value;
			}
		}

		public string TaskDeptmentName
		{
			get
			{
				return this.taskDeptmentName;
			}
			set
			{
				this.taskDeptmentName = value;
			}
		}

		public List<TaskStepE> StepList
		{
			get
			{
				return this.stepList;
			}
			set
			{
				this.stepList = value;
			}
		}

		public List<FileE> FileList
		{
			get
			{
				return this.fileList;
			}
			set
			{
				this.fileList = value;
			}
		}

		/// <summary>
		/// IsDelay is a plain int, not computed from EndDate; the documented values 1 and 0 are not
		/// enforced, so any int is accepted.
		/// </summary>
		public int IsDelay
		{
			get
			{
				return this.isDelay;
			}
			set
			{
				this.isDelay = value;
			}
		}

		public string ClassTypeName
		{
			get
			{
				return this.classTypeName;
			}
			set
			{
				this.classTypeName = value;
			}
		}

		public int ClassType
		{
			get
			{
				return this.classType;
			}
			set
			{
				this.classType = value;
			}
		}

		public DateTime CreateDate
		{
			get
			{
				return this.createDate;
			}
			set
			{
				this.createDate = value;
			}
		}

		public long CreateUserID
		{
			get
			{
				return this.createUserID;
			}
			set
			{
				this.createUserID = value;
			}
		}

		public string CreateUserName
		{
			get
			{
				return this.createUserName;
			}
			set
			{
				this.createUserName = value;
			}
		}

		public long FileID
		{
			get
			{
				return this.fileID;
			}
			set
			{
				this.fileID = value;
			}
		}

		public string Latitude
		{
			get
			{
				return this.latitude;
			}
			set
			{
				this.latitude = value;
			}
		}

		public string Longitude
		{
			get
			{
				return this.longitude;
			}
			set
			{
				this.longitude = value;
			}
		}

		public string UserIDMac
		{
			get
			{
				return this.userIDMac;
			}
			set
			{
				this.userIDMac = value;
			}
		}

		public string AddrStr
		{
			get
			{
				return this.addrStr;
			}
			set
			{
				this.addrStr = value;
			}
		}

		public long LocationID
		{
			get
			{
				return this.locationID;
			}
			set
			{
				this.locationID = value;
			}
		}

		public long DepartmentID
		{
			get
			{
				return this.departmentID;
			}
			set
			{
				this.departmentID = value;
			}
		}

		public string DepartmentName
		{
			get
			{
				return this.departmentName;
			}
			set
			{
				this.departmentName = value;
			}
		}

		public int TransferService
		{
			get
			{
				return this.transferService;
			}
			set
			{
				this.transferService = value;
			}
		}

		/// <summary>
		/// The empty constructor leaves longs and ints at 0, strings and lists null, and DateTimes
		/// at DateTime.MinValue.
		/// </summary>
		public TaskE()
		{   
        }
    }
    /// <summary>
    /// FileE stores an ID, a file name and a URL as given; the URL is a string and is not checked
    /// for form.
    /// </summary>
    public class FileE
	{
		private long id;

		private string fileName;

		private string uRL;

		public long ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}

		public string URL
		{
			get
			{
				return this.uRL;
			}
			set
			{
				this.uRL = value;
			}
		}

		/// <summary>
		/// A new FileE has ID 0 and a null FileName and URL.
		/// </summary>
		public FileE()
		{
        }
	}
}
