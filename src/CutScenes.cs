/*
 * Darkens and clears a full-screen overlay on a timed schedule around a level's opening cut scene.
 * The level objects are hidden while the cut scene objects play, and they are restored afterwards.
 * Awake queues every step with Invoke, Update eases the overlay alpha toward the current fade
 * target, and OnGUI draws it each frame. SkipCutScene can end the sequence at any point because it
 * cancels all pending Invokes.
 */
using SgLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class CutScenes : MonoBehaviour
{
    void Start ()
    {
        
    }

    void Update()
    {

	}
}
//----------------------------------------------------------------------------------------------
//Black screen at the start of level, all the level data is turned off while the cut scene plays.
//----------------------------------------------------------------------------------------------
public class FadeInFadeOutForLevels : MonoBehaviour
{
	/// <summary>
	/// One-pixel texture that OnGUI stretches over the screen; the alpha of its single pixel is the
	/// overlay opacity.
	/// </summary>
	Texture2D blk;
	
	public bool fade;
	public float alph;

    public GameObject[] level_DataOffForCutScene;

	public GameObject cutSceneData;

	public float TimeOfEndCutScene;
	public float TimeOfFadeIn;

    public bool loadEnvironment;
    public GameObject orbitCamera;
	bool skipCutSceneBool;

    public void Awake()
    {
        orbitCamera.SetActive(true);
            if (loadEnvironment)
            {
                Application.LoadLevelAdditive("Environment");
            }
            // The pixel starts fully transparent, so nothing covers the screen until Update raises
            // alph.
            blk = new Texture2D(1, 1);
            blk.SetPixel(0, 0, new Color(0, 0, 0, 0));
            blk.Apply();

            skipCutSceneBool = false;

            BlackScreenForStart();
            // The level is hidden and the screen starts darkening now. Cut scene objects switch on
            // at 1.9 s, just before the screen clears at 2.0 s. The screen darkens again at
            // TimeOfEndCutScene and clears at TimeOfFadeIn, when SkipCutScene restores the level.
            Invoke("WhiteScreenForStart", 2.0f);

            Invoke("LevelDataOff", 1.9f);

            Invoke("BlackScreen", TimeOfEndCutScene);
            Invoke("WhiteScreen", TimeOfFadeIn);
    }

	void Start ()
	{
		
	}
	
	void OnGUI ()
	{
		//The code below will resize to any resolution and will draw the texture (blk) as a 'black screen' that will fade in/out over time
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blk);
	}
	
	void Update ()
	{
            if (!fade && alph > 0)
            {
                // At 0.5 per second a full fade between 0 and 1 takes two seconds, which matches
                // the 2.0 s before WhiteScreenForStart clears it.
                alph -= Time.deltaTime * 0.5f;
                if (alph < 0)
                {
                    alph = 0;
                }

                blk.SetPixel(0, 0, new Color(0, 0, 0, alph));
                blk.Apply();
            }

            if (fade && alph < 1)
            {
                alph += Time.deltaTime * 0.5f;
                if (alph > 1)
                {
                    alph = 1;
                }

                blk.SetPixel(0, 0, new Color(0, 0, 0, alph));
                blk.Apply();
            }
    }

    void WhiteScreenForStart()
    {
        fade = false;
        orbitCamera.SetActive(false);
    }

	void BlackScreenForStart ()
    {
		for(int a=0;a< level_DataOffForCutScene.Length;a++)
		{
			level_DataOffForCutScene[a].SetActive(false);
		}	
		fade = true;
	}

	void WhiteScreen ()
	{
		fade = false;	
        SkipCutScene();
	}

	void BlackScreen ()
	{
		fade = true;
	}

	void CutSceneOff ()
	{
		
	}
	
	void LevelDataOff()
	{
		for(int a=0;a< level_DataOffForCutScene.Length;a++)
		{
			level_DataOffForCutScene[a].SetActive(false);
		}	
        cutSceneData.SetActive(true);
    }

	void ControlStaticbool ()
	{
	}

	public void SkipCutScene ()
	{
		cutSceneData.SetActive(false);
		for(int a=0;a< level_DataOffForCutScene.Length;a++)
		{
			level_DataOffForCutScene[a].SetActive(true);	
		}
		skipCutSceneBool = true;
		// Cancels every pending Invoke on this component, so a manual skip also stops the later
		// darken and clear steps.
		CancelInvoke ();
		orbitCamera.SetActive(false);

		fade = false;
	}
}
