/*
 * Serializable pair of an int and a ulong, held in LocalMasterData's numeric array.
 */
using System;

[Serializable()]
public class LocalMasterParameter
{
	public int t;
	public ulong v;
}
