/*
 * Serializable pair of an int and a string, held in LocalMasterData's string array.
 */
using System;

[Serializable()]
public class LocalMasterParameterString
{
	public int t;
	public string s;
}
