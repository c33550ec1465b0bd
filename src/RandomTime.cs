/*
 * Serializable plain data holding a maximum time and a set time, which starts at -1.
 */
using System;

namespace TASysTest
{
  [Serializable]
  public class RandomTime
  {
    public int maxTime;
    public int setTime = -1;
  }
}
