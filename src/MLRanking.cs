using Microsoft.ML;
using Microsoft.ML.Trainers.FastTree;
using System;
using System.IO;
using System.Linq;

namespace TASysTest
{
    [Serializable]
    public class MLRanking : MLmodel
    {
        public MLRanking(StatisticType statisticType, bool createModel)
        {
            mlContext = new MLContext();
            currPath = "Models/Ranking/" + statisticType;
            Directory.CreateDirectory(currPath);

            if (File.Exists(currPath + "/Model.zip") && !createModel)
            {
                mlModel = mlContext.Model.Load(currPath + "/Model.zip", out _);
            }
            else
            {
                var data = mlContext.Data.LoadFromTextFile<LearningData>("Data/LearningData.txt", ' ');
                var label = new[] { "LabelAverage", "LabelMedian", "LabelMin", "LabelMax", "LabelMaxAvg" }[(int)statisticType];

                // labels are quality * 10 (0..10), ranked as whole relevance grades, rows grouped by take count
                var rankingData = mlContext.Transforms.Concatenate("Features", "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount")
                    .Append(mlContext.Transforms.Expression("Label", "x => round(x)", label))
                    .Append(mlContext.Transforms.Conversion.MapValueToKey("GroupId", "takeCount"))
                    .Fit(data).Transform(data);

                var options = new FastTreeRankingTrainer.Options { CustomGains = Enumerable.Range(0, 11).Select(i => Math.Pow(2, i) - 1).ToArray() };
                mlModel = mlContext.Ranking.Trainers.FastTree(options).Fit(rankingData);

                mlContext.Model.Save(mlModel, data.Schema, currPath + "/Model.zip");
            }
        }

        public override float GetPrediction(int[] hist, int takeCount)
        {
            var newExample = new TransformedLearningData()
            {
                Features = hist.Take(10).Select(h => (float)h).Concat(new float[] { takeCount }).ToArray()
            };
            var predictionFunction = mlContext.Model.CreatePredictionEngine<TransformedLearningData, Prediction>(mlModel);

            return predictionFunction.Predict(newExample).PredictedLabels;
        }
    }
}
