// Stands in for the EventToCommandBehavior of Xamarin.CommunityToolkit: runs a command when an event
// of its element fires, the same work as Prism's behaviour of that name, which it hands on to.
namespace Xamarin.CommunityToolkit.Behaviors
{
    public class EventToCommandBehavior : Prism.Behaviors.EventToCommandBehavior
    {
    }
}
