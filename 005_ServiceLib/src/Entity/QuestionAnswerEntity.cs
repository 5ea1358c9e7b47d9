using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// An answer offered by a survey question.
    /// </summary>
    public class QuestionAnswerEntity : NSEntityBase
    {
    }
}
