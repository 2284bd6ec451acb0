/*
 * Holds a Scene with its additive load type and an integer status that starts at 0.
 */
using UnityEngine;

public class SceneMapData
{
	public Scene m_scene;
	public ADDITIVE_TYPE m_type;
	public int m_status;

	public SceneMapData(Scene s, ADDITIVE_TYPE t)
	{
		m_scene = s;
		m_type = t;
		m_status = 0;
	}

	public enum ADDITIVE_TYPE
	{
		DEFAULT		= 0, // loadしっぱなし
		RECYCLE   	= 1, // 出入り可能
	}
}
