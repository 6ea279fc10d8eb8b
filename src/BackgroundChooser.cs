/*
 * Fits the background art and layout to the screen at startup. The width-to-height ratio is
 * classified as 9x16 or 3x4, and a known ratio is used as an index into four per-ratio tables that
 * set sprites, uniform scales, widths and horizontal offsets on the listed UI objects. Any other
 * screen shape leaves everything as it was set in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundChooser : MonoBehaviour {

    public enum AspectRatioType {
        RatioUnknown = -1,
        Ratio9x16 = 0,
        Ratio3x4 = 1
    };

    public Image[] backgroundImages;
    public Transform[] scaleTransforms;
    public RectTransform[] widthRectTransforms;
    public RectTransform[] xPosRectTransforms;

    private AspectRatioType aspectRatio = AspectRatioType.RatioUnknown;

    // Area for adjustment by background aspect ratio -----------
    // Make sure to check:
    //  - AspectRatioType.Length is correct on backgroundsByAspectRatio, scaleByAspectRatio, etc.
    //  - Orientation is correct for background ratio (portrait mode place 9x16 at index 0, 3x4 at index 1)
    public Sprite[] backgroundsByAspectRatio = new Sprite[System.Enum.GetValues(typeof(AspectRatioType)).Length - 1]; // Index 0: 9x16; 1: 3x4
    /// <summary>
    /// The length is the enum count minus one because RatioUnknown has no entry, and the enum
    /// values serve directly as indices.
    /// </summary>
    public float[] scaleByAspectRatio = new float[System.Enum.GetValues(typeof(AspectRatioType)).Length - 1]; // Index 0: 9x16; 1: 3x4
    public float[] widthByAspectRatio = new float[System.Enum.GetValues(typeof(AspectRatioType)).Length - 1]; // Index 0: 9x16; 1: 3x4
    public float[] xPosByAspectRatio = new float[System.Enum.GetValues(typeof(AspectRatioType)).Length - 1]; // Index 0: 9x16; 1: 3x4
    // End area for adjustment by background aspect ratio -------

    void Awake() {
        float reportedAspectRatio = (float) Screen.width / Screen.height;

        // The comparison uses exact float equality: 1080x1920 gives 0.5625, which equals 9/16, and
        // 768x1024 gives 0.75, while a 1080x2340 screen matches neither.
        if (reportedAspectRatio == 9f/16f) {					  // 9x16
            aspectRatio = AspectRatioType.Ratio9x16;
        } else if (reportedAspectRatio == 3f/4f) {        // 3x4
            aspectRatio = AspectRatioType.Ratio3x4;
        }

        if (aspectRatio != AspectRatioType.RatioUnknown) {
            int ratio = (int) aspectRatio;

            // Assign background picture
            Sprite sprite = backgroundsByAspectRatio[ratio];
            for (int i = 0; i < backgroundImages.Length; ++i) {
                // Empty slots in the inspector arrays are skipped here and in the loops below.
                if (backgroundImages[i]) {
                    backgroundImages[i].sprite = sprite;
                }
            }

            // Scale background image to case-by-case scale
            float scale = scaleByAspectRatio[ratio];
            for (int i = 0; i < scaleTransforms.Length; ++i) {
                if (scaleTransforms[i]) {
                    // Z stays 1, so only the on-screen size changes.
                    scaleTransforms[i].localScale = new Vector3(scale, scale, 1f);
                }
            }

            // Give scale of RectTransform
            scale = widthByAspectRatio[ratio];
            for (int i = 0; i < widthRectTransforms.Length; ++i) {
                if (widthRectTransforms[i]) {
                    // Only the width part of sizeDelta is replaced, and the height is kept.
                    widthRectTransforms[i].sizeDelta = new Vector2(scale, widthRectTransforms[i].sizeDelta.y);                
                }
            }

            // Give xPos of RectTransform
            scale = xPosByAspectRatio[ratio];
            for (int i = 0; i < xPosRectTransforms.Length; ++i) {
                if (xPosRectTransforms[i]) {
                    // The sign of the current x is kept, so elements on either side move
                    // symmetrically; an x of -120 with a table value of 200 becomes -200, and an x
                    // of 0 counts as positive.
                    xPosRectTransforms[i].anchoredPosition = new Vector2(scale * Mathf.Sign(xPosRectTransforms[i].anchoredPosition.x), xPosRectTransforms[i].anchoredPosition.y);                
                }
            }
        }
    }
}
