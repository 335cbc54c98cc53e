/*
 * A lazily created singleton that holds the ordered list of character types for a play.
 * refreshModel rebuilds the list from the three Mtmodel slots through SetModelForIndex.
 * GetNextModel hands the entries out in rotation, and GetCurrentModel returns the one handed out
 * last.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelSelectController
{
    int modelIndex = 0;
    List<CharacterType> models;
    public bool loadDefaultModel = false;

    /// <summary>
    /// The list starts with a single Chara_deng, so GetNextModel works even before refreshModel has
    /// run.
    /// </summary>
    private ModelSelectController()
    {
        models = new List<CharacterType>();
        models.Add(CharacterType.Chara_deng);
        modelIndex = 0;
        loadDefaultModel = false;

    }
    /// <summary>
    /// Holds the source slots that refreshModel reads; a null slot adds no entry.
    /// </summary>
    public HttpHeroModel[] Mtmodel = new HttpHeroModel[3];
    public HttpHeroModel[] CurrentMtmodel = new HttpHeroModel[3];

    public void init()
    {
        // Resets the rotation, so the next GetNextModel call returns the first entry.
        modelIndex = 0;
    }

    private static ModelSelectController _instance = null;

    public static ModelSelectController Instance
    {
        get
        {
           
      
            if (_instance == null)
            {
                _instance = new ModelSelectController();
            }

            

            return _instance;

        }
    }


    /// <summary>
    /// The setter replaces the list reference, so a later refreshModel clears whatever list was
    /// assigned here.
    /// </summary>
    public List<CharacterType> Models {
        get {
            return models;
        }

        set {
            models = value;
        }
    }

    /// <summary>
    /// Each slot that holds a model appends a Chara_deng placeholder, which SetModelForIndex then
    /// overwrites, so null slots leave no gap. If all slots are null, the list ends empty and
    /// loadDefaultModel is left unchanged.
    /// </summary>
    public void refreshModel()
    {
        models.Clear();
 

        if (Mtmodel[0] !=null)
        {
            models.Add(CharacterType.Chara_deng);
            SetModelForIndex(Mtmodel[0].HeroID, 0);
            loadDefaultModel = true;
        }
        if (Mtmodel[1] != null)
        {
            if (models.Count < 2) {
                models.Add(CharacterType.Chara_deng);
            }
          
            loadDefaultModel = true;
            // With slots 0 and 2 filled, slot 2 adds an entry at index 1, so the list becomes
            // [hero of slot 0, hero of slot 2].
            SetModelForIndex(Mtmodel[1].HeroID, models.Count - 1);
        }
        if (Mtmodel[2] != null)
        {
            if(models.Count < 3) {
                models.Add(CharacterType.Chara_deng);
            }
            loadDefaultModel = true;
            SetModelForIndex(Mtmodel[2].HeroID, models.Count - 1);
        }
    }
    public int getModelCount() {
        return models.Count;
    }

    public void AddModel(CharacterType modelId) {

    }
    
    /// <summary>
    /// Turns an integer HeroID into a CharacterType. The five listed values map to themselves, and
    /// any other value becomes Chara_baosheng. The index must already exist in the list, or the
    /// assignment throws ArgumentOutOfRangeException.
    /// </summary>
    public void SetModelForIndex(int type,int index)
    {
        Debug.Log("index" + index);
        switch (type)
        {
            case (int)CharacterType.Chara_deng:
                models[index] = CharacterType.Chara_deng;
                break;
            case (int)CharacterType.Chara_zun:
                models[index] = CharacterType.Chara_zun;
                break;
            case (int)CharacterType.Chara_hairen:
                models[index] = CharacterType.Chara_hairen;
                break;
            case (int)CharacterType.Chara_yunyin:
                models[index] = CharacterType.Chara_yunyin;
                break;
            case (int)CharacterType.Chara_guanggui:
                models[index] = CharacterType.Chara_guanggui;
                break;
            default:
                models[index] = CharacterType.Chara_baosheng;
                break;

        }
        Debug.Log("set model" + type.ToString() + "for " + index );
    }

    public CharacterType getModelTypeByIndex(int index) {
        return models[index];
    }

    public CharacterType GetNextModel() {
        // modelIndex is incremented after the read, so with three models, calls return entries 0,
        // 1, 2, 0 and so on. An empty list throws on models[0].
        if (modelIndex >= models.Count) {
            modelIndex = 0;
        }
        Debug.Log( models.Count  + "    ");
        return models[modelIndex++];
    }

    public CharacterType GetCurrentModel() {

       
        Debug.Log("modelIndex" + (modelIndex - 1));
        // Returns the last entry handed out. Before any GetNextModel call, modelIndex - 1 is -1
        // and is clamped to 0. If the list has shrunk since the last GetNextModel call, the index
        // can fall past the end and the read throws.
        return models[ (modelIndex - 1) <= 0 ? 0 : (modelIndex - 1) ];
    }
}
