/*
 * Holds a name and an id set by the constructor and read back through getters.
 */
using UnityEngine;

public class NiuDan
{
	private	string HeroName;
	private int id;
	public NiuDan (string name,int Id)
	{
		HeroName = name;
		id = Id;
	}
	public string getName()
	{
		return HeroName;
	}
	public int getId()
	{
		return id;
	}
}
