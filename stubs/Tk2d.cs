// Stand-in for 2D Toolkit (tk2d: tk2dUIItem, tk2dTextMesh, tk2dSprite, tk2dSpriteCollectionSize, tk2dUIScrollableArea),
// written from the game's calls. SimulateClick is the host's/tests' way to press a button.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	// A press that reached the button (the host decides, as tk2d's raycast would, whether a touch reaches it).
	public void SimulateClick()
	{
		EngineHost.Raise(OnClick, name + ".OnClick");
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, SendMessageOptions.DontRequireReceiver);
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}

public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 1;
	public static tk2dSpriteCollectionSize PixelsPerMeter(float pixelsPerMeter)
	{
		return new tk2dSpriteCollectionSize { pixelsPerMeter = pixelsPerMeter };
	}
}

public class tk2dSprite : MonoBehaviour
{
	public Vector2 size = new Vector2(1, 1);
	public Texture2D texture;

	public Bounds GetBounds()
	{
		return new Bounds(transform.position, new Vector3(size.x, size.y, 0));
	}

	public static GameObject CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		GameObject go = new GameObject("Sprite");
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.texture = texture;
		sprite.size = new Vector2(region.width / size.pixelsPerMeter, region.height / size.pixelsPerMeter);
		return go;
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
	public GameObject contentContainer;
	public float itemHeight = 1;

	public float MeasureContentLength()
	{
		int count = 0;
		if (contentContainer != null)
			foreach (Transform child in contentContainer.transform)
				if (child.gameObject.activeSelf) count++;
		return count * itemHeight;
	}
}
