/// <summary>
/// Implements IGALogger with every method left empty, so logging calls through it do nothing.
/// </summary>
public class GAEmptyLogger : IGALogger
{
	public GAEmptyLogger()
	{ 
	}
	
	public void log (string data)
	{
	}
	
	public void logStartRequest (string url)
	{
	}
	
	public void logSuccessfulRequest (string url)
	{
	}
	
	public void logFailedRequest (string url, string error)
	{
	}
}
