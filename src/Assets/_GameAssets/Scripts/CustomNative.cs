using System.Globalization;

// what the game asks of the system it runs on
public static class CustomNative {

	public static string GetLocale() {
		return CultureInfo.CurrentUICulture.Name;
	}

	// only a phone has other apps that a link could open in; off the phone none is installed
	public static bool CheckURLScheme(string app) {
		return false;
	}

}
