/// <summary>
/// Told by a StatObservable (GameStat) each time a stat it subscribed to changes.
/// </summary>
public interface StatObserver {
	void CheckUpdatedValue(string name, float value);
}
