/*
 * Renders a horizontal row with one label per item of SelectedSignatures, each label putting that
 * item's SignedBy after a translated prefix. The row's items and its visibility are both bound to
 * this control's own properties, so setting either property updates the row with no further code.
 */
using System.Collections;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// Shows the saved signatures of SelectedSignatures side by side, each as who signed
    /// (SignedBy), while IsSignatureVisible.
    /// </summary>
    public class CompletedSignature : ContentView
    {
        public static readonly BindableProperty IsSignatureVisibleProperty = BindableProperty.Create(nameof(IsSignatureVisible), typeof(bool), typeof(CompletedSignature), false);

        public static readonly BindableProperty SelectedSignaturesProperty = BindableProperty.Create(nameof(SelectedSignatures), typeof(IEnumerable), typeof(CompletedSignature));

        public CompletedSignature()
        {
            var signatures = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = 20, Spacing = 20 };
            BindableLayout.SetItemTemplate(signatures, new DataTemplate(() =>
            {
                var signedBy = new Label();
                // Each item's SignedBy fills {0} after the translated prefix, and the translation
                // is looked up again each time the template makes a label.
                signedBy.SetBinding(Label.TextProperty, new Binding("SignedBy", stringFormat: "SIGNED_CHECHLIST_COMPLETED_BY".Translate() + " {0}"));
                return signedBy;
            }));
            // With source: this, the binding reads the control itself rather than its
            // BindingContext, so callers must set SelectedSignatures; an inherited context is not
            // enough.
            signatures.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(SelectedSignatures), source: this));
            signatures.SetBinding(IsVisibleProperty, new Binding(nameof(IsSignatureVisible), source: this));
            Content = signatures;
        }

        public bool IsSignatureVisible
        {
            get => (bool)GetValue(IsSignatureVisibleProperty);
            set => SetValue(IsSignatureVisibleProperty, value);
        }

        public IEnumerable SelectedSignatures
        {
            get => (IEnumerable)GetValue(SelectedSignaturesProperty);
            set => SetValue(SelectedSignaturesProperty, value);
        }
    }
}
