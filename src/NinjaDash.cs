/// <summary>
/// Kill combo saved under this name; nothing in the code gives it an effect beyond KillCombo's.
/// </summary>
public class NinjaDash : KillCombo {
	public override string Name {
		get {
			return "NinjaDash";
		}
	}
}
