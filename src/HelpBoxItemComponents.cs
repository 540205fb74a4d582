/// <summary>
/// An empty serializable class with no fields to hold.
/// </summary>
[System.Serializable]
public class HelpBoxItemComponents
{
}
