// Stand-in for TapticPlugin, the phone's haptics: no motor here. It counts the feedbacks it would
// play, and plays none while not allowed.
namespace TapticPlugin
{
  public enum ImpactFeedback { Light, Medium, Heavy }

  public enum NotificationFeedback { Success, Warning, Error }

  public static class TapticManager
  {
    public static bool allowed = true;
    public static int played;

    public static void Impact(ImpactFeedback feedback) { if (allowed) played++; }
    public static void Notification(NotificationFeedback feedback) { if (allowed) played++; }
  }
}
