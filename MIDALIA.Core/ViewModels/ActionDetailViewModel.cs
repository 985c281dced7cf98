/*
 * Lets a user browse an action's images one at a time. Init turns each image URL of the action
 * into a MediaItem and selects the first one. CurrentIndex and IsZooming are set by the view while
 * the user swipes or zooms, not by this class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// An action's photos, browsed one by one.
    /// </summary>
    public class ActionDetailViewModel : BaseViewModel
    {
        private List<MediaItem> mediaItems = new List<MediaItem>();
        private MediaItem selectedMediaItem;
        /// <summary>
        /// CurrentIndex is not set in Init, so it starts at zero.
        /// </summary>
        private int currentIndex;
        private bool isZooming;

        public ActionDetailViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public List<MediaItem> MediaItems { get => mediaItems; private set => SetProperty(ref mediaItems, value); }

        public MediaItem SelectedMediaItem { get => selectedMediaItem; set => SetProperty(ref selectedMediaItem, value); }

        public int CurrentIndex { get => currentIndex; set => SetProperty(ref currentIndex, value); }

        public bool IsZooming { get => isZooming; set => SetProperty(ref isZooming, value); }

        /// <summary>
        /// The parameter is the action (BasicActionsModel).
        /// </summary>
        public override Task Init(object parameter = null)
        {
            var action = (BasicActionsModel)parameter;
            Title = action.Description;
            // Each image URL becomes a remote MediaItem, kept in the action's order.
            MediaItems = action.Images.Select(url => new MediaItem { PictureUrl = url }).ToList();
            // An action without images gives an empty list, and FirstOrDefault then selects null.
            SelectedMediaItem = MediaItems.FirstOrDefault();
            return base.Init(parameter);
        }
    }
}
