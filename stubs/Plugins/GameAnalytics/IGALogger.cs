// Stands in for the GameAnalytics plug-in's logger interface (implemented by GAEmptyLogger).
public interface IGALogger
{
    void log(string data);
    void logStartRequest(string url);
    void logSuccessfulRequest(string url);
    void logFailedRequest(string url, string error);
}
