/// <summary>
/// Consumable saved under this name; nothing in the code gives it an effect beyond Consumable's.
/// </summary>
public class WhiteFlare : Consumable {
}
