/*
 * Spaceship item adding floors, capacity, materials and an origin offset. Price and discount come
 * from spaceship remote config keys on every call, uncached.
 */
using UnityEngine;

public class SpaceshipValues : ItemValues
{
	public int floors;
	public int capacity;
	public int materials;
	public Vector2 originOffset;

	public override int getValue()
	{
		return RemoteConfig.instance.getInt("spaceship_" + getAnalitycsName() + "_value", value);
	}

	public override float getOff()
	{
		if(! TutorialManager.isFinish())
			return 0f;
		return RemoteConfig.instance.getFloat("spaceship_" + getAnalitycsName() + "_off", off);
	}
}
