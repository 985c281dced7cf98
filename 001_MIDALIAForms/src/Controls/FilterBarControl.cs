/*
 * Builds one coloured button per status from Statuses.GetStatuses and keeps each button's text in
 * step with that status's Count. Build runs when Statuses or ItemWidth changes: it unhooks the old
 * models, replaces every child and hooks the new ones. UpdateTexts writes counts or percentages
 * after each Build, on any model's PropertyChanged and on a ShowPercentages change. Children and
 * the statuses list share indexes, so UpdateTexts relies on the layout holding only the buttons
 * Build added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Models;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// A row of buttons, one a status in its colour, showing how many items have the status (or
    /// their share of all items with ShowPercentages). A tap runs FilterCommand with the status.
    /// </summary>
    public class FilterBarControl<T> : StackLayout
    {
        public static readonly BindableProperty FilterCommandProperty = BindableProperty.Create(nameof(FilterCommand), typeof(ICommand), typeof(FilterBarControl<T>));

        public static readonly BindableProperty StatusesProperty = BindableProperty.Create(nameof(Statuses), typeof(IStatus<T>), typeof(FilterBarControl<T>),
            propertyChanged: (bindable, oldValue, newValue) => ((FilterBarControl<T>)bindable).Build());

        public static readonly BindableProperty ItemWidthProperty = BindableProperty.Create(nameof(ItemWidth), typeof(double), typeof(FilterBarControl<T>), -1d,
            propertyChanged: (bindable, oldValue, newValue) => ((FilterBarControl<T>)bindable).Build());

        public static readonly BindableProperty ShowPercentagesProperty = BindableProperty.Create(nameof(ShowPercentages), typeof(bool), typeof(FilterBarControl<T>), false,
            propertyChanged: (bindable, oldValue, newValue) => ((FilterBarControl<T>)bindable).UpdateTexts());

        /// <summary>
        /// The list starts empty, so a ShowPercentages change that comes before any Statuses is set
        /// loops over nothing.
        /// </summary>
        private List<StatusModel<T>> statuses = new List<StatusModel<T>>();

        public FilterBarControl()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 0;
            HeightRequest = 20;
        }

        public ICommand FilterCommand
        {
            get => (ICommand)GetValue(FilterCommandProperty);
            set => SetValue(FilterCommandProperty, value);
        }

        public IStatus<T> Statuses
        {
            get => (IStatus<T>)GetValue(StatusesProperty);
            set => SetValue(StatusesProperty, value);
        }

        public double ItemWidth
        {
            get => (double)GetValue(ItemWidthProperty);
            set => SetValue(ItemWidthProperty, value);
        }

        public bool ShowPercentages
        {
            get => (bool)GetValue(ShowPercentagesProperty);
            set => SetValue(ShowPercentagesProperty, value);
        }

        private void Build()
        {
            // Unhooking the previous models stops them from updating buttons that are about to be
            // removed, and stops them from keeping this control alive through its handler.
            foreach (var status in statuses)
                status.PropertyChanged -= OnStatusPropertyChanged;
            Children.Clear();
            // A null Statuses, or a null result, leaves an empty bar and an empty list.
            statuses = Statuses?.GetStatuses() ?? new List<StatusModel<T>>();
            foreach (var status in statuses)
            {
                status.PropertyChanged += OnStatusPropertyChanged;
                var button = new Button
                {
                    TextColor = Color.White,
                    Padding = 0,
                    CornerRadius = 0,
                    WidthRequest = ItemWidth,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = ResourceHelper.GetValueFromResources<Color>(status.Color),
                    CommandParameter = status.Status
                };
                // Every button binds to the same FilterCommand and is told apart by its
                // CommandParameter, which is its own status value.
                button.SetBinding(Button.CommandProperty, new Binding(nameof(FilterCommand), source: this));
                Children.Add(button);
            }
            UpdateTexts();
        }

        /// <summary>
        /// Any property change, not only a change to Count, recomputes the text of every button.
        /// </summary>
        private void OnStatusPropertyChanged(object sender, PropertyChangedEventArgs e) => UpdateTexts();

        private void UpdateTexts()
        {
            // Percentages are shares of the summed counts, so after rounding they may not add up
            // to 100. For example, counts 1, 1, 1 give a total of 3, and each button shows 33%.
            var total = statuses.Sum(status => status.Count);
            for (var i = 0; i < statuses.Count; i++)
            {
                // With a total of 0, every button shows 0% instead of dividing by zero. Math.Round
                // rounds halves to even, so 100 * 1 / 8 = 12.5 shows as 12%.
                var count = statuses[i].Count;
                ((Button)Children[i]).Text = ShowPercentages ? $"{(total == 0 ? 0 : Math.Round(100d * count / total))}%" : count.ToString();
            }
        }
    }
}
