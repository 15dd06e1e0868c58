using System;

/// <summary>
/// A skill a character owns, saved by type with its upgrade rank (0 when unlocked).
/// </summary>
[Serializable]
public class SkillEntry {
	public SkillType SkillType;
	public int Rank;

	public void SetData(SkillData data)
	{
		SkillType = data.skillType;
	}
}
