/*
 * Runs the ending. BeginEndRight switches the game state to End, and a coroutine then moves and
 * turns the player over about two seconds to a fixed local pose. After that it enables the
 * player's Animator, fires its endRight trigger and posts the credits music event to Wwise. Start
 * must have run first to cache the Animator.
 */
using System.Collections;
using Data;
using UnityEngine;

public class EndCinematic : MonoBehaviour
{
    private static readonly int EndRightTrigger = Animator.StringToHash("endRight");
    
    private GameData gameData;
    private PlayerData playerData;
    private Animator animator;
    private bool creditsStarted;
    private float timerEnd;

    public Vector3 targetPosRight;
    public Vector3 targetRotRight;

    private void Start()
    {
        gameData = Toolbox.Instance.Get<GameData>();
        playerData = Toolbox.Instance.Get<PlayerData>();
        animator = playerData.Player.GetComponent<Animator>();
    }

    public void BeginEndRight()
    {
        gameData.state = GameData.State.End;

        StartCoroutine(ChangePositionRight());
    }

    IEnumerator ChangePositionRight()
    {
        float timer = 0f;
        
        Vector3 initialPos = playerData.Player.transform.localPosition;
        Quaternion initialRot = playerData.Player.transform.localRotation;
        Quaternion targetRot = Quaternion.Euler(targetRotRight);

        while (timer < 1f)
        {
            playerData.Player.transform.localPosition = Vector3.Lerp(initialPos, targetPosRight, timer);
            playerData.Player.transform.localRotation = Quaternion.Lerp(initialRot, targetRot, timer);
            // Dividing deltaTime by 2 makes timer reach 1 after about two seconds.
            timer += Time.deltaTime / 2f;
            
            yield return null;
        }

        // Snaps to the exact target, because the loop exits before a lerp with timer at 1 is
        // applied.
        playerData.Player.transform.localPosition = targetPosRight;
        playerData.Player.transform.localRotation = targetRot;
        
        animator.enabled = true;
        animator.SetTrigger(EndRightTrigger);
        
        AkSoundEngine.PostEvent("CreditsMusicStart", gameObject);
    }
}
