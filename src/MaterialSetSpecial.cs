/*
 * Recolors a fixed set of material assets from a palette array. Entry 14 colors the bomb and every
 * "off" state, entry 13 colors every "on" state, and entry 12 tints the player's death effect and
 * trail. All the work happens when SetColors is called.
 */
using UnityEngine;

public class MaterialSetSpecial : MonoBehaviour {

    #region editor
    [SerializeField] private Material materialSwitchOff, materialSwitchOn;
    [SerializeField] private Material materialPlatformOff, materialPlatformOn;
    [SerializeField] private Material materialFlowOff, materialFlowOn;
    [SerializeField] private Material materialSwitchPressureOff, materialSwitchPressureOn;
    [SerializeField] private Material materialEnemyDeathEffect;
    [SerializeField] private Material materialPlayerDeathEffect;
    [SerializeField] private Material materialPlayerTrail;
    [SerializeField] private Material materialBomb;
    #endregion editor

    #region unity
    private void Start () {
	
	}
	
	private void Update () {
	
	}
    #endregion unity

    #region utils
    /// <summary>
    /// The array must hold at least 15 colors or the index reads throw. The changes are written to
    /// the material assets, so every renderer that shares those materials changes color.
    /// </summary>
    public void SetColors (Color[] p_colors) {

        // set it yo
        Color bomb = p_colors[14];
        Color player = p_colors[13];

        // set the materials
        materialBomb.color = bomb;
        materialSwitchOff.color = bomb;
        materialPlatformOff.color = bomb.ClampKeepColorHigh(0.33f);
        materialFlowOff.color = bomb;
        materialSwitchPressureOff.color = bomb;

        materialSwitchOn.color = player;
        materialPlatformOn.color = player.ClampKeepColorHigh(1f);
        materialFlowOn.color = player;
        materialSwitchPressureOn.color = player;

        // These shaders take their color from the "_TintColor" property, which Material.color does
        // not set, so SetColor names it directly.
        materialEnemyDeathEffect.SetColor("_TintColor", bomb);
        materialPlayerDeathEffect.SetColor("_TintColor", p_colors[12]);
        materialPlayerTrail.SetColor("_TintColor", p_colors[12]);
    }
    #endregion utils
}
