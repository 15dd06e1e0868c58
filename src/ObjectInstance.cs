/// <summary>
/// Instance types CreateInstance.InstanceCreatation knows.
/// </summary>
public enum ObjectInstance {
	DataCortex,
}
