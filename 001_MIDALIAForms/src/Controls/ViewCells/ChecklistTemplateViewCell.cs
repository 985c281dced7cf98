/*
 * Builds a tile whose SfButton fills the cell. A full-size picture bound to Picture sits at 0.2
 * opacity, with the Name label layered over it in the same grid cell. A tap sends the row's item
 * to the cell's own Command.
 */
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.ViewCells
{
    /// <summary>
    /// A checklist or audit template tile: its name over its faded picture; a tap runs Command with
    /// the template.
    /// </summary>
    public class ChecklistTemplateViewCell : ViewCell
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ChecklistTemplateViewCell));

        public ChecklistTemplateViewCell()
        {
            var picture = new CustomImageOnline { Aspect = Aspect.Fill, Opacity = 0.2 };
            picture.SetBinding(CustomImage.ImageUrlProperty, "Picture");
            var name = new Label
            {
                Margin = 20,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White,
                MaxLines = 5,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            name.SetBinding(Label.TextProperty, "Name");
            var tile = new SfButton
            {
                BackgroundColor = ResourceHelper.GetValueFromResources<Color>("DarkBlueColor"),
                Content = new Grid { Children = { picture, name } }
            };
            // Binds to this cell's Command rather than to the item, so the page sets the command
            // on the cell while each row keeps its own item as binding context; the "." parameter
            // is that item.
            tile.SetBinding(SfButton.CommandProperty, new Binding(nameof(Command), source: this));
            tile.SetBinding(SfButton.CommandParameterProperty, ".");
            View = tile;
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
