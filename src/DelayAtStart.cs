/*
 * Draws a full-screen black overlay and animates its alpha to fade the screen out and back in on
 * timers. Awake builds a 1x1 transparent texture and schedules BlackScreen and WhiteScreen, which
 * only flip fade. Update moves alph toward 1 or 0 at 0.5 per second and rewrites the pixel, and
 * OnGUI stretches the texture across the screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DelayAtStart : MonoBehaviour
{
    Texture2D blk;

    public bool fade;

    public float alph;

    public float TimeOfEndCutScene;

    public float TimeOfFadeIn;

    bool skipCutSceneBool;
   

    public void Awake()
    {
        blk = new Texture2D(1, 1);
        blk.SetPixel(0, 0, new Color(0, 0, 0, 0));
        blk.Apply();
        skipCutSceneBool = false;
        // With TimeOfEndCutScene 2 and TimeOfFadeIn 5, the screen starts darkening at 2 s, reaches
        // full black at 4 s, and begins clearing at 5 s.
        Invoke("BlackScreen", TimeOfEndCutScene);
        Invoke("WhiteScreen", TimeOfFadeIn);
    }

    void Start()
    {
        
    }

    void OnGUI()
    {
       GUI.DrawTexture(new Rect(0,
            0, Screen.width,
            Screen.height), blk);
    }

    void Update()
    {
        
        if (!fade && alph > 0)
        { 
            alph -= Time.deltaTime * 0.5f;
            // Clamping keeps alph within 0 to 1, and the alph > 0 check then stops further texture
            // writes.
            if(alph < 0)
            alph = 0;
            blk.SetPixel(0, 0, new Color(0, 0, 0, alph)); //last float is the alpha which determines the transparency
            blk.Apply();
        }

        if (fade && alph < 1)
        {
            alph += Time.deltaTime* 0.5f;
            if (alph > 1)
                alph = 1;
            blk.SetPixel(0, 0, new Color(0, 0,0, alph)); //last float is the alpha which determines the transparency
            blk.Apply();
        }
    }
    
    void WhiteScreen()
    {
        fade = false;
    }

    void BlackScreen()
    {
        fade = true;
    }
}
