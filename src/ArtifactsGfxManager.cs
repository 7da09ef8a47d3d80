/*
 * Swaps textures on a sword material and a shield material, and toggles sword effect objects, as
 * rune and emblem artifacts are turned on and off. Enabling a rune or emblem writes its texture
 * into the material and remembers it in a private field. Disabling restores the remembered
 * texture, or the default one when nothing is remembered. Sword disabling then falls back to the
 * default once all four effect objects are inactive, while shield disabling checks the static
 * EnabledAbility flags of the emblem classes instead. The enable methods take
 * Artifact.ArtifactTypes, but DisableSwordRune takes the local SwordRuneType enum.
 */
using UnityEngine;

public class ArtifactsGfxManager : MonoBehaviour
{
    /// <summary>
    /// Used only by DisableSwordRune to pick which effect object to switch off; its values are
    /// separate from Artifact.ArtifactTypes, so callers map between the two.
    /// </summary>
    public enum SwordRuneType
    {
        FireSword,
        IceSword,
        LeechSword,
        FighterSword,
        FencerSword,
    }

    public Texture defaultSwordTexture;
    public Texture fireSwordTexture;
    public Texture iceSwordTexture;
    public Texture fighterSwordTexture;
    public Texture leechSwordTexture;
    public Texture fencerSwordTexture;
    public Texture defaultShieldTexture;
    public Texture wallShieldTexture;
    public Texture healingShieldTexture;
    public Texture nanookShieldTexture;
    public Texture wolfShieldTexture;
    public Texture sepronShieldTexture;
    public Texture towerShieldTexture;
    public Texture oakShieldTexture;
    public Texture castleShieldTexture;
    /// <summary>
    /// Every texture swap in this class goes through mainTexture on these two materials, so all
    /// renderers sharing them change together.
    /// </summary>
    public Material swordMaterial;
    public Material shieldMaterial;
    public GameObject sword_fire_fx;
    public GameObject sword_ice_fx;
    public GameObject sword_leech_fx;
    public GameObject sword_fighter_fx;

    /// <summary>
    /// Last texture set by an enable method, put back by the matching disable method; null means
    /// nothing is remembered and the default texture is used.
    /// </summary>
    Texture oldSwordTex;
    Texture oldShieldTex;
    /// <summary>
    /// Artifact types not listed here are ignored. Each case activates an effect object, shows the
    /// rune's texture and records it in oldSwordTex, so later disabling restores the most recently
    /// enabled rune's texture.
    /// </summary>
    public void EnableSwordRune(Artifact.ArtifactTypes runeType)
    {
        switch (runeType)
        {
            case Artifact.ArtifactTypes.RuneOfFire:
                sword_fire_fx.SetActive(true);
                swordMaterial.mainTexture = fireSwordTexture;
                oldSwordTex = fireSwordTexture;
                break;
            case Artifact.ArtifactTypes.RuneOfIce:
                sword_ice_fx.SetActive(true);
                swordMaterial.mainTexture = iceSwordTexture;
                oldSwordTex = iceSwordTexture;
                break;
            case Artifact.ArtifactTypes.RuneOfLeech:
                sword_leech_fx.SetActive(true);
                swordMaterial.mainTexture = leechSwordTexture;
                oldSwordTex = leechSwordTexture;
                break;
            case Artifact.ArtifactTypes.RuneOfTheFighter:
                sword_fighter_fx.SetActive(true);
                swordMaterial.mainTexture = fighterSwordTexture;
                oldSwordTex = fighterSwordTexture;
                break;
            // The fencer rune activates the fighter effect object; only the texture differs from
            // the fighter case.
            case Artifact.ArtifactTypes.RuneOfTheFencer:
                sword_fighter_fx.SetActive(true);
                swordMaterial.mainTexture = fencerSwordTexture;
                oldSwordTex = fencerSwordTexture;
                break;
        }
    }

