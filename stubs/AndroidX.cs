// Stand-in for AndroidX Core (built for Android only): keeps the notifications that each
// context's app shows, so that a run can read what a user would see.
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;

namespace AndroidX.Core.App;

public class NotificationManagerCompat
{
    private static readonly ConditionalWeakTable<Context, NotificationManagerCompat> managers = new();

    public SortedDictionary<int, Notification> Shown { get; } = new();

    public static NotificationManagerCompat From(Context context) => managers.GetOrCreateValue(context);

    public void Notify(int id, Notification notification) => Shown[id] = notification;

    public void Cancel(int id) => Shown.Remove(id);

    public void CancelAll() => Shown.Clear();
}

public static class NotificationCompat
{
    public class Builder
    {
        private string? title, text;
        private bool ongoing;

        public Builder(Context context, string channelId) { }

        public Builder SetContentTitle(string title) { this.title = title; return this; }

        public Builder SetContentText(string text) { this.text = text; return this; }

        public Builder SetOngoing(bool ongoing) { this.ongoing = ongoing; return this; }

        public Notification Build() => new(title, text, ongoing);
    }
}
