/*
 * Draws a filled pie chart on a SkiaSharp canvas with one equal slice per status from the bound
 * StatusList, each slice colored by the resource that its Color names. A change of StatusList only
 * requests a redraw, and the statuses are fetched again on every paint.
 */
using MIDALIA.Core.Interfaces.Utils;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using MIDALIA.Forms.Classes;

namespace MIDALIA.Forms.Controls.FullyCustom.Filters
{
	public class FilterCircleButton<T>: SKCanvasView
	{
		public static readonly BindableProperty StatusListProperty =
			BindableProperty.Create("StatusListProperty", typeof(IStatus<T>), typeof(FilterCircleButton<T>), null,
				BindingMode.OneWay, propertyChanged: OnStatusListPropertyChanged);

		static void OnStatusListPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = bindable as FilterCircleButton<T>;
			control.InvalidateSurface();
		}

		public IStatus<T> StatusList
		{
			get => (IStatus<T>) GetValue(StatusListProperty);
			set
			{
				SetValue(StatusListProperty, value);
				OnPropertyChanged(nameof(StatusList));
			}
		}
		protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface(e);

			SKCanvas canvas = e.Surface.Canvas;
			SKImageInfo info = e.Info;

			canvas.Clear();

			var center = new SKPoint(info.Width / 2, info.Height / 2);
			var radius = System.Math.Min(info.Width / 2, info.Height / 2);
			var rect = new SKRect(center.X - radius,
									center.Y - radius,
									center.X + radius,
									center.Y + radius);

			// With no list bound, the canvas stays cleared.
			if (StatusList is null)
				return;
			var statuses = StatusList.GetStatuses();
			// Exactly three statuses start at 30 degrees, giving 120-degree slices over 30 to 150,
			// 150 to 270 and 270 to 390. Any other count starts at the top.
			float startAngle = statuses.Count == 3 ? 30 : -90;
			foreach (var status in statuses)
			{
				float angle = 360f / statuses.Count;

				using (SKPath path = new SKPath())
				using (SKPaint paint = new SKPaint())
				{
					// Starting at the center and closing the path turns each arc into a filled
					// wedge.
					path.MoveTo(center);
					path.ArcTo(rect, startAngle, angle, false);
					path.Close();

					paint.Style = SKPaintStyle.StrokeAndFill;
					paint.Color = ResourceHelper.GetValueFromResources<Color>(status.Color).ToSKColor();

					canvas.Save();
					canvas.DrawPath(path, paint);
					canvas.Restore();
				}
				startAngle += angle;
			}
		}
	}
}
