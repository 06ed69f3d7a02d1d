/*
 * Builds a screenshot with real alpha by rendering the main camera twice, over solid black and
 * then solid white, and deriving each pixel's alpha from the difference. capture does both
 * renders, merges them and restores the camera's clear settings; captureScreenshot covers the full
 * screen and, given a file name, writes PNG bytes and then destroys the texture.
 */
using System.IO;
using UnityEngine;

public class zzTransparencyCapture {
	public static Texture2D capture(Rect pRect) {
		Camera lCamera = Camera.main;
		Texture2D lReturnTexture;
		CameraClearFlags lPreviousClearFlags = lCamera.clearFlags;
		Color lPreviousBackgroundColor = lCamera.backgroundColor;

		lCamera.clearFlags = CameraClearFlags.SolidColor;
		lCamera.backgroundColor = Color.black;
		// Render draws with the new clear settings before captureView reads the pixels back.
		lCamera.Render();
		Texture2D lImageOnBlack = captureView(pRect);

		lCamera.backgroundColor = Color.white;
		lCamera.Render();
		Texture2D lImageOnWhite = captureView(pRect);

		for (int j = 0; j < lImageOnWhite.width; j++) {
			for (int i = 0; i < lImageOnWhite.height; i++) {
				Color colorBlack = lImageOnBlack.GetPixel(j, i);
				Color colorWhite = lImageOnWhite.GetPixel(j, i);
				// Pixels whose black-pass read equals Color.clear keep their white-pass value.
				if (colorBlack != Color.clear) {
					lImageOnWhite.SetPixel(j, i, getColor(colorBlack, colorWhite));
				}
			}
		}
		lImageOnWhite.Apply();
		lReturnTexture = lImageOnWhite;

		// Only the black-pass texture is destroyed here; the returned white-pass texture belongs
		// to the caller, which captureScreenshot(string) destroys after writing.
		Object.DestroyImmediate(lImageOnBlack);

		lCamera.backgroundColor = lPreviousBackgroundColor;
		lCamera.clearFlags = lPreviousClearFlags;

		return lReturnTexture;
	}

	public static Texture2D captureScreenshot() {
		return capture(new Rect(0.0f, 0.0f, Screen.width, Screen.height));
	}

	public static void captureScreenshot(string pFileName) {
		Texture2D lTransparentScreenshot = captureScreenshot();
		try {
			using (FileStream lFileStream = new FileStream(pFileName, FileMode.Create)) {
				BinaryWriter lBinaryWriter = new BinaryWriter(lFileStream);
				lBinaryWriter.Write(lTransparentScreenshot.EncodeToPNG());
			}
		}
		finally {
			Object.DestroyImmediate(lTransparentScreenshot);
		}
	}

	private static Color getColor(Color pColorWhenBlack, Color pColorWhenWhite) {
		float lAlpha = getAlpha(pColorWhenBlack.r, pColorWhenWhite.r);
		return new Color(pColorWhenBlack.r / lAlpha, pColorWhenBlack.g / lAlpha, pColorWhenBlack.b / lAlpha, lAlpha);
	}

	private static float getAlpha(float pColorWhenZero, float pColorWhenOne) {
		// Alpha comes from the red channel alone. Example: a half-opaque red pixel reads r 0.5
		// over black and 1.0 over white, giving alpha 1 + 0.5 − 1 = 0.5, and getColor's red
		// becomes 0.5 / 0.5 = 1.
		return 1.0f + pColorWhenZero - pColorWhenOne;
	}

	private static Texture2D captureView(Rect pRect) {
		Texture2D lImage = new Texture2D((int)pRect.width, (int)pRect.height, TextureFormat.ARGB32, false);
		lImage.ReadPixels(pRect, 0, 0, false);
		return lImage;
	}
}
