/*
 * Holds references to an avatar Image and an Animator; nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeAnim : MonoBehaviour
{
    public Image avatar;
    public Animator anim;
    
    void Start()
    {
        
    }

    void Update()
    {
    }
}
