// Plays the app that loads the module and hands in its handler, and Android delivering a tap.
using Android.Content;
using AndroidX.Core.App;
using EnCore;
using EnCore.ConstantNotifications.Android;
using EnCore.ConstantNotifications.Core;

var context = new Context();
var batch = new CompositionBatch();
new ConstantNotificationsModule(context).RegisterServices(batch);
// Add stores the factory in a Lazy, so it runs at most once, on first lookup.
batch.Register<IConstantNotificationsHandler>(() => new Handler());
var service = Service<IConstantNotificationsService>.GetInstance();

for (var i = 0; i < args.Length; i++)
{
    var command = args[i];
    // Operand counts per command: notify 7 Upload done takes three, so the echo prints all four
    // and i ends on done.
    var operands = command == "notify" ? 3 : command == "remove" ? 1 : 0;
    Console.WriteLine(string.Join(' ', args[i..(i + operands + 1)]));
    i += operands;
    switch (command)
    {
        // With i on the last operand, i-2 is the id (parsed as data), i-1 the title, i the body.
        case "notify": service.Notify(args[i - 1], args[i], int.Parse(args[i - 2])); break;
        case "remove": service.Remove(int.Parse(args[i])); break;
        case "clear": service.RemoveAll(); break;
        case "tap": new NotificationBroadcastReceiver().OnReceive(context, new Intent(context, typeof(NotificationBroadcastReceiver))); break;
        default: throw new ArgumentException($"unknown command: {command}");
    }
    // From is keyed by context, so this lists what the service showed on this context, sorted by
    // id.
    foreach (var (id, shown) in NotificationManagerCompat.From(context).Shown)
        Console.WriteLine($"  {id}: {shown.Title} | {shown.Text} | ongoing: {shown.Ongoing}");
}

class Handler : IConstantNotificationsHandler
{
    public void OnError(Exception e) => Console.WriteLine(e);

    public NotificationCompat.Builder BuildNotification(object data, string title, string body, Intent intent, int notificationId, Context context) =>
        new NotificationCompat.Builder(context, "example").SetContentTitle(title).SetContentText(body);

    public void OnReceive(Context context, Intent intent) => Console.WriteLine("  the handler got a tap");

    /// <summary>
    /// The data is the parsed int, so notification ids match the numbers given on the command line.
    /// </summary>
    public int GenerateNotificationId(object data) => (int)data;
}
