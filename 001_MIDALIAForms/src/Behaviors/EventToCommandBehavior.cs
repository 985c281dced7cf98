namespace MIDALIA.Forms.Behaviors
{
    /// <summary>
    /// Runs Command each time the view raises the event named EventName; the toolkit's behavior
    /// under the app's namespace.
    /// </summary>
    public class EventToCommandBehavior : Xamarin.CommunityToolkit.Behaviors.EventToCommandBehavior
    {
    }
}
