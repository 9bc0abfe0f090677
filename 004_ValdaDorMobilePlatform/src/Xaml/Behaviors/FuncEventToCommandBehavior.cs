using Prism.Behaviors;

namespace ValdaDor.Mobile.Platform.Xaml.Behaviors
{
    /// <summary>
    /// Runs a command when the named event of its element fires, as Prism's EventToCommandBehavior
    /// does.
    /// </summary>
    public class FuncEventToCommandBehavior : EventToCommandBehavior
    {
    }
}
