/*
 * Component whose Start and Update are empty, so attaching it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;
using dorteria;


public class SceneLevelTestTool : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}

}
