// Stand-in for the "Simple Android Notifications" plugin's icon choice (the plugin is not available
// here): the small icon a notification shows.
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Star
    }
}
