// Stands in for the GameAnalytics plug-in's logger interface (implemented by GAEmptyLogger). Nothing
// calls a logger through it, so it declares none of the logging methods.
public interface IGALogger
{
}
