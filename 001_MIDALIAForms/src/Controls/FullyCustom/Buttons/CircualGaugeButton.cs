/*
 * Draws a ring gauge of task results on a SkiaSharp canvas, with a percentage in the middle and an
 * optional title below, and hands taps to a bindable command. When ReportItems changes, the
 * handler builds a private ordered list that holds at most one item per status, in the order
 * completed, failed, skipped, not started, and then asks for a redraw. Painting draws one colored
 * arc per entry of that ordered list, clockwise from the top, while the percentage and the title
 * come from the bound properties. Whenever the tap command or its parameter changes, both are
 * copied onto the gesture recognizer created in the constructor.
 */
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Forms.Classes;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using System;

namespace MIDALIA.Forms.Controls.FullyCustom.Buttons
{
	public class CircualGaugeButton : SKCanvasView
	{
		/// <summary>
		/// Ring thickness in pixels, used both for the arcs and for the full grey oval.
		/// </summary>
		const int strokeWidth = 20;
		TapGestureRecognizer tapGesture;

		#region report items - default report item group
		public static readonly BindableProperty ReportItemsProperty =
			BindableProperty.Create("ReportItemsProperty", typeof(List<TaskOverviewReportItemModel>), typeof(CircualGaugeButton), null,
				BindingMode.OneWay, propertyChanged: OnReportItemsPropertyChagned);

		List<TaskOverviewReportItemModel> reportItems;
		/// <summary>
		/// Each status lookup reads the ReportItems value and keeps only the first item it finds
		/// for that status, so items with repeated or other statuses are left out of the ring and
		/// of the sum.
		/// </summary>
		static void OnReportItemsPropertyChagned(BindableObject bindable, object oldValue, object newValue)
		{
			var control = bindable as CircualGaugeButton;

			//sorting based on the tasks status
			control.reportItems = new List<TaskOverviewReportItemModel>();
			control.SortItemByStatus(control.reportItems, TaskStatusEnum.Completed);
			control.SortItemByStatus(control.reportItems, TaskStatusEnum.Failed);
			control.SortItemByStatus(control.reportItems, TaskStatusEnum.Skipped);
			control.SortItemByStatus(control.reportItems, TaskStatusEnum.NotStarted);

			control.InvalidateSurface();
		}

		//return list that has sorted value - based on the small green blue grey circle color
		void SortItemByStatus(List<TaskOverviewReportItemModel> reports, TaskStatusEnum statusEnum)
		{
			var data = GetReportItemByStatus(statusEnum);
			// A status with no item adds nothing, so the list holds between zero and four entries.
			if (!(data is null))
				reports.Add(data);
		}

		public List<TaskOverviewReportItemModel> ReportItems
		{
			get => (List<TaskOverviewReportItemModel>)GetValue(ReportItemsProperty);
			set
			{
				SetValue(ReportItemsProperty, value);
				OnPropertyChanged(nameof(ReportItems));
			}
		}
		#endregion

		#region bar title property
		public static readonly BindableProperty BarTitleProperty =
			BindableProperty.Create("BarTitleProperty", typeof(string), typeof(CircualGaugeButton), null,
				BindingMode.OneWay, propertyChanged: OnBarTitlePropertyChanged);

		static void OnBarTitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = bindable as CircualGaugeButton;
			control.InvalidateSurface();
		}

		public string BarTitle
		{
			get => (string)GetValue(BarTitleProperty);
			set
			{
				SetValue(BarTitleProperty, value);
				OnPropertyChanged(nameof(BarTitle));
			}
		}
		#endregion

		#region tap property

		//when the button is tapped - this will trigger this comamnd
		#region Command property
		public static readonly BindableProperty TapCommandProperty =
				BindableProperty.Create("TapCommandProperty", typeof(ICommand), typeof(CircualGaugeButton), null,
									  BindingMode.OneWay, propertyChanged: OnTapCommandPropertyChanged);

