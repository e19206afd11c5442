// Stand-in for Unity's UI: only the members that src/ calls.
namespace UnityEngine.UI;

public class Text : Component { public string text; }
public class Image : Component { public float fillAmount; }
/// <summary>
/// Has no onClick event, unlike Unity's Button.
/// </summary>
public class Button : Component { }
