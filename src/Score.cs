/*
 * Holds one player's result record: name, score, character and level, perk, three weapons, three
 * combos, three consumables, an uber entry, a rank and two chase flags. A record is either built
 * from explicit values or parsed from one colon-separated line of text. Scores turns a block of
 * '@'-separated lines into an array of records. Every string property replaces null or empty input
 * with "NONE", and both constructors go through those setters. ToString writes a labelled,
 * human-readable line rather than the bare colon layout the text constructor reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Score
{
    //ScoreType
    private int score;

    private int characterLevel;
    /// <summary>
    /// Both chase flags are cleared by the field-list constructor and left at their default false
    /// by the text constructor, so they only change through ChasingUser and ChasedByuser.
    /// </summary>
    private bool chasingUser;
    private bool chasedByUser;
    private int rank;					//refers to score rank

    //String Type
    private string name = "Zombocalypse Player";

    /// <summary>
    /// These initial values remain only when no setter runs, as for null or single-field text; a
    /// setter given null or empty stores "NONE" instead of restoring these values.
    /// </summary>
    private string characterName = "Talvebex";
    private string perk = "NONE";
    private string weapon1 = "Pistol";
    private string weapon2 = "Machete";
    private string weapon3 = "SMG";
    private string combo1 = "None";
    private string combo2 = "None";
    private string combo3 = "None";
    private string consumable1 = "None";
    private string consumable2 = "None";
    private string consumable3 = "None";
    private string uber = "None";

    /// <summary>
    /// Strings pass through the property setters, so a null or empty argument becomes "NONE"; score
    /// and rank are stored exactly as given, with no range check.
    /// </summary>
    public Score(string name,
                int score,
                string characterName,
                int characterLevel,
                string perk,
                string weapon1,
                string weapon2,
                string weapon3,
                string combo1,
                string combo2,
                string combo3,
                string consumable1,
                string consumable2,
                string consumable3,
                string uber,
                int rank)
    {
        //the PascalCase calls the other properties
        Name = name;
        this.score = score;
        CharacterName = characterName;
        CharacterLevel = characterLevel;
        Perk = perk;
        Weapon1 = weapon1;
        Weapon2 = weapon2;
        Weapon3 = weapon3;
        Combo1 = combo1;
        Combo2 = combo2;
        Combo3 = combo3;
        Consumable1 = consumable1;
        Consumable2 = consumable2;
        Consumable3 = consumable3;
        Uber = uber;
        chasingUser = false;
        chasedByUser = false;
        this.rank = rank;
    }

    /// <summary>
    /// Reads one colon-separated record: name, score, character, level, perk, three weapons, three
    /// combos, three consumables, uber, one field that is not read, then rank. Null or single-field
    /// text keeps every initializer default.
    /// </summary>
    public Score(string text)
    {
        if (text != null)
        {
            // For "Ann:120:Talvebex:3:..." the split gives temp[0] = "Ann", temp[1] = "120",
            // temp[2] = "Talvebex" and temp[3] = "3", and later fields follow in the same order.
            string[] temp = text.Split(':');
            // This guard needs only two fields, so a record with 2 to 16 fields passes it and then
            // throws IndexOutOfRangeException at the first index it lacks.
            if (temp.Length > 1)
            {
                //Initialize score
                Name = temp[0];
                // Convert.ToInt32 throws FormatException on an empty or non-numeric field such as
                // "12a"; the same applies to the level and rank fields.
                score = Convert.ToInt32(temp[1]);
                CharacterName = temp[2];
                CharacterLevel = Convert.ToInt32(temp[3]);
                Perk = temp[4];
                Weapon1 = temp[5];
                Weapon2 = temp[6];
                Weapon3 = temp[7];
                Combo1 = temp[8];
                Combo2 = temp[9];
                Combo3 = temp[10];
                Consumable1 = temp[11];
                Consumable2 = temp[12];
                Consumable3 = temp[13];
                Uber = temp[14];
                // Rank is taken from the seventeenth field, and any fields after it are ignored.
                Rank = Convert.ToInt32(temp[16]);
            }
        }
    }

    //getters and setters
    public string Name
    {
        get { return name; }
        set
        {
            // Only null and "" are replaced; a whitespace-only name is kept as it is. Every string
            // setter below follows this same rule.
            if (string.IsNullOrEmpty(value))
            {
                name = "NONE";
            }
            else
            {
                name = value;
            }
        }
    }

    /// <summary>
    /// Exposes the score field with no checks, so negative or zero values are stored unchanged.
    /// </summary>
    public int ScoreAmount
    {
        get { return score; }
        set { score = value; }
    }

    public string CharacterName
    {
        get { return characterName; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                characterName = "NONE";
            }
            else
            {
                characterName = value;
            }
        }
    }

    public int CharacterLevel
    {
        get { return characterLevel; }
        set { characterLevel = value; }
    }

    public string Perk
    {
        get { return perk; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                perk = "NONE";
            }
            else
            {
                perk = value;
            }
        }
    }

    public string Weapon1
    {
        get { return weapon1; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                weapon1 = "NONE";
            }
            else
            {
                weapon1 = value;
            }
        }
    }

    public string Weapon2
    {
        get { return weapon2; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                weapon2 = "NONE";
            }
            else
            {
                weapon2 = value;
            }
        }
    }

    public string Weapon3
    {
        get { return weapon3; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                weapon3 = "NONE";
            }
            else
            {
                weapon3 = value;
            }
        }
    }

    public string Combo1
    {
        get { return combo1; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                combo1 = "NONE";
            }
            else
            {
                combo1 = value;
            }
        }
    }

    public string Combo2
    {
        get { return combo2; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                combo2 = "NONE";
            }
            else
            {
                combo2 = value;
            }
        }
    }

    public string Combo3
    {
        get { return combo3; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                combo3 = "NONE";
            }
            else
            {
                combo3 = value;
            }
        }
    }

    public string Consumable1
    {
        get { return consumable1; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                consumable1 = "NONE";
            }
            else
            {
                consumable1 = value;
            }
        }
    }

    public string Consumable2
    {
        get { return consumable2; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                consumable2 = "NONE";
            }
            else
            {
                consumable2 = value;
            }
        }
    }

    public string Consumable3
    {
        get { return consumable3; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                consumable3 = "NONE";
            }
            else
            {
                consumable3 = value;
            }
        }
    }

    public string Uber
    {
        get { return uber; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                uber = "NONE";
            }
            else
            {
                uber = value;
            }
        }
    }

    /// <summary>
    /// Only reads and writes the flag; nothing in this class reacts to it.
    /// </summary>
    public bool ChasedByuser
    {
        get { return chasedByUser; }
        set { chasedByUser = value; }
    }

    public bool ChasingUser
    {
        get { return chasingUser; }
        set { chasingUser = value; }
    }

    public int Rank
    {
        get { return rank; }
        set { rank = value; }
    }

    /// <summary>
    /// Each value is preceded by a label such as "score ", and fields are joined with ": ". The
    /// output therefore does not match the bare colon layout that the text constructor splits, and
    /// it has no entry at the position that constructor skips.
    /// </summary>
    public override string ToString()
    {
        //I'm just gonna type out what I want to String. All add the Colons.
        string toString = "name " + name + ": score " + score + ": characte " + characterName + ": characteLevel " + CharacterLevel + ": perk " + perk +
            ": weapon1 " + weapon1 + ": weapon2 " + weapon2 + ": weapon3 " + weapon3 +
            ": combo1 " + combo1 + ": combo2 " + combo2 + ": combo3 " + combo3 +
            ": consumable1 " + consumable1 + ": consumable2 " + consumable2 + ": consumable3 " + consumable3 + ": uber " + uber + ": rank " + rank;

        return toString;
    }

    /// <summary>
    /// A null scoresData throws NullReferenceException at the split. Records come back in the same
    /// order they appear in the input.
    /// </summary>
    public static Score[] Scores(string scoresData)
    {
        //create the scores from the data that was given to me
        string[] temp = scoresData.Split('@');
        List<string> goodData = new List<string>();
        for (int i = 0; i < temp.Length; i++)
        {
            // Dropping pieces of length 0 or 1 removes the empty pieces left by a leading,
            // trailing or doubled '@'; for example, "@rec@@rec2@" keeps only "rec" and "rec2". Any
            // piece that survives must still satisfy the text constructor, or that constructor
            // throws.
            if (temp[i].Length > 1)
            {
                goodData.Add(temp[i]);
            }
        }

        // The array is sized from the filtered list, so it has no null slots for the discarded
        // pieces.
        Score[] scores = new Score[goodData.Count];
        for (int i = 0; i < goodData.Count; i++)
        {
            scores[i] = new Score(goodData[i]);
        }

        return scores;
    }
}
