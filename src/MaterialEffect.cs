/*
 * Animates a material by flipping its texture offset and/or tiling at a fixed interval, which
 * gives a stepped, blinking look rather than a smooth scroll. Start copies the material's current
 * values, Update applies a step whenever the interval has passed, and OnDisable puts the asset
 * back to its defaults.
 */
using UnityEngine;

public class MaterialEffect : MonoBehaviour {

	#region types
    public enum MaterialEffectType { Offset, Tiling, Both }
    #endregion types

    #region editor
    [SerializeField] protected MaterialEffectType materialEffectType;
    [SerializeField] protected Material material;
    /// <summary>
    /// This is the interval in seconds between steps, not a rate, so a larger value gives slower
    /// changes.
    /// </summary>
    [SerializeField] protected float speed;
    [SerializeField] protected bool offsetX;
    [SerializeField] protected bool offsetY;
    [SerializeField] protected Vector2 tiling;
    #endregion editor

    #region properties
    protected Vector2 offset;
    protected Vector2 tilingCurrent;
    protected float lastSet;
    protected float lastSetTiling;
    #endregion properties

    #region unity
    private void OnDisable () {
        // Material assets keep runtime changes, so the offset, and the tiling where it changes,
        // are reset here.
        material.mainTextureOffset = Vector2.zero;
        if (materialEffectType != MaterialEffectType.Offset) {
            material.mainTextureScale = Vector2.one;
        }
    }

    private void Start () {
        offset = material.mainTextureOffset;
        tilingCurrent = material.mainTextureScale;
	}
	
	private void Update () {
        if (materialEffectType == MaterialEffectType.Offset || materialEffectType == MaterialEffectType.Both) {
            UpdateMaterialOffset();
        }

        // Offset and tiling each keep their own timer, so with Both they step together.
        if (materialEffectType == MaterialEffectType.Tiling || materialEffectType == MaterialEffectType.Both) {
            UpdateMaterialTiling();
        }
	} 
    #endregion unity

    #region utils
    private void UpdateMaterialOffset () {
        // update time based material transform
        if (Time.time > lastSet + speed) {
            
            if (offsetX) {
                // The offset toggles between 0 and 0.5; any other starting value becomes 0 on the
                // first step.
                offset.x = offset.x == 0f ? 0.5f : 0f;
            }

            if (offsetY) {
                offset.y = offset.y == 0f ? 0.5f : 0f;
            }

            material.mainTextureOffset = offset;
            // The timer starts at 0, so the first step happens once Time.time exceeds speed.
            lastSet = Time.time;
        }
    }

    private void UpdateMaterialTiling () {
        // update time based material transform
        if (Time.time > lastSetTiling + speed) {

            if (offsetX) {
                // X toggles between 1 and 0.5; a starting value other than 0.5 becomes 0.5 first.
                tilingCurrent.x = tilingCurrent.x == 0.5f ? 1f : 0.5f;
            }

            if (offsetY) {
                // Y accumulates instead of toggling, and only tiling.y is read: starting at 1 with
                // tiling.y 0.5 gives 1.5, 2, 2.5 and so on.
                tilingCurrent.y += tiling.y;
            }

            material.mainTextureScale = tilingCurrent;

            lastSetTiling = Time.time;
        }
    }
    #endregion utils
}
