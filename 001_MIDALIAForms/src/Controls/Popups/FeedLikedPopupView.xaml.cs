/*
 * Defines a Syncfusion popup view whose one bindable property holds a list of user profiles,
 * settable through data binding.
 */
using MIDALIA.Core.Models.Users;
using System.Collections.Generic;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedLikedPopupView : PopupView
    {
        /// <summary>
        /// Defaults to null with no change callback, so only assigning a different list raises a
        /// change notification; adding or removing items in place does not.
        /// </summary>
        public static readonly BindableProperty LikedByUsersProperty = BindableProperty
            .Create(nameof(LikedByUsers), typeof(List<UserProfileModel>), typeof(FeedLikedPopupView), default(List<UserProfileModel>), propertyChanged: null);

        public List<UserProfileModel> LikedByUsers
        {
            get
            {
                return (List<UserProfileModel>)GetValue(LikedByUsersProperty);
            }
            set
            {                
                SetValue(LikedByUsersProperty, value);
            }
        }


        /// <summary>
        /// Loads the compiled XAML, which must happen before named elements from the markup are
        /// used.
        /// </summary>
        public FeedLikedPopupView()
        {
            InitializeComponent();
        }
    }
}
