/*
 * Adapts one API task property for the tiles and the popup. Title, unit, value type and the
 * planned-time flag are read live from Source. The displayed value is kept separately and raises
 * PropertyChanged, so a tile refreshes once the popup's save sets it.
 */
using System.ComponentModel;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Core.Models.Tasks.Properties
{
    /// <summary>
    /// A task's property as the property tiles and the popup show it.
    /// </summary>
    public class TaskPropertyModel : INotifyPropertyChanged
    {
        private string propertyValueDisplay;

        public TaskPropertyModel(TaskProperty property)
        {
            Source = property;
            // The displayed value starts as the source's value but is a separate copy that changes
            // only through PropertyValueDisplay.
            propertyValueDisplay = property.Value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TaskProperty Source { get; }

        public string DisplayTitleString => Source.Title;

        public string DisplayFooterString => Source.Unit;

        public PropertyValueTypeEnum ValueType => Source.ValueType;

        public bool IsPlannedTimeProperty => Source.IsPlannedTime;

        public string PropertyValueDisplay
        {
            get => propertyValueDisplay;
            set
            {
                propertyValueDisplay = value;
                // Only this property notifies, since the others read straight from Source.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PropertyValueDisplay)));
            }
        }
    }
}
