/*
 * Plays the game-over sequence. ShowGameOver hides and locks the HUD, sets a static flag that
 * other scripts poll to stop their own updates, and starts a coroutine. That coroutine first makes
 * the visible blocks rise and then drop off screen, and only afterwards plays the sound and shows
 * the game-over panel with the stage text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour {

    /// <summary>
    /// Static, so Start resets it for each newly loaded scene.
    /// </summary>
    protected static bool isGameOver = false;

    [SerializeField]
    protected GameObject objGameOver;

    [SerializeField]
    protected Text textStage;
    
    // Use this for initialization
    private void Start () {
        GameOver.isGameOver = false;
	}
	
	// Update is called once per frame
    private void Update () {
	
	}

    public void ShowGameOver() {
        GameActions ga = FindObjectOfType<GameActions>();
        if(ga) {
            // The second argument locks the HUD, so GameActions ignores its toggle shortcuts for
            // the rest of the scene.
            ga.SetHUD(false, true);
        }
        
        GameOver.isGameOver = true;
        this.StartCoroutine(this.DoGameOverEffect());
    }
    public static bool IsGameOver {
        get {
            return GameOver.isGameOver;
        }
    }

    private IEnumerator DoGameOverEffect() {
        // Waits for every block to finish animating before showing the panel.
        yield return this.StartCoroutine(this.AnimateAllBlocks());

        SoundManager.PlaySoundStatic((int)SoundManager.Sounds.GameOver);
        if(this.objGameOver) {
            this.objGameOver.SetActive(true);
        }
        if(this.textStage) {
            this.textStage.SetText("STAGE " + Level._LEVELIDTEXT, true);
        }
    }

    private IEnumerator AnimateAllBlocks() {
        Collider[] colls = FindObjectsOfType<Collider>();
        foreach(Collider coll in colls) {
            // All colliders are switched off, so nothing can collide while blocks fly about.
            coll.enabled = false;
        }

        bool done = false;
        Renderer[] rends = FindObjectsOfType<Renderer>();
        Vector3[] vels = new Vector3[rends.Length];
        float[] targetys = new float[rends.Length];
        for(int i = 0; i < rends.Length; i++) {
            // Each renderer gets its own rise target 1 to 2 units above its current height, and
            // later its own maximum speed of 16 to 32.
            targetys[i] = Random.Range(rends[i].transform.position.y + 1.0f, rends[i].transform.position.y + 2.0f);
        }
        for(int i = 0; i < targetys.Length; i++) {
            vels[i] = Vector3.up;
        }
        float[] velsMax = new float[targetys.Length];
        for(int i = 0; i < velsMax.Length; i++) {
            velsMax[i] = Random.Range(16.0f, 32.0f);
        }
		// Each pass sets done to true and clears it again if any block is still moving. The loop
		// ends only after a pass in which every renderer was skipped or hidden.
		while(!done) {
            done = true;
		    for(int i = 0; i < rends.Length; i++) {
                if(rends[i] == null) {
                    continue;
                }

                if(rends[i].enabled == false) {
		            continue;
		        }
		        // Renderers that are not mesh renderers, whose names lack "Block", or that are off
		        // camera are hidden at once and not animated.
		        if(rends[i].GetType() != typeof(MeshRenderer)) {
		            rends[i].enabled = false;
		            continue;
		        }
		        if(rends[i].name.Contains("Block") == false) {
		            rends[i].enabled = false;
		            continue;
		        }
		        if(rends[i].isVisible == false) {
		            rends[i].enabled = false;
		            continue;
		        }

		        Vector3 target = rends[i].gameObject.transform.position;
		        target.y = targetys[i];
		        // The smoothing time scales with the frame time, so at 60 fps it is about 0.27
		        // seconds.
		        rends[i].gameObject.transform.position = Vector3.SmoothDamp(rends[i].gameObject.transform.position, target, ref vels[i], Time.deltaTime * 16.0f, velsMax[i]);
		        if(rends[i].gameObject.transform.position.y.IsCloseTo(target.y, 0.25f) == false) {
		            done = false;
		        }
		        else {
		            // A block at y 3 rises to about 4.5. Once it is within 0.25 of that target, it
		            // gets a fall target between -16 and -12. Reaching the fall target hides the
		            // block.
		            if(target.y > -12.0f) {
		                targetys[i] = Random.Range(-16.0f, -12.0f);
		                done = false;
		            }
		            else {
		                rends[i].enabled = false;
		            }
                }
            }

            yield return new WaitForEndOfFrame();
		}
	}

}
