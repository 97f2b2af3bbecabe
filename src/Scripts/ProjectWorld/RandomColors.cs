using UnityEngine;

/// <summary>
/// Random colours for new countries' maps and flags, each one clearly different from the colour given.
/// </summary>
public class RandomColors
{
	private const int MAX_TRIES = 32;

	private static RandomColors instance;

	public float minSaturation = 0.4f;
	public float minBrightness = 0.4f;
	// minimum RGB distance between the new colour and the one it must differ from
	public float minDifference = 0.35f;

	public static RandomColors Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new RandomColors();
			}
			return instance;
		}
	}

	/// <summary>
	/// A random colour far enough from the given one (the farthest of the tries if none is far enough).
	/// </summary>
	public Color SetRandomColor(Color differentFrom)
	{
		Color result = Color.white;
		float bestDistance = -1.0f;

		for (int i = 0; i < MAX_TRIES; i++)
		{
			Color candidate = Color.HSVToRGB(Random.value, Random.Range(minSaturation, 1.0f), Random.Range(minBrightness, 1.0f));
			float distance = ColorDistance(candidate, differentFrom);
			if (distance > bestDistance)
			{
				bestDistance = distance;
				result = candidate;
			}
			if (distance >= minDifference)
			{
				break;
			}
		}

		return result;
	}

	private static float ColorDistance(Color first, Color second)
	{
		float r = first.r - second.r;
		float g = first.g - second.g;
		float b = first.b - second.b;
		return Mathf.Sqrt(r * r + g * g + b * b);
	}
}
