/*
 * Drives a horizontal meter by resizing the GaugeMeter child's pixel inset between 0 and its
 * starting width, easing toward each new value.
 */
using UnityEngine;


public class Gauge : MonoBehaviour
{
    Rect rect = new Rect();

    GUITexture guiFrame;
    GUITexture guiMeter;
    float startWidth;
    float endWidth;
    float progress;

    void Start()
    {
        guiFrame = transform.FindChild("GaugeFrame").GetComponent<GUITexture>();
        guiMeter = transform.FindChild("GaugeMeter").GetComponent<GUITexture>();
        this.rect = guiMeter.pixelInset;
        endWidth = guiMeter.pixelInset.width;
        this.SetGauge(0);
    }

    public void SetGauge(float val)
    {
        // Moves progress a fraction deltaTime*10 of the way to val, about one sixth per call at 60
        // fps. Lerp clamps progress to 0..1 when it sets the width.
        this.progress = Mathf.Lerp(this.progress, val, (Time.deltaTime * 10));
        rect.width = (int)Mathf.Lerp(0, endWidth, progress);
        guiMeter.pixelInset = rect;
    }
}
