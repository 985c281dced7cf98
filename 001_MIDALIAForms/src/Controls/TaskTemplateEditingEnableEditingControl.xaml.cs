/*
 * A Xamarin.Forms control that exposes an editing flag and an enable-editing command as bindable
 * properties for a parent page to bind, and decides from the current user's role whether its
 * button should show.
 */
using MIDALIA.Core.Classes;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskTemplateEditingEnableEditingControl
    {
        #region Bindable Properties

        /// <summary>
        /// Defaults to false and has no change callback, so a new value reaches the view only
        /// through bindings.
        /// </summary>
        public static BindableProperty EditingEnabledProperty = BindableProperty.Create(
            "EditingEnabled",
            typeof(bool),
            typeof(TaskTemplateEditingEnableEditingControl),
            false,
            propertyChanged: null);



        public bool EditingEnabled
        {
            get => (bool) GetValue(EditingEnabledProperty);
            set => SetValue(EditingEnabledProperty, value);
        }




        public static BindableProperty EnableEditingCommandProperty = BindableProperty.Create(
            "EnableEditingCommand",
            typeof(ICommand),
            typeof(TaskTemplateEditingEnableEditingControl),
            null,
            propertyChanged: null);



        public ICommand EnableEditingCommand
        {
            get => (ICommand) GetValue(EnableEditingCommandProperty);
            set => SetValue(EnableEditingCommandProperty, value);
        }

        #endregion Bindable Properties
        /// <summary>
        /// Computed on each read from UserSettings.RoleType and true for any role whose numeric
        /// value is not 0; it raises no change notification.
        /// </summary>
        public bool ButtonIsVisible { get => (int)UserSettings.RoleType != 0 ; }
        public TaskTemplateEditingEnableEditingControl()
        {
            // Loads the compiled XAML.
            InitializeComponent();
        }

    }
}
