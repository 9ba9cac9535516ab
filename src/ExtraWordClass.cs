/*
 * Maps one row of the SQLite extra-words table, with isLocked holding a 0 or 1 flag as an int.
 */
using UnityEngine;
using SQLite4Unity3d;

public class ExtraWordClass
{  
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	public string Word { get; set; }
	public int isLocked{ get; set;}

	public override string ToString ()
	{
		return string.Format ("[ExtraWord: Id={0}, Word={1}, isLocked= {2}]", Id, Word, isLocked);
	}
}
