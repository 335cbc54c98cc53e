/*
 * Feeds new rhythms from the play controller to the rhythm factory. Start wires the controller
 * into the factory and starts a coroutine that every 0.1 s fetches the new rhythms and hands each
 * to the factory. UpdateOffset scrolls the rail texture sideways.
 */
using UnityEngine;
using System.Collections;

public class RhythmRailController : MonoBehaviour
{
    public GameObject RhythmPrefabGameObject;
    public GameObject GamePlayControllerObject;
    public RhythmFactory rhythmFactory;
    GamePlayController _gameController;
    // Use this for initialization
    void Start()
    {
        _gameController = GamePlayControllerObject.GetComponent<GamePlayController>();
        rhythmFactory.gameController = _gameController;
        // Started by name, so StopCoroutine can also stop it by name.
        StartCoroutine("UpdateNewRhythms");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateOffset()
    {
        // Each call moves the texture by 0.02 times the frame time, about 0.00033 at 60 fps.
        GetComponent<Renderer>().material.mainTextureOffset += new Vector2(Time.deltaTime * 1f * 0.02f, 0);
    }

    IEnumerator UpdateNewRhythms()
    {
        while (true)
        {
            var Rhythms = _gameController.GetNewRhythms();
            // A null list means nothing new this round.
            if (null != Rhythms)
            {
                foreach (var Rhythm in Rhythms)
                {
                     rhythmFactory.CreateRhythm(Rhythm);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    void CreateNewRhythmGameObject(RhythmEntity rhythm)
    {
        GameObject obj = Instantiate(RhythmPrefabGameObject);
        obj.gameObject.transform.parent = this.gameObject.transform.parent;

        RhythmGameObjectController controller = obj.GetComponent<RhythmGameObjectController>();
        controller.gameController = _gameController;
        controller.SetRhythm(rhythm);
    }
}
