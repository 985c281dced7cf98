/*
 * An Editor whose measured height is capped by two bindable settings: when MaxHeight is nonzero,
 * the height it asks its layout for is limited to MaxHeight minus the vertical part of
 * SubtractPadding, and its width is left as the base Editor measured it.
 */
using MIDALIA.Api.Models;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    public class CustomEditor : Editor
    {
        /// <summary>
        /// Only the top and bottom of this thickness are used; they shrink the height cap.
        /// </summary>
        public static BindableProperty SubtractPaddingProperty = BindableProperty.Create(
              propertyName: "SubtractPadding",
              returnType: typeof(Thickness),
              declaringType: typeof(CustomEditor),
              defaultValue: new Thickness(0, 0),
              propertyChanged: null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// A value of 0 turns the cap off.
        /// </summary>
        public static BindableProperty MaxHeightProperty = BindableProperty.Create(
                  propertyName: "MaxHeight",
                  returnType: typeof(double),
                  declaringType: typeof(CustomEditor),
                  defaultValue: (double)0.0, defaultBindingMode: BindingMode.OneWay);

        public double MaxHeight
        {
            get => (double)GetValue(MaxHeightProperty);
            set => SetValue(MaxHeightProperty, value);
        }
       
        public Thickness SubtractPadding
        {
            get => (Thickness)GetValue(SubtractPaddingProperty);
            set => SetValue(SubtractPaddingProperty, value);
        }
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var sizeRequest = base.OnMeasure(widthConstraint, heightConstraint);
            var height = sizeRequest.Request.Height;
            if (MaxHeight != 0)
            {
                // For example, MaxHeight 200 with top and bottom padding of 10 each gives a cap of
                // 180.
                var toSubtract = MaxHeight - SubtractPadding.VerticalThickness;
                // A measured height of 250 becomes 180, while 150 stays as it is.
                if (sizeRequest.Request.Height > toSubtract)
                {
                    height = toSubtract;
                }
            }
            // The base width is kept and only the height may be replaced.
            return new SizeRequest(new Size(sizeRequest.Request.Width, height));
        }
    }
}
