/// <summary>
/// Holds the current level number in a static field, starting at 1.
/// </summary>
public class LevelCountHolder
{
    public static int level = 1;
}
