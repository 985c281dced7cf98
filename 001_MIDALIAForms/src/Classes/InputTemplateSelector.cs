/*
 * Chooses the editor template for a task property edit view model: file-typed values get no
 * template, other values get the single-entry template, and any other item gets null.
 */
using Xamarin.Forms;
using System;
using MIDALIA.Core.Models.Tasks.Properties;
using MIDALIA.Core.Enumerations;
using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Forms.Classes
{
    public class InputTemplateSelector : DataTemplateSelector
    {
        #region Properties

        public DataTemplate SingleEntryTemplate { get; set; }
        public DataTemplate MeasureTimeInput { get; set; }

        #endregion

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if(item is BaseTaskPropertyEditViewModel viewModel)
            {
                // Checked before the value type, so a planned-time property gets the time input
                // whatever its type.
                if (viewModel.Property.IsPlannedTimeProperty)
                    return MeasureTimeInput;

                switch (viewModel.Property.ValueType)
                {
                    case PropertyValueTypeEnum.File:
                        return null;

                    default:
                        return SingleEntryTemplate;
                }
            }

            return null;
        }


    }
}
