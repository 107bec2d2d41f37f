// Build settings
public static class Settings
{
    // Shows the debug menu
    public static bool debug = false;
}
