/// <summary>
/// An empty class that has only a constructor with no arguments.
/// </summary>
public class IOSInterface
{

	public IOSInterface()
	{
	}

}
