using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MIDALIA.Api.Models.Checklists;

namespace MIDALIA.Core.Models.Checklists
{
    /// <summary>
    /// The open fields of a checklist or audit, shown as its list's header, and whether all its
    /// items are done (which lets it be signed).
    /// </summary>
    public class OpenFieldsModel : INotifyPropertyChanged
    {
        private bool tasksDone;

        public OpenFieldsModel(IEnumerable<OpenField> fields)
        {
            PropertyList = fields.Select(f => new OpenFieldItem(f)).ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public List<OpenFieldItem> PropertyList { get; }

        public double FieldHeight => 60;

        public double PropertyListHeight => PropertyList.Count * FieldHeight;

        public bool TasksDone
        {
            get => tasksDone;
            set
            {
                tasksDone = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TasksDone)));
            }
        }
    }

    /// <summary>
    /// One open field; its Property is what the field shows.
    /// </summary>
    public class OpenFieldItem
    {
        public OpenFieldItem(OpenField field)
        {
            Field = field;
            Property = new OpenFieldProperty { DisplayTitleString = field.Name, PropertyValueDisplay = field.Value };
        }

        public OpenField Field { get; }

        public OpenFieldProperty Property { get; }
    }

    public class OpenFieldProperty : INotifyPropertyChanged
    {
        private string propertyValueDisplay;

        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayTitleString { get; set; }

        public string PropertyValueDisplay
        {
            get => propertyValueDisplay;
            set
            {
                propertyValueDisplay = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PropertyValueDisplay)));
            }
        }
    }
}
