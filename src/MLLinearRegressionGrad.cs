/*
 * Trains or loads an ML.NET regression model that predicts one statistic from a ten-bin histogram
 * plus a take count, with a separate model folder for each statistic type. When training, the
 * constructor joins the eleven inputs into Features, min-max normalizes them, writes the per-slot
 * scale factors to normalizingParameters.txt, cross-validates an online gradient descent trainer
 * and saves the fold with the best R-squared. GetPrediction reads those scale factors back from
 * the folder in currPath, scales the raw inputs itself and runs the stored model. The scale file
 * is written only during training, so a folder must have been trained once before a loaded model
 * can predict.
 */
using Microsoft.ML;
using Microsoft.ML.Data;
using Microsoft.ML.Transforms;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;

namespace TASysTest
{
	[Serializable]
	public class MLLinearRegressionGrad : MLmodel
	{

		/// <summary>
		/// When createModel is true, the model is retrained even if Model.zip exists, and both the
		/// model and the scale file are overwritten.
		/// </summary>
		public MLLinearRegressionGrad(StatisticType statisticType, bool createModel)
		{
			// mlContext is kept on the instance because GetPrediction builds its prediction engine
			// from it.
			mlContext = new MLContext();
			// The file is read as space-separated columns with no header row, no quoting and no
			// whitespace trimming, laid out as the LearningData class describes.
			IDataView originalData = mlContext.Data.LoadFromTextFile<LearningData>("Data/LearningData.txt", ' ', false, false, false);

			// Each of the five branches differs only in the folder and the label column. If
			// statisticType matches none of them, currPath and mlModel are not assigned here.
			if (statisticType == StatisticType.Average)
			{
				currPath = "Models/Regression/OnlineGradient/Average";
				if (!Directory.Exists(currPath))
				{
					Directory.CreateDirectory(currPath);
				}
				// The saved model is loaded only when it exists and retraining was not requested.
				// In that case normTrans stays unassigned and the existing scale file is reused.
				if (File.Exists("Models/Regression/OnlineGradient/Average/Model.zip") && !createModel)
				{
					mlModel = mlContext.Model.Load("Models/Regression/OnlineGradient/Average/Model.zip", out _);
				}
				else
				{
					// Slot order is hist0 to hist9, then takeCount. GetPrediction relies on this
					// order when it applies scale i to hist[i] and the last scale to takeCount.
					// CopyColumns takes the output name first, so Label becomes a copy of
					// LabelAverage.
					var pipeLine =
						mlContext.Transforms.Concatenate("Features", new string[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9" , "takeCount"})
						.Append(mlContext.Transforms.CopyColumns("Label", "LabelAverage"));

					IDataView transformedData = pipeLine.Fit(originalData).Transform(originalData);

					// With its default settings, NormalizeMinMax keeps zero at zero, so each slot
					// is only multiplied by a scale and no offset is applied.
					normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(transformedData);

					transformedData = normTrans.Transform(transformedData);


					using (StreamWriter sw = new StreamWriter("Models/Regression/OnlineGradient/Average/normalizingParameters.txt", false))
					{
						// Parameters at index 0 belong to Features, the only normalized column.
						// Scale holds one factor per slot, so 11 in all. The values are written
						// with the current culture, and float.Parse later reads them with the
						// current culture too, so both must use the same culture.
						ImmutableArray<float> immArray = ((NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0)).Scale;
						sw.Write(string.Join(" ", immArray.Select(p => p.ToString()).ToArray()));
					}
					// Each fold's model covers only the regression step, not the normalizer. That
					// is why GetPrediction applies the scales by hand.
					IReadOnlyList<TrainCatalogBase.CrossValidationResult<RegressionMetrics>> cvResult = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.OnlineGradientDescent("Label", "Features"));

					// The fold with the highest R-squared wins. Because the ordering is stable,
					// ties keep the earlier fold. The kept model is trained on that fold's
					// training split only.
					mlModel = cvResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

					// The schema saved with the model is that of the normalized data, so Features
					// is stored as the normalized vector.
					mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/OnlineGradient/Average/Model.zip");
				}
			}
			else if (statisticType == StatisticType.Median)
			{
				// Same steps as the Average branch, but Label is copied from LabelMedian.
				currPath = "Models/Regression/OnlineGradient/Median";
				if (!Directory.Exists(currPath))
				{
					Directory.CreateDirectory(currPath);
				}
				if (File.Exists("Models/Regression/OnlineGradient/Median/Model.zip") && !createModel)
				{
					mlModel = mlContext.Model.Load("Models/Regression/OnlineGradient/Median/Model.zip", out _);
				}
				else
				{
					var pipeLine =
						mlContext.Transforms.Concatenate("Features", new string[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9" , "takeCount"})
						.Append(mlContext.Transforms.CopyColumns("Label", "LabelMedian"));

					IDataView transformedData = pipeLine.Fit(originalData).Transform(originalData);

					normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(transformedData);

					transformedData = normTrans.Transform(transformedData);


					using (StreamWriter sw = new StreamWriter("Models/Regression/OnlineGradient/Median/normalizingParameters.txt", false))
					{
						ImmutableArray<float> immArray = ((NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0)).Scale;
						sw.Write(string.Join(" ", immArray.Select(p => p.ToString()).ToArray()));
					}
					IReadOnlyList<TrainCatalogBase.CrossValidationResult<RegressionMetrics>> cvResult = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.OnlineGradientDescent("Label", "Features"));

					mlModel = cvResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

					mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/OnlineGradient/Median/Model.zip");
				}
			}
			else if (statisticType == StatisticType.Minimum)
			{
				// Same steps, with Label taken from LabelMin.
				currPath = "Models/Regression/OnlineGradient/Minimum";
				if (!Directory.Exists(currPath))
				{
					Directory.CreateDirectory(currPath);
				}
				if (File.Exists("Models/Regression/OnlineGradient/Minimum/Model.zip") && !createModel)
				{
					mlModel = mlContext.Model.Load("Models/Regression/OnlineGradient/Minimum/Model.zip", out _);
				}
				else
				{
					var pipeLine =
						mlContext.Transforms.Concatenate("Features", new string[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9" , "takeCount"})
						.Append(mlContext.Transforms.CopyColumns("Label", "LabelMin"));

					IDataView transformedData = pipeLine.Fit(originalData).Transform(originalData);

					normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(transformedData);

					transformedData = normTrans.Transform(transformedData);


					using (StreamWriter sw = new StreamWriter("Models/Regression/OnlineGradient/Minimum/normalizingParameters.txt", false))
					{
						ImmutableArray<float> immArray = ((NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0)).Scale;
						sw.Write(string.Join(" ", immArray.Select(p => p.ToString()).ToArray()));
					}
					IReadOnlyList<TrainCatalogBase.CrossValidationResult<RegressionMetrics>> cvResult = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.OnlineGradientDescent("Label", "Features"));

					mlModel = cvResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

					mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/OnlineGradient/Minimum/Model.zip");
				}
			}
			else if (statisticType == StatisticType.Maximum)
			{
				// Same steps, with Label taken from LabelMax.
				currPath = "Models/Regression/OnlineGradient/Maximum";
				if (!Directory.Exists(currPath))
				{
					Directory.CreateDirectory(currPath);
				}
				if (File.Exists("Models/Regression/OnlineGradient/Maximum/Model.zip") && !createModel)
				{
					mlModel = mlContext.Model.Load("Models/Regression/OnlineGradient/Maximum/Model.zip", out _);
				}
				else
				{
					var pipeLine =
						mlContext.Transforms.Concatenate("Features", new string[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9" , "takeCount"})
						.Append(mlContext.Transforms.CopyColumns("Label", "LabelMax"));

					IDataView transformedData = pipeLine.Fit(originalData).Transform(originalData);

					normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(transformedData);

					transformedData = normTrans.Transform(transformedData);


					using (StreamWriter sw = new StreamWriter("Models/Regression/OnlineGradient/Maximum/normalizingParameters.txt", false))
					{
						ImmutableArray<float> immArray = ((NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0)).Scale;
						sw.Write(string.Join(" ", immArray.Select(p => p.ToString()).ToArray()));
					}
					IReadOnlyList<TrainCatalogBase.CrossValidationResult<RegressionMetrics>> cvResult = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.OnlineGradientDescent("Label", "Features"));

					mlModel = cvResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

					mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/OnlineGradient/Maximum/Model.zip");
				}
			}
			else if (statisticType == StatisticType.MaxAndAvg)
			{
				// Same steps, with Label taken from LabelMaxAvg.
				currPath = "Models/Regression/OnlineGradient/MaxAndAvg";
				if (!Directory.Exists(currPath))
				{
					Directory.CreateDirectory(currPath);
				}
				if (File.Exists("Models/Regression/OnlineGradient/MaxAndAvg/Model.zip") && !createModel)
				{
					mlModel = mlContext.Model.Load("Models/Regression/OnlineGradient/MaxAndAvg/Model.zip", out _);
				}
				else
				{
					var pipeLine =
						mlContext.Transforms.Concatenate("Features", new string[] { "hist0", "hist1", "hist2", "hist3", "hist4", "hist5", "hist6", "hist7", "hist8", "hist9" , "takeCount"})
						.Append(mlContext.Transforms.CopyColumns("Label", "LabelMaxAvg"));

					IDataView transformedData = pipeLine.Fit(originalData).Transform(originalData);

					normTrans = mlContext.Transforms.NormalizeMinMax("Features").Fit(transformedData);

					transformedData = normTrans.Transform(transformedData);


					using (StreamWriter sw = new StreamWriter("Models/Regression/OnlineGradient/MaxAndAvg/normalizingParameters.txt", false))
					{
						ImmutableArray<float> immArray = ((NormalizingTransformer.AffineNormalizerModelParameters<ImmutableArray<float>>)normTrans.GetNormalizerModelParameters(0)).Scale;
						sw.Write(string.Join(" ", immArray.Select(p => p.ToString()).ToArray()));
					}
					IReadOnlyList<TrainCatalogBase.CrossValidationResult<RegressionMetrics>> cvResult = mlContext.Regression.CrossValidate(transformedData, mlContext.Regression.Trainers.OnlineGradientDescent("Label", "Features"));

					mlModel = cvResult.OrderByDescending(fold => fold.Metrics.RSquared).Select(fold => fold.Model).ToArray()[0];

					mlContext.Model.Save(mlModel, transformedData.Schema, "Models/Regression/OnlineGradient/MaxAndAvg/Model.zip");
				}
			}
		}

		/// <summary>
		/// Scales the raw inputs the way training did, then predicts. The scale file is reopened on
		/// every call, and hist must have at least 10 entries.
		/// </summary>
		public override float GetPrediction(int[] hist, int takeCount)
		{
			float[] fl = new float[11];

			using (StreamReader sr = new StreamReader(currPath + "/normalizingParameters.txt"))
			{
				int i = 0;
				// Only the first line is read. It must hold exactly the 11 values that training
				// wrote, because fl has 11 slots. For example, a scale of 0.02 and hist[3] = 25
				// give fl[3] = 0.5.
				foreach (string str in sr.ReadLine().Split(' '))
				{
					if (i < 10) fl[i] = hist[i] * float.Parse(str);
					else fl[i] = takeCount * float.Parse(str);
					i++;
				}
			}

			TransformedLearningData td = new TransformedLearningData()
			{
				Features = fl
			};

			// A new prediction engine is built on every call from the model held in mlModel.
			var predEngine = mlContext.Model.CreatePredictionEngine<TransformedLearningData, Prediction>(mlModel);

			var prediction = predEngine.Predict(td);

			// Returns the score that the model writes into the PredictedLabels field of
			// Prediction.
			return prediction.PredictedLabels;
		}

		/// <summary>
		/// Always returns 0 whatever hist contains.
		/// </summary>
		public override int GetMLRelevace(int[] hist)
		{
			return 0;
		}

	}
}
