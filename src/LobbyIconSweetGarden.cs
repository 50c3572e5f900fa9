using System.Collections;
using UnityEngine;

public class LobbyIconSweetGarden : LobbyIcon
{
	// The hit plays when the star candy flying from the map reaches the icon.
	public IEnumerator DelaySetGretelsTreeMenuHitEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		AnimatorIcon.SetTrigger("Hit");
	}
}
