/*
 * Shows one of five face objects at a time and starts on the neutral face. A score is divided by
 * the target score from MusicSelectorController. The ratio is mapped to a ModelMotionType, and the
 * matching face is shown after all five are hidden.
 */
using UnityEngine;

public class ModelMotionController : MonoBehaviour
{
    public GameObject kime決め顔;
    public GameObject ikari怒り顔;
    public GameObject komari困り顔;
    public GameObject kokoto恍惚顔;
    public GameObject magao真顔;

    void Awake()
    {
        ChangeMotion(magao真顔);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Hides all five faces first so that only the chosen one stays active.
    /// </summary>
    private void ChangeMotion(GameObject motion) {
        kime決め顔.SetActive(false);
        ikari怒り顔.SetActive(false);
        komari困り顔.SetActive(false);
        kokoto恍惚顔.SetActive(false);
        magao真顔.SetActive(false);

        motion.SetActive(true);
    }

    public void ChangeMotion(float score) {
        ChangeMotion(GetMotion(score), 0);
    }

    /// <summary>
    /// With a target of 100, a score of 85 gives kokoto, 60 gives kime, 40 gives magao, 20 gives
    /// komari, and 5 or below gives ikari. Each bound is strict, so exactly 0.8 gives kime.
    /// </summary>
    ModelMotionType GetMotion(float score) {

        // With a target of 0, a positive score divides to infinity and gives kokoto, while a score
        // of 0 gives NaN, fails every test and gives ikari.
        int max = MusicSelectorController.Instance.getModelTargetScore();
        float ratio = score / max;

        if (ratio > 0.8f) {
            return ModelMotionType.kokoto;
        }
        else if (ratio > 0.5) {
            return ModelMotionType.kime;
        }
        else if (ratio > 0.3f) {
            return ModelMotionType.magao;
        }

        else if (ratio > 0.1f) {
            return ModelMotionType.komari;
        }

        return ModelMotionType.ikari;
    }


    void ChangeMotion(ModelMotionType type, int takeOffClothesNumber = 0) {
        switch (type) {

            case ModelMotionType.ikari:
                ChangeMotion(ikari怒り顔);
                break;

            case ModelMotionType.kime:
                ChangeMotion(kime決め顔);
                break;

            case ModelMotionType.kokoto:
                ChangeMotion(kokoto恍惚顔);
                break;

            case ModelMotionType.komari:
                ChangeMotion(komari困り顔);
                break;

            case ModelMotionType.magao:
                ChangeMotion(magao真顔);
                break;
        }
    }
}
