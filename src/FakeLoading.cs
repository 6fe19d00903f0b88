// Set by the splash screen when it opens the main menu, so the menu knows to show its fake
// loading first.
public static class FakeLoading
{
	public static bool showFakeLoading;
}
