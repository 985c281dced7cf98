namespace MIDALIA.Core
{
    /// <summary>
    /// Constants that pages and view models share.
    /// </summary>
    public static class ConstCore
    {
        /// <summary>
        /// How a page or view is shown: pushed on the navigation stack, or over it as a modal.
        /// </summary>
        public enum NavigationTypes
        {
            Push,
            Modal,
        }
    }
}
