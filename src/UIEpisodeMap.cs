/*
 * Episode map holding a reference to its group of normal level balls.
 */
using UnityEngine;

public class UIEpisodeMap : MonoBehaviour
{
	public GameObject ObjLevelBallGroupNormal;
}
