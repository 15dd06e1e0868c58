/*
 * Holds a user name plus two name lists: the users this one is chasing and the users chasing it.
 * The property setters replace a null list with an empty one and a null or empty name with "NONE",
 * but the constructors store their arguments as given.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class UserChaseData
{	
    string name;
	List<string> chasing = new List<string>();
	List<string> chasedBy = new List<string>();

	public UserChaseData(string Name)
	{
		name = Name;
		chasing = new List<string>();
		chasedBy = new List<string>();
	}

	public UserChaseData(string Name, List<string> Chasing, List<string> ChasedBy)
	{
		name = Name;
		chasing = Chasing;
		chasedBy = ChasedBy;
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			if(string.IsNullOrEmpty(value))
			{
				name = "NONE";
			}
			else
			{
				name = value;
			}
		}
	}

	public List<string> Chasing
	{			
		get
		{
			return chasing;
		}
		set
		{
			if(value == null)
			{
				chasing = new List<string>();
			}
			else 
			{
				chasing = value;
			}
		}
	}
	public List<string> ChasedBy
	{
		get
		{
			return chasedBy;
		}
		set
		{
			if(value == null)
			{
				chasedBy = new List<string>();
			}
			else
			{
				chasedBy = value;
			}
		}

	}

	/// <summary>
	/// Appends without checking for duplicates, so a name can appear more than once.
	/// </summary>
	public void AddToChasing(string name)
	{
		chasing.Add(name);
	}

	public void AddToChasedBy(string name)
	{
		chasedBy.Add(name);
	}
}
