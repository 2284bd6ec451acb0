/// <summary>
/// How a message text is put on screen.
/// </summary>
public class TextDisplayOperation
{
	public enum OperationType
	{
		Default,
	}
}
