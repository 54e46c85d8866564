/*
 * Serializable link storing the next and previous UnitScript in a chain of units.
 */
using System;
using UnityEngine;

[Serializable]
public class Node
{

	private UnitScript next;
	private UnitScript previous;
	

	public UnitScript Next
	{
		get{return next;}
		set{next = value;}
	}
	public UnitScript Previous
	{
		get{return previous;}
		set{previous = value;}
	}
}
