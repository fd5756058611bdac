/*
 * Lets callers show and remove notifications identified by a data object.
 */
namespace EnCore.ConstantNotifications.Core;

public interface IConstantNotificationsService
{
    void Notify(string title, string body, object data);

    void Remove(object data);

    void RemoveAll();
}
