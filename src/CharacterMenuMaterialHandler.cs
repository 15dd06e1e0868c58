/*
 * Swaps textures on a menu character's mesh renderers. SetSkin puts the chosen skin on every
 * material whose texture name contains the character name. ChangeMacheteRank applies the active
 * skin again, then looks up a rank texture for each renderer. The renderer list is gathered by
 * SetSkin and reused by ChangeMacheteRank, so SetSkin, which Start calls, must run first. The most
 * recently awakened instance is exposed statically.
 */
using UnityEngine;

public class CharacterMenuMaterialHandler : MonoBehaviour
{
    public GameObject characterRoot;
    public Material forwardMaterial;
    public Material reverseMaterial;

    private MeshRenderer[] _childrenRenderers;
    /// <summary>
    /// Set in Awake; with several instances, the last one to wake wins.
    /// </summary>
    private static CharacterMenuMaterialHandler _sceneInstance;
    public static string statMaterialPath = "Textures/";
    public readonly string materialPath = "Textures/";

    public string characterName = "Talvebex";
    public string[] weaponNamesWithRankTextures = new string[0];

    public static CharacterMenuMaterialHandler SceneInstance
    {
        get
        {
            if (_sceneInstance != null)
            {
                return _sceneInstance;
            }
            // Reached while no instance has woken, so callers get null.
            Debug.LogError("Tried to access Menu Material Handler outside of the menu");
            return null;
        }
    }

    private void Awake()
    {
        _sceneInstance = this;
    }

    // Use this for initialization
    void Start ()
    {
        if (characterRoot == null)
        {
            characterRoot = gameObject;
        }
        SetSkin(DataManager.PlayerData.ActiveCharacter.Skin);
    }

    public void SetSkin(string skinName)
    {
        // Renderers are collected only while the cache is empty, so renderers added under the root
        // later are not picked up.
        if(_childrenRenderers == null || _childrenRenderers.Length == 0)
        {
            _childrenRenderers = characterRoot.GetComponentsInChildren<MeshRenderer>();
        }

        // The path is the folder, the lowercased character name, an underscore and the skin; for
        // example, skin "gold" loads "Textures/talvebex_gold".
        Texture characterTexture = Resources.Load<Texture>(materialPath + characterName.ToLower() + "_" + skinName);
        if(characterTexture == null)
        {
            Debug.LogError("Skin name: " + skinName + " not found. Using default...");
            // An unknown skin falls back to "default"; if that is missing too, characterTexture
            // stays null and no renderer is changed.
            skinName = "default";
            characterTexture = Resources.Load<Texture>(materialPath + characterName.ToLower() + "_" + skinName);
        }

        if (_childrenRenderers != null)
        {
            foreach (MeshRenderer rend in _childrenRenderers)
            {
                // Reads and writes sharedMaterial, so every object using this material changes
                // too. A material with no main texture is skipped.
                if (rend.sharedMaterial.mainTexture == null)
                {
                    continue;
                }
                string texName = rend.sharedMaterial.mainTexture.name.ToLower();

                if (texName.Contains(characterName.ToLower()) && characterTexture != null)
                {
                    rend.sharedMaterial.mainTexture = characterTexture;
                }
            }
        }
    }

    public void ChangeMacheteRank()
    {
        // The skin comes from the active character's data rather than an argument, with the same
        // fallback to "default" as SetSkin.
        string skinName = DataManager.PlayerData.ActiveCharacter.Skin;

        Texture characterTexture = Resources.Load<Texture>(materialPath + characterName.ToLower() + "_" + skinName);
        if (characterTexture == null)
        {
            Debug.LogError("Skin name: " + skinName + " not found. Using default...");
            skinName = "default";
            characterTexture = Resources.Load<Texture>(materialPath + characterName.ToLower() + "_" + skinName);
        }

        // Uses the renderers cached by SetSkin; before SetSkin has run, nothing is changed.
        if (_childrenRenderers != null)
        {
            foreach (MeshRenderer rend in _childrenRenderers)
            {
                // Renderers without WeaponTextureData are looked up under the "Machete" rank.
                string weaponTag = "Machete";
                string texName = rend.sharedMaterial.mainTexture.name.ToLower();

                //Change texture if its the playable character
                if (texName.Contains(DataManager.PlayerData.ActiveCharacter.Name.ToLower()) && characterTexture != null)
                {
                    rend.sharedMaterial.mainTexture = characterTexture;
                }

                WeaponTextureData weaponTex = rend.gameObject.GetComponent<WeaponTextureData>();
                if(weaponTex != null)
                {
                    weaponTag = weaponTex.weaponName;
                }

                int weaponRank = DataManager.PlayerData.ActiveCharacter.GetWeaponRank(weaponTag);
                int tempRank = weaponRank;

                Texture tex;
                // The prefix before the first underscore of the current texture picks the rank
                // family. For example, "talvebex_default" gives "talvebex_rankN", so character textures are
                // searched for ranks too.
                int uIndex = texName.IndexOf("_");
                string texNameSpecial = string.Empty;
                if (uIndex >= 0)
                {
                    texNameSpecial = texName.Substring(0, uIndex);
                }

                // Counts the rank down until a texture loads or rank 0 has been tried; for
                // example, rank 3 with only rank1 present tries 3 and 2, then applies rank1. If
                // nothing loads, the renderer keeps the texture set above.
                do
                {
                    if (string.IsNullOrEmpty(texNameSpecial))
                    {
                        tex = Resources.Load<Texture>(materialPath + weaponTag.ToLower() + "_rank" + tempRank);
                    }
                    else
                    {
                        tex = Resources.Load<Texture>(materialPath + texNameSpecial + "_rank" + tempRank);
                    }
                        if (tex != null)
                    {
                        rend.sharedMaterial.mainTexture = tex;
                    }
                    tempRank--;
                } while(tex == null && tempRank >= 0);
            }
        }
    }
}
