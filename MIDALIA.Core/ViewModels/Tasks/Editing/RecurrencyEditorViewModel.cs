using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Tasks.Editing
{
    /// <summary>
    /// The editor of one kind of recurrence: it shows the rule it is given and writes its choices
    /// into a rule. The editors share the dates.
    /// </summary>
    public abstract class RecurrencyEditorViewModel : BindableBase
    {
        protected RecurrencyEditorViewModel(RecurrencyDatesViewModel dates)
        {
            Dates = dates;
        }

        public RecurrencyDatesViewModel Dates { get; }

        public abstract void Apply(TaskRecurrency recurrency);
    }
}
