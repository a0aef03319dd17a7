/*
 * Holds the player's choices in a lazily created singleton that survives scene loads. Saved item
 * paths go to PlayerPrefs under the SaveKey names, and the change methods put textures into named
 * slots of a Bones2D Armature. Slot textures load through AssetKit coroutines run on this
 * component, so each change lands one frame after the call.
 */
using UnityEngine;
using Bones2D;
using WFrame;

/// <summary>
/// Keeps what the player made across pages: saved paths by key, the practice flag, the made-up face, and dresses
/// the race skater.
/// </summary>
public class GameDataManager : MonoBehaviour
{
    public enum SaveKey { hair, hair_f, top, skirt, shoe, glove, headwear }

    public class SaveData
    {
        public string path;
    }

    private static GameDataManager s_instance;

    /// <summary>
    /// Five dress keys taken from the SaveKey names; hair and hair_f are not among them.
    /// </summary>
    public string[] m_dresssKey = { SaveKey.top.ToString(), SaveKey.skirt.ToString(), SaveKey.shoe.ToString(), SaveKey.glove.ToString(), SaveKey.headwear.ToString() };
    public bool isFirstInMap = true;
    public bool isPractice = true;
    public GameObject Makeup;

    public static GameDataManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("GameDataManager");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<GameDataManager>();
            }
            return s_instance;
        }
    }

    public bool isIPad
    {
        // Height over width below 1.5: a screen 1536 wide and 2048 high gives 1.33 and counts,
        // while one 1080 wide and 1920 high gives 1.78 and does not.
        get { return Screen.height * 1f / Screen.width < 1.5f; }
    }

    /// <summary>
    /// The saved path of key, null when nothing is saved.
    /// </summary>
    public SaveData getDatasByKey(SaveKey key)
    {
        // A new SaveData is returned every time, and its path stays null when the key has no saved
        // string.
        SaveData data = new SaveData();
        if (PlayerPrefs.HasKey(key.ToString()))
            data.path = PlayerPrefs.GetString(key.ToString());
        return data;
    }

    public void setValueByKey(SaveKey key, string path, bool isSave)
    {
        if (isSave)
            PlayerPrefs.SetString(key.ToString(), path);
        else
            PlayerPrefs.DeleteKey(key.ToString());
        // Whether the key is written or deleted, the change is flushed at once.
        PlayerPrefs.Save();
    }

    public void printSaveDatas()
    {
        foreach (SaveKey key in System.Enum.GetValues(typeof(SaveKey)))
        {
            print(key + " : " + getDatasByKey(key).path);
        }
    }

    public void changeTop(Armature armature, int idx)
    {
        changeSlot(armature, "top", idx);
    }

    public void changeSkirt(Armature armature, int idx)
    {
        changeSlot(armature, "skirt", idx);
    }

    public void changeShoe(Armature armature, int idx)
    {
        changeSlot(armature, "shoe", idx);
    }

    public void changeSock(Armature armature, int idx)
    {
        changeSlot(armature, "sock", idx);
    }

    /// <summary>
    /// Headwear 0 takes the headwear off.
    /// </summary>
    public void changeHeadwear(Armature armature, int idx)
    {
        if (idx == 0)
            armature.ChangeSpriteFrame("headwear", null, null, true);
        else
            changeSlot(armature, "headwear", idx);
    }

    void changeSlot(Armature armature, string slot, int idx)
    {
        // The path is built from the slot name and index, e.g. slot top with idx 3 gives
        // .../Sprites/top/3.png, and whatever Resources.Load returns is put into the slot.
        StartCoroutine(AssetKit.LoadTextureAsync("Assets/Game/Scenes/Dressup/Sprites/" + slot + "/" + idx + ".png", (t) =>
        {
            armature.ChangeSpriteFrame(slot, t, null, true);
        }));
    }
}
