/*
 * Runs one on-screen model. It turns on its motion controller when it wakes and passes scores to
 * ModelMotionController to change the face. Exit schedules a fade-out and then self-destruction,
 * which also has ModelsController clean up its model.
 */
using UnityEngine;

public class ModelController : MonoBehaviour
{
    public GameObject motionController;

    public float appearanceTime;
    
    public CharacterType modelId;

    public ModelsController modelsController;

    float lastChangeMotionTime;

    void Awake()
    {
        motionController.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Exit() {
        // The 0.5 second fade starts at 2.5 seconds, so it ends just as DeleteSelf runs at 3
        // seconds.
        Invoke("DeleteSelf",3f);
        Invoke("ModelFadeOut", 2.5f);
    }

    void ModelFadeOut() {
        // Fades every SpriteRenderer under the parent of modelsController.model, not only those
        // under this object.
        var images = modelsController.model.transform.parent.GetComponentsInChildren<SpriteRenderer>();
        if (images != null) {
            for (int i = 0; i < images.Length; ++i) {
                LeanTween.alpha(images[i].gameObject, 0, 0.5f);
            }

        }
        

    }

   void DeleteSelf() {
        modelsController.CleanModel();
        DestroyImmediate(gameObject,true);
    }

    public void ChangeMotion(float time,float score) {
        // Throttles changes to at most one per second of the given time. lastChangeMotionTime
        // starts at 0, so a call at time 0.8 is ignored and one at 1.2 goes through.
        if (time - lastChangeMotionTime > 1.0f)
        {
            lastChangeMotionTime = time;
            motionController.SetActive(true);
            motionController.GetComponent<ModelMotionController>().ChangeMotion(score);
        }
    }

    public void TakingOff(float time, float score) {
        // Skips the one-second throttle and leaves lastChangeMotionTime unchanged.
        motionController.GetComponent<ModelMotionController>().ChangeMotion(score);
    }

}
