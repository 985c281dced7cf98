namespace MIDALIA.Forms.Views.Audits
{
    using MIDALIA.Forms.Views.Partial;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using CustomComponents;
    using MIDALIA.Core;
    using MIDALIA.Core.Commands;
    using MIDALIA.Core.Extensions;
    using MIDALIA.Core.Models;
    using MIDALIA.Core.Models.Actions;
    using MIDALIA.Core.Models.Audits;
    using MIDALIA.Core.Models.Documents;
    using MIDALIA.Core.Models.Tasks;
    using MIDALIA.Core.ServiceClient;
    using MIDALIA.Core.ViewModels;
    using MIDALIA.Core.ViewModels.Actions;
    using MIDALIA.Core.ViewModels.Audits;
    using MIDALIA.Core.ViewModels.Base;
    using MIDALIA.Core.ViewModels.Users;
    using MIDALIA.Forms.Classes;
    using MIDALIA.Forms.Controls;
    using MIDALIA.Forms.Controls.ChecklistsOpenFields;
    using MIDALIA.Forms.Controls.Popups;
    using MIDALIA.Forms.Extensions;
    using MIDALIA.Forms.Validation;
    using MIDALIA.Forms.ViewModels.Files;

    public partial class AuditTaskTemplatesPage : ContentPage
    {
        /// <summary>
        /// Template showing the open fields of the audit in two columns.
        /// </summary>
        private DataTemplate CreateOpenFieldsTemplate()
        {
            // The factory runs each time the template is realized, so every instance gets its own
            // OpenChecklistFields control and its own bindings.
            return new DataTemplate(() =>
            {
                var openFields = new OpenChecklistFields();

                // Each binding uses the page as its source, so the paths resolve against the
                // page's view model, not the item the template is applied to. Replacing the page's
                // BindingContext updates every realized copy.
                openFields.SetBinding(OpenChecklistFields.TapCommandProperty, new Binding("BindingContext.DetailCommand", source: this));
                openFields.SetBinding(OpenChecklistFields.PropertyListProperty, new Binding("BindingContext.OpenFields.PropertyList", source: this));
                openFields.SetBinding(OpenChecklistFields.ItemHeightProperty, new Binding("BindingContext.OpenFields.FieldHeight", source: this));
                // These are fixed values set directly rather than bound. The two-column layout
                // comes from the span count of 2.
                openFields.SetValue(OpenChecklistFields.IsFromSlideViewProperty, false);
                openFields.SetValue(OpenChecklistFields.SpanCountProperty, 2);

                return openFields;
            });
        }
    }
}
