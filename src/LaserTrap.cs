/// <summary>
/// Kill combo saved under this name (Basil's default combo); nothing in the code gives it an
/// effect beyond KillCombo's.
/// </summary>
public class LaserTrap : KillCombo {
	public override string Name {
		get {
			return "LaserTrap";
		}
	}
}