    /// <summary>
    /// Only the shield texture changes, since emblems have no effect objects; types outside the
    /// listed emblems leave the material untouched.
    /// </summary>
    public void EnableShieldEmblem(Artifact.ArtifactTypes emblemType)
    {
        switch (emblemType)
        {
            case Artifact.ArtifactTypes.EmblemOfHealing:
                shieldMaterial.mainTexture = healingShieldTexture;
                oldShieldTex = healingShieldTexture;
                break;
            case Artifact.ArtifactTypes.EmblemOfNanook:
                shieldMaterial.mainTexture = nanookShieldTexture;
                oldShieldTex = nanookShieldTexture;
                break;
            case Artifact.ArtifactTypes.EmblemOfTheWall:
                shieldMaterial.mainTexture = wallShieldTexture;
                oldShieldTex = wallShieldTexture;
                break;
            case Artifact.ArtifactTypes.EmblemOfTheWolf:
                shieldMaterial.mainTexture = wolfShieldTexture;
                oldShieldTex = wolfShieldTexture;
                break;
            case Artifact.ArtifactTypes.EmblemOfSepron:
                shieldMaterial.mainTexture = sepronShieldTexture;
                oldShieldTex = sepronShieldTexture;
                break;
            case Artifact.ArtifactTypes.EmblemOfTheOak:
                shieldMaterial.mainTexture = oakShieldTexture;
                oldShieldTex = oakShieldTexture;
                break;
            case Artifact.ArtifactTypes.EmblemOfTheCastle:
                shieldMaterial.mainTexture = castleShieldTexture;
                oldShieldTex = castleShieldTexture;
                break;
        }
    }

    /// <summary>
    /// Example: fire then ice enabled leaves oldSwordTex as the ice texture; disabling FireSword
    /// keeps the ice texture because the ice effect is still active, and disabling IceSword
    /// afterwards finds all four effects inactive and shows the default.
    /// </summary>
    public void DisableSwordRune(SwordRuneType eType)
    {
        if (oldSwordTex == null)
        {
            oldSwordTex = defaultSwordTexture;
        }

        swordMaterial.mainTexture = oldSwordTex;

        if (eType == SwordRuneType.FireSword)
        {
            sword_fire_fx.SetActive(false);
        }
        else if (eType == SwordRuneType.IceSword)
        {
            sword_ice_fx.SetActive(false);
        }
        else if (eType == SwordRuneType.LeechSword)
        {
            sword_leech_fx.SetActive(false);
        }
        else if (eType == SwordRuneType.FighterSword)
        {
            sword_fighter_fx.SetActive(false);
        }

        // if no more rune active, set back to default
        if (!sword_fire_fx.activeSelf && !sword_ice_fx.activeSelf && !sword_leech_fx.activeSelf && !sword_fighter_fx.activeSelf)
        {
            // Clearing oldSwordTex makes a later disable with no rune enabled fall back to the
            // default texture.
            swordMaterial.mainTexture = defaultSwordTexture;
            oldSwordTex = null;
        }
    }

    /// <summary>
    /// Unlike DisableSwordRune, this decides whether any emblem remains from the emblem classes'
    /// static EnabledAbility flags, so the removed emblem's flag must already be false when this
    /// runs, or its texture stays on the shield.
    /// </summary>
    public void DisableShieldEmblem()
    {
        if (oldShieldTex == null)
        {
            oldShieldTex = defaultShieldTexture;
        }

        shieldMaterial.mainTexture = oldShieldTex;

        // if no more emblem active, set back to default
        if (!EmblemOfHealing.EnabledAbility
            && !EmblemOfNanook.EnabledAbility
            && !EmblemOfTheWall.EnabledAbility
            && !EmblemOfTheWolf.EnabledAbility
            && !EmblemOfSepron.EnabledAbility
            && !EmblemOfTheOak.EnabledAbility
            && !EmblemOfTheCastle.EnabledAbility)
        {
            shieldMaterial.mainTexture = defaultShieldTexture;
            oldShieldTex = null;
        }
    }
}
