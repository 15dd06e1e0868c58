/// <summary>
/// A value the spreadsheet sync writes as text (ToString) and reads back (FromString, whose result
/// replaces the instance).
/// </summary>
public interface IStringFormattable {
	string ToString();
	IStringFormattable FromString(string str);
}
