/*
 * Fits the camera viewport to a 16:9 area, adding black bars top and bottom or left and right. The
 * viewport is recalculated in Start and in every Update in which the screen size has changed.
 */
using UnityEngine;

public class CameraResolution : MonoBehaviour
{
    private int ScreenSizeX, ScreenSizeY;
 
    void RescaleCamera()
    {
       // The cached sizes start at 0, so the first call always computes.
       if (Screen.width == ScreenSizeX && Screen.height == ScreenSizeY)
        return; 
        float targetaspect = 1.7777778f;
        float windowaspect = (float)Screen.width / (float)Screen.height;
        float scaleheight = windowaspect / targetaspect;
        Camera camera = GetComponent<Camera>();
 
        // At 1920×1200, the window aspect is 1.6 and scaleheight is 0.9, giving height 0.9 and y
        // 0.05. At 2560×1080, scaleheight is about 1.33, so this branch is skipped and the else
        // gives width 0.75 and x 0.125.
        if (scaleheight < 1.0f)
        {  
            Rect rect = camera.rect;
 
            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;
            camera.rect = rect;
        }
        else 
        {
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;
 
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;
 
            camera.rect = rect;
        }   
        ScreenSizeX = Screen.width;
        ScreenSizeY = Screen.height;
    }
     
   /// <summary>
   /// Outside the editor, Camera.main is briefly set to full screen so GL.Clear blackens the bars
   /// too, then its rect is restored.
   /// </summary>
   void OnPreCull () // Clears the screen completely
    {
        if (Application.isEditor) return;
        Rect camRect = Camera.main.rect;
        Rect FullScreenRect = new Rect(0f, 0f, 1f, 1f);
        Camera.main.rect = FullScreenRect;
        GL.Clear(true, true, Color.black);
        Camera.main.rect = camRect;
    }
     
    void Start()
    {
        RescaleCamera();
    }

    void Update()
    {
        RescaleCamera();
    }
}
