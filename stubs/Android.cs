// Stand-in for the Android platform (a device, not served here): the types src/ uses, and the
// resource class that the Android build generates.
namespace Android.Runtime
{
    // src/ uses only this namespace
    public class PreserveAttribute : Attribute { }
}

namespace Android.Content
{
    public class Context { }

    public class Intent
    {
        public Intent(Context context, Type type) => Type = type;

        public Type Type { get; }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context? context, Intent? intent);
    }

    public class BroadcastReceiverAttribute : Attribute { }
}

namespace Android.App
{
    public record Notification(string? Title, string? Text, bool Ongoing);
}

namespace _Microsoft.Android.Resource.Designer
{
    public class Resource { }
}
