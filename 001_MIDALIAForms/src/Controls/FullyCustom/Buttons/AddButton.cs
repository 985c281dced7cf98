/*
 * Draws a circular add icon, a round outline with a plus sign inside, on a SkiaSharp canvas and
 * runs a bindable command when it is tapped. The constructor reads the outline color once from
 * application resources and adds a tap recognizer whose handler executes TapCommand, and each
 * repaint draws with that stored color.
 */
using System;
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.FullyCustom.Buttons
{
	public class AddButton : SKCanvasView
	{
		private readonly Color outlineColor;
		public AddButton()
		{
			// Read once here and kept in a readonly field, so every repaint uses the color found
			// at construction.
			outlineColor = ResourceHelper.GetValueFromResources<Color>("GreenColor");

			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += TapGesture_Tapped;
			GestureRecognizers.Add(tapGestureRecognizer);
		}

		private void TapGesture_Tapped(object sender, EventArgs e)
		{
			// Passes null as the parameter; with no command bound, a tap does nothing.
			TapCommand?.Execute(null);
		}

		public static readonly BindableProperty TapCommandProperty =
				BindableProperty.Create("TapCommandProperty", typeof(ICommand), typeof(AddButton), null,
									  BindingMode.OneWay);
		public ICommand TapCommand
		{
			get => (ICommand)GetValue(TapCommandProperty);
			set => SetValue(TapCommandProperty, value);
		}

		protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface(e);

			SKCanvas canvas = e.Surface.Canvas;
			SKImageInfo info = e.Info;
			SKPoint center = new SKPoint(info.Width / 2, info.Height / 2);
			// Half of the shorter side, so the circle fits the canvas: on a 100 by 60 pixel canvas
			// the radius is 30.
			float radius = Math.Min(info.Width / 2, info.Height / 2);

			canvas.Clear();

			using (SKPaint outlinePaint = new SKPaint())
			{
				outlinePaint.Style = SKPaintStyle.Stroke;
				outlinePaint.StrokeCap = SKStrokeCap.Round;
				outlinePaint.StrokeWidth = 2;
				outlinePaint.Color = outlineColor.ToSKColor();

				float padding = 0.5f;
				SKPoint iconCenter = new SKPoint(center.X, center.Y);
				// Each arm of the plus reaches half the center coordinate from the center, so on a
				// 100-pixel width the horizontal line runs from x 25 to x 75.
				var left = new SKPoint(center.X - center.X * padding, center.Y);
				var right = new SKPoint(center.X + center.X * padding, center.Y);
				var top = new SKPoint(center.X, center.Y + center.Y * padding);
				var bottom = new SKPoint(center.X, center.Y - center.Y * padding);

				canvas.DrawCircle(iconCenter, radius, outlinePaint);
				canvas.DrawLine(left, right, outlinePaint);
				canvas.DrawLine(top, bottom, outlinePaint);

				canvas.Save();
				canvas.Restore();
			}
		}
	}
}