		/// <summary>
		/// Serves both TapCommandProperty and TapCommandParameterProperty, so a change to either
		/// one refreshes both values on the recognizer.
		/// </summary>
		static void OnTapCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = bindable as CircualGaugeButton;
			control.tapGesture.Command = control.TapCommand;
			control.tapGesture.CommandParameter = control.TapCommandParameter;
		}

		public ICommand TapCommand
		{
			get => (ICommand)GetValue(TapCommandProperty);
			set
			{
				SetValue(TapCommandProperty, value);
				OnPropertyChanged(nameof(TapCommand));
			}
		}
		#endregion


		#region Command Parameter
		public static readonly BindableProperty TapCommandParameterProperty =
			BindableProperty.Create("TapCommandParameterProperty", typeof(object), typeof(CircualGaugeButton), null,
				BindingMode.OneWay, propertyChanged: OnTapCommandPropertyChanged);

		public object TapCommandParameter
		{
			get => GetValue(TapCommandParameterProperty);
			set
			{
				SetValue(TapCommandParameterProperty, value);
				OnPropertyChanged(nameof(TapCommandParameter));
			}
		}
		#endregion

		#endregion
		public CircualGaugeButton()
		{
			// Command and parameter still hold their defaults at this point; the property-changed
			// handler sets them once they are bound.
			tapGesture = new TapGestureRecognizer
			{
				Command = TapCommand,
				CommandParameter = TapCommandParameter,
			};
			GestureRecognizers.Add(tapGesture);
		}

		protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface(e);

			SKImageInfo info = e.Info;
			SKCanvas canvas = e.Surface.Canvas;

			canvas.Clear();

			//draw the central point on the TOP of the Canvas
			float padding = Device.RuntimePlatform == "iOS" ? 30 : 60;
			int fontSize = Device.RuntimePlatform == "iOS" ? 40 : 50;
			// The center is raised by the padding and the radius is shrunk by the same amount,
			// which leaves room below the ring for the title.
			SKPoint center = new SKPoint(info.Width / 2, info.Height / 2 - padding);
			float radius = Math.Min(info.Width / 2, info.Height / 2) - padding;
			SKRect rect = new SKRect(
				center.X - radius, center.Y - radius,
				center.X + radius, center.Y + radius);


			//draw the arc
			if (ReportItems.IsNullOrEmpty<TaskOverviewReportItemModel>())
				return;
			//total items that will used
			int sum = reportItems.Sum(x => x.NrOfItems);

			// -90 degrees is the top, because Skia angles run clockwise from the positive x axis;
			// DrawReportArc advances this angle by each sweep.
			float startAngle = -90;
			int notStarted = GetReportItemByStatus(TaskStatusEnum.NotStarted)?.NrOfItems ?? 0;
			// If every counted item is not started, one grey oval replaces the arcs. Example:
			// completed 3, failed 1, not started 4 gives a sum of 8 and arcs of 135, 45 and 180
			// degrees.
			if (notStarted != sum)
			{
				foreach (var data in reportItems)
				{
					DrawReportArc(canvas, rect, sum, ref startAngle, data);
				}
			}
			else
			{
				// draw full circle oval
				using (SKPaint paint = new SKPaint())
				{
					paint.Style = SKPaintStyle.Stroke;
					paint.StrokeWidth = strokeWidth;
					paint.StrokeCap = SKStrokeCap.Butt;
					paint.Color = ResourceHelper.GetValueFromResources<Color>("DarkGreyColor1").ToSKColor();
					canvas.DrawOval(rect, paint);
				}
			}

			// paint text
			using (SKPaint textPaint = new SKPaint
			{
				Color = SKColors.Black,
				TextSize = fontSize,
				StrokeWidth = fontSize,
			})
			{
				// Counts every item that is not in the not-started state, so completed, failed and
				// skipped items all raise the value; in the example above this is 4 of 8, shown as
				// 50%.
				double divededValue = (double)sum - (ReportItems.FirstOrDefault(x => x.TaskStatus == TaskStatusEnum.NotStarted)?.NrOfItems ?? 0);

				//this value is used to get the completed task
				// With no items at all (sum 0) nothing is handled, shown as 0%.
				double percentage = sum == 0 ? 0 : (divededValue / sum);
				string percentageText = $"{Math.Round(percentage * 100)}%";
				// The measured width centers the text on x, and the baseline is moved down by a
				// quarter of the font size so the digits sit near the vertical center.
				float textWidth = textPaint.MeasureText(percentageText);

				//it is divided by 2 to put it in the center
				canvas.DrawText(percentageText,
					(float)center.X - Divide(textWidth),
					(float)center.Y + Divide(fontSize, 4), textPaint);

				// Returning here still leaves the percentage drawn; only the title is skipped.
				if (BarTitle.IsNullOrEmpty())
					return;

				// paint text
				int fontSizeBar = 34;
				using (SKPaint textBarPaint = new SKPaint
				{
					Color = ResourceHelper.GetValueFromResources<Color>("DarkerGreyColor").ToSKColor(),
					TextSize = fontSizeBar,
					StrokeWidth = fontSizeBar,
				})
				{

					float textBarWidth = textBarPaint.MeasureText(BarTitle);
					// The baseline sits below the bottom of the ring by half the padding plus one
					// font height.
					float y = (float)center.Y + radius + Divide(padding) + fontSizeBar;
					float finalWidth = (float)center.X - Divide(textBarWidth);
					canvas.DrawText(BarTitle, finalWidth, y, textBarPaint);
				}
			}
		}

		/// <summary>
		/// Float division, so Divide(fontSize, 4) with a font size of 50 gives 12.5.
		/// </summary>
		float Divide(float a, int b = 2) => a / b;

		void DrawReportArc(SKCanvas canvas, SKRect rect, int sum, ref float startAngle, TaskOverviewReportItemModel data)
		{
			// The item's share of the sum, converted to degrees. The sum cannot be zero here,
			// because a zero sum equals the zero not-started count and takes the oval branch
			// instead.
			double percentage = ((double)data.NrOfItems / sum);
			float sweepAngle = (float)(percentage * 360);

			using (SKPath path = new SKPath())
			using (SKPaint paint = new SKPaint())
			{
				path.ArcTo(rect, startAngle, sweepAngle, false);
				paint.Style = SKPaintStyle.Stroke;
				paint.StrokeWidth = strokeWidth;
				paint.Color = ResourceHelper.GetValueFromResources<Color>(GetColorByStatus(data.TaskStatus)).ToSKColor();
				canvas.DrawPath(path, paint);
			}

			// startAngle is passed by ref so that the next item's arc starts where this one ended.
			startAngle += sweepAngle;
		}

		/// <summary>
		/// Returns a resource key, not a color; not-started and any other status fall back to the
		/// grey that is also used for the full oval.
		/// </summary>
		string GetColorByStatus(TaskStatusEnum statusEnum)
		{
			switch (statusEnum)
			{
				case TaskStatusEnum.Completed: return "GreenColor";
				case TaskStatusEnum.Failed: return "RedColor";
				case TaskStatusEnum.Skipped: return "SkippedColor";
				default: return "DarkGreyColor1";
			}
		}

		/// <summary>
		/// Returns null when ReportItems is null or holds no item of that status.
		/// </summary>
		TaskOverviewReportItemModel GetReportItemByStatus(TaskStatusEnum taskStatusEnum)
			=> ReportItems?.FirstOrDefault(x => x.TaskStatus == taskStatusEnum);
	}
}
