/*
 * Wraps a single 64-bit show count and stores or computes nothing else.
 */
using System;
using COSystemLib.Base;
namespace SydeBex.Entity.Quality
{
  public class OnlineItemE
  {
    private Int64 iSHOWCOUNT;

    public Int64 showCount
    {
        get { return iSHOWCOUNT; }
        set { iSHOWCOUNT = value; }
    }
  }
}
