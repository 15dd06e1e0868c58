/*
 * Holds one integer version number per data table, each field tagged with the table name that
 * GetGdocFields reads through reflection.
 */
using UnityEngine;

public class VersionCheck
{
	[GdocField("Skills")]
	public int skillsVersionID;
	[GdocField("Items")]
	public int itemsVersionID;
	[GdocField("Tips")]
	public int tipsVersionID;
	[GdocField("Characters")]
	public int charactersVersionID;
	[GdocField("KillCombos")]
	public int killCombosVersionID;
	[GdocField("Loot")]
	public int lootVersionID;
	[GdocField("Weapons")]
	public int weaponsVersionID;
	[GdocField("Zombies")]
	public int zombiesVersionID;
	[GdocField("Levels")]
	public int levelsVersionID;
}
