/*
 * Keeps one shared table of UI entries, each pairing a key with a name and a 2D position; LoadFile
 * fills it through _SplitData, getUIData reads it, and Destroy releases every entry and unloads
 * unused assets.
 */
using System.Collections;
using UnityEngine;

public class UIDataManager
{
    private static UIDataManager instance;

    private Hashtable uiDataHs;
    private SymmetricMethod symMet;

    protected UIDataManager()
    {

    }

    /// <summary>
    /// The single instance is created on the first call.
    /// </summary>
    public static UIDataManager GetInstance()
    {
        if (instance == null)
        {

            instance = new UIDataManager();
        }

        return instance;
    }

    //UI 데이터 초기 로드
    public void LoadFile(string sceneName)
    {
        // Each load replaces the previous table, dropping its earlier entries.
        uiDataHs = new Hashtable();

        ArrayList arrList = new ArrayList();
        _SplitData(arrList);
    }

    private void _SplitData(ArrayList arrList)
    {
        int lineIndex = 0;
        string uiNameString = string.Empty;
        foreach (string _data in arrList)
        {
            // Entries alternate: an even position holds the table key, and the next odd position
            // holds "name#x#y" for that key.
            if (lineIndex % 2 == 0)
            {
                uiNameString = _data;
            }
            else
            {
                string[] uidataArray = _data.Split('#');
                string nameString = uidataArray[0];
                // float.Parse throws on a malformed number; for example "Start#10.5#20" gives the
                // name "Start" at (10.5, 20).
                float xFloat = float.Parse(uidataArray[1]);
                float yFloat = float.Parse(uidataArray[2]);
                Vector2 vec = new Vector2(xFloat, yFloat);

                UIData uiData = new UIData(nameString, vec);
                // Hashtable.Add throws if a key repeats.
                uiDataHs.Add(uiNameString, uiData);
            }
            lineIndex++;
        }
    }

    string _MakePath(string sceneName)
    {
        // For example, "Title" gives dataPath + "/Data_src/Data/Ui/Title.bsd".
        return Application.dataPath + "/Data_src/Data/Ui/" + sceneName + ".bsd";
    }

    public UIData getUIData(string keyName)
    {
        // The Hashtable indexer yields null for an absent key.
        return (UIData)uiDataHs[keyName];
    }

    public void Destroy()
    {
        // LoadFile must run first, since uiDataHs is null until then.
        foreach (DictionaryEntry uidata in uiDataHs)
        {
            ((UIData)uidata.Value).Destroy();
        }
        // Runs after the entries are destroyed, so their assets can count as unused.
        Resources.UnloadUnusedAssets();
    }

}
