/*
 * Declares two option enums: statistic kinds and trainer kinds.
 */
namespace TASysTest
{
  public enum StatisticType { Average, Median, Minimum, Maximum, MaxAndAvg }

  public enum TrainerType { LinReg, PoissonReg, SdcaReg, Classification, Ranking, Dummy }

}
