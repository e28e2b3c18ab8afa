// Stand-in for TapticPlugin, the phone's haptics: there is no motor here, so nothing is felt;
// allowed keeps what the settings say.
namespace TapticPlugin
{
  public enum ImpactFeedback { Light, Medium, Heavy }

  public enum NotificationFeedback { Success, Error }

  public static class TapticManager
  {
    public static bool allowed = true;

    public static void Impact(ImpactFeedback feedback) { }
    public static void Notification(NotificationFeedback feedback) { }
  }
}
