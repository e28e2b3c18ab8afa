// Stand-in for TelbetorPromo, the maker's cross-promotion and consent server, which can't be had:
// no promotion is served (displayed stays false) and nobody opted in. The consent window is printed.
using System;

public static class TelbetorPromo
{
  public static bool locked;
  public static bool displayed;
  // this is not a consent country, unless a test's own call says so
  public static bool countryGdpr;

  public static void RequestTelbetorPromo(Action onShow, Action onHide) { }
  public static void FetchTelbetorSquare() { }
  public static void ShowTelbetorSquare(float x, float y) { }
  public static void RemoveTelbetorSquare() { }
  public static void LockTelbetorPromo() { locked = true; }
  public static bool IsTelbetorGdprOptin() => false;
  public static bool IsTelbetorCountryGdpr() => countryGdpr;
  public static void OpenTelbetorGdprWindow() { Console.WriteLine("consent window"); }
}
