/*
 * A list cell whose layout comes from its XAML, while its code-behind only declares bindable
 * properties that a list page fills. Through them the page passes in commands for the task
 * actions, a flag that shows or hides the score button, and a function that turns an integer score
 * into a color. Every property defaults to null except that flag, which starts false.
 */
using MIDALIA.Core.Interfaces.Tasks;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileTaskTemplateGirdItemViewCell : ViewCell
    {
        /// <summary>
        /// Registered under a literal name with a null default and one-way binding; the literal
        /// must stay equal to the wrapper's name, or XAML bindings and setters that use the
        /// property name will not find it.
        /// </summary>
        public static readonly BindableProperty ActionCommandProperty =
           BindableProperty.Create("ActionCommand", typeof(ICommand), typeof(MobileTaskTemplateGirdItemViewCell), null, BindingMode.OneWay);

        /// <summary>
        /// The wrapper reads and writes through GetValue and SetValue, so a value set from code
        /// goes through the same bindable store that bindings use.
        /// </summary>
        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }

        /// <summary>
        /// Same pattern as ActionCommandProperty: literal name, null default, one-way binding.
        /// </summary>
        public static readonly BindableProperty TaskOkCommandProperty =
           BindableProperty.Create("TaskOkCommand", typeof(ICommand), typeof(MobileTaskTemplateGirdItemViewCell), null, BindingMode.OneWay);

        public ICommand TaskOkCommand
        {
            get { return (ICommand)GetValue(TaskOkCommandProperty); }
            set { SetValue(TaskOkCommandProperty, value); }
        }

        /// <summary>
        /// The skip and not-OK buttons show only when the list sets their command.
        /// </summary>
        public static readonly BindableProperty SkipCommandProperty =
           BindableProperty.Create(nameof(SkipCommand), typeof(ICommand), typeof(MobileTaskTemplateGirdItemViewCell));

        public ICommand SkipCommand
        {
            get { return (ICommand)GetValue(SkipCommandProperty); }
            set { SetValue(SkipCommandProperty, value); }
        }

        public static readonly BindableProperty NotOkCommandProperty =
           BindableProperty.Create(nameof(NotOkCommand), typeof(ICommand), typeof(MobileTaskTemplateGirdItemViewCell));

        public ICommand NotOkCommand
        {
            get { return (ICommand)GetValue(NotOkCommandProperty); }
            set { SetValue(NotOkCommandProperty, value); }
        }

        /// <summary>
        /// The score button, shown while IsScoreButtonVisible, runs this with the task.
        /// </summary>
        public static readonly BindableProperty OpenScorePopupProperty =
           BindableProperty.Create(nameof(OpenScorePopup), typeof(ICommand), typeof(MobileTaskTemplateGirdItemViewCell));

        public ICommand OpenScorePopup
        {
            get { return (ICommand)GetValue(OpenScorePopupProperty); }
            set { SetValue(OpenScorePopupProperty, value); }
        }

        public static readonly BindableProperty IsScoreButtonVisibleProperty =
           BindableProperty.Create(nameof(IsScoreButtonVisible), typeof(bool), typeof(MobileTaskTemplateGirdItemViewCell), false);

        public bool IsScoreButtonVisible
        {
            get { return (bool)GetValue(IsScoreButtonVisibleProperty); }
            set { SetValue(IsScoreButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Holds a delegate rather than a color; it stays null unless the page supplies one, and
        /// the code-behind adds no fallback for that case.
        /// </summary>
        public static readonly BindableProperty ScoreColorCalculatorProperty =
           BindableProperty.Create(nameof(ScoreColorCalculator), typeof(Func<int, Color>), typeof(MobileTaskTemplateGirdItemViewCell));

        public Func<int, Color> ScoreColorCalculator
        {
            get { return (Func<int, Color>)GetValue(ScoreColorCalculatorProperty); }
            set { SetValue(ScoreColorCalculatorProperty, value); }
        }

        public MobileTaskTemplateGirdItemViewCell()
        {
            // Builds the controls declared in the XAML, which the XamlCompilation attribute has
            // compiled at build time.
            InitializeComponent();
        }
    }
}
