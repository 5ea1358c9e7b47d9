/*
 * Declares a flags enum of project access roles, plus enums for join kinds and supply categories.
 */
using System;


namespace ObteLix.Project.Common
{
    //项目角色数(访问项目控制)
     [FlagsAttribute]
    public enum ProjectRole
    {
        Read=1,
        Modify=2,
        Add=3,
        Delete=4
    }

    //级联类型
    public enum JoinType
    {
        Inner,
        Left,
        Right
    }

    //供货类型
    public enum Provide
    {
        Bulid=1,
        Material=2,
        Labour=3
    }
}
