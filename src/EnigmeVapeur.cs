/*
 * Keeps a running total from button presses and lights that many sockets in order. Overshooting
 * the socket count resets everything, and matching it exactly solves the puzzle. OnButtonPressed
 * records at most one press until Update consumes it, and each press adds its value plus the
 * previous press's value.
 */
using Objects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnigmeVapeur : MonoBehaviour
{
    int totalChunk;
    /// <summary>
    /// Index of the first socket not yet revealed, so each press touches only the newly covered
    /// sockets.
    /// </summary>
    int lastSocketAbled;
    public List<GameObject> sockets;
    bool buttonPressed;
    bool solved;
    int lastValue;
    // Start is called before the first frame update
    void Start()
    {
        lastValue = 0;
        totalChunk = 0;
        lastSocketAbled = 0;
        buttonPressed = false;
        solved = false;
        foreach (GameObject socket in sockets)
        {
            Color sockColor = socket.GetComponent<Image>().color;
            sockColor.a = 0.0f;
            socket.GetComponent<Image>().color = sockColor;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!solved)
        {
            if (totalChunk <= sockets.Count && buttonPressed == true)
            {
                for (int i = lastSocketAbled; i < totalChunk; i++)
                {
                    Color sockColor = sockets[i].GetComponent<Image>().color;
                    sockColor.a = 255.0f;
                    sockets[i].GetComponent<Image>().color = sockColor;
                }
                lastSocketAbled = totalChunk;
                buttonPressed = false;
            }
            else if (totalChunk > sockets.Count && buttonPressed == true)
            {
                buttonPressed = false;
                foreach (GameObject socket in sockets)
                {
                    Color sockColor = socket.GetComponent<Image>().color;
                    sockColor.a = 0.0f;
                    socket.GetComponent<Image>().color = sockColor;
                }
                totalChunk = 0;
                lastSocketAbled = 0;
                lastValue = 0;
            }
            else if (totalChunk == sockets.Count)
            {
                foreach (GameObject socket in sockets)
                {
                    Color sockColor = socket.GetComponent<Image>().color;
                    sockColor.r = 0.0f;
                    sockColor.g = 0.0f;
                    sockColor.b = 0.0f;
                    socket.GetComponent<Image>().color = sockColor;
                }
                solved = true;
            }
        }
    }

    public void OnButtonPressed(int _value)
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            // With five sockets, pressing 2 gives 2 and shows sockets 0–1. Pressing 1 then gives
            // 2+1+2 = 5 and shows sockets 2–4, and the next frame solves.
            totalChunk = totalChunk + _value + lastValue;
            lastValue = _value;
        }
    }
}
