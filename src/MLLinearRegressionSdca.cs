/*
 * Trains or loads an ML.NET SDCA regression model that predicts one statistic, chosen by
 * StatisticType, from ten history values plus a take count. On training, the constructor builds an
 * 11-slot feature vector and min-max normalizes it. It writes the normalizer's per-slot scale
 * factors to a text file, cross-validates, and saves the fold model with the highest R-squared.
 * GetPrediction repeats the normalization by hand from that text file, so the constructor must run
 * first for the same statistic. When a saved model is loaded, the scale file written by the
 * earlier training run must still be in the same folder.
 */
using Microsoft.ML;
using System;
using System.IO;
using System.Linq;

namespace TASysTest
{
    [Serializable]
    public class MLLinearRegressionSdca : MLmodel
    {
        /// <summary>
        /// With createModel false, an existing Model.zip is loaded. With createModel true, the
        /// model is retrained and Model.zip and normalizingParameters.txt are overwritten. All
        /// paths are relative, so they resolve against the process working directory.
        /// </summary>
        public MLLinearRegressionSdca(StatisticType statisticType, bool createModel)
        {
            this.mlContext = new MLContext();
            // The data view is built once, before the switch, and is shared by all the cases. Only
            // the training branches read rows from it. The file is space separated with no header
            // row.
            var fullDataSplit = mlContext.Data.LoadFromTextFile<LearningData>("Data/LearningData.txt", separatorChar: ' ', hasHeader: false, allowQuoting: false, allowSparse: false, trimWhitespace: false);

            // The five cases run the same steps and differ only in folder and label column.
            // Average uses LabelAverage, Median uses LabelMedian, Minimum uses LabelMin, Maximum
            // uses LabelMax and MaxAndAvg uses LabelMaxAvg. Any other enum value matches no case,
            // so no model is set.
            switch (statisticType)
            {
                case StatisticType.Average:

                    // currPath is kept so that GetPrediction can find this statistic's
                    // normalizingParameters.txt later.
                    currPath = "Models/Regression/Sdca/Average";

                    // The folder must exist before the StreamWriter and Model.Save below write
                    // into it.
                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }

                    if (File.Exists("Models/Regression/Sdca/Average/Model.zip") && !createModel)
                    {
                        // The saved input schema is discarded; prediction supplies a ready-made
                        // Features vector instead.
                        mlModel = mlContext.Model.Load("Models/Regression/Sdca/Average/Model.zip", out _);
                    }
                    else
                    {
                        // The slot order is hist0 to hist9, then takeCount, and GetPrediction
                        // fills its array in the same order. The chosen statistic is copied into
                        // Label because the SDCA trainer reads the label from the default Label
                        // column.
                        var concatenatedData = mlContext.Transforms.Concatenate("Features", new[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount" })
                            .Append(mlContext.Transforms.CopyColumns("Label", "LabelAverage"))
                            .Fit(fullDataSplit).Transform(fullDataSplit);

                        // The normalizer is fitted on the full dataset, but it is not part of the
                        // model saved below. That is why its parameters go to a separate file.
                        normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(concatenatedData);
                        concatenatedData = normTrans.Transform(concatenatedData);

                        using (StreamWriter sw = new StreamWriter("Models/Regression/Sdca/Average/normalizingParameters.txt", false))
                        {
                            // Parameter set 0 belongs to the single normalized column, Features.
                            // NormalizeMinMax keeps zero fixed by default, so the offset is zero
                            // and each slot is normalized as value times Scale. For example, a
                            // slot spanning 0 to 40 gets scale 0.025, so 20 becomes 0.5.
                            var min = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;

                            // The file holds one line of 11 space-separated numbers. The values
                            // are formatted with the current culture, the same culture float.Parse
                            // uses when GetPrediction reads them back.
                            sw.Write(string.Join(" ", min.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        // CrossValidate uses its default fold count (five). Each fold's model is
                        // trained on the remaining folds and scored on its own.
                        var crossValidationResult = mlContext.Regression.CrossValidate(concatenatedData, mlContext.Regression.Trainers.Sdca());

                        // The fold with the highest R-squared wins. With fold scores of 0.71, 0.80
                        // and 0.65, for example, the 0.80 model is kept. That model saw only its
                        // fold's training portion of the data, not every row.
                        mlModel = crossValidationResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

                        // The schema saved with the model is the one after concatenation and
                        // normalization.
                        mlContext.Model.Save(mlModel, concatenatedData.Schema, "Models/Regression/Sdca/Average/Model.zip");
                    }

                    break;

                case StatisticType.Median:

                    // Same steps as the Average case, using the median label.
                    currPath = "Models/Regression/Sdca/Median";

                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }

                    if (File.Exists("Models/Regression/Sdca/Median/Model.zip") && !createModel)
                    {
                        mlModel = mlContext.Model.Load("Models/Regression/Sdca/Median/Model.zip", out _);
                    }
                    else
                    {
                        // LabelMedian becomes the training label here.
                        var concatenatedData = mlContext.Transforms.Concatenate("Features", new[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount" })
                            .Append(mlContext.Transforms.CopyColumns("Label", "LabelMedian"))
                            .Fit(fullDataSplit).Transform(fullDataSplit);

                        normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(concatenatedData);
                        concatenatedData = normTrans.Transform(concatenatedData);

                        using (StreamWriter sw = new StreamWriter("Models/Regression/Sdca/Median/normalizingParameters.txt", false))
                        {
                            var min = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;

                            sw.Write(string.Join(" ", min.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        var crossValidationResult = mlContext.Regression.CrossValidate(concatenatedData, mlContext.Regression.Trainers.Sdca());

                        mlModel = crossValidationResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

                        mlContext.Model.Save(mlModel, concatenatedData.Schema, "Models/Regression/Sdca/Median/Model.zip");
                    }

                    break;

                case StatisticType.Minimum:

                    // Same steps as the Average case, using the minimum label.
                    currPath = "Models/Regression/Sdca/Minimum";

                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }

                    if (File.Exists("Models/Regression/Sdca/Minimum/Model.zip") && !createModel)
                    {
                        mlModel = mlContext.Model.Load("Models/Regression/Sdca/Minimum/Model.zip", out _);
                    }
                    else
                    {
                        // LabelMin becomes the training label here.
                        var concatenatedData = mlContext.Transforms.Concatenate("Features", new[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount" })
                            .Append(mlContext.Transforms.CopyColumns("Label", "LabelMin"))
                            .Fit(fullDataSplit).Transform(fullDataSplit);

                        normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(concatenatedData);
                        concatenatedData = normTrans.Transform(concatenatedData);

                        using (StreamWriter sw = new StreamWriter("Models/Regression/Sdca/Minimum/normalizingParameters.txt", false))
                        {
                            var min = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;

                            sw.Write(string.Join(" ", min.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        var crossValidationResult = mlContext.Regression.CrossValidate(concatenatedData, mlContext.Regression.Trainers.Sdca());

                        mlModel = crossValidationResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

                        mlContext.Model.Save(mlModel, concatenatedData.Schema, "Models/Regression/Sdca/Minimum/Model.zip");
                    }

                    break;

                case StatisticType.Maximum:

                    // Same steps as the Average case, using the maximum label.
                    currPath = "Models/Regression/Sdca/Maximum";

                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }

                    if (File.Exists("Models/Regression/Sdca/Maximum/Model.zip") && !createModel)
                    {
                        mlModel = mlContext.Model.Load("Models/Regression/Sdca/Maximum/Model.zip", out _);
                    }
                    else
                    {
                        // LabelMax becomes the training label here.
                        var concatenatedData = mlContext.Transforms.Concatenate("Features", new[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount" })
                            .Append(mlContext.Transforms.CopyColumns("Label", "LabelMax"))
                            .Fit(fullDataSplit).Transform(fullDataSplit);

                        normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(concatenatedData);
                        concatenatedData = normTrans.Transform(concatenatedData);

                        using (StreamWriter sw = new StreamWriter("Models/Regression/Sdca/Maximum/normalizingParameters.txt", false))
                        {
                            var min = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;

                            sw.Write(string.Join(" ", min.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        var crossValidationResult = mlContext.Regression.CrossValidate(concatenatedData, mlContext.Regression.Trainers.Sdca());

                        mlModel = crossValidationResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

                        mlContext.Model.Save(mlModel, concatenatedData.Schema, "Models/Regression/Sdca/Maximum/Model.zip");
                    }

                    break;

                case StatisticType.MaxAndAvg:

                    // Same steps as the Average case, using the combined label.
                    currPath = "Models/Regression/Sdca/MaxAndAvg";

                    if (!Directory.Exists(currPath))
                    {
                        Directory.CreateDirectory(currPath);
                    }

                    if (File.Exists("Models/Regression/Sdca/MaxAndAvg/Model.zip") && !createModel)
                    {
                        mlModel = mlContext.Model.Load("Models/Regression/Sdca/MaxAndAvg/Model.zip", out _);
                    }
                    else
                    {
                        // LabelMaxAvg becomes the training label here.
                        var concatenatedData = mlContext.Transforms.Concatenate("Features", new[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9", "takeCount" })
                            .Append(mlContext.Transforms.CopyColumns("Label", "LabelMaxAvg"))
                            .Fit(fullDataSplit).Transform(fullDataSplit);

                        normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(concatenatedData);
                        concatenatedData = normTrans.Transform(concatenatedData);

                        using (StreamWriter sw = new StreamWriter("Models/Regression/Sdca/MaxAndAvg/normalizingParameters.txt", false))
                        {
                            var min = normTrans.GetNormalizerModelParameters(0) as Microsoft.ML.Transforms.NormalizingTransformer.AffineNormalizerModelParameters<System.Collections.Immutable.ImmutableArray<float>>;

                            sw.Write(string.Join(" ", min.Scale.Select(p => p.ToString()).ToArray()));
                        }

                        var crossValidationResult = mlContext.Regression.CrossValidate(concatenatedData, mlContext.Regression.Trainers.Sdca());

                        mlModel = crossValidationResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

                        mlContext.Model.Save(mlModel, concatenatedData.Schema, "Models/Regression/Sdca/MaxAndAvg/Model.zip");
                    }

                    break;
            }
        }

        /// <summary>
        /// hist must hold at least ten values. The scale file is reopened on every call, so
        /// retraining the model in another instance changes later results without a restart.
        /// </summary>
        public override float GetPrediction(int[] hist, int takeCount)
        {
            // These 11 slots match the Features order built during training: ten history values,
            // then takeCount.
            var features = new float[11];

            using (StreamReader sr = new StreamReader(currPath + "/normalizingParameters.txt"))
            {
                int cnt = 0;

                // Only the first line is read, and it is expected to carry exactly the 11 tokens
                // the constructor wrote.
                foreach (var str in sr.ReadLine().Split(' '))
                {
                    // Tokens 0 to 9 scale hist[0] to hist[9], and token 10 scales takeCount. For
                    // example, hist[3] = 20 with scale 0.025 gives 0.5, matching the trained
                    // normalizer.
                    if (cnt < 10)
                        features[cnt] = hist[cnt] * float.Parse(str);
                    else
                        features[cnt] = takeCount * float.Parse(str);

                    cnt++;
                }
            }

            // Features are passed already normalized, because the saved model contains neither the
            // concatenation nor the normalizer.
            var newExample = new TransformedLearningData()
            {
                Features = features
            };
            // A new prediction engine is created on every call from the model loaded or trained by
            // the constructor.
            var predictionFunction = mlContext.Model.CreatePredictionEngine<TransformedLearningData, Prediction>(mlModel);
            var prediction = predictionFunction.Predict(newExample);

            // The engine maps the model's output onto the PredictedLabels property of Prediction,
            // which is returned as the estimated statistic.
            return prediction.PredictedLabels;
        }

        public override int GetMLRelevace(int[] hist)
        {
            return 0;
        }
    }
}
