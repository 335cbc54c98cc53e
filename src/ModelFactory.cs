using UnityEngine;
using System.Collections;

public class ModelFactory : MonoBehaviour
{
    string bundleName;
    GameObject model;
    // Use this for initialization

    void Awake()
    {

    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Maps the character to an asset name, then loads it from the bundle named by bundleName. The
    /// result is in model only after the last yield.
    /// </summary>
    IEnumerator LoadModel(CharacterType id)
    {

        string name = string.Empty;
        switch (id)
        {
            case CharacterType.Chara_deng:
                name = "Akari";
                break;
            case CharacterType.Chara_zun:
                name = "Mikoto";
                break;
            case CharacterType.Chara_hairen:
                name = "Kaito";
                break;
            case CharacterType.Chara_yunyin:
                name = "Shion";
                break;
            case CharacterType.Chara_guanggui:
                name = "Koki";
                break;
            case CharacterType.Chara_baosheng:
                name = "Hosho";
                break;
        }
        // Each character has its own bundle: the lower-cased asset name plus "model".
        bundleName = name.ToLower() + "model";

        // The path is persistentDataPath, then the DRARITECRescrouse folder, then bundleName.
        AssetBundleCreateRequest createRequest = AssetBundle.LoadFromFileAsync(Application.persistentDataPath + "/DRARITECRescrouse/" + bundleName);
        yield return createRequest;

        AssetBundle bundle = createRequest.assetBundle;
        yield return bundle;

        AssetBundleRequest request = bundle.LoadAssetAsync(name, typeof(GameObject));
        yield return request;

        model = request.asset as GameObject;
        // Unload(false) frees the bundle but keeps the loaded model.
        bundle.Unload(false);
    }

    /// <summary>
    /// Returns the component of the model set by the last completed LoadModel.
    /// </summary>
    public ModelController ShowNewModel(CharacterType id)
    {

        return model.GetComponent<ModelController>();
    }
}
