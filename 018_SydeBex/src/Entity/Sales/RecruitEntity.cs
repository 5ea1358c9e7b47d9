/*
 * Carries one recruitment post: title, content, the creating user, a creation time, the owning
 * site and a position value. All are plain properties over private fields.
 */
using System;

namespace SydeBex.Entity.Sales
{
    public class RecruitEntity
    {
        private string _title;
        private string _content;
        private long _userid;
        private DateTime _createtime;
        private long _precinctid;
        /// <summary>
        /// The position is free text, not a code, and like every member here it accepts null or
        /// empty values without a check. CreateTime stays DateTime.MinValue if never set.
        /// </summary>
        private string _positionvalue;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get { return _title; } set { _title = value; } }
        /// <summary>
        /// 沟通内容
        /// </summary>
        public string Content { get { return _content; } set { _content = value; } }
        /// <summary>
        /// 操作人ID（用户ID）
        /// </summary>
        public long UserID { get { return _userid; } set { _userid = value; } }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime CreateTime { get { return _createtime; } set { _createtime = value; } }
        /// <summary>
        /// 案场ID
        /// </summary>
        public long PrecinctID { get { return _precinctid; } set { _precinctid = value; } }
        /// <summary>
        /// 职位
        /// </summary>
        public string PositionValue { get { return _positionvalue; } set { _positionvalue = value; } }
    }
}
