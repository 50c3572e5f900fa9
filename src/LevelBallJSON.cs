using System;

// Resources/LevelBallPoint/LevelBall_N: the normal balls' positions as a flat x,y list.
[Serializable]
public class LevelBallJSON
{
	public float[] normal;
}
