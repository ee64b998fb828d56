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
        // Each load replaces the previous table.
        uiDataHs = new Hashtable();

        ArrayList arrList = new ArrayList();
        _SplitData(arrList);
    }

    private void _SplitData(ArrayList arrList)
    {
        int lengthInt = 0;
        string uiNameString = string.Empty;
        foreach (string _data in arrList)
        {
            // Entries alternate: an even position holds the table key, and the next odd position
            // holds "name#width#height" for that key.
            if (lengthInt % 2 == 0)
            {
                uiNameString = _data;
            }
            else
            {
                string[] uidataArray = _data.Split('#');
                string nameString = uidataArray[0];
                // float.Parse throws on a malformed number, and fewer than three '#' fields throws
                // on indexing.
                float widthFloat = float.Parse(uidataArray[1]);
                float heigthFloat = float.Parse(uidataArray[2]);
                Vector2 vec = new Vector2(widthFloat, heigthFloat);

                UIData uiData = new UIData(nameString, vec);
                // Hashtable.Add throws if the same key appears twice.
                uiDataHs.Add(uiNameString, uiData);
            }
            lengthInt++;
        }
    }

    string _MakePath(string sceneName)
    {
        string pathString = Application.dataPath + "/Data_src/Data/Ui/" + sceneName + ".bsd";
        return pathString;
    }

    public UIData getUIData(string keyName)
    {
        // An unknown key gives null. LoadFile must have run first, or the table is null.
        return (UIData)uiDataHs[keyName];
    }

    public void Destroy()
    {
        foreach (DictionaryEntry uidata in uiDataHs)
        {
            ((UIData)uidata.Value).Destroy();
        }
        Resources.UnloadUnusedAssets();
    }

}
