// Stands in for Xamarin.Android.Net.AndroidClientHandler of the Android SDK binding (Mono.Android).
// On a phone it sends HTTP through Android's network stack; here .NET's HttpClientHandler, which it
// derives from, does that work unchanged.
using System.Net.Http;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
    }
}
