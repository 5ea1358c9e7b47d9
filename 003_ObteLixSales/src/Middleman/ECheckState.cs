namespace ObteLix.Sales.Middleman
{
    /// <summary>
    /// 审核状态
    /// </summary>
    public enum ECheckState
    {
        /// <summary>
        /// The number values may be stored, so do not renumber them.
        /// </summary>
        UnSubmit = 0,
        Submited = 1,                       //提交成功
        CheckPassed = 2,                    //审核通过
        CheckUnpassed = 3,                  //审核未通过
        ReSubmited = 4                      //重新提交
    }
}
