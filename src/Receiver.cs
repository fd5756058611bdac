/*
 * Posts, cancels and clears ongoing Android notifications. Id generation, notification building
 * and broadcast handling are delegated to an IConstantNotificationsHandler fetched from Service on
 * each use. ConstantNotificationsModule registers the service with the context it was given.
 * Notify derives an id from the data object, records the data once per id, has the handler build a
 * notification around an intent aimed at NotificationBroadcastReceiver, marks it ongoing and posts
 * it. Remove and RemoveAll cancel by that id or cancel everything.
 */
using Android.Runtime;
using EnCore.ConstantNotifications.Core;

namespace EnCore.ConstantNotifications.Android;

[BroadcastReceiver]
public class NotificationBroadcastReceiver : BroadcastReceiver
{
    public override void OnReceive(Context? context, Intent? intent)
    {
        // The null-forgiving operators only silence nullable warnings, so a null context or intent
        // still reaches the handler.
        Service<IConstantNotificationsHandler>.GetInstance().OnReceive(context!, intent!);
    }
}

/// <summary>
/// Module registration
/// </summary>
public class ConstantNotificationsModule : Module
{
    private Context _context;

    public ConstantNotificationsModule(Context context)
    {
        this._context = context;
    }

    public override void RegisterServices(ICompositionBatch batch)
    {
        // The factory captures the module's context, so every service it builds posts through that
        // context.
        batch.Register<IConstantNotificationsService>(() => new ConstantNotificationsService(_context));
    }
}

/// <summary>
/// Implementation of IConstantNotificationService
/// </summary>
public class ConstantNotificationsService : IConstantNotificationsService
{
    private class NotificationData
    {
        /// <summary>
        /// Title to show in the notification
        /// </summary>
        public string Title;

        /// <summary>
        /// Body of the notification
        /// </summary>
        public string Body;

        /// <summary>
        /// Data structure being notified
        /// </summary>
        public object Data;
    }

    private AndroidX.Core.App.NotificationManagerCompat _notificationManager;
    private Context _context;

    /// <summary>
    /// The handler is resolved on every access rather than cached, so each call uses whatever
    /// instance Service returns at that moment.
    /// </summary>
    private IConstantNotificationsHandler handler => Service<IConstantNotificationsHandler>.GetInstance();

    /// <summary>
    /// Entries are keyed by the handler-generated id, so data objects that map to the same id share
    /// one entry and one posted notification.
    /// </summary>
    private Dictionary<int, NotificationData> notfications = new();

    /// <summary>
    /// Construct the implementation
    /// </summary>
    public ConstantNotificationsService(Context context)
    {
        this._context = context;
    }

    /// <summary>
    /// Publish a notification
    /// </summary>
    public void Notify(string title, string body, object data)
    {
        var notificationId = GenerateId(data);

        // Only the first data stored for an id is kept, yet the notification below is still
        // reposted with the new title and body.
        if (!notfications.ContainsKey(notificationId))
        {
            notfications.Add(notificationId, new NotificationData
            {
                Body = body,
                Data = data,
                Title = title
            });
        }

        var intent = new Intent(_context, typeof(NotificationBroadcastReceiver));
        var builder = handler.BuildNotification(
            data: data, 
            title: title,
            body: body, 
            intent: intent,
            notificationId: notificationId, 
            context: _context
            ).SetOngoing(true);
        

        // The manager is created lazily on first use and then reused by Notify, Remove and
        // RemoveAll.
        if (_notificationManager == null)
        {
            _notificationManager = AndroidX.Core.App.NotificationManagerCompat.From(_context);
        }

        _notificationManager.Notify(notificationId, builder.Build());
    }

    public void Remove(object data)
    {
        var notificationId = GenerateId(data);

        // Cancel still runs when no entry exists, so ids posted by other means are cleared too.
        if (notfications.ContainsKey(notificationId))
        {
            notfications.Remove(notificationId);
        }

        if (_notificationManager == null)
        {
            _notificationManager = AndroidX.Core.App.NotificationManagerCompat.From(_context);
        }

        _notificationManager.Cancel(notificationId);
    }

    public void RemoveAll()
    {
        notfications.Clear();

        if (_notificationManager == null)
        {
            _notificationManager = AndroidX.Core.App.NotificationManagerCompat.From(_context);
        }

        _notificationManager.CancelAll();
    }

    /// <summary>
    /// Remove only cancels the right notification if this returns the same id for the same data
    /// that Notify received.
    /// </summary>
    public virtual int GenerateId(object data)
    {
        return handler.GenerateNotificationId(data);
    }
}


public interface IConstantNotificationsHandler
{
    void OnError(Exception e);

    AndroidX.Core.App.NotificationCompat.Builder BuildNotification(
        object data,
        string title,
        string body,
        Intent intent,
        int notificationId,
        Context context);

    void OnReceive(Context context, Intent intent);

    int GenerateNotificationId(object data);
}
