/*
 * Lazily creates and caches one instance per selector prefab: swordsman, archer, mage and four
 * barrack levels. The manager is a plain class with a private constructor, reached through
 * Instance. Each getter instantiates its prefab from Resources on the first call and returns the
 * same object afterwards.
 */
using UnityEngine;

public class SelectorManager
{
    private static SelectorManager instance;

    private GameObject swordsmanSelector;
    private GameObject archerSelector;
    private GameObject mageSelector;
    private GameObject[] barrackSelectors;

    private SelectorManager(){
        // Four slots, one per barrack level 0–3.
        barrackSelectors = new GameObject[4];
    }

    public static SelectorManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SelectorManager();
            }
            return instance;
        }
    }
    public GameObject GetSwordsmanSelector()
    {
        // Unity's == treats a destroyed object as null, so a selector destroyed elsewhere is
        // instantiated again on the next call.
        if (swordsmanSelector==null){
            swordsmanSelector = CreateObject("Character/Swordsman");
        }
        return swordsmanSelector;
    }
    public GameObject GetArcherSelector()
    {
        if (archerSelector == null)
        {
            archerSelector = CreateObject("Character/Archer");
        }
        return archerSelector;
    }
    public GameObject GetMageSelector()
    {
        if (mageSelector == null)
        {
            mageSelector = CreateObject("Character/Mage");
        }
        return mageSelector;
    }
    public GameObject GetBarrackSelector(int lv)
    {
        // Levels outside 0–3 return null; level 2, for example, loads "Barrack/BarrackLv2".
        if (lv < 0 || lv >= barrackSelectors.Length)
        {
            return null;
        }
        if (barrackSelectors[lv]==null)
        {
            barrackSelectors[lv] = CreateObject("Barrack/BarrackLv" + lv);
        }
        return barrackSelectors[lv];
    }
    private static GameObject CreateObject(string path)
    {
        // The cast requires the loaded asset to be a GameObject prefab.
        return (GameObject)Object.Instantiate(Resources.Load("Prefabs/Selectors/" + path));
    }
}
