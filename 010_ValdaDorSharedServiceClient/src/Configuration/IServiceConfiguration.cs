namespace ValdaDor.Shared.ServiceClient.Configuration
{
    /// <summary>
    /// Marks the settings object that a service client is built with (ServiceClientBase&lt;TConfiguration&gt;).
    /// </summary>
    public interface IServiceConfiguration
    {
    }
}
