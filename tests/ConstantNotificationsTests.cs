/*
 * Checks the notification service the module registers, with the test class acting as its handler
 * so it can record the intent built into each notification and the one a tap delivers. Assertions
 * read the shown notifications from the manager kept for the test's own context.
 */
using Android.Content;
using AndroidX.Core.App;
using EnCore;
using EnCore.ConstantNotifications.Android;
using EnCore.ConstantNotifications.Core;
using Xunit;

// One container per process: these tests run in one class, one after another.
public class ConstantNotificationsTests : IConstantNotificationsHandler
{
    private readonly Context context = new();
    private readonly IConstantNotificationsService service;
    private Intent? built, received;

    /// <summary>
    /// xUnit makes a new instance, and so a new context, per test; registering again replaces each
    /// process-wide Lazy, so the lookups below resolve afresh.
    /// </summary>
    public ConstantNotificationsTests()
    {
        var batch = new CompositionBatch();
        new ConstantNotificationsModule(context).RegisterServices(batch);
        batch.Register<IConstantNotificationsHandler>(() => this);
        service = Service<IConstantNotificationsService>.GetInstance();
    }

    private SortedDictionary<int, Android.App.Notification> Shown => NotificationManagerCompat.From(context).Shown;

    [Fact]
    public void ModuleGivesServiceBoundToContext()
    {
        Assert.IsType<ConstantNotificationsService>(service);
        service.Notify("Upload", "3 files left", 1);
        Assert.Single(Shown);
    }

    [Fact]
    public void NotifyShowsOngoingUnderHandlersIdAndReplaces()
    {
        service.Notify("Upload", "3 files left", 7);
        // Ongoing is expected true even though this handler's builder never sets it, and the key 7
        // comes from GenerateNotificationId.
        Assert.Equal(new("Upload", "3 files left", true), Shown[7]);
        Assert.Equal(typeof(NotificationBroadcastReceiver), built!.Type);

        // Same data gives the same id, so the second notify replaces the first instead of adding
        // one.
        service.Notify("Upload", "done", 7);
        Assert.Equal("done", Assert.Single(Shown).Value.Text);
    }

    [Fact]
    public void RemoveCancelsOnlyThatData()
    {
        service.Notify("Upload", "", 1);
        service.Notify("Backup", "", 2);
        service.Remove(1);
        // Removing data that was never shown must leave the others alone.
        service.Remove(3);
        Assert.Equal([2], Shown.Keys);
    }

    [Fact]
    public void RemoveAllCancelsAll()
    {
        service.Notify("Upload", "", 1);
        service.Notify("Backup", "", 2);
        service.RemoveAll();
        Assert.Empty(Shown);
    }

    [Fact]
    public void RemovingBeforeAnyNotifyDoesNoHarm()
    {
        service.Remove(1);
        new ConstantNotificationsService(context).RemoveAll();
        Assert.Empty(Shown);
    }

    [Fact]
    public void TapReachesHandler()
    {
        var intent = new Intent(context, typeof(NotificationBroadcastReceiver));
        new NotificationBroadcastReceiver().OnReceive(context, intent);
        Assert.Same(intent, received);
    }

    /// <summary>
    /// Rethrowing makes any error the service reports fail the test.
    /// </summary>
    void IConstantNotificationsHandler.OnError(Exception e) => throw e;

    NotificationCompat.Builder IConstantNotificationsHandler.BuildNotification(object data, string title, string body, Intent intent, int notificationId, Context context)
    {
        built = intent;
        return new NotificationCompat.Builder(context, "tests").SetContentTitle(title).SetContentText(body);
    }

    void IConstantNotificationsHandler.OnReceive(Context context, Intent intent) => received = intent;

    /// <summary>
    /// Ids equal the int data, so tests can index Shown directly.
    /// </summary>
    int IConstantNotificationsHandler.GenerateNotificationId(object data) => (int)data;
}
