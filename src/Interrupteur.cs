using Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Outline;


/// <summary>
/// Opens the door animation when an object named exactly "Access Card" enters this trigger.
/// </summary>
public class Interrupteur : MonoBehaviour
{

    public bool doorOpen;

    public Animator animator;

    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Access Card")
        {
            // The parameter name must match the Animator controller exactly.
            animator.SetBool("openthedoormothafucka", true);
        }
    }


    
}
