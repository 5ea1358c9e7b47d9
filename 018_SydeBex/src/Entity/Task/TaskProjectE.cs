/*
 * Both classes carry the same three members, a project ID, a user ID and a user name, so values
 * can be copied member by member between them.
 */
namespace SydeBex.Entity.Task
{
    /// <summary>
    /// 项目(Quality_Task_GetUserByProjectForDMC 的条件)；与指派人员实体 TaskZPRXXE 属性一致
    /// </summary>
    public class TaskProjectE
    {
        public long ProjectID { get; set; }
        public long UserID { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>
    /// 项目下可指派的人员(Quality_Task_GetUserByProjectForDMC 的结果)
    /// </summary>
    public class TaskZPRXXE
    {
        public long ProjectID { get; set; }
        public long UserID { get; set; }
        public string UserName { get; set; }
    }
}
