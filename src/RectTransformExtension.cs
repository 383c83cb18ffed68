using UnityEngine;
using UnityEngine.UI;

public static class RectTransformExtension
{
	public static Rect GetScreenRect(this RectTransform rectTransform, Canvas canvas)
	{
		var corner = new Vector3[4];
		var pos = new Vector3[2];

		rectTransform.GetWorldCorners(corner);

		// UI 구조가 Canvas - Panel - Button 인 구조에서
		// 해상도에 따른 canvas의 scale 값이 panel까지만 쳐지고 button은 쳐지지 않는다.
		// 따라서 pos에 넣어줄 값을 구해줄때 RenderMode가 Overlay까지만 ScreenPoint를 구하고
		// 나머지는 WorldPoint로 구해주어야 해상도에 맞는 값이 구해진다.
		if (canvas.renderMode == RenderMode.ScreenSpaceCamera || canvas.renderMode == RenderMode.WorldSpace)
        {
			// Corners 1 and 3 are top-left and bottom-right, so after the y flip their difference
			// gives a positive width and height.
			pos[0] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corner[1]);
			pos[1] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corner[3]);
        }
        else
        {
			pos[0] = RectTransformUtility.WorldToScreenPoint(null, corner[1]);
			pos[1] = RectTransformUtility.WorldToScreenPoint(null, corner[3]);
        }

		// Screen points start at the bottom-left; flipping y gives a top-left origin.
		pos[0].y = Screen.height - pos[0].y;
		pos[1].y = Screen.height - pos[1].y;

		return new Rect(pos[0], pos[1] - pos[0]);
	}

}
