// Stand-in for the Simple Android Notifications plug-in's NotificationIcon, the small icon of a
// notification. NotificationParams only holds one and the game names no value, so none is declared.
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { }
}
