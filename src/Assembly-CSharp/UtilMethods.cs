using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class UtilMethods
{
	// radians, the direction from b towards a
	public static float getAngle(Vector2 a, Vector2 b)
	{
		return Mathf.Atan2(a.y - b.y, a.x - b.x);
	}

	public static float getAngle(Vector3 a, Vector3 b)
	{
		return Mathf.Atan2(a.y - b.y, a.x - b.x);
	}

	public static float Sign(float value)
	{
		return value >= 0 ? 1f : -1f;
	}

	public static void Shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	public static void pauseGame()
	{
		Time.timeScale = 0;
	}

	public static void resumeGame()
	{
		Time.timeScale = 1;
	}

	public static bool isPaused()
	{
		return Time.timeScale == 0;
	}

	// yielded by a coroutine to go on at the next frame in which the game is not paused
	public static Coroutine _sync(MonoBehaviour behaviour)
	{
		return behaviour.StartCoroutine(waitWhilePaused());
	}

	private static IEnumerator waitWhilePaused()
	{
		do
		{
			yield return null;
		} while (isPaused());
	}
}
